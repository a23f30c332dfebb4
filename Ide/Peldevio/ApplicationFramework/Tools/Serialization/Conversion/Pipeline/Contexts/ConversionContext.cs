/*
 * Holds the XML document that a conversion step reads and edits. Derived contexts pass their
 * document up through the constructor, which stores it without checks, and XmlDocument reads it
 * back.
 */
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts
{
    internal class ConversionContext
    {
        #region Fields

        private readonly XDocument xmlDocument;

        #endregion

        #region Constructors

        public ConversionContext(XDocument xmlDocument)
        {
            this.xmlDocument = xmlDocument;
        }

        #endregion

        #region Properties

        public XDocument XmlDocument => xmlDocument;

        #endregion
    }
}
