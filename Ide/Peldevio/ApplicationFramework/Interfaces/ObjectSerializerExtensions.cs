using System.Xml;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Loads a project document through a serializer (which decrypts it and reads it without resolving external
    /// entities) as an XDocument, as the conversion's document helpers call it.
    /// </summary>
    public static class ObjectSerializerExtensions
    {
        public static XDocument LoadXDocumentSafe(this IObjectSerializer serializer, string fileName)
        {
            return serializer.Load(fileName).ToXDocument();
        }
    }
}
