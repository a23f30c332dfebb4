/*
 * Brings a project's symbol archive up to date with the symbols that cross-references currently
 * use. CreateZipArchive opens the archive and loads or creates the XML manifest. It then walks the
 * used symbols and skips any whose entry comment hash and manifest element both match. For the
 * rest it stages a file (the source file, or a rendered bitmap in DataPlus) and updates the
 * manifest. Finally it stages the changed manifest and the entries of symbols no longer used, and
 * applies all inserts and deletions in one batch before deleting its temporary renders.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Properties;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Runtime;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.BitmapGeneration;
using Peldevio.Compression.Entities;
using Peldevio.Compression.Interfaces;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Size = System.Drawing.Size;

namespace Peldevio.ApplicationFramework.Tools.Symbol.Service
{
    internal class SymbolZipGenerator
    {
        /// <summary>
        /// One file to insert into the archive: its path on disk, the comment stored on its entry,
        /// and whether SaveZipActions deletes it after the batch.
        /// </summary>
        private sealed class SymbolZipData
        {
            private readonly string filePath;
            private readonly string symbolComment;
            private readonly bool shouldDelete;

            public SymbolZipData(string filePath, string symbolComment, bool shouldDelete)
            {
                this.filePath = filePath;
                this.symbolComment = symbolComment;
                this.shouldDelete = shouldDelete;
            }

            public string FilePath
            {
                get { return filePath; }
            }

            public string SymbolComment
            {
                get { return symbolComment; }
            }

            public bool ShouldDelete
            {
                get { return shouldDelete; }
            }
        }

        private const string BmpExension = ".bmp";
        private const string AbmpExension = ".abmp";

        private readonly ISymbolServiceIde symbolService;

        private readonly ILazy<ISystemGenerationService> systemGenerationServiceLazy;

        private readonly ILazy<IProjectManager> projectManagerService;
        private readonly ILazy<IBitmapEncoderFactory> bitmapEncoderFactoryLazy;
        private readonly string outputFolderPath;
        private readonly TargetPlatform targetPlatform;
        private readonly ITargetInfo project;
        private BitmapHelper _bitmapHelper;
        private AnimatedGifHelper _animatedGifHelper;
        private FileHelper _fileHelper;
        private DirectoryHelper _directoryHelper;

        /// <summary>
        /// Resolves the generation, project-manager and encoder services lazily from the service
        /// container, so they are fetched only when first used.
        /// </summary>
        public SymbolZipGenerator(ISymbolServiceIde symbolService, string outputFolderPath, TargetPlatform targetPlatform)
            : this(symbolService, outputFolderPath, targetPlatform, ServiceContainerCF.GetServiceLazy<ISystemGenerationService>(), ServiceContainerCF.GetServiceLazy<IProjectManager>(),
            ServiceContainerCF.GetServiceLazy<IBitmapEncoderFactory>())
        {
        }

        public SymbolZipGenerator(ISymbolServiceIde symbolService,
            string outputFolderPath,
            TargetPlatform targetPlatform,
            ILazy<ISystemGenerationService> systemGenerationServiceLazy,
            ILazy<IProjectManager> projectManagerService,
            ILazy<IBitmapEncoderFactory> bitmapEncoderFactoryLazy)
        {
            // The target info is read once here, so ZipFilePath and the temp paths follow the
            // target current at construction, not at call time.
            this.project = ServiceContainerCF.GetService<ITargetService>().CurrentTargetInfo;
            this.systemGenerationServiceLazy = systemGenerationServiceLazy;
            this.symbolService = symbolService;
            this.outputFolderPath = outputFolderPath;
            this.targetPlatform = targetPlatform;
            this.projectManagerService = projectManagerService;
            this.bitmapEncoderFactoryLazy = bitmapEncoderFactoryLazy;
        }

        public string ZipFilePath
        {
            get
            {
                return Path.Combine(project.BuildFilesPath, Constants.SYMBOL_LIBRARY_FILE_NAME);
            }
        }

        private string SymbolZipProcessingTempFilesFolder
        {
            get { return Path.Combine(project.TempPath, Constants.SYMBOL_ZIP_EXTRACTED_FOLDER); }
        }

        /// <summary>
        /// Each insert gets a stream factory rather than an open stream, so File.OpenRead runs only
        /// when the batch reads the entry. The files therefore have to exist until
        /// PerformOperationsAsBatch returns. Entries are named by file name only, and inserts come
        /// before deletions in the sequence.
        /// </summary>
        private static IEnumerable<ZipOperation> GetZipActions(List<SymbolZipData> filesToAdd, List<string> filesToRemove, CompressionMethod compressionMethod)
        {
            var inserted = filesToAdd
                .Select(symbol =>
                new InsertZipEntry(() => File.OpenRead(symbol.FilePath), Path.GetFileName(symbol.FilePath))
                {
                    Comment = symbol.SymbolComment,
                    CompressionMethod = compressionMethod
                });

            var removed = filesToRemove.Select(filePath => new DeleteZipEntry(filePath));

            return inserted.Concat<ZipOperation>(removed);
        }

        /// <summary>
        /// Each call makes a new GUID-named folder under the system temp path, so repeated manifest
        /// saves never collide.
        /// </summary>
        private string GetTempPath()
        {
            var tempPath = Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
            DirectoryHelperInstance.CreateDirectory(tempPath);
            return tempPath;
        }

        public void CreateZipArchive()
        {
            try
            {
                // Set by the manifest's Changed event, which fires on any edit made while symbols
                // are packaged. It decides whether the manifest itself has to be rewritten into
                // the archive.
                var isSymbolOverwritten = false;

                using (var zipArchive = CreateOrOpenZipFile(ZipFilePath))
                {
                    // Captured before any changes, so removal is judged against the entries as
                    // they were when the archive was opened.
                    var symbolEntries = zipArchive.GetEntries().ToList();
                    var xmlSymbolsElement = GetSymbolsMetadataXml(zipArchive);
                    var symbolsToAdd = new List<SymbolZipData>();

                    xmlSymbolsElement.Changed += (object o, XObjectChangeEventArgs e) =>
                    {
                        isSymbolOverwritten = true;
                    };

                    PackageSymbolsMetaData(xmlSymbolsElement, zipArchive, symbolsToAdd);

                    if (isSymbolOverwritten)
                    {
                        CopyMetaData(symbolsToAdd, xmlSymbolsElement);
                    }

                    var symbolsFilesToRemove = GetFilesToRemove(symbolEntries);

                    if ((symbolsToAdd.Count > 0) || (symbolsFilesToRemove.Count > 0))
                    {
                        SaveZipActions(zipArchive, symbolsToAdd, symbolsFilesToRemove);
                    }
                }
            }
            catch (OutOfMemoryException ex)
            {
                Log.Error(ex.Message, ex.InnerException);
                throw;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                Log.Error(ex.Message, ex.InnerException);
                throw new InvalidOperationException(
                    string.Format(TextsIde.FailedToCreateZipArchiveCouldNotFindSymbol, ex.ActualValue), ex);
            }
            catch (System.Exception ex)
            {
                var exceptionMessage = TextsIde.FailedToCreateZipArchive;
                Log.Error(exceptionMessage, ex);
                throw new InvalidOperationException(exceptionMessage, ex);
            }
        }

        /// <summary>
        /// An entry is removed when its name without extension matches no used symbol name,
        /// compared case-insensitively in the current culture, and it is not the manifest. For
        /// example, if "pump" is used, "Pump.png" stays and "Valve.png" is removed.
        /// </summary>
        private List<string> GetFilesToRemove(IReadOnlyList<IZipEntry> symbolEntries)
        {
            // GetUsedSymbols is lazy, so this runs the cross-reference query and symbol lookups
            // again rather than reusing the packaging pass.
            var allUsedSymbolValues = GetUsedSymbols().Select(s => s.SymbolName);
            var allUsedSymbolsMap = new HashSet<string>(allUsedSymbolValues, StringComparer.CurrentCultureIgnoreCase);
            var filesToRemove = new List<string>();

            foreach (var symbol in symbolEntries)
            {
                if (!allUsedSymbolsMap.Contains(Path.GetFileNameWithoutExtension(symbol.Name))
                    && Path.GetFileName(symbol.Name.ToLower()) != Constants.SYMBOLS_META_DATA_XML_FILE_NAME.ToLower())
                {
                    filesToRemove.Add(symbol.Name);
                }
            }

            return filesToRemove;
        }

        /// <summary>
        /// The manifest is saved to a fresh temp folder and staged like a symbol. Its comment is
        /// null and its ShouldDelete is false, so the temp copy is left on disk after the batch.
        /// </summary>
        private void CopyMetaData(List<SymbolZipData> symbolsToAdd, XDocument symbolsManifestXml)
        {
            var existingSymbolMetaDataXmlFilePath = Path.Combine(GetTempPath(), Constants.SYMBOLS_META_DATA_XML_FILE_NAME);

            symbolsManifestXml.Save(existingSymbolMetaDataXmlFilePath);
            symbolsToAdd.Add(new SymbolZipData(existingSymbolMetaDataXmlFilePath, null, false));
        }

        /// <summary>
        /// Groups the cross-reference hits by source name and animation flag, so one name used both
        /// animated and static yields two entries. Width and height are maximized separately: uses
        /// of 32x64 and 48x16 give MaxSize 48x64.
        /// </summary>
        private IEnumerable<LargestSymbol> GetUsedSymbols()
        {
            return ServiceContainerCF.GetService<ICrossReferenceQueryService>().GetSymbols()
                .GroupBy(s => new { s.SourceFullName, s.IsAnimated })
                .Select(s => new LargestSymbol
                {
                    SymbolName = s.Key.SourceFullName,
                    MaxSize = new Size(s.Max(i => i.Width), s.Max(i => i.Height)),
                    Symbol = symbolService.GetSymbolInfo(s.Key.SourceFullName),
                    IsAnimated = s.Key.IsAnimated
                });
        }

        /// <summary>
        /// The missing-symbol check sits outside the inner try, so its ArgumentOutOfRangeException
        /// reaches CreateZipArchive unwrapped. Failures inside the try are rethrown with the
        /// symbol's name in the message.
        /// </summary>
        private void PackageSymbolsMetaData(XDocument symbolsManifestXml, IZipArchive zipArchive, List<SymbolZipData> symbolsToAdd)
        {
            foreach (var symbol in GetUsedSymbols())
            {
                if (symbol.Symbol == null)
                {
                    throw new ArgumentOutOfRangeException("symbol.Symbol", symbol.SymbolName, "could not find symbol");
                }
                try
                {
                    // A symbol is skipped only when both its entry hash is current and its
                    // manifest element exists. A missing manifest element alone forces
                    // repackaging.
                    if (IsSymbolUpToDate(zipArchive, symbol) && ExistsInMetadataXml(symbolsManifestXml, symbol))
                    {
                        //Move to next symbol
                        continue;
                    }
                    PackageSymbol(symbolsManifestXml, symbol, symbolsToAdd);
                }
                catch (OutOfMemoryException ex)
                {
                    throw new OutOfMemoryException(string.Format(TextsIde.AnimationTooLargePleaseReduce, symbol.SymbolName), ex);
                }
                catch (System.Exception ex)
                {
                    throw new InvalidOperationException(
                        string.Format(TextsIde.FailedToRefreshSymbol, symbol.SymbolName), ex);
                }
            }
        }

        private void SaveZipActions(IZipArchive zipArchive,
                                      List<SymbolZipData> symbolsToAdd,
                                      List<string> symbolsFilesToRemove)
        {
            // Performance quality mode stores entries uncompressed; every other mode deflates
            // them.
            var compressionMethod = projectManagerService.Value.Project.GraphicsQualityMode == GraphicsQualityMode.Performance ? CompressionMethod.Store : CompressionMethod.Deflate;
            zipArchive.PerformOperationsAsBatch(GetZipActions(symbolsToAdd, symbolsFilesToRemove, compressionMethod));

            // The temp files are deleted only after the batch, because the insert operations open
            // them lazily while the batch runs.
            foreach (var file in symbolsToAdd.Where(symbol => symbol.ShouldDelete))
            {
                FileHelperInstance.Delete(file.FilePath);
            }
        }

        private bool ExistsInMetadataXml(XDocument symbolsManifestXml, LargestSymbol symbol)
        {
            var symbolPathInZip = GetSymbolPathInZip(symbol);
            // The lookup is done with addIfNotExists false, so checking does not add an element
            // and does not raise the manifest's Changed event.
            var symbolElement = GetSymbolElement(symbolsManifestXml, symbolPathInZip, false);
            return symbolElement != null;
        }

        private bool IsSymbolUpToDate(IZipArchive zipArchive, LargestSymbol symbol)
        {
            var symbolPathInZip = GetSymbolPathInZip(symbol);
            // Entry names are matched with case-sensitive ordinal Equals, while manifest names are
            // compared in lower case.
            var symbolZipEntry = zipArchive.GetEntries().FirstOrDefault(zipEntry => zipEntry.Name.Equals(symbolPathInZip));
            // A missing entry or a missing comment counts as stale, so the symbol is packaged
            // again.
            if (symbolZipEntry == null || symbolZipEntry.Comment == null)
            {
                return false;
            }

            // Recomputes the hash from the same inputs as UpdateMetadataXmlAndTempFilesList
            // (source file name, its last write time and MaxSize), so an unchanged source gives an
            // identical comment.
            var symbolFileName = Path.GetFileName(symbol.Symbol.FileName);
            var lastWriteTime = FileHelperInstance.GetLastWriteTime(symbol.Symbol.FileName);
            return symbolZipEntry.Comment == CalculateSymbolComment(symbolFileName, lastWriteTime, symbol.MaxSize);
        }

        private XDocument GetSymbolsMetadataXml(IZipArchive zipArchive)
        {
            // If no manifest entry exists, a document with only the root element is returned. Any
            // symbol added to it then raises Changed and the manifest gets written.
            var existingSymbolMetaDataXmlZipEntry = zipArchive.GetEntries().FirstOrDefault(zipEntry => zipEntry.Name.Equals(Constants.SYMBOLS_META_DATA_XML_FILE_NAME));
            if (existingSymbolMetaDataXmlZipEntry != null)
            {
                using (var existingMetadataSymbolsXmlFileStream = existingSymbolMetaDataXmlZipEntry.GetStream())
                {
                    return XDocument.Load(existingMetadataSymbolsXmlFileStream);
                }
            }
            var symbolsManifestXml = new XDocument();
            symbolsManifestXml.Add(new XElement(Constants.SYMBOLS_XML_NODE));
            return symbolsManifestXml;
        }

        /// <summary>
        /// Names are stored and matched in lower case, so "Pump.PNG" and "pump.png" share one
        /// element. With addIfNotExists false the method returns null instead of adding an element.
        /// </summary>
        private static XElement GetSymbolElement(XDocument symbolsManifestXml, string symbolFileName, bool addIfNotExists = true)
        {
            var symbolElementName = Path.GetFileName(symbolFileName).ToLower();
            var symbolElement = symbolsManifestXml.Descendants(Constants.SYMBOL_XML_NODE).Where(s => s.Attribute(Constants.NAME_XML_ATTRIBUTE).Value.ToLower() == symbolElementName).FirstOrDefault();
            if (symbolElement == null && addIfNotExists)
            {
                symbolElement = new XElement(Constants.SYMBOL_XML_NODE);
                symbolElement.SetAttributeValue(Constants.NAME_XML_ATTRIBUTE, symbolElementName);
                symbolsManifestXml.Root.Add(symbolElement);
            }
            return symbolElement;
        }

        private IZipArchive CreateOrOpenZipFile(string zipFilePath)
        {
            return Peldevio.Compression.ZipArchive.Open(zipFilePath, null);
        }

        /// <summary>
        /// ShouldDelete is true when the staged file differs from the source file. In Classic the
        /// source itself is staged and kept; in DataPlus the temp render is deleted after saving.
        /// </summary>
        private void UpdateMetadataXmlAndTempFilesList(List<SymbolZipData> symbolsToAdd, string symbolFilePath, string symbolInputFilePath, Size symbolSize, string originalFilePath)
        {
            var symbolFilename = Path.GetFileName(symbolInputFilePath);

            DateTime lastWriteTime = FileHelperInstance.GetLastWriteTime(symbolInputFilePath);
            string symbolComment = CalculateSymbolComment(symbolFilename, lastWriteTime, symbolSize);

            symbolsToAdd.Add(new SymbolZipData(symbolFilePath, symbolComment, symbolFilePath != originalFilePath));
        }

        private string CalculateSymbolComment(string fileName, DateTime lastWriteTime, Size symbolSize)
        {
            //In classic all symbol should be processed when there is change in .LDr/.GDr files and thus we force reset the symbol size to empty
            if (targetPlatform != TargetPlatform.DataPlus)
                symbolSize = Size.Empty;

            byte[] metadataForHashing = Encoding.UTF8.GetBytes(
                string.Format(
                    Constants.SYMBOL_METADATA_HASH_FORMAT,
                    fileName,
                    lastWriteTime.ToString(CultureInfo.InvariantCulture),
                    symbolSize
                )
            );

            using (SHA256 md5 = SHA256.Create())
            {
                // Convert the SHA256 HashBytes to a Base64 String and save the hash in the symbol comment.
                return Convert.ToBase64String(md5.ComputeHash(metadataForHashing));
            }
        }

        /// <summary>
        /// Classic stages the source file and its loaded bitmap. DataPlus renders into the system
        /// temp folder under the zip entry name, deleting any earlier file there first. Any other
        /// platform leaves the path empty and the bitmap null, so the manifest falls back to
        /// MaxSize.
        /// </summary>
        private void PackageSymbol(XDocument symbolsManifestXml, LargestSymbol symbol, List<SymbolZipData> symbolsToAdd)
        {
            bool symbolIsChangedInClassic = false;
            string symbolPathOnDisk = string.Empty;
            BitmapSource bitmapSource = null;

            if (targetPlatform == TargetPlatform.Classic)
            {
                symbolPathOnDisk = symbol.Symbol.FileName;
                bitmapSource = symbol.Symbol.Symbol;
            }
            else if (targetPlatform == TargetPlatform.DataPlus)
            {
                var tempPath = System.IO.Path.GetTempPath();

                if (!DirectoryHelperInstance.Exists(tempPath))
                {
                    DirectoryHelperInstance.CreateDirectory(tempPath);
                }

                symbolPathOnDisk = System.IO.Path.Combine(tempPath, GetSymbolPathInZip(symbol));

                if (FileHelperInstance.Exists(symbolPathOnDisk) == true)
                {
                    FileHelperInstance.Delete(symbolPathOnDisk);
                }

                bitmapSource = RenderSymbolBitmap(symbol);

                // For DataPlus, this flag is whatever SaveBitmap reports about a width adjustment.
                symbolIsChangedInClassic = SaveBitmap(symbolPathOnDisk, bitmapSource);
            }

            UpdateMetadataXmlAndTempFilesList(symbolsToAdd, symbolPathOnDisk, symbol.Symbol.FileName, symbol.MaxSize, symbol.Symbol.FileName);

            UpdateSymbolXml(symbolsManifestXml, symbol, symbolPathOnDisk, symbolIsChangedInClassic, bitmapSource);
        }

        /// <summary>
        /// Animated symbols are composed only when the stream is a supported GIF. Vector symbols
        /// are laid out and rendered to a bitmap. Anything still unrendered falls back to the
        /// source file resized to MaxSize. The Stopwatch scope labels the work with the input file
        /// name.
        /// </summary>
        private BitmapSource RenderSymbolBitmap(LargestSymbol symbol)
        {
            BitmapSource bitmapSource = null;
            using (var sw = new Peldevio.ApplicationFramework.Common.Utilities.Stopwatch("Rendering image for symbol input " + symbol.Symbol.FileName))
            {
                if (symbol.IsAnimated)
                {
                    Stream symbolStream = symbol.Symbol.SymbolStream;
                    if (AnimatedGifHelper.IsSupported(symbolStream))
                    {
                        bitmapSource = AnimatedGifHelperInstance.GetComposedBitmap(symbolStream, symbol.SymbolName, symbol.MaxSize);
                    }
                }
                else if (symbol.Symbol.IsVectorSymbol)
                {
                    var element = symbol.Symbol.VectorSymbol as FrameworkElement;
                    if (element != null)
                    {
                        // trigger measure
                        element.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));

                        element.UpdateLayout();
                        element.Arrange(new Rect(element.DesiredSize));

                        var defaultSize = new System.Windows.Size(symbol.Symbol.Width, symbol.Symbol.Height);
                        var symbolSize = GetSymbolSize(symbol, element);
                        bitmapSource = BitmapHelperInstance.CreateBitmapSourceUsingVisualBrushAdjustSize(element,
                            defaultSize.Width, defaultSize.Height, symbolSize, false);
                    }
                }

                if (bitmapSource == null)
                {
                    bitmapSource = BitmapHelper.CreateResizedBitmapSource(symbol.Symbol.FileName, symbol.MaxSize);
                }
            }
            return bitmapSource;
        }

        /// <summary>
        /// A MaxSize dimension below 2 is replaced by the element's truncated actual size: MaxSize
        /// 0x40 with ActualWidth 31.7 gives 31x40.
        /// </summary>
        private static System.Windows.Size GetSymbolSize(LargestSymbol symbol, FrameworkElement element)
        {
            var width = symbol.MaxSize.Width;
            var height = symbol.MaxSize.Height;

            //don't allow a size < 2
            if (width < 2) width = (int)element.ActualWidth;
            if (height < 2) height = (int)element.ActualHeight;

            return new System.Windows.Size(width, height);
        }

        private void UpdateSymbolXml(XDocument symbolsManifestXml, LargestSymbol symbol, string symbolPathOnDisk, bool symbolIsChangedInClassic, BitmapSource bitmapSource)
        {
            //Add the symbol height and width to the symbols xml
            int symbolHeight = symbol.MaxSize.Height;
            int symbolWidth = symbol.MaxSize.Width;

            // When a bitmap exists, its pixel size overrides MaxSize. For animated DataPlus
            // symbols the width is divided by the frame count, so 480 pixels over 6 frames gives
            // 80; Math.Max guards against zero frames.
            if (bitmapSource != null)
            {
                symbolHeight = bitmapSource.PixelHeight;

                if (targetPlatform == TargetPlatform.DataPlus && symbol.IsAnimated)
                    symbolWidth = bitmapSource.PixelWidth / Math.Max(1, symbol.Symbol.Frames.Count);
                else
                    symbolWidth = bitmapSource.PixelWidth;
            }

            var symbolElement = GetSymbolElement(symbolsManifestXml, symbolPathOnDisk, true);

            symbolElement.SetAttributeValue(Constants.SYMBOL_HEIGHT_XML_ATTRIBUTE, symbolHeight);
            symbolElement.SetAttributeValue(Constants.IS_SYMBOL_CHANGED_IN_CLASSIC_XML_ATTRIBUTE, symbolIsChangedInClassic);
            symbolElement.SetAttributeValue(Constants.SYMBOL_WIDTH_XML_ATTRIBUTE, symbolWidth);
            // Old frame elements are cleared first, so repackaging never duplicates frames. Delays
            // are written in the invariant culture to keep the XML independent of locale.
            symbolElement.RemoveNodes();
            foreach (var frame in symbol.Symbol.Frames)
            {
                var frameElement = new XElement(Constants.FRAME_XML_NODE);
                frameElement.SetAttributeValue(Constants.DELAY_XML_ATTRIBUTE, frame.Delay.ToString(null, CultureInfo.InvariantCulture));
                symbolElement.Add(frameElement);
            }
        }

        /// <summary>
        /// Classic quality mode first converts the sprite to the classic transparency format, which
        /// may widen it and set the returned flag. The encoder is then chosen from the quality
        /// mode.
        /// </summary>
        private bool SaveBitmap(string saveToFile, BitmapSource sprite)
        {
            var widthAdjusted = false;

            BitmapSource bitmap = sprite;

            if (projectManagerService.Value.Project.GraphicsQualityMode == GraphicsQualityMode.Classic)
                bitmap = BitmapHelper.ConvertToClassicTransparencyFormat(sprite, ref widthAdjusted);

            bitmapEncoderFactoryLazy.Value.GetEncoder(projectManagerService.Value.Project.GraphicsQualityMode, bitmap).Save(saveToFile);

            return widthAdjusted;
        }

        /// <summary>
        /// In DataPlus, animated symbols map to the source name with ".bmp" (for example "Fan.gif"
        /// becomes "Fan.bmp"). Other DataPlus symbols get "_Animated" plus the service's bitmap
        /// extension. Every other platform keeps the source file name.
        /// </summary>
        private string GetSymbolPathInZip(LargestSymbol symbol)
        {
            if (targetPlatform == TargetPlatform.DataPlus)
            {
                if (symbol.IsAnimated)
                    return Path.GetFileNameWithoutExtension(symbol.Symbol.FileName) + BmpExension;

                return Path.GetFileNameWithoutExtension(symbol.Symbol.FileName) + "_Animated" + symbolService.GetBitmapExtension();
            }

            return Path.GetFileName(symbol.Symbol.FileName);
        }

        /// <summary>
        /// This and the following helper properties create their helper on first use. Their
        /// internal setters let another instance be substituted before any call needs it.
        /// </summary>
        internal BitmapHelper BitmapHelperInstance
        {
            get
            {
                if (_bitmapHelper == null)
                {
                    _bitmapHelper = new BitmapHelper();
                }
                return _bitmapHelper;
            }
            set
            {
                _bitmapHelper = value;
            }
        }

        internal AnimatedGifHelper AnimatedGifHelperInstance
        {
            get
            {
                if (_animatedGifHelper == null)
                {
                    _animatedGifHelper = new AnimatedGifHelper();
                }
                return _animatedGifHelper;
            }
            set
            {
                _animatedGifHelper = value;
            }
        }

        internal FileHelper FileHelperInstance
        {
            get
            {
                if (_fileHelper == null)
                {
                    _fileHelper = new FileHelper();
                }
                return _fileHelper;
            }
            set
            {
                _fileHelper = value;
            }
        }

        internal DirectoryHelper DirectoryHelperInstance
        {
            get
            {
                if (_directoryHelper == null)
                {
                    _directoryHelper = new DirectoryHelper();
                }
                return _directoryHelper;
            }
            set
            {
                _directoryHelper = value;
            }
        }

        private readonly static ILog Log = LogManager.GetLogger(typeof(SymbolZipGenerator));
    }
}
