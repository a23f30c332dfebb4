/*
 * Converts between the XmlDocument/XmlNode model and LINQ to XML by streaming one tree into the
 * other. The DOM-to-LINQ methods write the DOM into an XDocument's writer. The LINQ-to-DOM methods
 * load a new XmlDocument from the element's or document's reader. The two whole-document
 * converters also copy the XML declaration across explicitly.
 */
using System.Xml.Linq;
using System.Linq;
using Core.Utilities.Assertion;

namespace System.Xml
{
	/// <summary>
	/// Convenient extension methods to convert System.Xml.XmlDocument objects to/from System.Xml.Linq.XDocument
	/// </summary>
	public static class XmlDocumentExtensions
	{
	    /// <summary>
        /// Copies nodes from the XML DOM XmlNode instance into a new XLinq XElement
        /// </summary>
        /// <param name="node"> The XML Dom XmlNode servingas the XInclude copy source</param>
        /// <returns> The copied XLinq XElement</returns>
        public static XElement GetXElement(this XmlNode node)
        {
            Assert.IsNotNull(node);
            var xdoc = new XDocument();
            using (var xmlWriter = xdoc.CreateWriter())
            {
                node.WriteTo(xmlWriter);
            }
            // The returned element is the root of a temporary XDocument and still belongs to it.
            return xdoc.Root;
        }

        public static XmlNode GetXmlNode(this XElement element)
        {
            Assert.IsNotNull(element);
            using (var xmlReader = element.CreateReader())
            {
                var xdoc = new XmlDocument();
                xdoc.Load(xmlReader);
                // The whole XmlDocument is returned as the XmlNode, not its DocumentElement.
                return xdoc;
            }
        }

        public static XDocument ToXDocument(this XmlDocument document)
        {
            Assert.IsNotNull(document);
            var xdoc = new XDocument();
            using (var xw = xdoc.CreateWriter())
	            document.WriteTo(xw);

			// Only the first declaration among the top-level nodes is used, and its version,
			// encoding and standalone values are copied as strings.
			var decl = document.ChildNodes.OfType<XmlDeclaration>().FirstOrDefault();
			if (decl != null)
				xdoc.Declaration = new XDeclaration(decl.Version, decl.Encoding, decl.Standalone);

            return xdoc;
        }

        public static XmlDocument ToXmlDocument(this XDocument document)
        {
            Assert.IsNotNull(document);
            using (var reader = document.CreateReader())
            {
                var doc = new XmlDocument();
                doc.Load(reader);

                if (document.Declaration != null)
                {
                    var decl = doc.CreateXmlDeclaration(document.Declaration.Version, 
                                                        document.Declaration.Encoding,
                                                        document.Declaration.Standalone);
	                // The declaration is inserted before the first child so it sits at the top of
	                // the document.
	                doc.InsertBefore(decl, doc.FirstChild);
                }

                return doc;
            }
        }
	}
}
