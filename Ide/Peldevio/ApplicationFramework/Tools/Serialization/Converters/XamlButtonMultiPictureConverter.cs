/*
 * Marks each Controls Button in a XAML document that carries a Button.SymbolIntervalMapper as
 * multi-picture by adding MultiPicture set to true, and reports whether any button was changed.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("1.40.458")]
    public class XamlButtonMultiPictureConverter : XamlConverter
    {
        public const string ObjectNamespace = "Peldevio.ApplicationFramework.Controls";
        public const string ObjectAssembly = "Controls";
        public const string TypeName = "Button";

        public const string PictureIntervalMapperElementName = TypeName + ".SymbolIntervalMapper";
        public const string MultiPicturePropertyName = "MultiPicture";

        protected override bool ConvertXaml(XDocument document)
        {
            var result = false;
            var elementName = GetFullXamlTypeName(ObjectNamespace, ObjectAssembly, TypeName);
            // Every button is visited, and the result is true if at least one of them was changed.
            foreach (var element in document.Descendants(elementName))
            {
                if (SetMultiPicture(element))
                {
                    result = true;
                }
            }
            return result;
        }

        private bool SetMultiPicture(XElement buttonElement)
        {
            var mapperElementName = GetFullXamlTypeName(ObjectNamespace, ObjectAssembly, PictureIntervalMapperElementName);

            // Descendants also reaches nested content, so an outer button that contains an inner
            // button with a mapper is marked too.
            if (buttonElement.Descendants(mapperElementName).Count() == 0)
            {
                return false;
            }

            var multiPictureAttribute = buttonElement.Attribute(MultiPicturePropertyName);
            // An existing MultiPicture attribute is left as is, whatever its value, even False.
            if (multiPictureAttribute != null)
            {
                return false;
            }

            // A bool value is written as the lowercase text true.
            multiPictureAttribute = new XAttribute(MultiPicturePropertyName, true);
            buttonElement.Add(multiPictureAttribute);
            return true;
        }
    }
}
