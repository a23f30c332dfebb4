/*
 * Encrypts and decrypts whole XmlDocuments, returning a document each way, and tests whether a
 * document is encrypted.
 */
using System.Xml;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IXmlEncryptionStrategyRuntime: IEncryptionStrategyBase
    {
        XmlDocument DecryptDocument(XmlDocument xmlDocument);
        XmlDocument EncryptDocument(XmlDocument xmlDocument);
        bool IsDocumentEcrypted(XmlDocument document);
    }
}
