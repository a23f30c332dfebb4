/*
 * Reads and writes XDocument files through an encryption strategy. Saving converts the XDocument
 * to an XmlDocument, encrypts it and writes the result to the path; loading reverses those steps.
 * The strategy is fetched once from the factory in the constructor and is shared by both
 * directions. The interface members are explicit implementations that forward to the private
 * methods, so callers reach them only through IRunTimeXmlSerializationWrapper.
 */
#region Using Directives

using System.Xml;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Serialization;

#endregion

namespace Peldevio.ApplicationFramework.Common.Serialization
{
    public class RunTimeXmlSerializationWrapperCF : IRunTimeXmlSerializationWrapper
    {
        private readonly IXmlEncryptionStrategyRuntime encryptionStrategyRuntime_m;

        public RunTimeXmlSerializationWrapperCF(IEncryptionStrategyFactory encryptionStrategyFactory)
        {
            // The strategy is resolved once here, and every Serialize and Deserialize call on this
            // instance uses that same strategy.
            encryptionStrategyRuntime_m = encryptionStrategyFactory.GetEncryptionStrategy<IXmlEncryptionStrategyRuntime>(true);
        }

        /// <summary>
        /// Deserialize the xd document from a predefined xml file.
        /// </summary>
        private XDocument Deserialize(string path)
        {
            // The file is parsed as plain XML before decryption, so the encrypted form on disk
            // must still be well-formed XML.
            var encryptedDocument = XDocument.Load(path).ToXmlDocument();

            var decryptedDocument = encryptionStrategyRuntime_m.DecryptDocument(encryptedDocument);
            return decryptedDocument.ToXDocument();
        }

        /// <summary>
        /// Serialize the xd document in a predefined xml file.
        /// </summary>
        private void Serialize(XDocument document, string path)
        {
            var sourceDocument = document.ToXmlDocument();
            var encryptedDocument = encryptionStrategyRuntime_m.EncryptDocument(sourceDocument);
            encryptedDocument.ToXDocument().Save(path);
        }

        void IRunTimeXmlSerializationWrapper.Serialize(XDocument document, string path)
        {
            Serialize(document, path);
        }

        XDocument IRunTimeXmlSerializationWrapper.Deserialize(string path)
        {
            return Deserialize(path);
        }
    }

}
