/*
 * Holds a compiled regex that accepts two port numbers joined by RangeDelimiter, with optional
 * whitespace only at the outer ends.
 */
using System.Text.RegularExpressions;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal static partial class TcpServerPortUtility
    {
        private static readonly Regex RangeValidationRegex =
            new Regex(
                @"^\s*(?<port8000>8000|[8-9][0-9]{3}|[1-5][0-9]{4}|6[0-4][0-9]{3}|65[0-4][0-9]{2}|655[0-2][0-9]|6553[0-5])" +
                $"{RangeDelimiter}" +
                @"(?<port8100>8100|[8-9][0-9]{3}|[1-5][0-9]{4}|6[0-4][0-9]{3}|65[0-4][0-9]{2}|655[0-2][0-9]|6553[0-5])\s*$"
                , RegexOptions.Compiled);

        public static Regex RangeValidation
        {
            get { return RangeValidationRegex; }
        }
    }
}
