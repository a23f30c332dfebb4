/*
 * Creates designer and group project items for the IDE project and imports serialized designer
 * files into the current project. An import runs in a fixed order: a feature check, symbol import
 * from the .hdr file next to the source, a major.minor version check against the running assembly,
 * then type, multiplicity and name checks. Next come copying the designer's companion files to a
 * temporary folder under the final name, optional conversion, post-import actions on the copied
 * .hdr files, loading into a newly created DesignerProjectItem, and removal of the temporary
 * folder. Copying a designer reuses the same rename-and-copy routine but writes beside the
 * destination path. Services come from ServiceContainerCF; the helpers and the project manager are
 * created on first read unless assigned, and creating a group raises GroupCreated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Serialization;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorServer;
using Peldevio.ApplicationFramework.Tools.Expressions;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Features;
using Peldevio.ApplicationFramework.Tools.Report;
using Peldevio.ApplicationFramework.Tools.Reporting;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
using Peldevio.ApplicationFramework.Common.Brand;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// This class contains suppert methods for addidng and importin projectitems.
    /// </summary>
    public class ProjectItemFactory : IProjectItemFactory
    {
        /// <summary>
        /// Shared instance handed out by Instance; built on first access with services taken from
        /// ServiceContainerCF.
        /// </summary>
        private static ProjectItemFactory instance;

        /// <summary>
        /// Backing delegate of the explicitly implemented GroupCreated event; it is null while no
        /// handler is attached, which OnGroupCreated checks before raising.
        /// </summary>
        private EventHandler<ProjectItemFactoryEventArgs> groupCreated;
        /// <summary>
        /// Cached project manager; filled from the service container on the first read of
        /// ProjectManager unless it was set before that.
        /// </summary>
        private IProjectManager projectManager;
        private FileHelper fileHelper;
        private DirectoryHelper directoryHelper;

        /// <summary>
        /// Both services are held as ILazy wrappers and read through Value at each use rather than
        /// being stored directly.
        /// </summary>
        private readonly ILazy<IEncryptionStrategyFactory> encryptionStrategyFactory;
        private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityService;

        /// <summary>
        /// Private constructor used for singleton.
        /// </summary>
        private ProjectItemFactory()
            : this(ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>(),
                   ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        /// <summary>
        /// Receives the service wrappers directly; the parameterless constructor forwards the
        /// container's lazy services here.
        /// </summary>
        private ProjectItemFactory(ILazy<IEncryptionStrategyFactory> encryptionStrategyFactory, 
                                   ILazy<IFeatureSecurityServiceIde> featureSecurityService)
        {
            // Stored once and never reassigned, so every import and creation call in this instance
            // uses the same wrappers.
            this.encryptionStrategyFactory = encryptionStrategyFactory;
            this.featureSecurityService = featureSecurityService;
        }

        /// <summary>
        /// FileHelper
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FileHelper FileHelper
        {
            // Creates a default FileHelper when none is set; assigning null through the setter
            // makes the next read create a fresh one.
            get
            {
                if (null == fileHelper)
                {
                    fileHelper = new FileHelper();
                }
                return fileHelper;
            }
            set
            {
                fileHelper = value;
            }
        }

        /// <summary>
        /// DirectoryHelper
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DirectoryHelper DirectoryHelper
        {
            // Same lazy pattern as FileHelper: a default DirectoryHelper is made on first read
            // unless one was assigned.
            get
            {
                if (null == directoryHelper)
                {
                    directoryHelper = new DirectoryHelper();
                }
                return directoryHelper;
            }
            set
            {
                directoryHelper = value;
            }
        }

        /// <summary>
        /// Singleton pattern get the instance of this class.
        /// </summary>
        public static IProjectItemFactory Instance
        {
            // First access creates the shared factory; later calls return that same object.
            get
            {
                if (null == instance)
                {
                    instance = new ProjectItemFactory();
                }

                return instance;
            }
        }

        /// <summary>
        /// IProjectManager
        /// </summary>
        public IProjectManager ProjectManager
        {
            // Resolved from the container only when nothing has been assigned, so a value set
            // through the setter takes precedence.
            get
            {
                if (null == projectManager)
                {
                    projectManager = ServiceContainerCF.GetService<IProjectManager>();
                }
                return projectManager;
            }
            set
            {
                projectManager = value;
            }
        }

        /// <summary>
        /// Given a source file with a name and corrospoding sourceScriptPath and a new Name, create a copy of those
        /// items in the TempPath.
        /// </summary>
        /// <param name="sourceFilePath"></param>
        /// <param name="newName"></param>
        /// <param name="tempPath"></param>
        private string CopyFileToTempPath(string sourceFilePath, string tempPath, string newName)
        {
            string newScriptPath;
            string destFilePath;
            ICSharpSerializationEncryptionStrategy strategy;

            // GetDirectoryName yields null for a root path, so the value is replaced with an empty
            // string before searching.
            string directoryName = Path.GetDirectoryName(sourceFilePath);
            if (directoryName == null)
            {
                directoryName = string.Empty;
            }
            string sourceName = Path.GetFileNameWithoutExtension(sourceFilePath);

            // Copies every file sharing the source base name, whatever its extension, giving each
            // copy a name built by ReplaceFirstOccurrence of the base name. Example: source
            // C:\p\Screen1.xml with newName Main copies Screen1.xml, Screen1.cs and Screen1.hdr
            // into tempPath as Main.xml, Main.cs and Main.hdr.
            foreach (string fullPath in Directory.GetFiles(directoryName, sourceName + ".*"))
            {
                string newFileName = Path.GetFileName(fullPath).ReplaceFirstOccurrence(sourceName, newName);
                string destFile = Path.Combine(tempPath, newFileName);
                FileHelper.Copy(fullPath, destFile);
            }

            // The main file's destination is derived the same way as in the loop, so the returned
            // path points at the copy made there.
            string newFilePath = Path.GetFileName(sourceFilePath).ReplaceFirstOccurrence(sourceName, newName);
            destFilePath = Path.Combine(tempPath, newFilePath);
            // When the name is unchanged, the copies already match and neither the designer file
            // nor the script needs rewriting.
            if (sourceName != newName)
            {
                // Rewrites the name stored inside the copied designer file so that it agrees with
                // the renamed file.
                ServiceContainerCF.GetService<ISerializedDesignerExtractor>().SetNameInDesignerFile(newName, destFilePath);

                // The companion script is looked up as the renamed copy, <newName>.cs, in the same
                // temporary folder.
                string newScriptName = newName + ".cs";
                newScriptPath = Path.Combine(tempPath, newScriptName);
                strategy = encryptionStrategyFactory.Value.GetEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(true);
                if (strategy.DoesScriptExist(newScriptPath))
                {
                    // Replace all occurrences of the designer name in the script with the new name
                    string scriptCode = strategy.LoadScriptFile(newScriptPath);
                    // Replaces the old name as a whole word, bare or inside single quotes, keeping
                    // the quote characters through groups $1 and $3; the named group is not used
                    // in the replacement. Example: renaming Screen1 to Main leaves Screen10
                    // untouched, because a word boundary or quote must follow the match.
                    scriptCode = new Regex(
                        string.Format(@"(?<=\b[^']*)(\b|('))(?<IlMatchGroup>{0})('|\b)(?=[^']*\b)", sourceName)).Replace(scriptCode,
                        string.Format(@"$1{0}$3", newName));
                    strategy.SaveScriptFile(newScriptPath, scriptCode);
                }
            }

            return destFilePath;
        }

        /// <summary>
        /// Each call makes a new, randomly named folder under the system temp path; ImportDesigner
        /// deletes it once the item is loaded.
        /// </summary>
        private string CopyFileToTempPath(string sourceFilePath, string newName)
        {
            string tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(tempPath);

            return CopyFileToTempPath(sourceFilePath, tempPath, newName);
        }

        /// <summary>
        /// Loops until the name is both valid and unused, returning null as soon as a dialog is
        /// closed with anything but OK. An invalid name makes the user type another; a taken one
        /// gets a proposal from GetNextFreeName, which the user may edit. Example: importing
        /// Screen1 into a project that already has it shows the proposed free name, and whatever
        /// comes back is checked again by the loop condition.
        /// </summary>
        private string GetNewNameFromImport(string oldName)
        {
            IProject project = ProjectManager.Project;

            string newName = oldName;
            // Filled by IsValidName and passed to the invalid-name dialog so the user sees why the
            // name was rejected.
            string message = String.Empty;

            while (!IsValidName(newName, ref message) || project.NameExists(project, newName))
            {
                if (!IsValidName(newName, ref message))
                {
                    if (ProjectManager.ProjectManagerUI.ShowGetInvalidNameDialog(oldName, string.Empty, message, out newName) != System.Windows.Forms.DialogResult.OK)
                    {
                        return null;
                    }
                }
                else
                {
                    newName = project.GetNextFreeName(newName);

                    if (ProjectManager.ProjectManagerUI.ShowGetNewNameDialog(oldName, newName, out newName) != System.Windows.Forms.DialogResult.OK)
                    {
                        return null;
                    }
                }
            }

            return newName;
        }

        /// <summary>
        /// A missing INameCreationService counts as invalid, so in that case GetNewNameFromImport
        /// keeps showing the invalid-name dialog until the user cancels.
        /// </summary>
        private static bool IsValidName(string name, ref string message)
        {
            INameCreationService nameCreationService = ServiceContainerCF.GetServiceSafe<INameCreationService>();
            if (nameCreationService == null)
            {
                return false;
            }
            return nameCreationService.IsValidName(name, ref message);
        }

        /// <summary>
        /// Given a full path of a commserver skel file import the designer and add it to the project using the given name.
        /// </summary>
        /// <param name="filePath">Skel to import</param>
        /// <param name="newName">New name of the projectitem being imported.</param>
        /// <returns>DesignerProjectItem relating to the file.</returns>
        protected virtual IProjectItem ImportDesigner(string filePath, string newName, bool convertImportIfNeeded)
        {
            // Import proceeds when either of the two features is activated; with neither, null is
            // returned before any file is touched.
            if (!featureSecurityService.Value.IsActivated<ImportDesignersFeature>() &&
                !featureSecurityService.Value.IsActivated<ProjectScreenTemplateFeature>())
            {
                return null;
            }

            System.Version designerVersion;
            // The executing assembly's version is the product version whose major and minor parts
            // the file must match.
            System.Version productVersion = Assembly.GetExecutingAssembly().GetName().Version;
            // The .hdr file beside the import file with the same base name; it supplies the symbol
            // references.
            string hdrPath = Path.ChangeExtension(filePath, ".hdr");

            // Symbols are imported before the version check and the later checks, so they are
            // added even when the import is then refused or cancelled.
            ImportSymbolFiles(Path.GetDirectoryName(filePath), hdrPath);

            if (!IsImportFileVersionCombatible(filePath, productVersion, out designerVersion))
            {
                IMessageBoxServiceIde messageBox = ServiceContainerCF.GetService<IMessageBoxServiceIde>();

                // Files older than the minimum upgradeable version are refused with an error;
                // newer mismatches only ask the user whether to continue.
                if (designerVersion < BrandConstants.MinimumVersionRequiredToUpgradeToNextMajorVersion)
                {
                    messageBox.Show(string.Format(TextsIde.ImportFileVersionBelowMinimumDesignerImport,
                        designerVersion.ToString(2), BrandConstants.MinimumVersionRequiredToUpgradeToNextMajorVersion.ToString(2)), TextsIde.Import,
                        PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);

                    return null;
                }
                
                // Any answer other than Yes cancels the import.
                if (PeldevioDialogResult.Yes != messageBox.Show(string.Format(TextsIde.ImportFileVersionIsNotSameAsDesignerVersion,
                    designerVersion.ToString(2), productVersion.ToString(2)), TextsIde.Import,
                    PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.Yes))
                {
                    return null;
                }
            }

            ISerializedDesignerExtractor extractor = ServiceContainerCF.GetService<ISerializedDesignerExtractor>();
            // The designer type recorded in the file decides which project item class
            // CreateDesigner builds; when no type can be read, nothing is imported.
            Type designerType = extractor.DeserializeType(filePath);

            if (designerType == null)
            {
                return null;
            }

            // The name stored in the file is needed both to propose a new name and to rename
            // dependencies after loading.
            string oldDesignerName = extractor.GetNameInDesignerFile(filePath);

            if (string.IsNullOrEmpty(oldDesignerName))
            {
                return null;
            }

            IDesignerInfo designerInfo = ServiceContainerCF.GetService<ITypeListService>().GetDesignerInfo(designerType);

            // A second designer of a type whose metadata disallows multiple instances is refused
            // with a message to the user.
            IProjectItem[] otherDesignersOfThisType = ProjectManager.Project.GetDesignerProjectItems(designerType);

            if (otherDesignersOfThisType.Length != 0 && !designerInfo.Metadata.AllowMultiple)
            {
                ProjectManager.ProjectManagerUI.ShowUserMultipleProjectItemsNotAllowed();
                return null;
            }

            //Incompatible type
            if (typeof(IControllerBase).IsAssignableFrom(designerType) || !designerInfo.Metadata.AllowImport)
            {
                // Controller designers and types whose metadata forbids import are rejected with a
                // message naming the designer.
                ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(string.Format(TextsIde.OldNameIsNotASupportedDesignerToImport, oldDesignerName), TextsIde.UnsupportedDesigner);
                return null;
            }

            // With no name supplied, the name from the file is used, and the user is asked only if
            // it is invalid or already taken.
            if (string.IsNullOrEmpty(newName))
            {
                newName = GetNewNameFromImport(oldDesignerName);

                if (string.IsNullOrEmpty(newName))
                {
                    return null;
                }
            }

            // The import works on a renamed copy in a temporary folder, so the source files are
            // never modified.
            string importPath = CopyFileToTempPath(filePath, newName);

            // Optional conversion runs on the copy before its .hdr files are processed and the
            // item is loaded.
            if (convertImportIfNeeded)
                TryConvertImportedDesigner(importPath);   

            // Post-import actions run on the copied .hdr files; this throws if the copied file
            // does not exist.
            LoadHdrFile(importPath);

            // The item is created for the deserialized type and loaded from the temporary copy,
            // not from the original file.
            DesignerProjectItem designer = CreateDesigner(designerType);
            ((IProjectItem)designer).Load(importPath);

            // The static overload finishes the import using the original path and the name that
            // was stored in the file.
            ImportDesigner(filePath, oldDesignerName, designer);

            // The temporary folder created by CopyFileToTempPath is removed after loading and the
            // import updates.
            string importDirectory = Path.GetDirectoryName(importPath);
            DirectoryHelper.Delete(importDirectory);

            return designer;
        }

        /// <summary>
        /// Reads the .hdr document and registers the symbol files it references with the symbol
        /// service, one batch per entry in symbolXPaths; it returns early when the .hdr file or the
        /// symbol folder is missing.
        /// </summary>
        private void ImportSymbolFiles(string directory, string hdrPath)
        {
            string[] symbolXPaths = new string[] { "", "", "" };

            if (!File.Exists(hdrPath))
            {
                return;
            }

            XmlDocument document = new XmlDocument();
            // With XmlResolver set to null, external resources referenced from the document are
            // not resolved while loading.
            document.XmlResolver = null;
            document.Load(hdrPath);

            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(document.NameTable);
            namespaceManager.AddNamespace("", "");

            string symbolDirectory = Path.Combine(directory, "");
            DirectoryInfo symbolDirectoryInfo = new DirectoryInfo(symbolDirectory);
            if (!symbolDirectoryInfo.Exists)
            {
                return;
            }

            // Indexes the folder's files by base name, ignoring case; when several share a base
            // name, only the first listed is kept. Example: Logo.png and logo.bmp both fall under
            // one key, holding whichever GetFiles returned first.
            IDictionary<string, FileInfo> symbolFiles = symbolDirectoryInfo.GetFiles()
                .GroupBy(file => Path.GetFileNameWithoutExtension(file.Name), StringComparer.OrdinalIgnoreCase)
                .ToDictionary(group => group.Key, group => group.First(), StringComparer.OrdinalIgnoreCase);

            ISymbolServiceIde symbolService = ServiceContainerCF.GetService<ISymbolServiceIde>();
            foreach (string symbolXPath in symbolXPaths)
            {
                XmlNodeList nodes = document.SelectNodes(symbolXPath, namespaceManager);
                // A new set for each XPath keeps duplicates out of one batch; the same file can
                // still appear in different batches.
                HashSet<string> symbolPaths = new HashSet<string>();
                CollectSymbolPaths(nodes, symbolDirectory, symbolFiles, symbolPaths);
                symbolService.AddSymbols(symbolPaths);
            }
        }

        /// <summary>
        /// Walks the nodes depth-first: nodes with children are descended into, and childless nodes
        /// have their Value looked up as a base name in symbolFiles, each match adding its full
        /// path under symbolDirectory.
        /// </summary>
        private static void CollectSymbolPaths(XmlNodeList nodes, string symbolDirectory, IDictionary<string, FileInfo> symbolFiles, HashSet<string> symbolPaths)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode node = nodes.Item(i);
                if (node.ChildNodes.Count > 0)
                {
                    CollectSymbolPaths(node.ChildNodes, symbolDirectory, symbolFiles, symbolPaths);
                    continue;
                }

                FileInfo symbolFile;
                if (symbolFiles.TryGetValue(node.Value, out symbolFile))
                {
                    symbolPaths.Add(Path.Combine(symbolDirectory, symbolFile.Name));
                }
            }
        }

        /// <summary>
        /// Finds files matching &lt;base&gt;.???.hdr next to path and loads each one, runs the
        /// post-import actions on it and saves it back in place. Example: C:\tmp\x\Main.xml gives
        /// the pattern Main.???.hdr in C:\tmp\x.
        /// </summary>
        private void LoadHdrFile(string path)
        {
            // A null or missing path throws instead of silently skipping the post-import actions.
            if (path == null || !File.Exists(path))
            {
                throw new ArgumentException(Resources.Texts.TextsIde.ProjectFileMustExist);
            }

            string[] hdrFiles = Directory.GetFiles(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + ".???.hdr");
            for (int i = 0; i < hdrFiles.Length; i++)
            {
                string hdrPath = hdrFiles[i];
                // A file that raises XmlException while loading or processing is skipped without
                // saving, and the loop continues with the next one.
                try
                {
                    XDocument document = ServiceContainerCF.GetService<IObjectSerializerFactoryIde>().GetXDocumentLoader().Load(hdrPath);

                    ServiceContainerCF.GetService<IPostImportActionsCommand>().ExecuteActions(document);
                    document.Save(hdrPath);
                }
                catch (XmlException)
                {
                }
            }
        }

        /// <summary>
        /// Skips conversion when no converter service is registered; otherwise the converter runs
        /// while a progress task is shown, ending when the task is disposed.
        /// </summary>
        private static void TryConvertImportedDesigner(string pathToImportFile)
        {
            IXmlConverterService converterService = ServiceContainerCF.GetServiceSafe<IXmlConverterService>();
            if (converterService == null)
            {
                return;
            }

            using (var task = ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(string.Format(TextsIde.ConvertingFile, System.IO.Path.GetFileName(pathToImportFile)), true, null, true))
            {
                converterService.ConvertDesigner(pathToImportFile);
            }
        }

        /// <summary>
        /// Aligns the loaded item's name and designer type with its base, makes dependency names
        /// match the name from the file, then lets the item apply its own import updates using the
        /// original path.
        /// </summary>
        private static void ImportDesigner(string filePath, string designerName, DesignerProjectItem item)
        {
            item.UpdateNameAndDesignerTypeFromBase();
            item.EnsureDepencencyNamesMatchDesignerName(designerName, false);
            ((IDesignerProjectItem)item).UpdateDuringImport(filePath);
        }

        /// <summary>
        /// Copies a Peldevio screen file to a destination 
        /// File path with directory.
        /// </summary>
        /// <param name="sourceFilePath">The sourceFilePath.</param>
        /// <param name="destFilePath">The destFilePath.</param>
        protected virtual void CopyDesigner(string sourceFilePath, string destFilePath)
        {
            // Saves the project, then copies the source's files into the destination folder under
            // the destination base name, rewriting the designer name and script when names differ.
            // Example: Screen1.xml copied to D:\out\Main.xml copies Screen1.* as Main.* into
            // D:\out.
            ProjectManager.SaveProject(null);

            string tempPath = Path.GetDirectoryName(destFilePath);
            string destName = Path.GetFileNameWithoutExtension(destFilePath);

            CopyFileToTempPath(sourceFilePath, tempPath, destName);
        }

        /// <summary>
        /// This method creates a DesignerProjectItem, and gives it a default name as well.
        /// The default name may be overriden by the name parameter if it is not empty.
        /// imports can still alter the name as well.
        /// </summary>
        /// <param name="parentProjectItem">Projectitem that will contain this designer projectitem as a child.</param>
        /// <param name="designerType">Type of designer to create.</param>
        /// <param name="hidden">ProjectItem will be hidden if true.</param>
        /// <param name="name">sets the name or leaves it empty, if empty the name is automatically created.</param>
        /// <returns>DesignerProjectItem</returns>
        protected virtual IDesignerProjectItem CreateDesigner(IProjectItem parentProjectItem, Type designerType, bool hidden, string name)
        {
            // Returns null when the type-specific factory yields no item; otherwise the item is
            // marked hidden as requested before it is named.
            IDesignerProjectItem designerProjectItem = CreateDesigner(designerType);

            if (designerProjectItem == null)
            {
                return null;
            }

            ((IProjectTreeItem)designerProjectItem).IsAlwaysHidden = hidden;

            // If no name is provided, then create one
            if (!string.IsNullOrEmpty(name))
            {
                designerProjectItem.Name = name;
            }
            else
            {
                // Designers allowing one instance get their base name; others, and types without
                // designer info, get a name generated as unique under the parent.
                IDesignerInfo designerInfo = ServiceContainerCF.GetService<ITypeListService>().GetDesignerInfo(designerType);
                if (designerInfo != null && !designerInfo.Metadata.AllowMultiple)
                {
                    designerProjectItem.Name = designerProjectItem.BaseName;
                }
                else
                {
                    designerProjectItem.Name = CreateNameIfNecessaryForScreenOrAllowMultiple(parentProjectItem, designerProjectItem);
                }
            }

            return designerProjectItem;
        }
        protected virtual IDesignerProjectItem CreateDesigner(IProjectItem parentProjectItem, Type designerType, bool hidden)
        {
            return CreateDesigner(parentProjectItem, designerType, hidden, null);
        }

        /// <summary>
        /// With the alternate-name feature, the base name gets the prefix Default_ before a name is
        /// generated, so base Screen yields a name built from Default_Screen.
        /// </summary>
        private string CreateNameIfNecessaryForScreenOrAllowMultiple(IProjectItem parentProjectItem, IDesignerProjectItem designerProjectItem)
        {
            var projectNameCreationService = ServiceContainerCF.GetService<IProjectNameCreationServiceIde>();

            if (featureSecurityService.Value.IsActivated<AlternateNameDefaultDesignerItemsFeature>())
            {
                return projectNameCreationService.CreateProjectItemName(parentProjectItem, "Default_" + designerProjectItem.BaseName);
            }
            return projectNameCreationService.CreateProjectItemName(parentProjectItem, designerProjectItem.BaseName);
        }

        /// <summary>
        /// This method creates a DesignerProjectItem for the given designer type.
        /// </summary>
        /// <param name="designerType">The designer type.</param>
        /// <returns>DesignerProjectItem</returns>
        protected virtual DesignerProjectItem CreateDesigner(Type designerType)
        {
            // Known designer types map to their specialised item classes and any other type gets a
            // generic DesignerProjectItem; the group name is then derived from the type. Only
            // screens receive the project's Guid, so ProjectManager.Project must be available for
            // them.
            DesignerProjectItem designerProjectItem;
            if (designerType == typeof(Screen.ScreenDesign.Screen))
            {
                designerProjectItem = new ScreenDesignerProjectItem(ProjectManager.Project.Guid);
            }
            else if (designerType == typeof(DataSourceContainer))
            {
                designerProjectItem = new ControllerProjectItem(string.Empty);
            }
            else if (designerType == typeof(AlarmDistributorServer.AlarmDistributorServer))
            {
                designerProjectItem = new AlarmDistributorServerProjectItem(string.Empty);
            }
            else if (designerType == typeof(ExpressionManager))
            {
                designerProjectItem = new ExpressionDesignerProjectItem(string.Empty);
            }
            else if (designerType == typeof(Reports))
            {
                designerProjectItem = new ReportsDesignerProjectItem(string.Empty);
            }
            else
            {
                designerProjectItem = new DesignerProjectItem(string.Empty, designerType);
            }

            ((IProjectItem)designerProjectItem).Group = DesignerProjectItem.GetGroupNameFromType(designerType);

            return designerProjectItem;
        }

        /// <summary>
        /// This method creates a Group ProjectItem, used to place ProjectItems of a similar kind.
        /// </summary>
        /// <typeparam name="TGroupType">Type of group to create.</typeparam>
        /// <param name="groupType">Group type.</param>
        /// <returns>Newly created ProjectItem.</returns>
        protected virtual IProjectItem CreateGroup<TGroupType>(string groupType) where TGroupType : IProjectItem
        {
            // Only ScreenGroupProjectItem and GroupProjectItem are supported; other types throw
            // NotSupportedException before any event is raised, and subscribers are notified only
            // after a supported group is built.
            IProjectItem projectItem = null;
            if (typeof(TGroupType).Equals(typeof(ScreenGroupProjectItem)))
            {
                projectItem = new ScreenGroupProjectItem(groupType);
            }
            else if (typeof(TGroupType).Equals(typeof(GroupProjectItem)))
            {
                projectItem = new GroupProjectItem(groupType);
            }
            else
            {
                throw new NotSupportedException(string.Format(@"Creation of group {0} is not supported.", typeof(TGroupType)));
            }

            OnGroupCreated(projectItem);
            return projectItem;
        }

        /// <summary>
        /// Compatible means equal major and minor versions, ignoring build and revision, so 2.3.1
        /// and 2.3.9 match while 2.4 does not. With no converter service, the file is reported
        /// incompatible and designerVersion stays null.
        /// </summary>
        private static bool IsImportFileVersionCombatible(string filePath, System.Version currentVersion, out System.Version designerVersion)
        {
            designerVersion = null;

            IXmlConverterService designerVersionExtractor = ServiceContainerCF.GetServiceSafe<IXmlConverterService>();
            if (designerVersionExtractor == null)
            {
                return false;
            }

            designerVersion = designerVersionExtractor.GetDocumentProductVersion(filePath);
            return currentVersion.Major == designerVersion.Major &&
                currentVersion.Minor == designerVersion.Minor;
        }

        /// <summary>
        /// Raises GroupCreated with this factory as sender; nothing happens when no handler is
        /// attached.
        /// </summary>
        private void OnGroupCreated(IProjectItem createdItem)
        {
            if (null == this.groupCreated)
            {
                return;
            }

            this.groupCreated(this, new ProjectItemFactoryEventArgs(createdItem));
        }

        #region IProjectItemFactory members

        /// <summary>
        /// The explicit interface members forward to the protected virtual methods, so overrides in
        /// subclasses also apply to calls made through IProjectItemFactory.
        /// </summary>
        IProjectItem IProjectItemFactory.CreateDesigner(Type type)
        {
            return CreateDesigner(type);
        }

        IProjectItem IProjectItemFactory.CreateGroup<TGroupType>(string group)
        {
            return CreateGroup<TGroupType>(group);
        }

        IProjectItem IProjectItemFactory.ImportDesigner(string filePath, string newName, bool convertImportIfNeeded)
        {
            return ImportDesigner(filePath, newName, convertImportIfNeeded);
        }

        void IProjectItemFactory.CopyDesigner(string sourceFilePath, string destFilePath)
        {
            CopyDesigner(sourceFilePath, destFilePath);
        }

        /// <summary>
        /// Handlers are stored in the private groupCreated delegate that OnGroupCreated invokes.
        /// </summary>
        event System.EventHandler<ProjectItemFactoryEventArgs> IProjectItemFactory.GroupCreated
        {
            add { this.groupCreated += value; }
            remove { this.groupCreated -= value; }
        }


        /// <summary>
        /// Forwards with no name, so the designer receives a generated or base name.
        /// </summary>
        IDesignerProjectItem IProjectItemFactory.CreateDesigner(IProjectItem parentProjectItem, Type designerType, bool hidden)
        {
            return CreateDesigner(parentProjectItem, designerType, hidden);
        }

        IDesignerProjectItem IProjectItemFactory.CreateDesigner(IProjectItem parentProjectItem, Type designerType, bool hidden, string name)
        {
            return CreateDesigner(parentProjectItem, designerType, hidden, name);
        }
        #endregion
    }
}
