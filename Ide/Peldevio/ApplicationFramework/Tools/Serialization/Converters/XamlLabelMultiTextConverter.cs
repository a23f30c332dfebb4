/*
 * Renames each Label.IntervalMapper property element inside Controls Label elements of a XAML
 * document to Label.TextIntervalMapper, through the base RenameElement and the clr-namespace form
 * of the Controls namespace. ConvertXaml reports true when any label had such an element.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("1.40.384")]
    public class XamlLabelMultiTextConverter : XamlConverter
    {
        public const string ObjectNamespace = "Peldevio.ApplicationFramework.Controls";
        public const string ObjectAssembly = "Controls";
        public const string TypeName = "Label";

        public const string OldIntervalMapperElementName = TypeName + ".IntervalMapper";
        public const string NewIntervalMapperElementName = TypeName + ".TextIntervalMapper";

        protected override bool ConvertXaml(XDocument document)
        {
            var result = false;
            var elementName = GetFullXamlTypeName(ObjectNamespace, ObjectAssembly, TypeName);
            // With nested labels the outer one also renames the inner label's mapper, since
            // Descendants reaches it; the inner label then finds none and returns false, while the
            // overall result stays true.
            foreach (var element in document.Descendants(elementName))
            {
                if (RenameIntervalMapper(element))
                {
                    result = true;
                }
            }
            return result;
        }

        private bool RenameIntervalMapper(XElement labelElement)
        {
            var oldElementName = GetFullXamlTypeName(ObjectNamespace, ObjectAssembly, OldIntervalMapperElementName);
            var mapperElements = labelElement.Descendants(oldElementName);
            // mapperElements is a lazy query, evaluated once here by Count and again by the loop
            // below.
            if (mapperElements.Count() == 0)
            {
                return false;
            }

            foreach (var mapperElement in mapperElements)
            {
                // The namespace is rebuilt as the clr-namespace form, for example
                // "clr-namespace:Peldevio.ApplicationFramework.Controls;assembly=Controls".
                RenameElement(mapperElement, XNamespace.Get(String.Format("clr-namespace:{0};assembly={1}", ObjectNamespace, ObjectAssembly)).ToString(), NewIntervalMapperElementName);
            }
            // Reached only when at least one mapper was found and passed to RenameElement.
            return true;
        }
    }
}
