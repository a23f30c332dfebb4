/*
 * Serves symbol bitmaps from a compressed archive to the rest of the application through
 * ISymbolServiceCF. Run loads Symbols.zip from the startup folder into one CompressedBitmaps store
 * held in LazyCF. Every lookup, transparency check, close and draw call then goes through that
 * store. Plain symbols are keyed by name plus a suffix chosen by the graphics quality setting, and
 * animated symbols by a folder prefix. The interface members are explicit and forward to protected
 * virtual methods or to Draw, which takes the Graphics device context for the length of one
 * drawing call.
 */
using System;
using System.Drawing;
using System.IO;
using log4net;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Runtime;

namespace Peldevio.ApplicationFramework.Tools.Symbol
{
    /// <summary>
    /// This class is responsible for storing the symbols.
    /// </summary>
    public class SymbolServiceCF : ToolBase, ISymbolServiceCF
    {
        #region Constants

        /// <summary>
        /// The general xml filename
        /// </summary>
        public const string XmlFileName = "Symbols.xml";
        /// <summary>
        /// Archive name that Load joins to a folder path. It stays private, while XmlFileName is
        /// public and is also read by SymbolStorageItem.
        /// </summary>
        private const string SymbolZipFileName = "Symbols.zip";

        #endregion

        private static readonly ILog Logger = LogManager.GetLogger(typeof(SymbolServiceCF));

        /// <summary>
        /// The single store shared by lookups, transparency checks, closing and drawing. It is
        /// built by the factory given to LazyCF and reached only through Value.
        /// </summary>
        private readonly LazyCF<ICompressedBitmaps> m_symbols;

        private INativeBitmap m_defaultImage;
        /// <summary>
        /// Cached by EmptyBitmap and returned for null or empty symbol names.
        /// </summary>
        private NativeBitmap m_emptyBitmap;

        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolServiceCF" /> class.
        /// </summary>
        public SymbolServiceCF()
        {
            m_symbols = new LazyCF<ICompressedBitmaps>(() => new CompressedBitmaps());
        }

        #region Properties

        private NativeBitmap EmptyBitmap
        {
            get
            {
                if (m_emptyBitmap == null)
                {
                    // Zero-sized bitmap with empty names, created on the first request and reused
                    // after that, so repeated empty-name lookups share one instance.
                    m_emptyBitmap = new NativeBitmap(string.Empty, string.Empty, null, 0, 0, null);
                }
                return m_emptyBitmap;
            }
        }

        #endregion

        protected virtual INativeBitmap DefaultImage
        {
            get
            {
                // Created on first access and kept. A subclass can override the property to supply
                // another image.
                return m_defaultImage ??
                       (m_defaultImage = new NativeBitmap(string.Empty, string.Empty, null, 0, 0, null));
            }
        }

        #region ISymbolServiceCF

        protected override void Run()
        {
            // Fills the store before base.Run executes, so symbol lookups made during the base run
            // steps find the archive already loaded.
            Load(PeldevioApplication.StartupPath);
            base.Run();
        }


        protected override void RegisterServices()
        {
            // Registers under ISymbolServiceCF, the type that SymbolStorageItem later asks the
            // service container for.
            this.RegisterService(typeof(ISymbolServiceCF));
            base.RegisterServices();
        }

        protected virtual INativeBitmap GetSymbol(string symbolName)
        {
            if (string.IsNullOrEmpty(symbolName))
            {
                // Null or empty names return the shared empty bitmap without touching the store.
                return EmptyBitmap;
            }

            // The key is the name plus a quality suffix. In Low quality mode "Arrow" becomes
            // "Arrow_Low.png"; in any other mode it becomes "Arrow.png".
            return m_symbols.Value.UnzipBitmap(symbolName + GetQualityName());
        }

        protected virtual INativeBitmap GetAnimationSymbol(string symbolName)
        {
            if (string.IsNullOrEmpty(symbolName))
            {
                return EmptyBitmap;
            }

            // Animated symbols are keyed under a folder prefix and get no quality suffix, so
            // "Spin" becomes "AnimatedSymbols/Spin".
            return m_symbols.Value.UnzipBitmap(string.Format("AnimatedSymbols/{0}", symbolName));
        }

        protected virtual void Load(string path)
        {
            // The archive must sit in the given folder under the fixed name Symbols.zip.
            // XmlFileName is passed to the store together with the archive path.
            var _xmlSymbols = Path.Combine(path, SymbolZipFileName);
            m_symbols.Value.Load(_xmlSymbols, XmlFileName);
        }

        protected virtual bool IsTransparent(string symbolName)
        {
            // Uses the same key as GetSymbol, so the flag belongs to the same quality variant that
            // GetSymbol returns for this name.
            return m_symbols.Value.IsTransparent(symbolName + GetQualityName());
        }

