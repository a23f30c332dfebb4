/*
 * Upgrades stored XAML in two passes. ConvertVisibility visits every Symbol element under the
 * Controls.Symbol namespace and applies a subtree conversion to each one. ChangeElementType is
 * then called with the Stretch and MultiPicture names and the Symbol type. ConvertXaml reports a
 * change if either pass changed the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Controls.Symbol;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersionAttribute("2.42.75")]
    public partial class XamlMultiPictureStretchConverter : XamlConverter
    {
        public const string SymbolNamespace = "Peldevio.ApplicationFramework.Controls.Symbol";
        public const string SymbolAssembly = "Controls";
        public const string SymbolTypeName = "Symbol";
        public const string StretchPropertyName = "Stretch";
        public const string MultiPicturePropertyName = "MultiPicture";

        protected override bool ConvertXaml(XDocument document)
        {
            // Both results are stored in locals before being combined, so neither pass is skipped
            // by the short-circuiting ||.
            bool convertedVisibility = ConvertVisibility(document);

            Type convertToType = typeof(Symbol);
            // The stretch element is always retyped; true is returned when either step changed the document.
            bool changedType = ChangeElementType(StretchPropertyName, SymbolAssembly, MultiPicturePropertyName, convertToType, document);
            return convertedVisibility || changedType;
        }

        private bool ConvertVisibility(XDocument documentAsXdoc)
        {
            // Symbols are looked up under the Controls.Symbol namespace, matching the Symbol class
            // used by the retype.
            var xMainWindowCollection = GetFullXamlTypeName(SymbolNamespace, SymbolAssembly, SymbolTypeName);
            List<XElement> xMainWindowList = documentAsXdoc.Descendants(xMainWindowCollection).ToList();

            bool removedVisibility = false;
            if (!xMainWindowList.Any()) return false;

            // The loop does not stop at the first change, so every Symbol element found gets
            // converted.
            foreach (var xMainWindow in xMainWindowList)
            {
                if (ConvertVisibilityPropertiesInSubtree(xMainWindow))
                    removedVisibility = true;
            }
            return removedVisibility;
        }
    }
}
