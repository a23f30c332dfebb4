/*
 * Removes the Name attribute from elements of three old interval XAML types. ConvertXaml starts a
 * flag at false and passes it to RemoveNameAttributeFromDynamics. That method builds each old
 * element name and calls RemoveAttribute on every matching element, and the flag comes back true
 * once any attribute has been removed.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    [XmlConverterVersion("2.10.204")]
    public class XamlIntervalNameConverter : XamlConverter
    {
        #region Constants
        private const string newNamespace = @"Peldevio.ApplicationFramework.Common.Dynamics";
        private const string oldAssembly = @"CommonCF";
        private const string oldBrushXamlType = @"BrushCFInterval";
        private const string oldSymbolXamlType = @"SymbolInterval";
        private const string oldIntXamlType = @"IntInterval";
        private const string nameAttributeName = @"Name";
        #endregion

        /// <summary>
        /// Modifies the given XML document that contains the configuration.
        /// </summary>
        /// <param name="document">The XML document to modify.</param>
        protected override bool ConvertXaml(XDocument document)
        {
            var convertedAnyNonRecoverable = false;

            convertedAnyNonRecoverable = this.RemoveNameAttributeFromDynamics(document, convertedAnyNonRecoverable);

            return convertedAnyNonRecoverable;
        }
        #region Private Methods
        /// <summary>
        /// The incoming flag is only ever raised and never cleared, so the result is true if it was
        /// already true or if any element lost its attribute. For example, a document with two
        /// symbol interval elements, one with Name and one without, returns true after one removal.
        /// </summary>
        private bool RemoveNameAttributeFromDynamics(XDocument document, bool convertedAnyNonRecoverable)
        {
            var oldBrush = GetFullXamlTypeName(oldBrushXamlType, newNamespace, oldAssembly);
            var oldSymbol = GetFullXamlTypeName(oldSymbolXamlType, newNamespace, oldAssembly);
            var oldInt = GetFullXamlTypeName(oldIntXamlType, newNamespace, oldAssembly);

            // Only attributes are removed, so the element tree that the lazy Descendants
            // enumeration walks stays unchanged during the loop.
            foreach (XElement element in document.Descendants(oldBrush))
            {
                if (this.RemoveAttribute(element))
                {
                    convertedAnyNonRecoverable = true;
                }
            }

            foreach (XElement element in document.Descendants(oldSymbol))
            {
                if (this.RemoveAttribute(element))
                {
                    convertedAnyNonRecoverable = true;
                }
            }

            foreach (XElement element in document.Descendants(oldInt))
            {
                if (this.RemoveAttribute(element))
                {
                    convertedAnyNonRecoverable = true;
                }
            }
            return convertedAnyNonRecoverable;
        }

        /// <summary>
        /// Returns false when the element has no Name attribute, so such an element leaves the
        /// caller's flag as it was.
        /// </summary>
        private bool RemoveAttribute(XElement element)
        {
            XAttribute attribute = element.Attribute(nameAttributeName);
            if (attribute == null)
            {
                return false;
            }

            attribute.Remove();

            return true;
        }
        #endregion
    }
}
