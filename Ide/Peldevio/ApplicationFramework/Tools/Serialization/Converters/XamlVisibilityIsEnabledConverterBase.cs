/*
 * Sets an attribute to "true" on each element of a XAML document whose chosen attribute holds a
 * chosen value; subclasses supply the matched attribute, its value, and the new attribute's name
 * and namespace.
 */
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    public abstract class XamlVisibilityIsEnabledConverterBase : XamlConverter
    {
        protected override bool ConvertXaml(XDocument document)
        {
            // A missing attribute casts to null, so such elements match only when the expected
            // value is null.
            var visibleElements = document.Descendants()
                .Select(x => new
                {
                    element = x,
                    attribute = x.Attribute(this.GetConversionAttributeName()),
                })
                .Where(x => (string)x.attribute == this.GetConversionAttriuteValue())
                .Select(x => x.element);
            // With no match the document is left untouched and false is returned.
            if (visibleElements.Any())
            {
                var xaml = this.GetConversionNamespace(document);
                var enablePropertyExpression = new XAttribute(xaml + this.GetNewAttributeName(), "true");
                foreach (var visibleElement in visibleElements)
                {
                    // A child element of that name sets the property in element syntax, so no
                    // attribute is added; an existing attribute is overwritten.
                    if (!visibleElement.Elements(xaml + this.GetNewAttributeName()).Any())
                    {
                        visibleElement.SetAttributeValue(enablePropertyExpression.Name, "true");
                    }
                }

                return true;
            }

            return false;
        }

        protected abstract string GetNewAttributeName();

        protected abstract XNamespace GetConversionNamespace(XDocument document);

        protected abstract string GetConversionAttriuteValue();

        protected abstract string GetConversionAttributeName();
    }
}
