using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Symbol
{
    /// <summary>
    /// This is the base class for parsing the symbol XML file
    /// </summary>
    public class SymbolInfoFactoryCF
    {
        /// <summary>
        /// Parses the symbols.
        /// </summary>
        /// <param name="infoFileStream">The info file stream.</param>
        /// <returns>An <see cref="IEnumerable{ISymbolInfoCF}"/>.</returns>
        public IEnumerable<ISymbolInfoCF> ParseSymbols(Stream infoFileStream)
        {
            InitializeStream(infoFileStream);
            using (var reader = XmlReader.Create(infoFileStream))
            {
                var element = XDocument.Load(reader).Descendants(SymbolInfoCF.RootTagName).FirstOrDefault();
                if (element != null)
                {
                    foreach (var node in element.Elements(SymbolInfoCF.SymbolGroup))
                    {
                        yield return ParseSymbol(node, (fileName, symbolName, transparent, @with, height) => new SymbolInfoCF(symbolName, fileName, @with, height, transparent));
                    }
                }
            }
        }

        /// <summary>
        /// Parses a symbol with the specified xml element.
        /// </summary>
        /// <param name="xmlElement">The XML element.</param>
        /// <param name="createDelegate">An instance of the delegate <see cref="CreateSymbolInfoDelegate" />.</param>
        /// <returns>An <see cref="ISymbolInfoCF" />.</returns>
        protected ISymbolInfoCF ParseSymbol(XElement xmlElement, CreateSymbolInfoDelegate createDelegate)
        {
            var fileName = xmlElement.Attribute(SymbolInfoCF.FileNameAttribute).Value;
            var symbolName = GetSymbolName(fileName);
            var isTransparent = default(bool);
            var height = default(int);
            var width = default(int);
            ISymbolInfoCF symbolInfoCF = default(ISymbolInfoCF);
            isTransparent = bool.Parse(xmlElement.Attribute(SymbolInfoCF.TransparentAttribute).Value);
            width = int.Parse(xmlElement.Attribute(SymbolInfoCF.WithAttribute).Value);
            height = int.Parse(xmlElement.Attribute(SymbolInfoCF.HeightAttribute).Value);
            symbolInfoCF = createDelegate(fileName, symbolName, isTransparent, width, height);
            foreach (XElement node in xmlElement.Elements(SymbolInfoCF.FrameGroup))
            {
              ISymbolFrameInfo symbolFrameInfo = new SymbolFrameInfo(System.TimeSpan.Parse(node.Attribute(SymbolInfoCF.TimeAttribute).Value));
              symbolInfoCF.Frames.Add(symbolFrameInfo);
            }
            return symbolInfoCF;
        }

        /// <summary>
        /// Gets the name of the symbol.
        /// </summary>
        /// <param name="symbolFileName">Name of the symbol file.</param>
        /// <returns>A <see cref="string"/>.</returns>
        protected string GetSymbolName(string symbolFileName)
        {
            return Path.GetFileNameWithoutExtension(symbolFileName);
        }

        /// <summary>
        /// Initializes the stream.
        /// </summary>
        /// <param name="infoFileStream">The info file stream.</param>
        protected void InitializeStream(Stream infoFileStream)
        {
            if (infoFileStream.CanSeek && infoFileStream.Position != 0L)
                infoFileStream.Position = 0L;
        }

        /// <summary>
        /// The delegate for create symbol information.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="symbolName">Name of the symbol.</param>
        /// <param name="transparent">if set to <c>true</c> [transparent].</param>
        /// <param name="with">The with.</param>
        /// <param name="height">The height.</param>
        /// <returns>A <see cref="ISymbolInfoCF"/>.</returns>
        protected delegate ISymbolInfoCF CreateSymbolInfoDelegate(string fileName, string symbolName, bool transparent, int with, int height);
    }
}
