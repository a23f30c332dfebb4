/*
 * Passes documents through in both directions unchanged and always reports them as not encrypted.
 */
using System.Xml;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Serialization.Encryption
{
    public class XmlNonEncryptionStrategyRuntime : IXmlEncryptionStrategyRuntime
    {
        XmlDocument IXmlEncryptionStrategyRuntime.DecryptDocument(XmlDocument xmlDocument)
        {
            return xmlDocument;
        }

        XmlDocument IXmlEncryptionStrategyRuntime.EncryptDocument(XmlDocument xmlDocument)
        {
            return xmlDocument;
        }

        bool IXmlEncryptionStrategyRuntime.IsDocumentEcrypted(XmlDocument document)
        {
            return false;
        }

        /// <summary>
        /// Returning false makes the factory also register this strategy as the non-encrypting
        /// choice.
        /// </summary>
        public bool StrategyIsEncrypted
        {
            get { return false; }
        }
    }
}
