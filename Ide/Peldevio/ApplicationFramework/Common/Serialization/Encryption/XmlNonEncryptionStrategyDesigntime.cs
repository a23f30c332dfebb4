/*
 * Design-time XML strategy that performs no encryption: both transforms return the given document
 * unchanged, and every document is reported as not encrypted.
 */
using System.Xml;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Serialization.Encryption
{
    public class XmlNonEncryptionStrategyDesigntime : IXmlEncryptionStrategyDesigntime
    {
        #region IXmlEncryptionStrategyDesigntime Members

        public XmlDocument DecryptDocument(XmlDocument xmlDocument)
        {
            // Returns the same instance, so later changes by the caller also affect the input
            // document.
            return xmlDocument;
        }

        public XmlDocument EncryptDocument(XmlDocument xmlDocument)
        {
            return xmlDocument;
        }

        public bool IsDocumentEcrypted(XmlDocument document)
        {
            return false;
        }

        #endregion

        public bool StrategyIsEncrypted
        {
            get { return false; }
        }
    }
}
