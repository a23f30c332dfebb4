using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Interfaces;


namespace Peldevio.ApplicationFramework.Tools.Symbol.Service
{
   
    /// <summary>
    /// Symbol info class retrieving symbol info from .nsf file
    /// </summary>
    public class SymbolInfoFactory : SymbolInfoFactoryCF
    {
        private BitmapHelper bitmapHelper;
        
        private AnimatedGifHelper animationHelper;

        /// <summary>
        /// Creates a symbol info from the symbol metadata file.
        /// </summary>
        /// <param name="symbolName"></param>
        /// <param name="symbolStream">Symbol image</param>
        /// <param name="infoFileStream">Symbol metadatafile</param>
        /// <param name="isVectorSymbol">True if it is a vector symbol</param>
        public virtual ISymbolInfo CreateSymbolInfo(string symbolName, Stream symbolStream, Stream infoFileStream, bool isVectorSymbol)
        {
            // The stream is prepared before XmlReader reads it, because the metadata stream may
            // already have been read before it is passed in.
            InitializeStream(infoFileStream);
            using (var xmlReader = XmlReader.Create(infoFileStream))
            {
                // The first SymbolInfo element whose normalised SymbolName equals symbolName is
                // chosen. An element without a SymbolName attribute throws a
                // NullReferenceException.
                var symbolInfo = XDocument.Load(xmlReader).Descendants("SymbolInfo")
                    .Where(si => GetSymbolName(si.Attribute("SymbolName").Value) == symbolName)
                    .FirstOrDefault();
                return ParseSymbol(symbolInfo, (fileName, name, transparent, width, height) =>
                {
                    if (isVectorSymbol)
                    {
                        // For vector symbols the image stream is disposed here after its text is
                        // read. Bitmap symbols keep the stream open, because SymbolInfo loads from
                        // it later.
                        using (symbolStream)
                        {
                            using (var streamReader = new StreamReader(symbolStream, true))
                            {
                                // The stream is prepared before ReadToEnd, so the full markup is
                                // read even if the stream was read earlier.
                                InitializeStream(symbolStream);
                                // The file name is empty because the markup comes from the stream
                                // and not from a file.
                                return new VectorSymbolInfo(symbolName, string.Empty, streamReader.ReadToEnd());
                            }
                        }
                    }
                    else
                    {
                        return new SymbolInfo(symbolName, width, height, transparent, symbolStream);
                    }
                }) as ISymbolInfo;
            }
        }

        /// <summary>
        /// Holds the animation helper class needed for getting animated symbol into the .nsf file
        /// </summary>
        protected internal AnimatedGifHelper AnimationHelper
        {
            // The helper is created on first use unless one was assigned before, so a replacement
            // can be injected.
            get { return animationHelper ?? (animationHelper = new AnimatedGifHelper()); }
            set { animationHelper = value; }
        }

        /// <summary>
        /// Holds the bitmap helper class needed for getting the symbol into the .nsf file
        /// </summary>
        protected internal BitmapHelper BitmapHelper
        {
            get { return bitmapHelper ?? (bitmapHelper = new BitmapHelper()); }
            set { bitmapHelper = value; }
        }
    }
}
