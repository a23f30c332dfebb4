/*
 * Keeps the IDE's symbol library for the open project: a dictionary of symbol infos keyed by
 * symbol name and a thumbnail cache under the same keys. Both are filled from files registered in
 * place (Load) or copied into the project's Symbols folder (the AddSymbol paths), and both are
 * cleared when the project closes. Adding converts vector files first, reuses a registered symbol
 * whose file is byte-identical, and otherwise picks a free name, copies the file and registers the
 * batch in one step. The service also sizes the symbols used by WPF elements, deletes symbols that
 * have no cross-reference, builds the build's zip archive, and persists a user-level list of
 * gallery folders. ItemsChanged is raised only while a project is open, and the interface members
 * are explicit wrappers over protected virtual methods.
 */
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.ComponentLibrary.Model;
using Peldevio.ApplicationFramework.Controls.ComponentLibrary.Utilities;
using Peldevio.ApplicationFramework.Controls.Dialogs;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Runtime;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.OutputGeneration;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using Image = System.Drawing.Image;
using Size = System.Drawing.Size;

namespace Peldevio.ApplicationFramework.Tools.Symbol.Service
{
    /// <summary>
    /// The symbol dictionary, the symbol info factory field and BitmapHelper used below are
    /// inherited from SymbolServiceFX, not declared here.
    /// </summary>
    public class SymbolServiceIde : SymbolServiceFX, ISymbolServiceIde, ISymbolService, ISymbolServiceCF
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(SymbolServiceIde));
        private readonly IComponentInfoFactory m_ComponentInfoFactory;
        /// <summary>
        /// Keys match the symbol dictionary. Entries are added in ProcessAddSymbols through
        /// CreateThumbnail and removed in RemoveSymbols or when the project closes.
        /// </summary>
        private readonly Dictionary<string, Image> m_Thumbnails;
        private readonly ILazy<ITargetService> m_TargetService;
        /// <summary>
        /// Gallery folder list read from and written to SymbolSettings. It is replaced by an empty
        /// list when loading yields null, so it is non-null after construction.
        /// </summary>
        private List<string> m_SymbolFolders;
        private IProjectManager m_ProjectManager;
        /// <summary>
        /// Backing delegate for ItemsChanged. It is invoked only through RaiseItemsChanged, which
        /// also requires m_IsProjectOpen.
        /// </summary>
        private EventHandler m_ItemsChanged;
        private OpenFileDialogEx m_OpenFileDialog;
        /// <summary>
        /// Counts the folders added during one BrowseSymbolFolder scan. It is reset to zero before
        /// each scan and stops the recursive walk at MaxFolderCount.
        /// </summary>
        private int m_FolderCount;
        private FileHelper m_FileHelper;
        private DirectoryHelper m_DirectoryHelper;
        private readonly ILazy<IMessageBoxServiceIde> m_MessageBoxService;
        private IErrorReporterService m_ErrorReporterService;

        /// <summary>
        /// Set by the project loaded and created events and cleared on close. RaiseItemsChanged
        /// stays silent while it is false.
        /// </summary>
        private bool m_IsProjectOpen;
        /// <summary>
        /// A single browse adds at most this many gallery folders, counting the subfolders found
        /// recursively.
        /// </summary>
        private const int MaxFolderCount = 50;

        /// <summary>
        /// Passes null for the project manager, helpers and dialog, so the lazy properties resolve
        /// or create them on first use. The component info factory is fetched immediately; the
        /// target and message box services are resolved lazily.
        /// </summary>
        public SymbolServiceIde() : this(null, null, null, null, null,
            ServiceContainerCF.GetService<IComponentInfoFactory>(), ServiceContainerCF.GetServiceLazy<ITargetService>(),
            ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>())
        {
        }

        public SymbolServiceIde(IProjectManager projectManager, FileHelper fileHelper,
            DirectoryHelper directoryHelper, BitmapHelper bitmapHelper, OpenFileDialogEx openFileDialogEx,
            IComponentInfoFactory componentInfoFactory, ILazy<ITargetService> targetService, ILazy<IMessageBoxServiceIde> messageBoxServiceIde)
        {
            ProjectManager = projectManager;
            m_ComponentInfoFactory = componentInfoFactory;
            // Runs before DirectoryHelper is assigned below. The folder clean-up therefore goes
            // through the lazy getter, which creates its own DirectoryHelper; that helper is then
            // replaced by the assignment of directoryHelper.
            LoadSymbolFolders();
            FileHelper = fileHelper;
            BitmapHelper = bitmapHelper;
            m_MessageBoxService = messageBoxServiceIde;
            m_Thumbnails = new Dictionary<string, Image>();
            // Needs ProjectManager. If none is set and none can be resolved, project events are
            // never observed, m_IsProjectOpen stays false and ItemsChanged never fires.
            HookProjectManagerEvents();
            m_TargetService = targetService;
            DirectoryHelper = directoryHelper;
            OpenFileDialog = openFileDialogEx;
        }
        /// <summary>
        /// Created on first use. Setting null makes the next get create a new dialog.
        /// </summary>
        public OpenFileDialogEx OpenFileDialog
        {
            get
            {
                if (m_OpenFileDialog == null)
                {
                    m_OpenFileDialog = new OpenFileDialogEx();
                }
                return m_OpenFileDialog;
            }
            set { m_OpenFileDialog = value; }
        }
        /// <summary>
        /// Loads the saved gallery folders when the settings service can be resolved, then drops
        /// folders that no longer exist and sorts the rest. Without the service, or if the loaded
        /// list is null, an empty list is used.
        /// </summary>
        private void LoadSymbolFolders()
        {
            IFileSettingsService fileSettingsService = ServiceContainerCF.GetServiceSafe<IFileSettingsService>();
            if (fileSettingsService != null)
            {
                m_SymbolFolders = fileSettingsService.LoadUserSettings<SymbolSettings>().SymbolFolders;
                CleanUpSymbolFolders();
            }
            if (m_SymbolFolders == null)
            {
                m_SymbolFolders = new List<string>();
            }
        }

        /// <summary>
        /// The sort compares only the last path segment, using culture-sensitive CompareTo. For
        /// example, D:\Alpha sorts before C:\X\Zeta, and C:\A\Icons and D:\Icons compare as equal.
        /// </summary>
        private void CleanUpSymbolFolders()
        {
            m_SymbolFolders.RemoveAll(path => !DirectoryHelper.Exists(path));
            m_SymbolFolders.Sort((x, y) => new DirectoryInfo(x).Name.CompareTo(new DirectoryInfo(y).Name));
        }

        private void HookProjectManagerEvents()
        {
            if (ProjectManager != null)
            {
                ProjectManager.ProjectLoaded += OnProjectOpened;
                ProjectManager.ProjectCreated += OnProjectOpened;
                ProjectManager.ProjectClosed += OnProjectClosed;
            }
        }

        /// <summary>
        /// One handler serves both ProjectLoaded and ProjectCreated.
        /// </summary>
        private void OnProjectOpened(object sender, EventArgs e)
        {
            m_IsProjectOpen = true;
            RaiseItemsChanged();
        }

        /// <summary>
        /// Hands the cached images to DisposeDisposable before clearing the cache. The flag is
        /// cleared before RaiseItemsChanged, so this clear does not raise ItemsChanged.
        /// </summary>
        private void OnProjectClosed(object sender, EventArgs e)
        {
            m_SymbolDictionary.Clear();
            m_Thumbnails.Values.DisposeDisposable();
            m_Thumbnails.Clear();
            m_IsProjectOpen = false;
            RaiseItemsChanged();
        }

        /// <summary>
        /// Resolved through GetServiceSafe and may stay null. While it is null, every get tries to
        /// resolve it again.
        /// </summary>
        public IProjectManager ProjectManager
        {
            get
            {
                if (m_ProjectManager == null)
                {
                    m_ProjectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
                }
                return m_ProjectManager;
            }
            set { m_ProjectManager = value; }
        }

        /// <summary>
        /// Created on first get. Assigning null makes the next get create a new helper.
        /// </summary>
        public FileHelper FileHelper
        {
            get
            {
                if (m_FileHelper == null)
                {
                    m_FileHelper = new FileHelper();
                }
                return m_FileHelper;
            }
            set { m_FileHelper = value; }
        }

        /// <summary>
        /// Same lazy pattern as FileHelper; the constructor may reach this getter before the
        /// injected helper is assigned.
        /// </summary>
        public DirectoryHelper DirectoryHelper
        {
            get
            {
                if (m_DirectoryHelper == null)
                {
                    m_DirectoryHelper = new DirectoryHelper();
                }
                return m_DirectoryHelper;
            }
            set { m_DirectoryHelper = value; }
        }

        /// <summary>
        /// Returns null for a null or empty name and for any name that is not a key in the symbol
        /// dictionary.
        /// </summary>
        protected virtual ISymbolInfo GetSymbolInfo(string symbolName)
        {
            if (string.IsNullOrEmpty(symbolName))
            {
                return null;
            }
            if (!m_SymbolDictionary.ContainsKey(symbolName))
            {
                return null;
            }
            return m_SymbolDictionary[symbolName];
        }

        /// <summary>
        /// Returns a new list, so changing it does not affect the dictionary.
        /// </summary>
        protected virtual IList<ISymbolInfo> GetSymbolList()
        {
            List<ISymbolInfo> symbolList = new List<ISymbolInfo>();
            symbolList.AddRange(m_SymbolDictionary.Values);
            return symbolList;
        }

        /// <summary>
        /// Returns the final symbol name, which is one of: the name derived from the file name; a
        /// different generated name if that one is taken; the name of an already registered
        /// identical file; or an empty string if conversion or copying failed. A null or empty path
        /// returns an empty string without touching the library.
        /// </summary>
        protected virtual string AddSymbol(string symbolPath)
        {
            if (string.IsNullOrEmpty(symbolPath))
            {
                return string.Empty;
            }
            InternalSymbolInfo internalSymbolInfo = new InternalSymbolInfo(Path.GetFileName(symbolPath), symbolPath);
            return AddSymbolsInternal(new[] { internalSymbolInfo }, false).SingleOrDefault();
        }

        /// <summary>
        /// The stream is first written to a temporary file. Passing deleteFiles as true makes
        /// AddSymbolsInternal delete that temporary file after copying it, or when an identical
        /// symbol already exists.
        /// </summary>
        protected virtual string AddSymbol(string fileName, Stream stream)
        {
            string tempFilePath = FileHelper.WriteStreamToTemp(stream, fileName);
            InternalSymbolInfo internalSymbolInfo = new InternalSymbolInfo(fileName, tempFilePath);
            return AddSymbolsInternal(new[] { internalSymbolInfo }, true).SingleOrDefault();
        }

        /// <summary>
        /// The Select is lazy and is enumerated once by AddSymbolsInternal. The resulting names are
        /// discarded.
        /// </summary>
        protected virtual void AddSymbols(IEnumerable<string> symbolPaths)
        {
            IEnumerable<InternalSymbolInfo> internalSymbolInfos = symbolPaths.Select(x => new InternalSymbolInfo(Path.GetFileName(x), x));
            AddSymbolsInternal(internalSymbolInfos, false);
        }

        /// <summary>
        /// Each input yields exactly one entry in the returned list, an empty string where that
        /// input failed. An escaping exception, such as FileNotFoundException for a missing source,
        /// aborts the whole batch: files already copied stay on disk but are not registered.
        /// Successful inputs are registered together only after the loop.
        /// </summary>
        private IEnumerable<string> AddSymbolsInternal(IEnumerable<InternalSymbolInfo> infos, bool deleteFiles)
        {
            global::Core.Utilities.Assertion.Assert.IsNotNull(infos, "IEnumerable of symbol Paths must not be null");
            List<string> symbolNames = new List<string>();
            List<InternalSymbolInfo> internalSymbolInfos = new List<InternalSymbolInfo>();
            // Shared across loop iterations and passed by ref to the factory. Whatever the factory
            // leaves in it becomes the file path for the rest of that iteration; it is not reset
            // between iterations.
            string vectorResultPath = null;
            foreach (InternalSymbolInfo info in infos)
            {
                string symbolName = SymbolHelper.GetSymbolName(info.Name);
                bool isVectorFile = ComponentLibraryHelperIde.IsVectorFile(info.FilePath);
                try
                {
                    if (isVectorFile)
                    {
                        // On failure an error box is shown only if the original file exists. The
                        // path still switches to vectorResultPath, so the finally block deletes
                        // whatever that points to.
                        if (!m_ComponentInfoFactory.TryCreateVectorComponent(symbolName, info.FilePath, ref vectorResultPath))
                        {
                            if (!string.IsNullOrWhiteSpace(info.FilePath) && File.Exists(info.FilePath))
                            {
                                m_MessageBoxService.Value.Show(
                                    string.Format(TextsIde.FailedConvertToXaml, info.FilePath) + Environment.NewLine + Environment.NewLine +
                                    TextsIde.FileNotAddedToComponentLibrary, TextsIde.ImportError, PeldevioMessageBoxButtons.OK,
                                    PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
                            }
                            symbolNames.Add(string.Empty);
                            info.FilePath = vectorResultPath;
                            continue;
                        }
                        // From here on the converted file is the source, so the new symbol's
                        // extension comes from the converted file, not from the original.
                        info.FilePath = vectorResultPath;
                    }
                    // On a name clash, a registered byte-identical file is reused first. If there
                    // is none, or the comparison throws FileNotFoundException, GetNewSymbolName
                    // supplies a different name.
                    if (IsSymbolExist(symbolName))
                    {
                        try
                        {
                            if (TryFindExistingSymbol(symbolName, info.FilePath, out string existingSymbolName))
                            {
                                // The existing symbol's file is kept, so only the temporary source
                                // is removed.
                                if (deleteFiles)
                                {
                                    FileHelper.Delete(info.FilePath);
                                }
                                symbolNames.Add(existingSymbolName);
                                continue;
                            }
                        }
                        catch (FileNotFoundException fnfeLegacy)
                        {
                            // The missing file is logged and treated as no match, so the input
                            // continues under a new name.
                            log.Error("Unable to create Symbol from Legacy JSON, due to:", fnfeLegacy);
                        }
                        symbolName = GetNewSymbolName(symbolName);
                    }
                    // Path.GetExtension includes the leading dot, so GetNewSymbolPath can append
                    // it directly. An empty extension makes it fall back to the bitmap extension.
                    string extension = Path.GetExtension(info.FilePath);
                    string path = GetNewSymbolPath(symbolName, extension);
                    // Checked after GetNewSymbolPath, which may already have created the Symbols
                    // folder.
                    if (!FileHelper.Exists(info.FilePath))
                    {
                        throw new FileNotFoundException(TextsIde.SymbolToAddWasNotFound, info.FilePath);
                    }
                    try
                    {
                        // When the source already is the target path, nothing is copied or
                        // deleted, so a file is never copied onto itself.
                        if (info.FilePath != path)
                        {
                            FileHelper.Copy(info.FilePath, path, true);
                            // Clears the read-only flag that the copy may carry over from the
                            // source file.
                            FileHelper.RemoveReadOnly(path);
                            if (deleteFiles)
                            {
                                FileHelper.Delete(info.FilePath);
                            }
                        }
                    }
                    catch (IOException ioe)
                    {
                        log.Error(TextsIde.SymbolService_ProblemsToAccessFile, ioe);
                        symbolNames.Add(string.Empty);
                        m_MessageBoxService.Value.Show(TextsIde.SymbolService_ProblemsToAccessFile, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
                        continue;
                    }
                    // Queued under the final name and the copied path, not the source path.
                    internalSymbolInfos.Add(new InternalSymbolInfo(symbolName, path));
                    symbolNames.Add(symbolName);
                }
                finally
                {
                    // Runs on every exit, including exceptions. For vector inputs info.FilePath
                    // now points to the converted intermediate file, never to the user's original.
                    if (isVectorFile)
                    {
                        FileHelper.Delete(info.FilePath);
                    }
                }
            }
            // Called once after the loop, so a batch raises ItemsChanged at most once, and not at
            // all if nothing was queued.
            ProcessAddSymbols(internalSymbolInfos);
            return symbolNames;
        }
        /// <summary>
        /// Linear scan over the registered symbols. A match needs the registered name to start with
        /// the requested name, ignoring case, and IsSameBinaryFile to report identical files. For
        /// example, a request for "Pump" also checks "PumpLarge". The first match in enumeration
        /// order wins, and resultPath receives a symbol name, not a path.
        /// </summary>
        private bool TryFindExistingSymbol(string symbolName, string fileName, out string resultPath)
        {
            foreach (ISymbolInfo symbolInfo in m_SymbolDictionary.Values)
            {
                if (symbolInfo.SymbolName.StartsWith(symbolName, StringComparison.InvariantCultureIgnoreCase) &&
                    BitmapHelper.IsSameBinaryFile(symbolInfo.FileName, fileName))
                {
                    bool resultVal = true;
                    resultPath = symbolInfo.SymbolName;
                    return resultVal;
                }
            }
            resultPath = string.Empty;
            return false;
        }

        private bool IsSymbolExist(string symbolName)
        {
            return m_SymbolDictionary.ContainsKey(symbolName);
        }

        /// <summary>
        /// Registers files where they are, without copying. Files whose derived name is already
        /// registered are skipped silently, and a null or empty path fails the assertion.
        /// </summary>
        private void AddSymbolToLibrary(IEnumerable<string> animationFilePaths)
        {
            global::Core.Utilities.Assertion.Assert.IsNotNull(animationFilePaths, "Collection of animation file paths must not be null");
            List<InternalSymbolInfo> newSymbolInfos = new List<InternalSymbolInfo>();
            foreach (string animationFilePath in animationFilePaths)
            {
                global::Core.Utilities.Assertion.Assert.IsNotNullOrEmpty(animationFilePath, "animationFilePath");
                string animationName = SymbolHelper.GetSymbolName(Path.GetFileName(animationFilePath));
                if (IsSymbolExist(animationName))
                {
                    continue;
                }
                newSymbolInfos.Add(new InternalSymbolInfo(animationName, animationFilePath));
            }
            ProcessAddSymbols(newSymbolInfos);
        }

        /// <summary>
        /// For each entry, creates the info through the IDE factory and a 67x67 thumbnail, adding
        /// both under the same name. Dictionary.Add throws on a name already present, so callers
        /// must filter out clashes beforehand.
        /// </summary>
        private void ProcessAddSymbols(IEnumerable<InternalSymbolInfo> symbolInfos)
        {
            global::Core.Utilities.Assertion.Assert.IsNotNull(symbolInfos, "IEnumerable of symbols must not be null");
            // Returning early here also skips RaiseItemsChanged.
            if (!symbolInfos.Any())
            {
                return;
            }
            foreach (InternalSymbolInfo symbolInfo in symbolInfos)
            {
                ISymbolInfo newSymbol;
                newSymbol = IdeSymbolInfoFactory.CreateSymbolInfo(symbolInfo.Name, symbolInfo.FilePath);
                CreateThumbnail(symbolInfo.Name, symbolInfo.FilePath);
                m_SymbolDictionary.Add(symbolInfo.Name, newSymbol);
            }
            RaiseItemsChanged();
        }

        /// <summary>
        /// Requires an open project. RGB quality mode gives "png" and every other mode gives "bmp",
        /// returned without a dot.
        /// </summary>
        public string GetBitmapExtension()
        {
            if (ProjectManager.Project.GraphicsQualityMode == GraphicsQualityMode.RGB)
            {
                return "png";
            }
            return "bmp";
        }

        /// <summary>
        /// Creates the Symbols folder if needed. For example, ("Valve", ".svg") gives
        /// &lt;project&gt;\Symbols\Valve.svg, and ("Valve", "") gives Valve.png in RGB mode or
        /// Valve.bmp otherwise. A name with a dot such as "Valve.v2" already counts as having an
        /// extension and is left unchanged.
        /// </summary>
        public virtual string GetNewSymbolPath(string symbolName, string fileExtension)
        {
            string symbolPath = SymbolFolderPath;
            if (!DirectoryHelper.Exists(symbolPath))
            {
                DirectoryHelper.CreateDirectory(symbolPath);
            }
            string fileName = symbolName + fileExtension;
            if (string.IsNullOrEmpty(Path.GetExtension(fileName)))
            {
                fileName = Path.ChangeExtension(fileName, GetBitmapExtension());
            }
            return Path.Combine(symbolPath, fileName);
        }

        /// <summary>
        /// Empty during application shutdown or when no project is open; otherwise the project
        /// folder joined with "Symbols".
        /// </summary>
        protected string SymbolFolderPath
        {
            get
            {
                if (PeldevioApplication.IsShuttingDown)
                {
                    return string.Empty;
                }
                if (ProjectManager.Project == null)
                {
                    return string.Empty;
                }
                return Path.Combine(ProjectManager.Project.FolderPath, "Symbols");
            }
        }

        /// <summary>
        /// Returns a copy of the keys, so it stays valid while symbols are added or removed.
        /// </summary>
        protected virtual ICollection<string> GetSymbolNameList()
        {
            return new List<string>(m_SymbolDictionary.Keys);
        }

        /// <summary>
        /// Returns null for empty names and for names with no thumbnail, logging the miss at debug
        /// level. Otherwise it returns the cached Image instance itself.
        /// </summary>
        protected virtual Image GetThumbnail(string symbolName)
        {
            if (string.IsNullOrEmpty(symbolName))
            {
                return null;
            }
            if (!m_Thumbnails.ContainsKey(symbolName))
            {
                log.Debug(string.Format("Thumbnail requested but not found: {0}", symbolName));
                return null;
            }
            return m_Thumbnails[symbolName];
        }

        /// <summary>
        /// The generator receives this service, the folder and the target. The returned path is
        /// read after CreateZipArchive finishes.
        /// </summary>
        protected override string GetZipArchive(string symbolsFolderPath, TargetPlatform buildTarget)
        {
            SymbolZipGenerator archiveProducer = new SymbolZipGenerator(this, symbolsFolderPath, buildTarget);
            archiveProducer.CreateZipArchive();
            return archiveProducer.ZipFilePath;
        }

        /// <summary>
        /// The encrypted MD5 is written to the handler's TempFilePath inside the using block, so
        /// the handler is disposed before the target path, under the current target's build files
        /// folder, is returned.
        /// </summary>
        protected override string GetZipArchiveEncryptedMd5FilePath(string zipArchivePath)
        {
            string filePath = Path.Combine(m_TargetService.Value.CurrentTargetInfo.BuildFilesPath, ProjectFolders.Fonts.FontsFolderName);
            using (var writeOnDiffHandler = WriteOnDiffHandler.Create(filePath))
            {
                SymbolsZipFileTamperProtection.CreateEncryptedMd5(zipArchivePath, writeOnDiffHandler.TempFilePath);
            }
            return filePath;
        }
        /// <summary>
        /// Concatenates the results for each element without removing duplicates, so a symbol used
        /// twice appears twice.
        /// </summary>
        protected virtual IList<ISymbolSizeInfo> FindSymbolsUsed(IList<FrameworkElement> elements)
        {
            List<ISymbolSizeInfo> symbolsUsed = new List<ISymbolSizeInfo>();
            foreach (FrameworkElement element in elements)
            {
                IList<ISymbolSizeInfo> symbolSizes = FindSymbolsUsed(element);
                symbolsUsed.AddRange(symbolSizes);
            }
            return symbolsUsed;
        }
        /// <summary>
        /// An object that implements several of these interfaces contributes through each branch,
        /// except that an ISymbolBase with an empty name returns early and skips the ISymbol
        /// branch. Containers recurse only into those of their symbols that are DependencyObjects.
        /// </summary>
        protected virtual IList<ISymbolSizeInfo> FindSymbolsUsed(DependencyObject dependencyObject)
        {
            List<ISymbolSizeInfo> symbolSizes = new List<ISymbolSizeInfo>();
            ISymbolBaseContainer symbolContainer = dependencyObject as ISymbolBaseContainer;
            if (symbolContainer != null)
            {
                foreach (ISymbolBase symbolImplementation in symbolContainer.Symbols)
                {
                    var symbolDependencyObject = symbolImplementation as DependencyObject;
                    if (symbolDependencyObject != null)
                    {
                        symbolSizes.AddRange(FindSymbolsUsed(symbolDependencyObject));
                    }
                }
            }
            ISymbolBase symbolBase = dependencyObject as ISymbolBase;
            if (symbolBase != null)
            {
                // Layout is updated before SymbolWidth and SymbolHeight are read.
                EnsureLayoutUpdated(dependencyObject);
                if (string.IsNullOrEmpty(symbolBase.SymbolName))
                {
                    return symbolSizes;
                }
                // Fractional sizes are truncated, for example 99.7 by 40.2 becomes 99 by 40.
                Size size = new Size((int)symbolBase.SymbolWidth, (int)symbolBase.SymbolHeight);
                symbolSizes.Add(new SymbolSizeInfo(symbolBase.SymbolName, size));
            }
            ISymbol symbol = dependencyObject as ISymbol;
            if (symbol != null)
            {
                ISymbolSizeInfo symbolSizeInfo = GetSymbolSizeInfo(symbol, symbol.SymbolName);
                // Here layout is updated after the main size has been computed and before the
                // interval sizes are read.
                EnsureLayoutUpdated(dependencyObject);
                if (symbolSizeInfo != null)
                {
                    symbolSizes.Add(symbolSizeInfo);
                }

                // Every interval is measured against the same container size and aspect-ratio
                // lock. Intervals whose symbol is not in the library are skipped.
                IMultiSymbol multiSymbol = dependencyObject as IMultiSymbol;
                if (multiSymbol != null)
                {
                    foreach (IInterval<IMultiSymbolItem> interval in multiSymbol.SymbolIntervals)
                    {
                        symbolSizeInfo = GetSymbolSizeInfo(symbol, interval.Value.SymbolName);
                        if (symbolSizeInfo != null)
                        {
                            symbolSizes.Add(symbolSizeInfo);
                        }
                    }
                }
            }
            return symbolSizes;
        }
        /// <summary>
        /// Only FrameworkElements are updated; any other DependencyObject is left unchanged.
        /// </summary>
        private void EnsureLayoutUpdated(DependencyObject dependencyObject)
        {
            FrameworkElement frameworkElement = dependencyObject as FrameworkElement;
            if (frameworkElement == null)
            {
                return;
            }
            frameworkElement.UpdateLayoutIfNeeded();
        }

        /// <summary>
        /// Returns null for names not in the library. A vector symbol with zero width or height
        /// reports the container size. Otherwise, if the symbol stretches or its natural size
        /// reaches the container in either dimension, the container size is used, reduced to the
        /// natural aspect ratio when locked. A smaller, non-stretched image keeps its natural size.
        /// </summary>
        private ISymbolSizeInfo GetSymbolSizeInfo(ISymbol symbol, string symbolName)
        {
            ISymbolInfo symbolInfo = GetSymbolInfo(symbolName);
            if (symbolInfo == null)
            {
                return null;
            }
            Size tmpAspectRatio = new Size(symbolInfo.Width, symbolInfo.Height);
            bool isAnimated = IsAnimated(symbol);
            Size symbolContainerSize = new Size((int)symbol.SymbolWidth, (int)symbol.SymbolHeight);
            bool lockAspectRatio = IsAspectRatioLocked(symbol);
            if (IsVectorSymbolWithoutSize(symbolInfo))
            {
                return new SymbolSizeInfo(symbolName, symbolContainerSize, isAnimated);
            }
            if (symbol.Stretch || tmpAspectRatio.Height >= symbolContainerSize.Height || tmpAspectRatio.Width >= symbolContainerSize.Width)
            {
                if (lockAspectRatio)
                {
                    // For a natural size of 200x100 the ratio is 2.0. In a 300x300 container, 1.0
                    // is not greater than 2.0, so the result fits the width: 300x150. In a 500x100
                    // container, 5.0 is greater than 2.0, so it fits the height: 200x100.
                    double aspectRatio = (double)tmpAspectRatio.Width / tmpAspectRatio.Height;
                    Size scaledSymbolContainer;
                    if (symbolContainerSize.Width / (double)symbolContainerSize.Height > aspectRatio)
                    {
                        scaledSymbolContainer = new Size((int)(symbolContainerSize.Height * aspectRatio),
                            symbolContainerSize.Height);
                    }
                    else
                    {
                        scaledSymbolContainer = new Size(symbolContainerSize.Width, (int)(symbolContainerSize.Width / aspectRatio));
                    }
                    return new SymbolSizeInfo(symbolName, scaledSymbolContainer, isAnimated);
                }
                return new SymbolSizeInfo(symbolName, symbolContainerSize, isAnimated);
            }
            // For example, a natural size of 40x30 in a 100x80 container, without stretch, reports
            // 40x30.
            return new SymbolSizeInfo(symbolName, tmpAspectRatio, isAnimated);
        }
        /// <summary>
        /// False unless the symbol implements IAnimatedSymbol.
        /// </summary>
        private static bool IsAnimated(ISymbol symbol)
        {
            bool isAnimated = false;
            IAnimatedSymbol animatedSymbol = symbol as IAnimatedSymbol;
            if (animatedSymbol != null)
            {
                isAnimated = animatedSymbol.IsAnimated;
            }
            return isAnimated;
        }

        /// <summary>
        /// Only multi-symbols can lock the aspect ratio; every other symbol reports false.
        /// </summary>
        private static bool IsAspectRatioLocked(ISymbol symbol)
        {
            bool lockAspectRatio = false;
            IMultiSymbol multiSymbol = symbol as IMultiSymbol;
            if (multiSymbol != null)
            {
                lockAspectRatio = multiSymbol.LockAspectRatio;
            }
            return lockAspectRatio;
        }
        /// <summary>
        /// Non-vector symbols always return false.
        /// </summary>
        private bool IsVectorSymbolWithoutSize(ISymbolInfo symbolInfo)
        {
            if (symbolInfo.IsVectorSymbol)
            {
                return symbolInfo.Width == 0 || symbolInfo.Height == 0;
            }
            return false;
        }
        /// <summary>
        /// The outer task covers the save check. When EnsureProjectSaved returns false nothing is
        /// removed. A nested task with the same text wraps the actual removal.
        /// </summary>
        protected virtual void RemoveUnusedSymbols()
        {
            IInformationProgressService informationProgressService = ServiceContainerCF.GetService<IInformationProgressService>();
            using (IProgressTask parentTask = informationProgressService.BeginTask(TextsIde.RemovingUnusedSymbols, false, null, true))
            {
                if (!ProjectManager.EnsureProjectSaved(null))
                {
                    return;
                }
                using (informationProgressService.BeginTask(TextsIde.RemovingUnusedSymbols, false, null, true))
                {
                    FindAndRemoveUnusedSymbols();
                }
            }
        }
        /// <summary>
        /// A symbol counts as unused when no cross-reference SourceFullName equals its name after
        /// ToLower, and its file is deleted from disk. For example, references "Pump" and "VALVE"
        /// keep keys "pump" and "Valve" but remove "Tank". ToList takes the names before
        /// RemoveSymbols changes the dictionary being filtered.
        /// </summary>
        protected virtual void FindAndRemoveUnusedSymbols()
        {
            IEnumerable<string> symbolsNotSelected = null;
            IEnumerable<string> crossRefSymbols = GetSymbols().Select(a => a.SourceFullName.ToLower());
            symbolsNotSelected = m_SymbolDictionary.Keys.Where(a => crossRefSymbols.Contains(a.ToLower()) == false);
            RemoveSymbols(symbolsNotSelected.ToList(), true);
        }
        /// <summary>
        /// Keeps the first item for each exact, case-sensitive SourceFullName. The caller compares
        /// lowercased names.
        /// </summary>
        private static IEnumerable<ISymbolCrossReferenceItem> GetSymbols()
        {
            var queryService = ServiceContainerCF.GetService<ICrossReferenceQueryService>();
            IEnumerable<ISymbolCrossReferenceItem> crossRefSymbols = queryService.GetSymbols();
            IEnumerable<IGrouping<string, ISymbolCrossReferenceItem>> groupedCrossRefItems = crossRefSymbols.GroupBy(s => s.SourceFullName);
            return groupedCrossRefItems.Select(s => s.First());
        }

        /// <summary>
        /// A missing folder is ignored. Each pattern is registered as its own batch, so
        /// ItemsChanged can fire once per pattern, and a file matched by two patterns is skipped
        /// the second time because its name already exists.
        /// </summary>
        protected override void Load(string path)
        {
            if (!DirectoryHelper.Exists(path))
            {
                return;
            }
            foreach (string pattern in SymbolConstants.SupportedSymbolPatterns)
            {
                string[] imageFilePaths = DirectoryHelper.GetFiles(path, pattern);
                AddSymbolToLibrary(imageFilePaths);
            }
        }

        protected virtual void RemoveSymbol(string symbolName, bool deleteFromDisc)
        {
            string[] symbolNames = new[] { symbolName };
            RemoveSymbols(symbolNames, deleteFromDisc);
        }

        /// <summary>
        /// Does nothing unless deleteFromDisc is true. A symbol leaves the dictionary and thumbnail
        /// cache only after its file has been deleted, so entries with no file name or a missing
        /// file stay registered. Delete failures are reported and the loop continues. ItemsChanged
        /// is raised even when nothing was removed.
        /// </summary>
        private void RemoveSymbols(IEnumerable<string> symbolNames, bool deleteFromDisc)
        {
            global::Core.Utilities.Assertion.Assert.IsNotNull(symbolNames, "IEnumerable of symbol Paths must not be null");
            if (deleteFromDisc)
            {
                foreach (string symbolName in symbolNames)
                {
                    ISymbolInfo symbolInfo = m_SymbolDictionary[symbolName];
                    if (symbolInfo == null)
                    {
                        continue;
                    }
                    if (string.IsNullOrEmpty(symbolInfo.FileName))
                    {
                        continue;
                    }
                    if (FileHelper.Exists(symbolInfo.FileName))
                    {
                        try
                        {
                            FileHelper.DeleteWithException(symbolInfo.FileName);
                            m_Thumbnails.Remove(symbolName);
                            m_SymbolDictionary.Remove(symbolName);
                        }
                        catch (IOException ex)
                        {
                            ErrorReporterService.ReportAndShow(ex, String.Format(TextsIde.SymbolServiceIde_UnableToDelete, symbolName));
                        }
                    }
                }
            }
            RaiseItemsChanged();
        }
        /// <summary>
        /// Resolved through GetService on first use and cached afterwards.
        /// </summary>
        private IErrorReporterService ErrorReporterService
        {
            get
            {
                if (m_ErrorReporterService == null)
                {
                    m_ErrorReporterService = ServiceContainerCF.GetService<IErrorReporterService>();
                }

                return m_ErrorReporterService;
            }
        }
        /// <summary>
        /// Saves the whole current list. Without a settings service nothing is saved and no error
        /// is raised.
        /// </summary>
        private void SaveSymbolFolders()
        {
            IFileSettingsService fileSettingsService = ServiceContainerCF.GetServiceSafe<IFileSettingsService>();
            if (fileSettingsService != null)
            {
                SymbolSettings symbolSettings = new SymbolSettings(m_SymbolFolders);
                fileSettingsService.SaveUserSettings(symbolSettings);
            }
        }

        /// <summary>
        /// Resets the counter so each browse can add up to MaxFolderCount folders, scans the chosen
        /// folder recursively, and re-sorts by folder name. Access and IO errors from the top-level
        /// folder are shown to the user, while those from subfolders are swallowed inside
        /// AddSymbolFolder. Cancelling the dialog adds nothing.
        /// </summary>
        private void BrowseSymbolFolder()
        {
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    string path = folderBrowserDialog.SelectedPath;
                    try
                    {
                        m_FolderCount = 0;
                        AddSymbolFolder(path);
                        m_SymbolFolders.Sort((x, y) => new DirectoryInfo(x).Name.CompareTo(new DirectoryInfo(y).Name));
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        ShowAddSymbolFolderError(ex.Message);
                    }
                    catch (IOException ex)
                    {
                        ShowAddSymbolFolderError(ex.Message);
                    }
                }
            }
        }

        private static void ShowAddSymbolFolderError(string message)
        {
            ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(
                TextsIde.AnErrorOccurredWhileAddingTheSymbolFolder + Environment.NewLine +
                TextsIde.ErrorMessage + ":" + Environment.NewLine + message, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error,
                PeldevioDialogResult.OK);
        }

        /// <summary>
        /// Walks depth-first. A folder is added only if it is not already listed (exact,
        /// case-sensitive match) and directly contains a supported image, but its subfolders are
        /// scanned either way. For example, choosing C:\Art with no images of its own but
        /// image-holding subfolders Icons and Icons\Small adds C:\Art\Icons and C:\Art\Icons\Small.
        /// </summary>
        private void AddSymbolFolder(string folder)
        {
            if (m_FolderCount >= MaxFolderCount || string.IsNullOrEmpty(folder))
            {
                return;
            }
            if (!m_SymbolFolders.Contains(folder) && ContainsImages(folder))
            {
                m_SymbolFolders.Add(folder);
                // The post-increment compares the count from before this addition. After 50
                // additions the check at the top of the next call stops the walk.
                if (m_FolderCount++ >= MaxFolderCount)
                {
                    return;
                }
            }
            string[] directories = DirectoryHelper.GetDirectories(folder);
            for (int i = 0; i < directories.Length; i++)
            {
                string path = directories[i];
                try
                {
                    AddSymbolFolder(path);
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// Looks only at files directly in the folder and stops at the first pattern that matches.
        /// </summary>
        private bool ContainsImages(string folder)
        {
            return Peldevio.ApplicationFramework.Common.Constants.SymbolConstants.SupportedImagePatterns.Any(pattern => DirectoryHelper.GetFiles(folder, pattern).Any());
        }
        /// <summary>
        /// Shows the picker drop-down in a borderless, transparent modal window; ShowDialog blocks
        /// until that window closes. returnPath is set only by the select command, so closing
        /// without a choice returns an empty string. When the drop-down closes while
        /// IsBrowsingSymbol is true, the window stays open.
        /// </summary>
        protected virtual string SelectNewSymbol()
        {
            string returnPath = string.Empty;
            Window symbolPickerWindow = new Window();
            symbolPickerWindow.WindowStyle = WindowStyle.None;
            SymbolPickerDropDown symbolPickerDropDown = new SymbolPickerDropDown
            {
                SelectSymbolCommand = new DelegateCommand<string>(symbolPath =>
                {
                    returnPath = symbolPath;
                    symbolPickerWindow.Close();
                }, null),
                IsMouseCenterPlacement = true,
                IsSupportingProjectPictures = true,
                IsSupportingBrowseFile = true,
                IsSupportingComponentLibrary = true,
                IsOpen = true
            };
            symbolPickerWindow.AllowsTransparency = true;
            symbolPickerWindow.Background = null;
            symbolPickerWindow.ShowInTaskbar = false;
            symbolPickerWindow.Content = symbolPickerDropDown;
            symbolPickerDropDown.Closed += (sender, e) =>
            {
                if (symbolPickerDropDown.IsBrowsingSymbol)
                {
                    return;
                }
                symbolPickerWindow.Close();
            };
            symbolPickerWindow.ShowDialog();
            return returnPath;
        }

        /// <summary>
        /// Allows multiple selection with the image-file filter and returns only the names that
        /// were actually added.
        /// </summary>
        protected virtual IEnumerable<string> SelectNewSymbolsFromFile()
        {
            return SelectNewSymbolsFromFile(FileDialogFilters.ImageFiles.Value, true);
        }

        private string SelectNewSymbolFromFile()
        {
            var selectedSymbol = SelectNewSymbolFromFile(FileDialogFilters.ImageFiles.Value);
            return selectedSymbol;
        }

        /// <summary>
        /// Returns null when the dialog is cancelled or nothing was added.
        /// </summary>
        private string SelectNewSymbolFromFile(string filter)
        {
            return SelectNewSymbolsFromFile(filter, false).FirstOrDefault();
        }

        /// <summary>
        /// Reuses the shared dialog and overwrites its Filter and Multiselect on every call.
        /// ArgumentException and NotSupportedException are shown to the user and the loop
        /// continues; other exceptions, such as FileNotFoundException from AddSymbolsInternal,
        /// propagate. Empty names are left out of the result.
        /// </summary>
        private IEnumerable<string> SelectNewSymbolsFromFile(string filter, bool multiselect = false)
        {
            OpenFileDialog.Filter = filter;
            OpenFileDialog.Multiselect = multiselect;
            if (OpenFileDialog.ShowDialog() != DialogResult.OK)
            {
                return Enumerable.Empty<string>();
            }
            List<string> addedSymbols = new List<string>();
            string[] selectedFiles = OpenFileDialog.FileNames;
            for (int i = 0; i < selectedFiles.Length; i++)
            {
                string filePath = selectedFiles[i];
                try
                {
                    string symbolName = AddSymbol(filePath);
                    if (!string.IsNullOrEmpty(symbolName))
                    {
                        addedSymbols.Add(symbolName);
                    }
                }
                catch (ArgumentException ex)
                {
                    m_MessageBoxService.Value.Show(ex.Message);
                }
                catch (NotSupportedException ex)
                {
                    m_MessageBoxService.Value.Show(ex.Message);
                }
            }
            return addedSymbols;
        }
        /// <summary>
        /// Component library files use their stored thumbnail, resized to 67x67 and converted to a
        /// drawing bitmap. Other files go through a ThumbnailCreator that is disposed once the
        /// image is produced. Dictionary.Add throws if a thumbnail already exists under the name.
        /// </summary>
        private void CreateThumbnail(string symbolName, string symbolPath)
        {
            BitmapSource thumbnail;
            if (ComponentLibraryHelperIde.IsComponentLibraryFile(symbolPath))
            {
                thumbnail = BitmapHelper.CreateResizedBitmapSource(
                    ScreenObjectComponent.LoadThumbnail(symbolPath),
                    new Size(67, 67));
                m_Thumbnails.Add(symbolName, BitmapHelper.ConvertBitmapSourceToBitmap(thumbnail));
            }
            else
            {
                using (ThumbnailCreator thumbnailCreator = new ThumbnailCreator())
                {
                    m_Thumbnails.Add(symbolName,
                        thumbnailCreator.GetThumbnail(symbolPath, 67, 67));
                }
            }
        }

        /// <summary>
        /// Returns an empty string for a null or empty name and for names not in the dictionary.
        /// </summary>
        protected virtual string GetFileName(string symbolName)
        {
            if (!string.IsNullOrEmpty(symbolName))
            {
                if (m_SymbolDictionary.TryGetValue(symbolName, out ISymbolInfo symbolInfo))
                {
                    return symbolInfo.FileName;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Stays silent when there are no subscribers or no project is open.
        /// </summary>
        private void RaiseItemsChanged()
        {
            if (m_ItemsChanged != null)
            {
                if (m_IsProjectOpen)
                {
                    m_ItemsChanged(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// The explicit interface event forwards here, so an override also affects interface
        /// subscribers.
        /// </summary>
        protected virtual event EventHandler ItemsChanged
        {
            add { m_ItemsChanged += value; }
            remove { m_ItemsChanged -= value; }
        }

        /// <summary>
        /// Lazily stores a new SymbolInfoFactoryIde in the inherited field. The as cast returns
        /// null when that field holds a factory of another type.
        /// </summary>
        internal SymbolInfoFactoryIde IdeSymbolInfoFactory
        {
            get
            {
                if (m_SymbolInfoFactory == null)
                {
                    m_SymbolInfoFactory = new SymbolInfoFactoryIde();
                }
                return m_SymbolInfoFactory as SymbolInfoFactoryIde;
            }
            set
            {
                m_SymbolInfoFactory = value;
            }
        }

        #region ISymbolServiceIde 

        /// <summary>
        /// The explicit members below forward to the protected virtual methods, so overriding those
        /// changes interface behaviour. DebuggerStepThrough makes the debugger step over the
        /// wrappers.
        /// </summary>
        string ISymbolServiceIde.SymbolFolderPath { [DebuggerStepThrough] get { return SymbolFolderPath; } }
        [DebuggerStepThrough]
        string ISymbolServiceIde.AddSymbol(string symbolPath) { return AddSymbol(symbolPath); }
        [DebuggerStepThrough]
        string ISymbolServiceIde.AddSymbol(string fileName, Stream stream) { return AddSymbol(fileName, stream); }
        [DebuggerStepThrough]
        void ISymbolServiceIde.AddSymbols(IEnumerable<string> symbolPaths) { AddSymbols(symbolPaths); }
        [DebuggerStepThrough]
        IList<ISymbolSizeInfo> ISymbolServiceIde.FindSymbolsUsed(IList<FrameworkElement> elements) { return FindSymbolsUsed(elements); }
        [DebuggerStepThrough]
        IList<ISymbolSizeInfo> ISymbolServiceIde.FindSymbolsUsed(FrameworkElement element) { return FindSymbolsUsed(element); }
        [DebuggerStepThrough]
        ISymbolInfo ISymbolServiceIde.GetSymbolInfo(string symbolName) { return GetSymbolInfo(symbolName); }
        [DebuggerStepThrough]
        IList<ISymbolInfo> ISymbolServiceIde.GetSymbolList() { return GetSymbolList(); }
        [DebuggerStepThrough]
        ICollection<string> ISymbolServiceIde.GetSymbolNameList() { return GetSymbolNameList(); }
        [DebuggerStepThrough]
        Image ISymbolServiceIde.GetThumbnail(string symbolName) { return GetThumbnail(symbolName); }
        event EventHandler ISymbolServiceIde.ItemsChanged
        {
            [DebuggerStepThrough]
            add { ItemsChanged += value; }
            [DebuggerStepThrough]
            remove { ItemsChanged -= value; }
        }
        [DebuggerStepThrough]
        string ISymbolServiceIde.SelectNewSymbol() { return SelectNewSymbol(); }
        /// <summary>
        /// Selects from a file dialog rather than the picker window, and returns null when nothing
        /// was added.
        /// </summary>
        [DebuggerStepThrough]
        string ISymbolServiceIde.SelectNewSymbol(string filter) { return SelectNewSymbolFromFile(filter); }
        [DebuggerStepThrough]
        void ISymbolServiceIde.RemoveUnusedSymbols() { RemoveUnusedSymbols(); }
        [DebuggerStepThrough]
        void ISymbolServiceIde.FindAndRemoveUnusedSymbols() { FindAndRemoveUnusedSymbols(); }
        [DebuggerStepThrough]
        string ISymbolServiceIde.GetFileName(string symbolName) { return GetFileName(symbolName); }
        /// <summary>
        /// Exposes the live list, not a copy. Changes made through it are persisted only when
        /// SaveSymbolFolders runs.
        /// </summary>
        IList<string> ISymbolServiceIde.GalleryFolders { [DebuggerStepThrough] get { return m_SymbolFolders; } }
        /// <summary>
        /// Removal through the interface always deletes the file from disk.
        /// </summary>
        void ISymbolServiceIde.RemoveSymbol(string symbolName) { RemoveSymbol(symbolName, true); }
        /// <summary>
        /// Saves even when the browse dialog was cancelled, which rewrites the unchanged list.
        /// </summary>
        void ISymbolServiceIde.AddSymbolFolder() { BrowseSymbolFolder(); SaveSymbolFolders(); }
        /// <summary>
        /// The success result is discarded.
        /// </summary>
        void ISymbolServiceIde.RemoveSymbolFolder(string folder) { ((ISymbolServiceIde)this).TryRemoveSymbolFolder(folder); }
        /// <summary>
        /// Removes by exact string match and saves only when something was actually removed.
        /// </summary>
        bool ISymbolServiceIde.TryRemoveSymbolFolder(string folderPath)
        {
            if (!m_SymbolFolders.Remove(folderPath))
            {
                return false;
            }
            SaveSymbolFolders();
            return true;
        }
        #endregion ISymbolServiceIde 

        #region InternalSymbolInfo
        /// <summary>
        /// Name and path pair used while adding. Name is fixed, and FilePath is reassigned when a
        /// vector file is converted.
        /// </summary>
        private class InternalSymbolInfo
        {
            private readonly string m_Name;
            private string m_FilePath;
            internal InternalSymbolInfo(string name, string path)
            {
                m_Name = name;
                FilePath = path;
            }
            internal string Name
            {
                get
                {
                    return m_Name;
                }
            }
            internal string FilePath
            {
                get
                {
                    return m_FilePath;
                }
                set
                {
                    m_FilePath = value;
                }
            }
        }
        #endregion InternalSymbolInfo
    }
}
