using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces
{
    /// <summary>
    /// Loads and saves the XML documents of a project during conversion.
    /// </summary>
    internal interface IDocumentIoHelper
    {
        void SaveDocument(XDocument document, string fileName);
        /// <summary>
        /// Saves the document with no leading XML declaration.
        /// </summary>
        void SaveDocumentWithoutXmlDeclaration(XDocument document, string fileName);
        XDocument LoadPeldevioDocument(string fileName);
        XDocument LoadXmlProjectFile(string fileName);
        /// <summary>
        /// Loads the document with its whitespace preserved.
        /// </summary>
        XDocument LoadDocumentPreserveWhitespaces(string fileName);
    }
}
