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
        /// Loads the document through the project's document loader (DocumentIoHelper and its callers name it
        /// LoadDocument; LoadPeldevioDocument here before).
        /// </summary>
        XDocument LoadDocument(string fileName);
        /// <summary>
        /// Loads the document through the serializer's type-only resolver.
        /// </summary>
        XDocument LoadUsingTypeOnlyResolver(string fileName);
        /// <summary>
        /// Loads the document with its whitespace preserved.
        /// </summary>
        XDocument DirectLoad(string fileName);
    }
}
