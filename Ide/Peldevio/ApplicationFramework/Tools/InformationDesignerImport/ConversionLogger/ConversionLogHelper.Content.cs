using System;
using System.Globalization;
using System.Text;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger
{
    internal static partial class ConversionLogHelper
    {
        /// <summary>
        /// The log page: the header with the date and the counts filled in, one list item per
        /// entry in logging order, each numbered from 1 within its level, and the footer.
        /// </summary>
        private static string CreateLogContent(IConversionLogger logPerformer)
        {
            messageCounter = new[] { 1, 1, 1 };

            var builder = new StringBuilder(LogLIstHeader
                .Replace("{{DATETIME}}", DateTime.Now.ToString(CultureInfo.CurrentCulture))
                .Replace("{{NumberOfLogEntries}}", logPerformer.LogList.Count.ToString(CultureInfo.InvariantCulture))
                .Replace("{{NumberOfErrors}}", logPerformer.NumberOfErrors.ToString(CultureInfo.InvariantCulture))
                .Replace("{{NumberOfWarnings}}", logPerformer.NumberOfWarnings.ToString(CultureInfo.InvariantCulture))
                .Replace("{{NumberOfInfos}}", logPerformer.NumberOfInfos.ToString(CultureInfo.InvariantCulture)));

            foreach (var entry in logPerformer.LogList)
            {
                builder.Append(GetLogMessageItem(entry));
            }

            builder.Append(LogListFooter);
            return builder.ToString();
        }
    }
}
