/*
 * Serves symbol and animation bitmaps from a compressed archive named Symbols.zip and draws them
 * onto GDI+ Graphics surfaces. Run loads the archive from the application startup path before the
 * base tool run continues. Each lookup turns a name into an entry key of the form
 * "Symbols/Symbol.{name}" or "Animations/Animation.{name}" and hands it to one CompressedBitmaps
 * store held in a LazyCF field. The explicit interface members only forward to protected virtual
 * or private methods, so subclasses can change lookup and loading. Every drawing call takes the
 * device context from the Graphics, passes it to the store and then releases it.
 */
using System;
using System.Drawing;
using System.IO;
using Core.Api.Platform;
using log4net;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Utilities.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Symbol
{
    public class SymbolService : ToolBase, ISymbolServiceCF
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof (SymbolService));

        /// <summary>
        /// Joined to the folder passed to Load; when loading happens through Run that folder is the
        /// application startup path.
        /// </summary>
        private const string FileName = "Symbols.zip";
        public const string XmlFileName = "Symbols.xml";

        /// <summary>
        /// Returned for null or empty names; built on first access with empty strings, a zero
        /// handle and zero size, and the same instance is returned on every later call.
        /// </summary>
        private NativeBitmap EmptyBitmap
        {
            get
            {
                if (_emptyBitmap == null)
                {
                    _emptyBitmap = new NativeBitmap(string.Empty, string.Empty, IntPtr.Zero, 0, 0, null);
                }

                return _emptyBitmap;
            }
        }

        /// <summary>
        /// A separate instance from EmptyBitmap even though it is built with the same arguments, so
        /// comparing against one never matches the other; it is virtual so a subclass can supply a
        /// real fallback image, and callers reach it through the interface.
        /// </summary>
        protected virtual INativeBitmap DefaultImage
        {
            get
            {
                if (_defaultImage == null)
                {
                    _defaultImage = new NativeBitmap(string.Empty, string.Empty, IntPtr.Zero, 0, 0, null);
                }

                return _defaultImage;
            }
        }

        private INativeBitmap _defaultImage;
        private NativeBitmap _emptyBitmap;
        /// <summary>
        /// Every lookup, transparency check, close and draw in this class goes through Value on
        /// this one field, so they all share whatever archive the last Load opened.
        /// </summary>
        private readonly LazyCF<ICompressedBitmaps> _compressedBitmaps = new LazyCF<ICompressedBitmaps>(() => new CompressedBitmaps());

        /// <summary>
        /// Loading comes first so the archive is opened before the base run continues.
        /// </summary>
        protected override void Run()
        {
            Load(PeldevioApplication.StartupPath);
            base.Run();
        }

        /// <summary>
        /// Registers this instance under ISymbolServiceCF before the base class registers its own
        /// services.
        /// </summary>
        protected override void RegisterServices()
        {
            RegisterService(typeof(ISymbolServiceCF));
            base.RegisterServices();
        }

        #region ISymbolServiceCF Members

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

        INativeBitmap ISymbolServiceCF.DefaultImage
        {
            get { return DefaultImage;  }
        }

        void ISymbolServiceCF.CloseSymbol(INativeBitmap symbol)
        {
            CloseSymbol(symbol);
        }

        /// <summary>
        /// Building archives is not offered by this class; both archive members throw
        /// NotSupportedException for any argument.
        /// </summary>
        string ISymbolServiceCF.GetZipArchive(string symbolsFolderPath, TargetPlatform buildTarget)
        {
            throw new NotSupportedException();
        }

        string ISymbolServiceCF.GetZipArchiveEncryptedMd5FilePath(string zipArchivePath)
        {
            throw new NotSupportedException();
        }

        void ISymbolServiceCF.DrawImage(Graphics graphics, INativeBitmap bitmap, Rectangle rectangle)
        {
            DrawImage(graphics, bitmap, rectangle);
        }

        void ISymbolServiceCF.DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle rectangle)
        {
            DrawImageTransparent(graphics, bitmap, rectangle);
        }

        void ISymbolServiceCF.DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle rectangle, Color transparentColor)
        {
            DrawImageTransparent(graphics, bitmap, rectangle, transparentColor);
        }

        void ISymbolServiceCF.DrawImage(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle)
        {
            DrawImage(graphics, bitmap, destinationRectangle, sourceRectangle);
        }

        void ISymbolServiceCF.DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle)
        {
            DrawImageTransparent(graphics, bitmap, destinationRectangle, sourceRectangle);
        }

        void ISymbolServiceCF.DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Color transparentColor)
        {
            DrawImageTransparent(graphics, bitmap, destinationRectangle, sourceRectangle, transparentColor);
        }

        void ISymbolServiceCF.DrawImage(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Rectangle clipRectangle)
        {
            DrawImage(graphics, bitmap, destinationRectangle, sourceRectangle, clipRectangle);
        }

        void ISymbolServiceCF.DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Rectangle clipRectangle)
        {
            DrawImageTransparent(graphics, bitmap, destinationRectangle, sourceRectangle, clipRectangle);
        }

        void ISymbolServiceCF.DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Rectangle clipRectangle, Color transparentColor)
        {
            DrawImageTransparent(graphics, bitmap, destinationRectangle, sourceRectangle, clipRectangle, transparentColor);
        }

        #endregion

        /// <summary>
        /// A null or empty name returns the shared EmptyBitmap without touching the archive;
        /// otherwise the name becomes a key, so "Arrow" is looked up as "Symbols/Symbol.Arrow".
        /// </summary>
        protected virtual INativeBitmap GetSymbol(string symbolName)
        {
            if (string.IsNullOrEmpty(symbolName))
            {
                return EmptyBitmap;
            }

            return _compressedBitmaps.Value.UnzipBitmap(string.Format("Symbols/Symbol.{0}", symbolName));
        }

        /// <summary>
        /// Same shape as GetSymbol but under the animation folder, so "Spin" is looked up as
        /// "Animations/Animation.Spin"; null or empty also returns EmptyBitmap.
        /// </summary>
        protected virtual INativeBitmap GetAnimationSymbol(string symbolName)
        {
            if (string.IsNullOrEmpty(symbolName))
            {
                return EmptyBitmap;
            }

            return _compressedBitmaps.Value.UnzipBitmap(string.Format("Animations/Animation.{0}", symbolName));
        }

        /// <summary>
        /// For a path of C:\App the archive opened is C:\App\Symbols.zip; the prefix handed over
        /// matches the one GetSymbol builds, while the animation prefix is not passed here.
        /// </summary>
        protected virtual void Load(string path)
        {
            var fullpath = Path.Combine(path, FileName);

            _compressedBitmaps.Value.Load(fullpath, "Symbols/Symbol.");
        }

        /// <summary>
        /// Unlike GetSymbol there is no null or empty check, so an empty name reaches the store as
        /// the key "Symbols/Symbol.".
        /// </summary>
        protected virtual bool IsTransparent(string symbolName)
        {
            return _compressedBitmaps.Value.IsTransparent(string.Format("Symbols/Symbol.{0}", symbolName));
        }

        /// <summary>
        /// Uses the same animation key format as GetAnimationSymbol, again without the empty-name
        /// shortcut.
        /// </summary>
        protected virtual bool IsAnimationTransparent(string symbolName)
        {
            return _compressedBitmaps.Value.IsTransparent(string.Format("Animations/Animation.{0}", symbolName));
        }

        /// <summary>
        /// Hands the bitmap back to the same store that produced it, so a bitmap from GetSymbol or
        /// GetAnimationSymbol is closed by the store that opened it.
        /// </summary>
        private void CloseSymbol(INativeBitmap symbol)
        {
            _compressedBitmaps.Value.CloseBitmap(symbol);
        }

        /// <summary>
        /// GetHdc locks the Graphics, and other calls on it fail until ReleaseHdc runs, so the
        /// release must follow the store's draw before the Graphics is used again.
        /// </summary>
        private void DrawImage(Graphics graphics, INativeBitmap bitmap, Rectangle rectangle)
        {
            IntPtr hdc = graphics.GetHdc();
            _compressedBitmaps.Value.DrawImage(hdc, bitmap, rectangle);
            graphics.ReleaseHdc(hdc);
        }

        /// <summary>
        /// Same acquire, draw and release order; which colour is treated as transparent is left to
        /// the store, unlike the overloads that take a colour.
        /// </summary>
        private void DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle rectangle)
        {
            IntPtr hdc = graphics.GetHdc();
            _compressedBitmaps.Value.DrawImageTransparent(hdc, bitmap, rectangle);
            graphics.ReleaseHdc(hdc);
        }

        /// <summary>
        /// Passes the caller's colour on to the store as the one to treat as transparent.
        /// </summary>
        private void DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle rectangle, Color transparentColor)
        {
            IntPtr hdc = graphics.GetHdc();
            _compressedBitmaps.Value.DrawImageTransparent(hdc, bitmap, rectangle, transparentColor);
            graphics.ReleaseHdc(hdc);
        }

        /// <summary>
        /// The destination and source rectangles go to the store unchanged, in that order; swapping
        /// them would draw the wrong part of the bitmap or draw it in the wrong place.
        /// </summary>
        private void DrawImage(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle)
        {
            IntPtr hdc = graphics.GetHdc();
            _compressedBitmaps.Value.DrawImage(hdc, bitmap, destinationRectangle, sourceRectangle);
            graphics.ReleaseHdc(hdc);
        }

        /// <summary>
        /// Source-rectangle form of the transparent draw, with the device context held only for the
        /// one store call.
        /// </summary>
        private void DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle)
        {
            IntPtr hdc = graphics.GetHdc();
            _compressedBitmaps.Value.DrawImageTransparent(hdc, bitmap, destinationRectangle, sourceRectangle);
            graphics.ReleaseHdc(hdc);
        }

        private void DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Color transparentColor)
        {
            IntPtr hdc = graphics.GetHdc();
            _compressedBitmaps.Value.DrawImageTransparent(hdc, bitmap, destinationRectangle, sourceRectangle, transparentColor);
            graphics.ReleaseHdc(hdc);
        }

        /// <summary>
        /// Adds a clip rectangle after the destination and source rectangles; all three reach the
        /// store as given.
        /// </summary>
        private void DrawImage(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Rectangle clipRectangle)
        {
            IntPtr hdc = graphics.GetHdc();
            _compressedBitmaps.Value.DrawImage(hdc, bitmap, destinationRectangle, sourceRectangle, clipRectangle);
            graphics.ReleaseHdc(hdc);
        }

        private void DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Rectangle clipRectangle)
        {
            IntPtr hdc = graphics.GetHdc();
            _compressedBitmaps.Value.DrawImageTransparent(hdc, bitmap, destinationRectangle, sourceRectangle, clipRectangle);
            graphics.ReleaseHdc(hdc);
        }

        /// <summary>
        /// The fullest overload, with destination, source, clip and transparent colour, and the
        /// same GetHdc then ReleaseHdc pairing as the others.
        /// </summary>
        private void DrawImageTransparent(Graphics graphics, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Rectangle clipRectangle, Color transparentColor)
        {
            IntPtr hdc = graphics.GetHdc();
            _compressedBitmaps.Value.DrawImageTransparent(hdc, bitmap, destinationRectangle, sourceRectangle, clipRectangle, transparentColor);
            graphics.ReleaseHdc(hdc);
        }
    }
}
