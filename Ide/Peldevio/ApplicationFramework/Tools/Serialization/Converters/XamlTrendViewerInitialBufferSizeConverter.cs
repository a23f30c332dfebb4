/*
 * Converts TrendViewer XAML by passing the Trend CLR namespace, the short Controls namespace, the
 * control name and the InitialBufferSize property to the inherited RemoveProperties helper.
 */
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Converter to remove InitialBufferSize attribute from TrendViewer control xaml.
    /// </summary>
    [XmlConverterVersion("2.46.10648")]
    internal class XamlTrendViewerInitialBufferSizeConverter : XamlConverter
    {
        public const string CLRNamespace = "Peldevio.ApplicationFramework.Controls.Trend";
        public const string ControlsCLRNamespace = "Controls";
        public const string TrendViewerName = "TrendViewer";
        public const string InitialBufferSize = "InitialBufferSize";

        protected override bool ConvertXaml(XDocument xamlDoc)
        {
            // RemoveProperties' result is returned unchanged, so it alone decides whether the
            // document counts as converted.
            return
                RemoveProperties(xamlDoc, CLRNamespace, ControlsCLRNamespace, TrendViewerName, InitialBufferSize);
        }
    }
}
