/*
 * For a designer document, finds the first DesignerObject child of the root whose type name starts
 * with AlarmServer's full type name. It replaces that object's DesignerId attribute with a
 * DesignerName attribute that carries the same value. Returns false when there is no such object
 * or it has no id attribute.
 */
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Alarm;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.20.1285.0")]
    public class XamlAlarmServerMaxNumberOfAlarmsConverter : XamlConverter
    {
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            var desingerObjectWithIdAttribute = document.Root
                .Elements(DesignerObject)
                .Select(elem => new {Element = elem, TypeName = elem.Attribute(XmlConverterManager.TypeAttributeName).Value})
                .Where(elem => elem.TypeName.StartsWith(typeof(AlarmServer).FullName))
                .Select(elem => elem.Element)
                .FirstOrDefault();
            
            if (desingerObjectWithIdAttribute == null)
            {
                return false;
            }

            var idAttribute = desingerObjectWithIdAttribute.Attribute(DesignerId);
            if (idAttribute == null)
            {
                return false;
            }

            idAttribute.Remove();

            // A removed XAttribute keeps its Value, so the id can still be read after Remove. The
            // new name attribute is appended after the element's other attributes.
            var nameAttribute = new XAttribute(DesignerName, idAttribute.Value);
            desingerObjectWithIdAttribute.Add(nameAttribute);
            
            return true;
        }
    }
}
