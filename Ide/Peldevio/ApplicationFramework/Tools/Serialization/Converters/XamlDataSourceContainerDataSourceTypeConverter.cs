/*
 * Adds the DataSourceType attribute to the DataSourceContainer controller of a designer document
 * when its older DataSourceTypeEdit setting is VariableDatabase, returning true only when it was
 * added. Only the first root ControllerReferenceSource whose type starts with
 * DataSourceContainer's full name is used, and each such child needs a type attribute because its
 * value is read unconditionally. The old attribute is kept beside the new one.
 */
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.0.25")]
    public class XamlDataSourceContainerDataSourceTypeConverter : XamlConverter
    {
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            // Find out the DataSourceContainer
            var element = document.Root.Elements(DesignerNamespace + "ControllerReferenceSource")
                            .Select(xElement => new { element = xElement, type = xElement.Attribute(XmlConverterManager.TypeAttributeName).Value })
                            .Where(item => item.type.StartsWith(typeof(DataSourceContainer).FullName))
                            .Select(item => item.element)
                            .FirstOrDefault();
            if (element == null)
            {
                return false;
            }

            // Check if the new property is already there
            var attrDst = element.Attribute(XName.Get(DataSourceTypeAttributeName));
            if (attrDst != null)
            {
                return false;
            }

            // Find out the old property
            var attrSrc = element.Attributes().Where(attribute => attribute.Name.ToString().Contains(nameof(DataSourceContainer.DataSourceTypeEdit))).FirstOrDefault();
            // The old attribute is matched by a substring of its full name, namespace included,
            // taking the first in document order.
            if (attrSrc == null)
            {
                return false;
            }

            // The comparison is exact and case-sensitive; any other value leaves the document
            // unchanged.
            if (attrSrc.Value != nameof(DataSourceType.VariableDatabase))
            {
                return false;
            }

            // Convert to a new property
            attrDst = new XAttribute(DataSourceTypeAttributeName, DataSourceType.VariableDatabase);
            // The enum value is written through its ToString, giving the text VariableDatabase.
            element.Add(attrDst);
            return true;
        }
    }
}
