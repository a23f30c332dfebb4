using System.Xml;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract XmlNonEncryptionStrategyDesigntime and XmlEncryptionStrategyDesigntime implement; the members its callers use.
    /// </summary>
    public interface IXmlEncryptionStrategyDesigntime : IEncryptionStrategyBase
    {
        XmlDocument DecryptDocument(XmlDocument xmlDocumentPlani);
        XmlDocument EncryptDocument(XmlDocument xmlDocumentPlain);
        bool IsDocumentEcrypted(XmlDocument xmlDocument);
    }
}
