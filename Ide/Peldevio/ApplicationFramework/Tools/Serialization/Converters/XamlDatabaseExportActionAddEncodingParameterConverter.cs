/*
 * Registers one rule with the inherited action-parameter converter: stored Database Export actions
 * gain an encodingCodePage parameter, placed after groupByDate.
 */
using System.Text;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters.ActionParameters;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersionAttribute("2.42.20041")]
    public class XamlDatabaseExportActionAddEncodingParameterConverter : ActionParametersConverter
    {
        private const string DatabaseExportActionName = "Database Export";
        private const string GroupByDateParameterName = "groupByDate";
        private const string EncodingParameterName = "encodingCodePage";

        public XamlDatabaseExportActionAddEncodingParameterConverter()
        {
            // The default value is the UTF-8 code page number, 65001. It is read from
            // Encoding.UTF8 rather than written as a literal.
            AddParameter(new AddParameterInfo()
            {
                ActionName = DatabaseExportActionName,
                AddAfterParameter = GroupByDateParameterName,
                ParameterName = EncodingParameterName,
                Value = Encoding.UTF8.CodePage
            });
        }
    }
}
