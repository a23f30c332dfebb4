/*
 * Deletes Label.Value property elements from Label controls of the Controls assembly unless they
 * contain a Binding. ConvertXaml returns true when at least one Label lost such an element.
 */
using System.Linq;
using System.Xml.Linq;
using Extensions = System.Xml.Linq.Extensions;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.0.312")]
    public class XamlRemoveNonBoundLabelValueConverter : XamlConverter
    {
        public const string ObjectNamespace = "Peldevio.ApplicationFramework.Controls";
        public const string ObjectAssembly = "Controls";
        public const string TypeName = "Label";
        public const string ElementToRemove = "Label.Value";

        protected override bool ConvertXaml(XDocument document)
        {
            var result = false;

            var elementName = GetFullXamlTypeName(ObjectNamespace, ObjectAssembly, TypeName);

            foreach (XElement labelElement in document.Descendants(elementName))
            {
                if (ConvertToRemoveNonBoundLabelValueProperty(labelElement))
                {
                    result = true;
                }
            }

            return result;
        }

        private static bool ConvertToRemoveNonBoundLabelValueProperty(XElement labelElement)
        {
            var valueExpression = GetFullXamlTypeName(ObjectNamespace, ObjectAssembly, ElementToRemove);

            // Binding is matched by local name only, at any depth and in any namespace; ToList
            // fixes the set before anything is removed.
            var labelValueElement = labelElement.Descendants(valueExpression).Where(x => !x.Descendants().Any(y => y.Name.LocalName == "Binding")).ToList();
            if (labelValueElement.Count() == 0)
            {
                return false;
            }
            else
            {
                // The Remove extension detaches each collected element from its parent.
                labelValueElement.Remove();
            }

            return true;
        }
    }
}
