/*
 * Loads an XML file at a path into an XDocument and saves one back.
 */
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Common.Serialization
{
    public interface IRunTimeXmlSerializationWrapper
    {
        XDocument Deserialize(string path);

        void Serialize(XDocument document, string path);
    }
}
