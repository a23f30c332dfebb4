using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Loads a project document, decrypting it when it is stored encrypted (XDocumentLoader implements it).
    /// </summary>
    public interface IXDocumentLoader
    {
        XDocument Load(string path);
    }
}
