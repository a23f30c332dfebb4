/*
 * Rewrites fully qualified VariantValueConverter references inside trend curves to the bare type
 * name. ConvertXaml delegates to ConvertTrendCurve. That method narrows the search in three
 * stages: Trend elements, then Curve elements below them, then VariantValueConverter elements
 * below those. If any stage finds nothing, it returns false at once. Only converter elements whose
 * first attribute holds the namespace-qualified name are rewritten. The result reports whether at
 * least one rewrite happened.
 */
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    #region XamlTrendCurveConverter

    ///-------------------------------------------------------------------------
    /// <summary>
    ///   Converts Trend's Curve properties.</summary>
    ///-------------------------------------------------------------------------
    [XmlConverterVersion("1.30.21")]
    public class XamlTrendCurveConverter : XamlConverter
    {
        #region Methods

        //--------------------------------------------
        /// <summary>
        ///   Converts the given document.</summary>
        ///
        /// <param name="document">
        ///   The XDocument to convert.</param>
        ///
        /// <returns>
        ///   true if converted; otherwise, false.</returns>
        //--------------------------------------------
        protected override bool ConvertXaml(XDocument document)
        {
            return ConvertTrendCurve(document);
        }

        //--------------------------------------------
        /// <summary>
        ///   Converts the TrendCurve.</summary>
        ///
        /// <param name="xdoc">
        ///   The XDocument to convert for TrendCurve.</param>
        ///
        /// <returns>
        ///   true if converted; otherwise, false.</returns>
        //--------------------------------------------
        private bool ConvertTrendCurve(XDocument xdoc)
        {
            var result = false;

            // GetFullXamlTypeName builds an element name from a CLR namespace, an assembly and a
            // type name. The same helper is used for each of the three lookups.
            var typeName = GetFullXamlTypeName(TrendNameSpace, TrendAsm, CommonTrendDataTypeName);
            var elements = xdoc.Descendants(typeName).ToList();
            if (elements.Count == 0)
            {
                return false;
            }

            var trendCurveTypeName = GetFullXamlTypeName(TrendItemNs, TrendCurveAsm, CommonTrendCurveTypeName);
            // Descendants is applied to the whole list of Trend elements, so curves are gathered
            // from every trend in the document.
            var trendCurveElements = elements.Descendants(trendCurveTypeName).ToList();
            if (trendCurveElements.Count == 0)
            {
                return false;
            }

            var variantValueConverterTypeName = GetFullXamlTypeName(VariantValueConverterNameSpace, VariantValueConverterAsm,
                VariantValueConverterTypeName);
            var variantValueConverterElements = trendCurveElements
                .Descendants(variantValueConverterTypeName).ToList();
            if (variantValueConverterElements.Count == 0)
            {
                return false;
            }

            foreach (var element in variantValueConverterElements)
            {
                // Only the first attribute is inspected. If the qualified name appears in any
                // other attribute, that element is skipped.
                var sourceAttribute = element.FirstAttribute;

                if (sourceAttribute == null || sourceAttribute.Value != VariantValueConverterFullName)
                {
                    continue;
                }

                // For example, the value
                // "Peldevio.ApplicationFramework.Common.Converters.VariantValueConverter" becomes
                // "VariantValueConverter".
                sourceAttribute.Value = VariantValueConverterTypeName;
                // result is set only when a value actually changes. A document whose converters
                // already use the short name therefore returns false.
                result = true;
            }

            return result;
        }

        #endregion Methods

        #region Fields

        private const string TrendNameSpace = "Peldevio.ApplicationFramework.Controls.Controls";

        private const string TrendAsm = "Controls";

        private const string CommonTrendDataTypeName = "Trend";

        private const string TrendItemNs = "Peldevio.ApplicationFramework.Controls.Shapes";

        private const string TrendCurveAsm = "Controls";

        private const string ResourcesNameSpace = "Curve.Resources";

        private const string VariantValueConverterNameSpace = "Peldevio.ApplicationFramework.Common.Converters";

        private const string VariantValueConverterAsm = "Common";

        private const string VariantValueConverterTypeName = "VariantValueConverter";

        /// <summary>
        /// The constant is built by concatenation, so it always matches the namespace and type name
        /// constants above it.
        /// </summary>
        private const string VariantValueConverterFullName = VariantValueConverterNameSpace + "." + VariantValueConverterTypeName;

        /// <summary>
        /// The trend curve's type (the trend's Curve).
        /// </summary>
        private const string CommonTrendCurveTypeName = "Curve";

        #endregion
    }

    #endregion
}
