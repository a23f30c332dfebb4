/*
 * Moves an attribute value from a nested element onto its enclosing curve element in a XAML
 * document. ConvertXaml returns early unless FindElements finds a matching element, then
 * ConvertCurves hands every curve found to MoveNameToCurve. That method goes down to the first
 * matching resources child and the first converter inside it, removes the attribute there and adds
 * its value to the curve.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters {
    using System.Linq;
    using System.Xml.Linq;



    [XmlConverterVersion("1.40.255")]
    internal class XamlMoveExpressionNameOnCurvesConverter : XamlConverter {
        private const string TrendViewerTypeName = "TrendViewer";

        private const string CurveTypeName = "Curve";

        private const string CurveResourcesName = "Curve.Resources";

        private const string TrendNamespace = "Peldevio.ApplicationFramework.Controls.Trend";

        private const string ControlsAssemblyName = "Controls";

        private const string ConvertersNamespace = "Peldevio.ApplicationFramework.Common.Converters";

        private const string VariantValueConverterTypeName = "VariantValueConverter";

        private const string CommonAssemblyName = "Common";

        /// <param name="document">A XDocument which is source for converting.</param>
        protected override bool ConvertXaml(XDocument document) {
            // Unless at least one element matches these three keys, the document is left
            // untouched.
            if (this.FindElements(document, avn.aabt(48118), avn.aabt(48078), avn.aabt(48069)).Count() == 0)
                return avq.aabx(0) != 0;

            return this.ConvertCurves(document);
        }

        private bool ConvertCurves(XDocument document) {
            // The flag starts from avq.aabx(0) and is reassigned from avq.aabx(1) after any curve
            // reports a move.
            bool converted = avq.aabx(0) != 0;
            var curves = this.FindElements(document, avn.aabt(47921), avn.aabt(47881), avn.aabt(47872));
            foreach (var curve in curves) {
                if (this.MoveNameToCurve(curve))
                    converted = avq.aabx(1) != 0;
            }

            return converted;
        }

        private bool MoveNameToCurve(XElement curve) {
            var resources = this.FindElements(curve, avn.aabt(47994), avn.aabt(47954), avn.aabt(47945)).FirstOrDefault();
            // Curves without a matching resources element, or without a converter inside one, are
            // skipped.
            if (resources == null)
                return avq.aabx(0) != 0;
            var converter = this.FindElements(resources, avn.aabt(47289), avn.aabt(47254), avn.aabt(47247)).FirstOrDefault();
            if (converter == null)
                return avq.aabx(0) != 0;
            // The attribute is removed from the converter, so the value moves rather than copies.
            // If the converter has no such attribute, the curve receives an empty string.
            var name = this.ExtractAttributeValue(converter);
            // XElement.Add throws InvalidOperationException if the curve already carries an
            // attribute with this name.
            curve.Add(new XAttribute(avn.aabt(47345), name));
            return avq.aabx(1) != 0;
        }

        private string ExtractAttributeValue(XElement element) {
            string value = string.Empty;
            var attribute = element.Attributes(avn.aabt(47330)).FirstOrDefault();
            if (attribute == null)
                return value;
            value = attribute.Value;
            attribute.Remove();
            return value;
        }
    }
}
