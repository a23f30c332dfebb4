using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Peldevio.ApplicationFramework.Transfer.VersionComparer.ProjectVersionTool
{
    /// <summary>
    /// Serializer class for ProjectVersionInfo.
    /// </summary>
    public class ProjectVersionInfoSerializer
    {
        /// <summary>
        /// Serializes the specified ProjectVersionInfo.
        /// </summary>
        /// <param name="projectVersionInfo">Instance of ProjectVersionInfo.</param>
        /// <param name="destinationFilePath">Destination path to save the Serialized ProjectVersionInfo.</param>
        public virtual void Serialize(ProjectVersionInfo projectVersionInfo, string destinationFilePath)
        {
            // FileMode.Create truncates an existing file, so a shorter document leaves no old
            // bytes behind.
            using (Stream stream = File.Open(destinationFilePath, FileMode.Create))
            {
                Serialize(projectVersionInfo, stream);
            }
        }

        /// <summary>
        /// Serializes the specified ProjectVersionInfo.
        /// </summary>
        /// <param name="projectVersionInfo">Instance of ProjectVersionInfo.</param>
        /// <param name="destinationStream">Stream to save the Serialized ProjectVersionInfo.</param>
        public static void Serialize(ProjectVersionInfo projectVersionInfo, Stream destinationStream)
        {
            // The XML is written as indented UTF-8.
            XmlSerializer serializer = new XmlSerializer(typeof(ProjectVersionInfo));
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Encoding = Encoding.UTF8,
                Indent = true
            };
            using (XmlWriter xmlWriter = XmlWriter.Create(destinationStream, settings))
            {
                // remove versual studio default namespaces
                XmlSerializerNamespaces xmlNamespaces = new XmlSerializerNamespaces();
                // An empty prefix mapped to an empty namespace keeps the serializer from adding
                // the xsi and xsd declarations to the root element.
                xmlNamespaces.Add(string.Empty, string.Empty);

                serializer.Serialize(xmlWriter, projectVersionInfo, xmlNamespaces);
            }
        }

        /// <summary>
        /// Deserialize Serialized ProjectVersionInfo.
        /// </summary>
        /// <param name="filePath">Path of the Serilized ProjectVersionInfo.</param>
        /// <returns>ProjectVersionInfo object. Will return null if the Deserialization failed.</returns>
        public virtual ProjectVersionInfo Deserialize(string filePath)
        {
            // The file is opened read-only and closed once deserializing ends, including when it
            // throws.
            using (Stream fileReader = File.OpenRead(filePath))
            {
                return Deserialize(fileReader);
            }

        }

        /// <summary>
        /// Deserialize Serialized ProjectVersionInfo.
        /// </summary>
        /// <param name="sourceStream">Stream of serialized ProjectVersionInfo.</param>
        /// <returns>ProjectVersionInfo object. Will return null if the Deserialization failed.</returns>
        public static ProjectVersionInfo Deserialize(Stream sourceStream)
        {
            // A seekable stream is rewound first, so a stream that was just written can be read
            // back directly. A non-seekable stream is read from its current position.
            if (sourceStream.CanSeek && sourceStream.Position != 0)
                sourceStream.Position = 0;

            XmlSerializer deserializer = new XmlSerializer(typeof(ProjectVersionInfo));
            // Malformed XML throws instead of returning null.
            return deserializer.Deserialize(sourceStream) as ProjectVersionInfo;
        }
    }
}
