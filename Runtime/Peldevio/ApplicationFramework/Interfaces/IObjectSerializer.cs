using System.Xml;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Writes an object in the serialized XML form that <see cref="IObjectDeserializer"/> reads.
    /// </summary>
    public interface IObjectSerializer : IObjectDeserializer
    {
        string SerializeToString(object objectToSerialize);

        void SerializeToFile(object objectToSave, string filePath);

        XmlDocument Load(string fileName);
    }
}