        protected virtual bool IsAnimationTransparent(string symbolName)
        {
            return m_symbols.Value.IsTransparent(string.Format("AnimatedSymbols/{0}", symbolName));
        }

        #endregion ISymbolServiceCF

        #region private members

        private static string GetQualityName()
        {
            // The project setting is read on every call, so a change of quality mode affects the
            // next lookup and transparency check.
            return GlobalsBase.Instance.ProjectSettings.GraphicsQualityMode == GraphicsQualityMode.Low
                ? "_Low.png"
                : ".png";
        }

        /// <summary>
        /// release unused bitmaps from memory
        /// </summary>
        private void CloseSymbol(INativeBitmap symbolBitmap)
        {
            // Hands the bitmap back to the same store that produced it.
            m_symbols.Value.CloseBitmap(symbolBitmap);
        }

        #endregion

        #region ISymbolServiceCF Members

        /// <summary>
        /// The explicit interface members only forward, so subclasses change behaviour by
        /// overriding the protected virtual methods.
        /// </summary>
        INativeBitmap ISymbolServiceCF.GetSymbol(string symbolName)
        {
            return GetSymbol(symbolName);
        }

        INativeBitmap ISymbolServiceCF.GetAnimationSymbol(string symbolName)
        {
            return GetAnimationSymbol(symbolName);
        }

        bool ISymbolServiceCF.IsTransparent(string symbolName)
        {
            return IsTransparent(symbolName);
        }

        bool ISymbolServiceCF.IsAnimationTransparent(string symbolName)
        {
            return IsAnimationTransparent(symbolName);
        }

        void ISymbolServiceCF.Load(string path)
        {
            Load(path);
        }

        INativeBitmap ISymbolServiceCF.DefaultImage { get { return DefaultImage; } }

        void ISymbolServiceCF.CloseSymbol(INativeBitmap symbolBitmap)
        {
            CloseSymbol(symbolBitmap);
        }

        #endregion


        string ISymbolServiceCF.GetZipArchive(string path, Core.Api.Platform.TargetPlatform platform)
        {
            // Archive building is not available in this implementation, so this member throws
            // NotSupportedException, as does GetZipArchiveEncryptedMd5FilePath below.
            throw new NotSupportedException();
        }

        string ISymbolServiceCF.GetZipArchiveEncryptedMd5FilePath(string symbolZipFileFullPath)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Each drawing overload passes its arguments unchanged to the matching store method,
        /// inside a Draw call that supplies the device context.
        /// </summary>
        void ISymbolServiceCF.DrawImage(Graphics graphics, INativeBitmap bitmap, Rectangle rectangle) => Draw(graphics, hdc => m_symbols.Value.DrawImage(hdc, bitmap, rectangle));

        void ISymbolServiceCF.DrawImage(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle) => Draw(graphics, hdc => m_symbols.Value.DrawImage(hdc, bitmap, destinationRectangle, sourceRectangle));

        void ISymbolServiceCF.DrawImage(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Rectangle clipRectangle) => Draw(graphics, hdc => m_symbols.Value.DrawImage(hdc, bitmap, destinationRectangle, sourceRectangle, clipRectangle));

        void ISymbolServiceCF.DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle rectangle) => Draw(graphics, hdc => m_symbols.Value.DrawImageTransparent(hdc, bitmap, rectangle));

        void ISymbolServiceCF.DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle rectangle, Color transparentColor) => Draw(graphics, hdc => m_symbols.Value.DrawImageTransparent(hdc, bitmap, rectangle, transparentColor));

        void ISymbolServiceCF.DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle) => Draw(graphics, hdc => m_symbols.Value.DrawImageTransparent(hdc, bitmap, destinationRectangle, sourceRectangle));

        void ISymbolServiceCF.DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Color transparentColor) => Draw(graphics, hdc => m_symbols.Value.DrawImageTransparent(hdc, bitmap, destinationRectangle, sourceRectangle, transparentColor));

        void ISymbolServiceCF.DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Rectangle clipRectangle) => Draw(graphics, hdc => m_symbols.Value.DrawImageTransparent(hdc, bitmap, destinationRectangle, sourceRectangle, clipRectangle));

        void ISymbolServiceCF.DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Rectangle clipRectangle, Color transparentColor) => Draw(graphics, hdc => m_symbols.Value.DrawImageTransparent(hdc, bitmap, destinationRectangle, sourceRectangle, clipRectangle, transparentColor));

        /// <summary>
        /// Draws through the device context of <paramref name="graphics"/>.
        /// </summary>
        private static void Draw(Graphics graphics, Action<IntPtr> draw)
        {
            // The handle is obtained and released around a single drawing action. Drawing through
            // the Graphics object's own methods is not allowed while the handle is held.
            IntPtr hdc = graphics.GetHdc();
            draw(hdc);
            graphics.ReleaseHdc(hdc);
        }
    }
}
