/*
 * Serves symbol images by name from the compressed symbol file in the application startup folder,
 * caching one ISymbolInfo per name. Each ISymbolService lookup goes through TryGetOrLoad. A cache
 * hit returns at once. Otherwise GetZipEntry copies the matching archive entry into memory, and
 * LoadSymbol combines it with Entities.xml from the entity archive into a cached ISymbolInfo.
 * Explicit interface members forward to protected virtual members, so a subclass changes behaviour
 * by overriding those. The ISymbolServiceCF bitmap members return fixed values or throw
 * NotSupportedException, while its drawing overloads hand off to the registered IDrawingServiceCF,
 * some under a temporary clip rectangle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Ionic.Zip;
using ZipFile = Ionic.Zip.ZipFile;
using log4net;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.ComponentLibrary;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Texts = Peldevio.ApplicationFramework.Resources.Texts.Texts;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Tools.Symbol.Service
{
    public class SymbolServiceFX : ISymbolService,ISymbolServiceCF
    {
        /// <summary>
        /// Sentinel returned by GetZipEntry when no symbol could be read; TryGetOrLoad compares
        /// against it to detect the not-found case.
        /// </summary>
        private const string _off = @"roundedbutton";
        /// <summary>
        /// Matched exactly and case-sensitively in the entity archive; LoadSymbol throws through
        /// First if no entry has this name.
        /// </summary>
        private const string EntityEntryName = "Entities.xml";

        /// <summary>
        /// Keyed case-insensitively, so "Pump" and "PUMP" share one entry; only LoadSymbol adds to
        /// it.
        /// </summary>
        protected readonly Dictionary<string, ISymbolInfo> m_SymbolDictionary;
        protected SymbolInfoFactory m_SymbolInfoFactory;
        /// <summary>
        /// Serializes reads of the compressed symbol file in GetZipEntry.
        /// </summary>
        private readonly object _compressedFilesLock = new object();
        private BitmapSource _defaultImage;
        private BitmapHelper _bitmapHelper;

        public SymbolServiceFX()
        {
            m_SymbolDictionary = new Dictionary<string, ISymbolInfo>((StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Created on first access unless one was assigned earlier; assigning later changes the
        /// factory used by subsequent loads only.
        /// </summary>
        internal SymbolInfoFactory SymbolInfoFactory
        {
            get { return m_SymbolInfoFactory ?? (m_SymbolInfoFactory =new SymbolInfoFactory()); }
            set { m_SymbolInfoFactory = value; }
        }

        public BitmapHelper BitmapHelper
        {
            get { return _bitmapHelper ?? (_bitmapHelper=new BitmapHelper()); }
            set { _bitmapHelper = value; }
        }

        /// <summary>
        /// Built once from BitmapHelper and cached, so replacing BitmapHelper afterwards does not
        /// change this image.
        /// </summary>
        protected virtual BitmapSource DefaultImageFX
        {
            get { return _defaultImage ?? (_defaultImage = BitmapHelper.CreateEmptyBitmapSource()); }
        }

        /// <summary>
        /// Returns the empty default image rather than null when the name is null or empty or no
        /// symbol can be loaded.
        /// </summary>
        protected virtual BitmapSource GetSymbolFX(string symbolName, bool transparent)
        {
            ISymbolInfo symbolInfo;

            if (!TryGetOrLoad(symbolName, out symbolInfo))
                return DefaultImageFX;

            return !transparent ? symbolInfo.Symbol : symbolInfo.TransparentSymbol;
        }

        /// <summary>
        /// Unlike GetSymbolFX, returns null when the symbol cannot be found.
        /// </summary>
        protected virtual Stream GetSymbolStream(string symbolName)
        {
            ISymbolInfo symbolInfo = null;

            if (!TryGetOrLoad(symbolName, out symbolInfo))
                return null;

            return symbolInfo.SymbolStream;
        }

        /// <summary>
        /// Opens the entity archive on every load and passes its Entities.xml stream, together with
        /// the symbol stream, to the factory. The result is then cached. Dictionary.Add throws if
        /// the name is already cached, so callers must check the cache first, as TryGetOrLoad does.
        /// </summary>
        protected virtual ISymbolInfo LoadSymbol(string symbolName, Stream symbolStream, bool isVectorSymbol)
        {
            ISymbolInfo symbolInfo = null;
            using (var entityStream = GetEntityStream().Entries.First(zipEntry => zipEntry.FileName.Equals(EntityEntryName)).OpenReader())
            {
                symbolInfo = SymbolInfoFactory.CreateSymbolInfo(symbolName, symbolStream, entityStream, isVectorSymbol);
                m_SymbolDictionary.Add(symbolName, symbolInfo);
            }

            return symbolInfo;
        }

        /// <summary>
        /// Returns the first free suffixed name, checked case-insensitively against the cache. With
        /// "Pump" and "Pump_(1)" cached, "Pump_(2)" is returned. Indexes run from 1 to 9999; when
        /// all are taken, an ArgumentException with the translated message is thrown.
        /// </summary>
        protected string GetNewSymbolName(string existingSymbolName)
        {
            for (int index = 1; index < 10000; index++)
            {
                string newName = string.Format("{0}_({1})", existingSymbolName, index);
                if (!m_SymbolDictionary.ContainsKey(newName))
                    return newName;
            }
            throw new ArgumentException(MultiLanguageCFExtension.GetTranslation(Texts.TheSymbolLibraryCannotAddAnotherSymbolWithTheName) + existingSymbolName);
        }

        static readonly ILog log = LogManager.GetLogger(typeof(SymbolServiceFX));

        /// <summary>
        /// On success, returns symbolName and places a copy of the entry in zipStream. If the entry
        /// is missing or reading fails, returns the _off sentinel with a null stream. Entries match
        /// by file name without extension, using ordinal case-sensitive comparison, unlike the
        /// cache.
        /// </summary>
        private string GetZipEntry(string symbolName, out Stream zipStream, out bool isVectorSymbol)
        {
            zipStream = null;
            isVectorSymbol = false;
            try
            {
                lock (_compressedFilesLock)
                {
                    // The archive is reopened for each lookup and disposed when this block ends,
                    // which is why the entry is copied into memory below.
                    using (var zipFile = new ZipArchive(new FileStream(Path.Combine(PeldevioApplication.StartupPath, CompressedFileImportExport.DefaultCompressedFilesName), FileMode.Open, FileAccess.Read), ZipArchiveMode.Read))
                    {
                        var entry = zipFile.Entries.FirstOrDefault(zipEntry => Path.GetFileNameWithoutExtension(zipEntry.Name).Equals(symbolName, StringComparison.Ordinal));
                        if (entry != null)
                        {
                            // A component library entry is itself an archive; the first .bmp
                            // inside it becomes the entry to copy, and the symbol is flagged as
                            // vector.
                            if (ComponentLibraryHelper.IsComponentLibraryFile(entry.Name))
                            {
                                isVectorSymbol = true;
                                ZipArchive cLibZipArchive = new ZipArchive(entry.Open());
                                entry = cLibZipArchive.Entries.FirstOrDefault(zipEntry => zipEntry.Name.EndsWith(@".bmp"));
                            }
                            // Capacity is preset from the entry's uncompressed length.
                            zipStream = new MemoryStream((int)entry.Length);
                            using (var entryStream = entry.Open())
                                entryStream.CopyTo(zipStream);

                            return symbolName;
                        }
                        return _off;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while opening or reading is logged and becomes the not-found
                // result below, including the null entry left by a nested library with no .bmp.
                log.Error("There is a Problem to read Compressed file", ex);
            }
            // Clears a stream that may have been assigned before the failure, so callers never
            // receive a partial copy.
            zipStream = null;
            return _off;
        }

        /// <summary>
        /// Creates a new zip handle for the entity file on each call; LoadSymbol reads from it
        /// straight away.
        /// </summary>
        private ZipFile GetEntityStream()
        {
            return PeldevioZipFile.CreateZipFile(Path.Combine(PeldevioApplication.StartupPath, CompressedFileImportExport.DefaultEntityFileName));
        }

        /// <summary>
        /// No-op by default; reached through ISymbolServiceCF.Load so a subclass can override it.
        /// </summary>
        protected virtual void Load(string path)
        {

        }

        protected virtual string GetZipArchive(string symbolsFolderPath, TargetPlatform buildTarget)
        {
            throw new NotSupportedException("Zip archives of symbols are not supported by this symbol service.");
        }

        protected virtual string GetZipArchiveEncryptedMd5FilePath(string zipArchivePath)
        {
            throw new NotSupportedException("Encrypted MD5 files of symbol archives are not supported by this symbol service.");
        }

        private FrameworkElement GetVectorSymbol(string symbolName)
        {
            ISymbolInfo symbolInfo;

            if (!TryGetOrLoad(symbolName, out symbolInfo) || !symbolInfo.IsVectorSymbol)
                return null;

            return symbolInfo.VectorSymbol;
        }

        /// <summary>
        /// Shared lookup for every symbol getter. Null or empty names fail, and cached names return
        /// directly. Otherwise the archive is read, and the symbol is loaded and cached, so after
        /// one successful load the name is never read from disk again.
        /// </summary>
        private bool TryGetOrLoad(string symbolName, out ISymbolInfo symbolInfo)
        {
            symbolInfo = null;
            if (string.IsNullOrEmpty(symbolName))
                return false;

            if (m_SymbolDictionary.TryGetValue(symbolName, out symbolInfo))
                return true;

            bool isVectorSymbol = false;
            Stream symStream = null;
            // symbolName is replaced by the returned value, which is either the same name or the
            // _off sentinel.
            symbolName = GetZipEntry(symbolName, out symStream, out isVectorSymbol);
            if (symbolName == _off)
                return false;

            symbolInfo = LoadSymbol(symbolName, symStream, isVectorSymbol);

            return symbolInfo != null;
        }

        /// <summary>
        /// Explicit ISymbolService members forward to the protected virtual members;
        /// DebuggerStepThrough lets the debugger step over these thin wrappers.
        /// </summary>
        BitmapSource ISymbolService.DefaultImageFx
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return DefaultImageFX;
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        BitmapSource ISymbolService.GetSymbolFx(string name, bool transparent)
        {
            return GetSymbolFX(name, transparent);
        }

        [System.Diagnostics.DebuggerStepThrough]
        Stream ISymbolService.GetSymbolStream(string name)
        {
            return GetSymbolStream(name);
        }

        [System.Diagnostics.DebuggerStepThrough]
        FrameworkElement ISymbolService.GetVectorSymbol(string name)
        {
            return GetVectorSymbol(name);
        }

        #region ISymbolServiceCF Members

        /// <summary>
        /// Compact bitmaps are not served here. GetSymbol returns an empty native bitmap with a
        /// zero handle, DefaultImage returns null, and the animation members throw
        /// NotSupportedException.
        /// </summary>
        INativeBitmap ISymbolServiceCF.GetSymbol(string name) { return new NativeBitmap(string.Empty, string.Empty, IntPtr.Zero, 0, 0, null); }
        INativeBitmap ISymbolServiceCF.DefaultImage { get { return null; } }
        INativeBitmap ISymbolServiceCF.GetAnimationSymbol(string symbol) { throw new NotSupportedException(); }

        bool ISymbolServiceCF.IsAnimationTransparent(string name) { throw new NotSupportedException(); }
        bool ISymbolServiceCF.IsTransparent(string name) { return false; }
        void ISymbolServiceCF.CloseSymbol(INativeBitmap symbol) { }

        [System.Diagnostics.DebuggerStepThrough]
        void ISymbolServiceCF.Load(string path)
        {
            Load(path);
        }

        [System.Diagnostics.DebuggerStepThrough]
        string ISymbolServiceCF.GetZipArchive(string symbolsFolderPath, TargetPlatform buildTarget)
        {
            return GetZipArchive(symbolsFolderPath, buildTarget);
        }

        [System.Diagnostics.DebuggerStepThrough]
        string ISymbolServiceCF.GetZipArchiveEncryptedMd5FilePath(string zipArchivePath)
        {
            return GetZipArchiveEncryptedMd5FilePath(zipArchivePath);
        }

        // The compact bitmaps are drawn by the registered drawing service; a clip rectangle limits
        // the graphics while the image is drawn.
        private static IDrawingServiceCF Drawing => Core.Api.Service.ServiceContainerCF.GetService<IDrawingServiceCF>();

        /// <summary>
        /// Saves the graphics state before clipping and restores it after drawing, so the clip does
        /// not remain on the graphics for later drawing.
        /// </summary>
        private static void DrawClipped(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipRectangle, System.Action draw)
        {
            var state = graphics.Save();
            graphics.SetClip(clipRectangle);
            draw();
            graphics.Restore(state);
        }

        /// <summary>
        /// Drawing is resolved from the service container again on every call, since the property
        /// does not cache it.
        /// </summary>
        void ISymbolServiceCF.DrawImage(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle rectangle) => Drawing.DrawImage(graphics, bitmap, rectangle);
        void ISymbolServiceCF.DrawImageTransparent(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle rectangle) => Drawing.DrawImageTransparent(graphics, bitmap, rectangle);
        void ISymbolServiceCF.DrawImageTransparent(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle rectangle, System.Drawing.Color transparentColor) => Drawing.DrawImageTransparent(graphics, bitmap, rectangle, transparentColor);
        void ISymbolServiceCF.DrawImage(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle destinationRectangle, System.Drawing.Rectangle sourceRectangle) => Drawing.DrawImage(graphics, bitmap, destinationRectangle, sourceRectangle);
        /// <summary>
        /// Overloads with a source rectangle but no transparent colour use the implicit-colour
        /// variant of the drawing service.
        /// </summary>
        void ISymbolServiceCF.DrawImageTransparent(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle destinationRectangle, System.Drawing.Rectangle sourceRectangle) => Drawing.DrawImageTransparentImplicitColor(graphics, bitmap, destinationRectangle, sourceRectangle);
        void ISymbolServiceCF.DrawImageTransparent(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle destinationRectangle, System.Drawing.Rectangle sourceRectangle, System.Drawing.Color transparentColor) => Drawing.DrawImageTransparent(graphics, bitmap, destinationRectangle, sourceRectangle, transparentColor);
        /// <summary>
        /// The clip-rectangle overloads make the same drawing calls, wrapped in DrawClipped.
        /// </summary>
        void ISymbolServiceCF.DrawImage(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle destinationRectangle, System.Drawing.Rectangle sourceRectangle, System.Drawing.Rectangle clipRectangle) => DrawClipped(graphics, clipRectangle, () => Drawing.DrawImage(graphics, bitmap, destinationRectangle, sourceRectangle));
        void ISymbolServiceCF.DrawImageTransparent(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle destinationRectangle, System.Drawing.Rectangle sourceRectangle, System.Drawing.Rectangle clipRectangle) => DrawClipped(graphics, clipRectangle, () => Drawing.DrawImageTransparentImplicitColor(graphics, bitmap, destinationRectangle, sourceRectangle));
        void ISymbolServiceCF.DrawImageTransparent(System.Drawing.Graphics graphics, INativeBitmap bitmap, System.Drawing.Rectangle destinationRectangle, System.Drawing.Rectangle sourceRectangle, System.Drawing.Rectangle clipRectangle, System.Drawing.Color transparentColor) => DrawClipped(graphics, clipRectangle, () => Drawing.DrawImageTransparent(graphics, bitmap, destinationRectangle, sourceRectangle, transparentColor));
        #endregion
    }
}
