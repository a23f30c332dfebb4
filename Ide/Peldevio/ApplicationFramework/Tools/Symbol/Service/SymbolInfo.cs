/*
 * Raster symbol description that loads its bitmap lazily, from the file at FileName or from a
 * stream given at construction, and hands it out through ISymbolInfo. The plain image is cached on
 * first read. The transparent copy is derived from it and cached only once the bitmap has finished
 * downloading. The stream accessor returns the given stream, or otherwise opens the file again.
 * The vector members report that this is not a vector symbol.
 */
using System;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Symbol.Service;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Graphics;

namespace Peldevio.ApplicationFramework.Tools.Symbol.Service
{
    /// <summary>
    /// Class combining a symbol and symbolinfo.
    /// </summary>
    [Core.Component.Api.ComponentModel.NotRenamable]
    public class SymbolInfo : SymbolInfoCF, ISymbolInfo, ISymbolInfoCF
    {
        /// <summary>
        /// Set only by the stream constructor; when it is null, the symbol is read from FileName
        /// instead.
        /// </summary>
        private readonly Stream bitmapStream;



        private Common.Graphics.BitmapHelper bitmapHelper;

        /// <summary>
        /// Property for holding the Bitmap helper class for loading symbol files.
        /// </summary>
        public Common.Graphics.BitmapHelper BitmapHelper
        {
            // Created on first use when none has been assigned; assigning one beforehand makes
            // loadSymbol use it instead.
            get { return bitmapHelper ?? (bitmapHelper = new Common.Graphics.BitmapHelper()); }
            set { bitmapHelper = value; }
        }

        private BitmapSource symbolCache;
        private BitmapSource symbol
        {
            get { return symbolCache ?? (symbolCache = loadSymbol()); }
        }

        private BitmapSource transparentSymbolCache;
        private BitmapSource transparentSymbol
        {
            get
            {
                if (transparentSymbolCache != null)
                    return transparentSymbolCache;
                // If the plain image was never read, a fresh load is made here but not stored in
                // symbolCache, so a later read of symbol loads again.
                var sym = symbolCache ?? loadSymbol();
                // While the bitmap is still downloading, nothing is cached and null is returned,
                // so a later read tries again.
                if (!sym.IsDownloading)
                    transparentSymbolCache = Common.Graphics.BitmapHelper.MakeTransparent(sym);
                else
                    return null;
                return transparentSymbolCache;
            }
        }

        private Stream symbolStream
        {
            get
            {
                // Without a given stream, each read opens a new read-only FileStream on FileName,
                // so every caller gets its own stream.
                return bitmapStream ?? new FileStream(FileName, FileMode.Open, FileAccess.Read);
            }
        }

        /// <summary>
        /// Constructor for the SymbolInfo, which can only be used in tests
        /// </summary>
        /// <param name="usedInTest"></param>
        public SymbolInfo(bool usedInTest)
        {
            // Throws unless the flag is true; the fixed name and relative path below point at an
            // image in the TestSymbols folder.
            if (!usedInTest)
                throw new ApplicationException("Not intended for Runtime use!");
            FileName = @"TestSymbols\PeldevioButtonTestSymbol.png";
            SymbolName = "PeldevioButtonTestSymbol";
        }

        /// <summary>
        /// Constructor for the SymbolInfo
        /// </summary>
        /// <param name="symbolName"></param>
        /// <param name="fileName"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="transparent"></param>
        public SymbolInfo(string symbolName, string fileName, int width, int height, bool transparent)
            : base(symbolName, fileName, width, height, transparent)
        {}

        /// <summary>
        /// Constructor for Symboles with bitmap streams
        /// </summary>
        /// <param name="symbolName"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="transparent"></param>
        /// <param name="bitmapStream"></param>
        public SymbolInfo(string symbolName, int width, int height, bool transparent, Stream bitmapStream)
            : base(symbolName, string.Empty, width, height, transparent)
        {
            // Rejecting null keeps the rule that a non-null bitmapStream marks a stream-based
            // symbol, which loadSymbol and symbolStream depend on.
            if(bitmapStream==null)
                throw new ArgumentNullException("Bitmap stream cannot be null!");
        
            this.bitmapStream = bitmapStream;
        }

        private BitmapSource loadSymbol()
        {
            if (bitmapStream == null)
                return BitmapHelper.CreateBitmapSource(FileName);
            else
                return BitmapHelper.CreateBitmapSourceFromStream(bitmapStream);
        }

        BitmapSource ISymbolInfo.Symbol
        {
            get { return symbol; }
        }

        BitmapSource ISymbolInfo.TransparentSymbol
        {
            get { return transparentSymbol; }
        }

        Stream ISymbolInfo.SymbolStream { get { return symbolStream; } }

        /// <summary>
        /// Raster symbols have no vector form, so these members report null and false.
        /// </summary>
        FrameworkElement ISymbolInfo.VectorSymbol { get { return null; } }

        bool ISymbolInfo.IsVectorSymbol { get { return false; } }
    }
}
