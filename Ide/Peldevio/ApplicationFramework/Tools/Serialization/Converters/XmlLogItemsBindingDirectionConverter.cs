/*
 * Rewrites a binding direction attribute on selected log items inside the first matching data
 * logger element of a designer document. ConvertDesigner ignores assemblyName. ConvertLogItems
 * walks a fixed six-level child path and sets the attribute on each qualifying item.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters {
    using System.Linq;
    using System.Xml.Linq;



    [XmlConverterVersion("1.40.304")]
    internal class XmlLogItemsBindingDirectionConverter : XmlConverter {
        private const string DataLoggerNamespace = "Peldevio.ApplicationFramework.Tools.DataLogger";

        private const string DataLoggerTypeName = "DataLogger";

        private const string ToolsAssemblyName = "ToolsCF";

        protected override bool ConvertDesigner(string assemblyName, XDocument document) {
            return this.ConvertDataLogger(document);
        }

        private bool ConvertDataLogger(XDocument document) {
            // Only the first matching element is converted; any later ones stay as they are.
            var dataLoggerElement = this.FindElements(document, avn.aabt(47644), avn.aabt(47722), avn.aabt(47714)).FirstOrDefault();
            if (dataLoggerElement == null) {
                return avq.aabx(0) != 0;
            }
            return this.ConvertLogItems(dataLoggerElement);
        }

        private bool ConvertLogItems(XElement dataLoggerElement) {
            var converted = avq.aabx(0) != 0;
            // Elements follows direct children only, so items nested at any other depth are not
            // reached. Each item reached must carry the filter attribute, because reading Value on
            // a missing one throws NullReferenceException.
            var logItems = from logItem in dataLoggerElement.Elements(avn.aabt(47711)).Elements(avn.aabt(47702)).Elements(avn.aabt(47695)).Elements(avn.aabt(47702)).Elements(avn.aabt(48058)).Elements(avn.aabt(48047))
                where logItem.Attribute(avn.aabt(48008)).Value == avn.aabt(48003)
                select logItem;
            foreach (var logItem in logItems) {
                var itemElement = logItem.Element(avn.aabt(47702));
                if (itemElement == null)
                    continue;
                var directionAttribute = itemElement.Attributes(avn.aabt(48038)).FirstOrDefault();
                if (directionAttribute == null)
                    continue;
                directionAttribute.Value = avn.aabt(48022);
                converted = avq.aabx(1) != 0;
            }

            return converted;
        }
    }
}
