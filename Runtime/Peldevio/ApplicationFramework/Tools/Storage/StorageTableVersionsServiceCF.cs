/*
 * Reads table version information from XML, from either a file path or an already open stream,
 * through an XmlSerializer built for StorageTableVersions. The file method checks that the file
 * exists, opens it and passes the stream to the stream method, which does the actual
 * deserialization. The explicit interface members only forward to these two static methods.
 */
namespace Peldevio.ApplicationFramework.Tools.Storage
{
    using System.IO;
    using System.Xml.Serialization;

    using Peldevio.ApplicationFramework.Interfaces.Storage;

    /// <inheritdoc cref="IStorageTableVersionsServiceCF"/>
    public class StorageTableVersionsServiceCF : IStorageTableVersionsServiceCF
    {
        #region Methods

        /// <summary>
        /// Deserializes the specified file to an <see cref="IStorageTableVersions"/>.
        /// </summary>
        /// <remarks>
        /// Returns <see langword="null"/> if the file doesn't exist.
        /// </remarks>
        protected static IStorageTableVersions DeserializeStorageTableVersionsFile(string path)
        {
            if (!File.Exists(path))
                return null;

            // The using block closes the file after deserialization, also when the serializer
            // throws.
            using (var stream = File.OpenRead(path))
            {
                return DeserializeStorageTableVersionsStream(stream);
            }
        }

        /// <summary>
        /// Deserializes the specified stream to an <see cref="IStorageTableVersions"/>.
        /// </summary>
        private static IStorageTableVersions DeserializeStorageTableVersionsStream(Stream stream)
        {
            // A new serializer is built on each call, so nothing is cached between calls.
            var serializer = new XmlSerializer(typeof(StorageTableVersions));
            var xmlResult = serializer.Deserialize(stream);
            // The cast uses "as", so a result of another type gives null instead of an exception.
            return xmlResult as StorageTableVersions;
        }

        #endregion Methods

        #region IStorageTableVersionsServiceCF

        IStorageTableVersions IStorageTableVersionsServiceCF.DeserializeStorageTableVersionsFile(string path)
        {
            return DeserializeStorageTableVersionsFile(path);
        }

        IStorageTableVersions IStorageTableVersionsServiceCF.DeserializeStorageTableVersionsStream(Stream stream)
        {
            return DeserializeStorageTableVersionsStream(stream);
        }

        #endregion IStorageTableVersionsServiceCF
    }
}
