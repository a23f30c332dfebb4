/*
 * Serves symbol bitmaps and auxiliary files out of a read-only zip archive and draws those bitmaps
 * onto native device contexts. Load optionally checks the archive's signature, opens it, and fills
 * a case-insensitive table of symbol information parsed from a symbol table entry inside it.
 * UnzipBitmap then decodes an entry into a reference-counted native bitmap and attaches the
 * table's information for that entry, or default information when the entry is absent from the
 * table. CloseBitmap releases a reference, and the DrawImage overloads all funnel through one
 * helper that wraps the device context in a Graphics object and delegates to the drawing service.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Security;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Measurement;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Symbol
{
    /// <summary>
    /// A symbol manager class for loading bitmaps from a compressed symbols archive.
    /// </summary>
    public class CompressedBitmaps : ICompressedBitmaps, IDisposable
    {
        /// <summary>
        /// Null whenever no archive is open; IsZipOpen tests exactly this field.
        /// </summary>
        private ZipArchive m_zipSymbols;
        private INativeAPI m_nativeAPI;
        /// <summary>
        /// Threshold compared against width times height times two in CloseBitmapImage.
        /// </summary>
        private const int MIN_BITMAP_PIXELS = 81920;

        private SymbolInfoFactoryCF m_factory;
        /// <summary>
        /// Becomes true only after a successful signature check, so later loads skip verification;
        /// a failed check throws instead of leaving it false quietly.
        /// </summary>
        private bool m_hasVerifiedSignature;
        private bool m_signatureIsValid;

        /// <summary>
        /// The comparer makes symbol lookups ignore case, so "A.bmp" and "a.bmp" are the same key.
        /// </summary>
        public CompressedBitmaps()
        {   
            m_hashSet = new Dictionary<string, ISymbolInfoCF>(StringComparer.OrdinalIgnoreCase);
            MEMORYSTATUSEX memory = new MEMORYSTATUSEX();
            NativeAPI.GlobalMemoryStatusEx(ref memory);
        }

        /// <summary>
        /// Keyed by each symbol's FileName as parsed from the symbol table; cleared at the start of
        /// every Load.
        /// </summary>
        private readonly Dictionary<string, ISymbolInfoCF> m_hashSet;

        /// <summary>
        /// With disposing true the open archive is closed and released; with false nothing is done.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {   
                CloseZipFile();
            }

            return;
        } // Dispose

        /// <summary>
        /// Returns null without touching width or height when the archive has no such entry;
        /// otherwise the bitmap is decoded inside the using block and its size is copied to the ref
        /// parameters.
        /// </summary>
        private Bitmap LoadBitmapFromFile(string filePath, ref int width, ref int height)
        {
            Bitmap file;
            ZipArchiveEntry entry = m_zipSymbols.GetEntry(filePath);
            if (entry == null)
            {
                return null;
            }

            // Bitmap reads the whole image here, which is why the entry stream can be disposed
            // before the bitmap is returned.
            using (Stream stream = entry?.Open())
            {
                file = new Bitmap(stream);
                width = file.Width;
                height = file.Height;
            }
            return file;
        }

        /// <summary>
        /// Returns null when no archive is open. A missing entry still yields a NativeBitmap, but
        /// with a null image and a size of 0 by 0.
        /// </summary>
        private INativeBitmap LoadNativeBitmap(string fileName)
        {
            INativeBitmap bitmap = null;
            if (IsZipOpen)
            {
                int height = 0;
                int width = 0;
                ISymbolInfoCF symbolInfo;
                Bitmap image = LoadBitmapFromFile(fileName, ref width, ref height);
                string filename = Path.GetFileNameWithoutExtension(fileName);
                // The lookup uses the full entry path, while the display name passed on is the
                // path's file name without extension, e.g. "icons/Stop.bmp" becomes "Stop".
                if (!m_hashSet.TryGetValue(fileName, out symbolInfo))
                {
                    symbolInfo = new SymbolInfoCF(filename, fileName, width, height, false);
                }
                // A new NativeBitmap is built on every call; nothing here reuses an earlier one
                // for the same name.
                bitmap = new NativeBitmap(filename, fileName, image, width, height, symbolInfo);
                // The caller receives one reference and is expected to hand the bitmap back
                // through CloseBitmap.
                bitmap.IncreaseReferenceCount();
            }

            return bitmap;
        }

        /// <summary>
        /// Null is ignored. The reference count drops first, then large bitmaps are disposed
        /// outright while small ones are left alive.
        /// </summary>
        private void CloseBitmap(INativeBitmap bitmap)
        {
            if (bitmap == null)
            {
                return;
            }
            bitmap.DecreaseReferenceCount();
            if (CloseBitmapImage(bitmap))
            {
                bitmap.Dispose();
            } // if
        } // CloseBitmap

        /// <summary>
        /// Returns null when no archive is open or the entry does not exist; otherwise an open
        /// entry stream that the caller must dispose.
        /// </summary>
        private Stream UnzipFile(string fileName)
        {   
            MemoryStream stream = null;
            if (IsZipOpen)
            {
                Stream file = m_zipSymbols.GetEntry(fileName)?.Open();
                if (file == null)
                {
                    file = null;
                }
                return file;
            }
            else
            {
                return stream;
            }
        } // UnzipFile

        /// <summary>
        /// The result is recorded in both flags, so a valid signature also marks verification as
        /// done.
        /// </summary>
        private bool VerifySymbolsZip(string zipSigned, string signing)
        {
            m_signatureIsValid = SymbolsZipFileTamperProtection.VerifySymbolFile(zipSigned, signing);
            m_hasVerifiedSignature = m_signatureIsValid;

            return m_signatureIsValid;
        }

        /// <summary>
        /// A path that does not exist leaves the current archive state unchanged, so the return
        /// value then reports whatever was already open.
        /// </summary>
        private bool OpenZipFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                // The archive owns the file stream and releases it when disposed in CloseZipFile.
                m_zipSymbols = new ZipArchive(File.OpenRead(filePath), ZipArchiveMode.Read);
            }
            return IsZipOpen; 
        } // OpenZip

        /// <summary>
        /// Safe to call repeatedly: the null check turns a second call into a no-op.
        /// </summary>
        private void CloseZipFile()
        {
            if (IsZipOpen)
            {
                m_zipSymbols.Dispose();
                m_zipSymbols = null;
            } 
        } // CloseZip

        /// <summary>
        /// The signing argument names the symbol table entry inside the archive; the verification
        /// file is a separate fixed file next to the application.
        /// </summary>
        private void Load(string zipSigned, string signing)
        {      
            string message = null;

            // Once one archive has verified, no further archive is checked for the lifetime of
            // this instance.
            if (!m_hasVerifiedSignature)
            {
                // Verification runs only for archive paths containing the resolved name; other
                // paths are loaded without any signature check.
                if (zipSigned.Contains(StringResolver.Resolve("Symbols.zip", 59180)))
                {
                    string pathVerification = Path.Combine(PeldevioApplication.StartupPath, StringResolver.Resolve("Symbols.vr", 60407));

                    // A failed check is logged and reported before the SecurityException, and the
                    // symbol table is then left as it was.
                    if (VerifySymbolsZip(zipSigned, pathVerification) == false)
                    {
                        message = string.Format(StringResolver.Resolve("", 60712), zipSigned);
                        LogManager.GetLogger(typeof(CompressedBitmaps)).Info(message);
                        StopWatchCF.Send(message);

                        throw new SecurityException(message);
                    }
                }
            } 

            // Clear symbols from a previously loaded zip file.
            m_hashSet.Clear();

            // Open zip file.
            this.OpenZipFile(zipSigned);

            // Read the symbol table file from the zip file.
            Stream symtabFile = UnzipFile(signing);  

            // Read symbol table and store symbol information.
            if (symtabFile != null)
            {
                try
                {
                    // Add throws on a duplicate FileName (compared ignoring case), which stops the
                    // load part way; the finally block still disposes the stream.
                    foreach (ISymbolInfoCF symbol in SymbolInfoFactory.ParseSymbols(symtabFile))
                    {
                        m_hashSet.Add(symbol.FileName, symbol);
                    }
                }
                finally
                {
                    if (symtabFile != null)
                    {
                        symtabFile.Dispose();
                    } // if
                } // finally
            } // if
        } // LoadSymbols

        /// <summary>
        /// Created lazily on first use; the setter lets another factory replace the default.
        /// </summary>
        private SymbolInfoFactoryCF SymbolInfoFactory
        {
            get
            {
                if (m_factory == null)
                {
                    m_factory = new SymbolInfoFactoryCF();
                }
                return m_factory;
            }
            set
            {
                m_factory = value;
            }
        }

        /// <summary>
        /// Unknown names count as not transparent.
        /// </summary>
        private bool IsTransparent(string fileName)
        {
            ISymbolInfoCF info;
            if (!m_hashSet.TryGetValue(fileName, out info))
            {
                return false;
            }

            return info.Transparent;
        } // IsTransparent

        /// <summary>
        /// Example: a 200 by 205 bitmap gives 200 × 205 × 2 = 82000, above 81920, so CloseBitmap
        /// disposes it; a 100 by 100 bitmap gives 20000 and is kept.
        /// </summary>
        private bool CloseBitmapImage(INativeBitmap image)
        {
            // Only remove from the cache if it must be.
            return image.Width * image.Height * 2 > MIN_BITMAP_PIXELS;
        } // CloseBitmapImage

        /// <summary>
        /// Gets a value indicating whether zip of symbols is open for symbols use.
        /// </summary>
        private bool IsZipOpen
        {
            get
            {
                return this.m_zipSymbols != null;
            }
        }

        /// <summary>
        /// Resolved from the service container on first access and then reused.
        /// </summary>
        private INativeAPI NativeAPI
        {
            get
            {
                if (m_nativeAPI == null)
                {
                    m_nativeAPI = ServiceContainerCF.GetService<INativeAPI>();
                }
                return m_nativeAPI;
            }
        }


        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The explicit interface members below simply forward to the private implementations
        /// above.
        /// </summary>
        bool ICompressedBitmaps.OpenZipFile(string filePath)
        {
            return OpenZipFile(filePath);
        }

        void ICompressedBitmaps.CloseZipFile()
        {
            CloseZipFile();
        }

        INativeBitmap ICompressedBitmaps.UnzipBitmap(string fileName)
        {
            return LoadNativeBitmap(fileName);
        }

        void ICompressedBitmaps.CloseBitmap(INativeBitmap bitmap)
        {
            CloseBitmap(bitmap);
        }

        Stream ICompressedBitmaps.UnzipFile(string fileName)
        {
            return this.UnzipFile(fileName);
        }

        void ICompressedBitmaps.Load(string zipFile, string symbolTableFile)
        {
            this.Load(zipFile, symbolTableFile);
        }

        bool ICompressedBitmaps.IsTransparent(string fileName)
        {
            return this.IsTransparent(fileName);
        }

        /// <summary>
        /// Overloads without a clip rectangle pass null, so Draw draws over the whole device
        /// context.
        /// </summary>
        void ICompressedBitmaps.DrawImage(IntPtr hDC, INativeBitmap bitmap, Rectangle rectangle) => Draw(hDC, null, (graphics, drawing) => drawing.DrawImage(graphics, bitmap, rectangle));

        void ICompressedBitmaps.DrawImage(IntPtr hDC, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle) => Draw(hDC, null, (graphics, drawing) => drawing.DrawImage(graphics, bitmap, destinationRectangle, sourceRectangle));

        /// <summary>
        /// Source and destination are forwarded unchanged; the clip rectangle is applied to the
        /// Graphics before drawing.
        /// </summary>
        void ICompressedBitmaps.DrawImage(IntPtr hDC, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Rectangle clipRectangle) => Draw(hDC, clipRectangle, (graphics, drawing) => drawing.DrawImage(graphics, bitmap, destinationRectangle, sourceRectangle));

        void ICompressedBitmaps.DrawImageTransparent(IntPtr hDC, INativeBitmap bitmap, Rectangle rectangle) => Draw(hDC, null, (graphics, drawing) => drawing.DrawImageTransparent(graphics, bitmap, rectangle));

        void ICompressedBitmaps.DrawImageTransparent(IntPtr hDC, INativeBitmap bitmap, Rectangle rectangle, Color transparentColor) => Draw(hDC, null, (graphics, drawing) => drawing.DrawImageTransparent(graphics, bitmap, rectangle, transparentColor));

        /// <summary>
        /// Overloads that take no transparent colour call the implicit-colour variant of the
        /// drawing service.
        /// </summary>
        void ICompressedBitmaps.DrawImageTransparent(IntPtr hDC, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle) => Draw(hDC, null, (graphics, drawing) => drawing.DrawImageTransparentImplicitColor(graphics, bitmap, destinationRectangle, sourceRectangle));

        void ICompressedBitmaps.DrawImageTransparent(IntPtr hDC, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Color transparentColor) => Draw(hDC, null, (graphics, drawing) => drawing.DrawImageTransparent(graphics, bitmap, destinationRectangle, sourceRectangle, transparentColor));

        void ICompressedBitmaps.DrawImageTransparent(IntPtr hDC, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Rectangle clipRectangle) => Draw(hDC, clipRectangle, (graphics, drawing) => drawing.DrawImageTransparentImplicitColor(graphics, bitmap, destinationRectangle, sourceRectangle));

        void ICompressedBitmaps.DrawImageTransparent(IntPtr hDC, INativeBitmap bitmap, Rectangle destinationRectangle, Rectangle sourceRectangle, Rectangle clipRectangle, Color transparentColor) => Draw(hDC, clipRectangle, (graphics, drawing) => drawing.DrawImageTransparent(graphics, bitmap, destinationRectangle, sourceRectangle, transparentColor));

        /// <summary>
        /// Draws on the device context through the drawing service, clipped where a clip rectangle is given.
        /// </summary>
        private static void Draw(IntPtr hDC, Rectangle? clipRectangle, Action<Graphics, IDrawingServiceCF> draw)
        {
            // The Graphics wraps the caller's device context and is disposed after the draw, so
            // the clip set here does not outlive this call.
            using (Graphics graphics = Graphics.FromHdc(hDC))
            {
                if (clipRectangle.HasValue)
                {
                    graphics.SetClip(clipRectangle.Value);
                }

                // The drawing service is looked up again on every draw rather than cached.
                draw(graphics, ServiceContainerCF.GetService<IDrawingServiceCF>());
            }
        }
    } // CompressedBitmaps
}
