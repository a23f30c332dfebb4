/*
 * Generates the files for a .NET SDK style build of the current target and fills them with
 * content. CreateNewProject loads a fresh project file and driver targets file from templates. It
 * then records the file names the template already copies, so that no file is linked twice.
 * ConfigureProject writes target and debugging settings into that project file. AddToProject,
 * AddAdditionalFilesToProject, IncludeDrivers and the AddContentToGroup overloads add ItemGroups
 * to the project file and items to the build targets file. SaveProject writes both documents and
 * the companion settings files to disk, so it must run after the other steps for their changes to
 * reach disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using System.Xml.XPath;
using Core.Api.GlobalReference;
using Core.Api.ProjectOutput;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.Constants;
using DotNetConfig = Peldevio.ApplicationFramework.Interfaces.Constants.DotNetSdkConfig;
using Peldevio.ApplicationFramework.Interfaces.NuGetPackages;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;
using Peldevio.ApplicationFramework.Tools.Build.DotNetRunner;
using Peldevio.ApplicationFramework.Tools.FontUsageManager;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Tools.Localization;
using Peldevio.ApplicationFramework.Tools.OpcClient.Utilities;
using Peldevio.ApplicationFramework.Tools.Screen;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Api.ProjectTarget;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Controls.Controls;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations
{
    /// <summary>
    /// Holds one project file and one build targets file in memory at a time. Every member that
    /// edits them expects CreateNewProject to have run first, because m_ProjectFile and m_BuildFile
    /// stay null until then.
    /// </summary>
    internal class NetCoreProjectContainer : ProjectContainer
    {
        /// <summary>
        /// DirectoryBuildProps.
        /// </summary>
        public const string DirectoryBuildProps = "Directory.Build.props";

        private readonly ILazy<ITemplateHandlerService> m_TemplateHandlerService;
        private readonly ILazy<INuGetPackagesService> m_NugetPackagesService;
        private readonly ILazy<IGlobalReferenceService> m_GlobalReference;
        private readonly ILazy<IDotNetRunnerService> m_DotNetRunner;
        /// <summary>
        /// Holds the file names already linked into the project. Names are matched by their last
        /// path segment, and lookups ignore case. A second file with the same name in another
        /// folder is therefore skipped.
        /// </summary>
        private readonly HashSet<string> m_ImageNames;
        /// <summary>
        /// Holds the directories that CollectImagePaths has already scanned, so a directory reached
        /// again adds no duplicate items.
        /// </summary>
        private readonly HashSet<string> m_ContentImageDirectories;
        /// <summary>
        /// Buffers the items from AddToProject until AddContentToGroup() writes them into one
        /// unlabelled ItemGroup.
        /// </summary>
        private readonly List<XElement> m_AdditionalFiles;
        private readonly ILazy<IIxEnvironmentService> m_IxLauncherHelper;

        /// <summary>
        /// The project document is built up in memory. It is written out only by SaveProject.
        /// </summary>
        private XDocument m_ProjectFile;
        /// <summary>
        /// The driver targets document. AddToBuildFiles fills its existing item groups.
        /// </summary>
        private XDocument m_BuildFile;

        /// <summary>
        /// Default ctor. Initializes the class and the base class.
        /// </summary>
        public NetCoreProjectContainer() : this(ServiceContainerCF.GetServiceLazy<ITemplateHandlerService>(),
            ServiceContainerCF.GetServiceLazy<IIxEnvironmentService>(),
            ServiceContainerCF.GetServiceLazy<IFontService>(),
            ServiceContainerCF.GetServiceLazy<IToolManagerIde>(),
            ServiceContainerCF.GetServiceLazy<IProjectItemFinder>(),
            ServiceContainerCF.GetServiceLazy<ITargetService>(),
            ServiceContainerCF.GetServiceLazy<INuGetPackagesService>(),
            ServiceContainerCF.GetServiceLazy<ICabinetHandler>(),
            ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(),
            ServiceContainerCF.GetServiceLazy<IDotNetRunnerService>())
        { }

        /// <summary>
        /// Initializes the class and the base class.
        /// </summary>
        /// <param name="templateHandler">The template handler.</param>
        /// <param name="ixLauncherHelper">The ix launcher helper.</param>
        /// <param name="fontService">The font service.</param>
        /// <param name="m_ToolManager">The manager of the tool.</param>
        /// <param name="projectItemFinder">The project item finder.</param>
        /// <param name="targetService">The project target service.</param>
        /// <param name="nugetPackagesService">The nuget package service.</param>
        /// <param name="cabinetService">The cabinet service</param>
        /// <param name="globalReferenceService">The global reference service</param>
        /// <param name="dotNetRunner">The.NET runner service.</param>
        public NetCoreProjectContainer(ILazy<ITemplateHandlerService> templateHandler, ILazy<IIxEnvironmentService> ixLauncherHelper, ILazy<IFontService> fontService, ILazy<IToolManagerIde> m_ToolManager, ILazy<IProjectItemFinder> projectItemFinder,
            ILazy<ITargetService> targetService, ILazy<INuGetPackagesService> nugetPackagesService, ILazy<ICabinetHandler> cabinetService, ILazy<IGlobalReferenceService> globalReferenceService,
            ILazy<IDotNetRunnerService> dotNetRunner) : base(fontService, m_ToolManager, projectItemFinder, targetService, cabinetService)
        {
            Assert.IsNotNull(templateHandler, Globals.TemplateHandler);
            Assert.IsNotNull(fontService, Globals.FontService);
            Assert.IsNotNull(m_ToolManager, Globals.ToolManagerService);
            Assert.IsNotNull(projectItemFinder, nameof(projectItemFinder));
            Assert.IsNotNull(targetService, Globals.TargetService);
            Assert.IsNotNull(nugetPackagesService, Globals.NugetPackagesService);
            Assert.IsNotNull(dotNetRunner, Globals.DotNetRunner);
            Assert.IsNotNull(ixLauncherHelper, Globals.IxLauncherHelper);

            m_NugetPackagesService = nugetPackagesService;
            m_TemplateHandlerService = templateHandler;
            m_IxLauncherHelper = ixLauncherHelper;
            // These collections start empty and are cleared again for each new project, so their
            // deduplication applies to one project only.
            m_ImageNames = new HashSet<string>();
            m_ContentImageDirectories = new HashSet<string>();
            m_AdditionalFiles = new List<XElement>();
            m_GlobalReference = globalReferenceService;
            m_DotNetRunner = dotNetRunner;
        }

        /// <inheritdoc/>
        public override void AddAdditionalFilesToProject()
        {
            // The tool content is added before the font files. Because dedup is first come first
            // served, a tool file wins over a font file with the same name.
            AddContentToAdditionalFilesGroup();
            AddFoldersAndStaticFiles();
        }

        /// <inheritdoc/>
        public override void AddToProject(IProjectItem item, ICodeFileGenerator generator)
        {
            // Items that offer no additional storage contribute nothing.
            if (!SupportsAdditionalStorage(item))
            {
                return;
            }

            IReadOnlyList<IAdditionalStorage> tools = ToAdditionalStorage(item);
            // Build files are resolved relative to the item's file name. Exe directories are
            // scanned recursively. Both results are only buffered here.
            m_AdditionalFiles.AddRange(AddOpcClientFilesToProject(item, tools));
            m_AdditionalFiles.AddRange(AddExeFilesToProject(item, tools));
        }

        /// <inheritdoc/>
        public override void CreateNewProject(string projectName, ITargetInfo target, ITarget targetInfo)
        {
            // Resets the deduplication state so that files linked by a previous project do not
            // block this one.
            m_ImageNames.Clear();
            m_ContentImageDirectories.Clear();

            m_ProjectFile = m_TemplateHandlerService.Value.CreateProjectFromTemplate();
            m_BuildFile = m_TemplateHandlerService.Value.CreateDriverTargetsFromTemplate();
            // Lets deep debugging extensions adjust the fresh project file before its template
            // copy targets are read.
            ExtensionDeepDebugHelper.DeepDebugHook(
                ToolManager.Value.Tools.OfType<IExtensionSupportsDeepDebugging>(),
                m_ProjectFile);
            // Seeds m_ImageNames from the template, so files it already copies are not linked a
            // second time.
            AddFilesToProject();

            // Drops items buffered for the previous project. Items added by later AddToProject
            // calls belong to this one.
            m_AdditionalFiles.Clear();
        }

        /// <inheritdoc/>
        public override void SaveProject(string targetFolder)
        {
            // This holds the generated path of the current target. The solution, project file, app
            // settings, global.json and NuGet config are written there.
            string ixLauncherHelperPath = TargetService.Value.CurrentTargetInfo.GeneratedPath;
            var isExecutingInstalledIx = m_IxLauncherHelper.Value.IsExecutingInstalledIx();
            var isExecutingDeepDebugging = m_IxLauncherHelper.Value.IsDebugLevelDeep();
            var isNativeDebugLoadNeeded = m_IxLauncherHelper.Value.IsNativeDebugRuntimeRequested();
            var targetProjectPath = TargetService.Value.CurrentTargetInfo.ProjectPath;
            var buildFilesPath = TargetService.Value.CurrentTargetInfo.BuildFilesPath;

            // Writes the solution first, then the driver targets, then the project file.
            m_TemplateHandlerService.Value.CreateSolutionFile(ixLauncherHelperPath, targetFolder, isExecutingInstalledIx, isExecutingDeepDebugging);
            m_TemplateHandlerService.Value.SaveDriverTargets(buildFilesPath, m_BuildFile.ToString());
            // A restore is requested only when SaveProjectFile returns true. The project path is
            // the generated path joined with the target folder plus ".csproj", for example "App"
            // gives "App.csproj".
            if (m_TemplateHandlerService.Value.SaveProjectFile(ixLauncherHelperPath, targetFolder, m_ProjectFile.ToString()))
            {
                m_DotNetRunner.Value.SetRestoreIsNeeded(Path.Combine(ixLauncherHelperPath, $"{targetFolder}.csproj"));
            }

            // The template chosen depends on whether a native debug runtime is requested, but both
            // templates are written under the AppSettingsForGenerationFile name. The Configuration
            // placeholder is filled with the .NET moniker.
            string appSettingsForGenerationFileName = isNativeDebugLoadNeeded ? Globals.AppSettingsForGenerationWithoutGlibcPinvokeFile : Globals.AppSettingsForGenerationFile;
            m_TemplateHandlerService.Value.CreateSimpleFile(appSettingsForGenerationFileName, ixLauncherHelperPath, Globals.AppSettingsForGenerationFile, true, new Dictionary<string, string> { { "Configuration", DotNetConfig.DotNetMoniker } });
            // The dotnetsdkversion placeholder in global.json is filled with the required SDK
            // version.
            m_TemplateHandlerService.Value.CreateSimpleFile(Globals.GlobalJsonFile, ixLauncherHelperPath, null, true, new Dictionary<string, string> { { "dotnetsdkversion", DotNetConfig.RequiredNetSdkVersion } });
            m_TemplateHandlerService.Value.CreateSimpleFile(Globals.NugetConfigFile, ixLauncherHelperPath, null, true, null);
            // Deep debugging picks the deep debug settings template, and any other level picks the
            // release template. Both are written as AppSettingsFile.
            m_TemplateHandlerService.Value.CreateSimpleFile(isExecutingDeepDebugging ? Globals.AppSettingsDeepDebugFile : Globals.AppSettingsReleaseFile, ixLauncherHelperPath, Globals.AppSettingsFile, true, null);
            // The app config goes to the project path rather than the generated path, and it is
            // the only call here that passes false.
            m_TemplateHandlerService.Value.CreateSimpleFile(Globals.AppConfigFile, targetProjectPath, null, false, null);
            m_TemplateHandlerService.Value.CreateVSCodeConfigurationFiles(targetProjectPath, targetFolder);
        }

        /// <inheritdoc/>
        public override void IncludeDrivers(string[] driverDirectories)
        {
            // Driver content is taken only from the update drivers folder. When that folder is
            // missing the call does nothing, and driverDirectories is not checked.
            string sourceFolder = m_IxLauncherHelper.Value.GetUpdateDriversDir();

            if (Directory.Exists(sourceFolder))
            {
                Assert.IsNotNull(driverDirectories, Globals.DriverDirectories);

                // Empty entries are skipped. This query is evaluated again for each of the three
                // content kinds.
                IEnumerable<string> directories = driverDirectories.Where(x => !string.IsNullOrEmpty(x));
                foreach (string targetPath in new[] { Globals.Images, Globals.Sounds, Globals.Localization })
                {
                    // Images come from the driver folder itself, while sounds and localization
                    // come from a subfolder of that name. For example, driver "Drv1" under
                    // sourceFolder maps to sourceFolder\Drv1 for Images and to
                    // sourceFolder\Drv1\<Sounds value> for Sounds.
                    string subDirectory = targetPath != Globals.Images ? $"{Path.DirectorySeparatorChar}{targetPath}" : string.Empty;

                    foreach (string targetDir in directories.Select(x => Path.Combine(sourceFolder, $"{x}{subDirectory}")))
                    {
                        // Each folder becomes a Content item in the build file target named after
                        // the content kind. The folder is not checked for existence here.
                        AddToBuildFiles(targetDir, targetPath);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the manifest for the given links.
        /// </summary>
        /// <param name="links">All link paths.</param>
        public void CreateManifest(IReadOnlyCollection<string> links)
        {
            // The manifest is written by ManifestHelper into the current target's project path.
            var manifestHelper = new ManifestHelper();

            manifestHelper.CreateManifest(TargetService.Value.CurrentTargetInfo.ProjectPath, links);
        }

        /// <summary>
        /// Adds the content files to a new project group.
        /// </summary>
        public override void AddContentToGroup()
        {
            // Writes the items buffered by AddToProject as one unlabelled ItemGroup. Nothing is
            // added when the buffer is empty.
            AddContentToGroup(() => m_AdditionalFiles);
        }

        /// <summary>
        /// Configure project file and add csproj specific settings.
        /// </summary>
        /// <param name="warningsBehavior">The warning behavior of csc at build.</param>
        /// <param name="nugetPackageSources">The configured nuget sources</param>
        public override void ConfigureProject(WarningsBehavior warningsBehavior, NuGetPackageSources nugetPackageSources)
        {
            // The OS architecture name is lowercased and appended to AssemblyPathPrefix. For
            // example, Arm64 becomes "arm64".
            var architecture = RuntimeInformation.OSArchitecture;
            var architectureString = architecture.ToString().ToLower();
            var isExecutingInstalledIx = m_IxLauncherHelper.Value.IsExecutingInstalledIx();
            var isExecutingDeepDebugging = m_IxLauncherHelper.Value.IsDebugLevelDeep();
            // The terminal description is read as an ITerminal to take its headless flag.
            var isHeadless = (TargetService.Value.CurrentTargetInfo.TerminalDescription as ITerminal).IsHeadless;

            bool isSdkInstallation = m_GlobalReference.Value.Exists(Globals.GlobalRefSdk);
            // A source folder is set only for deep debugging. An installed installation uses
            // Globals.SourceSdk, and any other uses the launcher's source folder. Outside deep
            // debugging the value is an empty string.
            string sourceFolder = isExecutingDeepDebugging ? (isExecutingInstalledIx ? Globals.SourceSdk : m_IxLauncherHelper.Value.GetSourceFolder()) : "";

            // Each XPath must match an element that exists in the project template. Boolean values
            // are written lowercased, as "true" or "false".
            m_ProjectFile.Root.XPathSelectElement(Globals.AssemblyPath).Value = $"{Globals.AssemblyPathPrefix}{architectureString}";
            m_ProjectFile.Root.XPathSelectElement(Globals.IxDeveloperDirectoryPath).Value = m_IxLauncherHelper.Value.GetIxDeveloperDirectoryPath();
            m_ProjectFile.Root.XPathSelectElement(Globals.HeadlessExeFlag).Value = isHeadless.ToString().ToLower();
            // This flag is the inverse of deep debugging, so release is "true" for every other
            // debug level.
            m_ProjectFile.Root.XPathSelectElement(Globals.DebugLevelReleaseFlag).Value = (!isExecutingDeepDebugging).ToString().ToLower();
            m_ProjectFile.Root.XPathSelectElement(Globals.IxRuntimePath).Value = m_IxLauncherHelper.Value.GetIxRuntimeBasePath();
            m_ProjectFile.Root.XPathSelectElement(Globals.Is64Bit).Value = (TargetService.Value.GetCurrentTargetPlatform() == TargetPlatform.X64).ToString().ToLower();
            m_ProjectFile.Root.XPathSelectElement(Globals.RoslynNonDeterministicBuilds).Value = sourceFolder;
            m_ProjectFile.Root.XPathSelectElement(Globals.IsInstalledIx).Value = isExecutingInstalledIx.ToString().ToLower();
            m_ProjectFile.Root.XPathSelectElement(Globals.IsSdkInstallationFlag).Value = isSdkInstallation.ToString().ToLower();

            // The flag is "true" only for TreatAsErrors. The Ignore and default behaviours both
            // write "false".
            m_ProjectFile.Root.XPathSelectElement(Globals.TreatWarnings).Value = (warningsBehavior == WarningsBehavior.TreatAsErrors).ToString().ToLower();
            // The supported culture names are joined with Globals.DefaultCultures as the
            // separator.
            m_ProjectFile.Root.XPathSelectElement(Globals.Cultures).Value = string.Join(Globals.DefaultCultures, Localization.LocalizationOptions.SupportedCultures.Select(x => x.Name));
            if (warningsBehavior == WarningsBehavior.Ignore)
            {
                // Only Ignore changes the warning level and the suppressed warnings. Other
                // behaviours keep the template values.
                m_ProjectFile.Root.XPathSelectElement(Globals.WarningLevel).Value = Globals.WarningLevelValueFalse;
                m_ProjectFile.Root.XPathSelectElement(Globals.SuppressedWarnings).Value = Globals.WarningLevelValueFalse;
            }

            // The NuGet source mapping is appended as a new element. Calling ConfigureProject
            // twice on one project therefore adds a second one.
            ConfigureNugetExclusiveSources(nugetPackageSources, Globals.NugetMappingSourcesElementName, isExecutingDeepDebugging);
        }

        /// <summary>
        /// Add the content files to dedicated project groups.
        /// </summary>
        /// <param name="files">The delegate to load files by id.</param>
        /// <param name="itemGroup">The item group name.</param>
        public virtual void AddContentToGroup(Func<List<XElement>> files, string itemGroup = null)
        {
            // The delegate is invoked once, here, so callers can build the list lazily.
            List<XElement> additionalFiles = files.Invoke();
            bool containsElements = additionalFiles.Any();
            // An empty list adds no ItemGroup at all. This stops empty labelled groups from
            // appearing in the project file.
            if (!containsElements)
            {
                return;
            }

            var itemGroupElement = new XElement(Globals.ItemGroupElements);
            if (itemGroup is not null)
            {
                // The Label attribute is written only when a group name is given. Callers use it
                // to keep fonts, NuGet packages and tool labels apart.
                itemGroupElement.Add(new XAttribute(Globals.Label, itemGroup));
            }

            itemGroupElement.Add(additionalFiles);
            // Each call appends a new ItemGroup at the end of the project root, after any groups
            // added earlier.
            m_ProjectFile.Root.Add(itemGroupElement);
        }

        /// <summary>
        /// Add the internal package reference to the project.
        /// </summary>
        /// <param name="additionalPackages">The nuget packages to reference.</param>
        internal virtual void AddPackageReferencesToAssembly(IReadOnlyCollection<IPackageReference> additionalPackages)
        {
            // Each package becomes a PackageReference with Include set to its Id and Version set
            // to its version. All of them go in one group labelled NugetPackagesGroupLabel, and no
            // group is added for an empty collection.
            XName projectPackageWrapperElementName = Globals.PackageReference;

            AddContentToGroup(
                () => additionalPackages.Select(x =>
                    new XElement(projectPackageWrapperElementName,
                        new XAttribute(Globals.Include, x.Id),
                        new XAttribute(Globals.Version, x.Version)))
                    .ToList(),
                Globals.NugetPackagesGroupLabel);
        }

        private BuildFileInfo[] ConvertToBuildFiles(IEnumerable<IAdditionalStorage> tools, string directory)
        {
            // The files of all tools are flattened into one array in tool order.
            return tools.SelectMany(tool => GetBuildFileInfos(tool, directory)).ToArray();
        }

        /// <summary>
        /// Gets the files linked by the given tool.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="directory">The folder to link the files in. Can be empty.</param>
        /// <returns>The build file infos.</returns>
        private BuildFileInfo[] GetBuildFileInfos(IAdditionalStorage tool, string directory)
        {
            // A null tool yields no files instead of failing.
            if (tool is null)
            {
                return Array.Empty<BuildFileInfo>();
            }

            // Extended tools report each file together with its item group label. Plain tools
            // report bare file names, which get an empty label.
            if (tool is IAdditionalStorageExtended toolExtended)
            {
                return toolExtended.GetBuildFileInfos(TargetService.Value.CurrentTargetInfo.ProjectPath, directory, TargetService.Value.CurrentTarget.Id);
            }

            // A null array from the tool is treated as no files.
            string[] fileNames = tool.GetBuildFiles(TargetService.Value.CurrentTargetInfo.ProjectPath, directory, TargetService.Value.CurrentTarget.Id) ?? Array.Empty<string>();

            return fileNames.ToArray(x => new BuildFileInfo(x, string.Empty));
        }

        /// <summary>
        /// Gathers the build files from every additional storage tool and puts them in item groups
        /// keyed by the label each file reports. Files without a label go to the file embedding
        /// group, and each label gets its own labelled ItemGroup. The screen ID file is then added
        /// under Projects.
        /// </summary>
        private void AddContentToAdditionalFilesGroup()
        {
            // Only tools that implement IAdditionalStorage take part.
            IEnumerable<IAdditionalStorage> tools = ToolManager.Value.Tools.OfType<IAdditionalStorage>();
            Dictionary<string, List<XElement>> idFiles = new Dictionary<string, List<XElement>>();

            foreach (IAdditionalStorage tool in tools)
            {
                // Entries with a blank file name are dropped. Entries with a blank label are moved
                // to the FileEmbedding label, so that an empty label never reaches the Label
                // attribute.
                foreach (var buildFile in GetBuildFileInfos(tool, string.Empty).Where(x => !string.IsNullOrWhiteSpace(x.FileName)).Select(x => string.IsNullOrWhiteSpace(x.ItemGroup) ? new BuildFileInfo(x.FileName, Globals.FileEmbedding) : x))
                {
                    // Returns null for duplicates, for files under the project's Images folder and
                    // for zip files sent to the build file. None of these is grouped.
                    XElement additionalFile = AddToAdditionalFilesGroup(buildFile.FileName, string.Empty);
                    if (additionalFile is null)
                    {
                        continue;
                    }

                    // Files are bucketed by label. For example, files labelled "A", "B" and "A"
                    // produce two groups, one holding two files and one holding one.
                    string id = buildFile.ItemGroup;
                    if (!idFiles.ContainsKey(id))
                    {
                        idFiles.Add(id, new List<XElement> { additionalFile });
                    }
                    else
                    {
                        idFiles[id].Add(additionalFile);
                    }
                }
            }

            foreach (var entry in idFiles)
            {
                // Each label becomes its own ItemGroup, in the order the labels were first seen.
                AddContentToGroup(() => entry.Value, entry.Key);
            }
            // The screen ID file goes where the runtime's ScreenIDSettings reads it: Projects beside the exe.
            AddContentToGroup(() => ConvertBuildFoldersToXml(new[] { new BuildFileInfo(ScreenManagerIdeTool.PathToScreenIDsXmlFile, string.Empty) }, "Projects"));
        }

        private void AddFoldersAndStaticFiles()
        {
            // Every project configuration item contributes the font files of its normal font and
            // its title font.
            IEnumerable<IDesignerProjectItem> configurations = m_ProjectItemFinder.Value.GetProjectItems(typeof(IProjectConfiguration));

            foreach (IDesignerProjectItem configurationItem in configurations)
            {
                if (configurationItem.ContainedObject is IProjectConfiguration project)
                {
                    var buildItems = new List<BuildFileInfo>();

                    IFontSettings[] projectFonts = { project.UISettings.Font, project.UISettings.TitleFont };
                    foreach (IFontSettings font in projectFonts)
                    {
                        // The font size is converted from pixels to points before the font file is
                        // looked up.
                        IFontManagerInfo fontManger = new FontManagerInfo(font.FamilyName, TextMeasurementHelper.FontSizeToPoints(font.SizePixels), font.Bold, font.Italic, font.Underline);
                        buildItems.Add(new BuildFileInfo(fontService.Value.GetFontFile(fontManger), Globals.FileEmbedding));
                    }

                    // Both fonts carry the FileEmbedding label, so the group is named after the
                    // first. The list always holds two entries, and duplicate font files are
                    // dropped by m_ImageNames.
                    AddContentToGroup(() => ConvertBuildFoldersToXml(buildItems.ToArray()), buildItems.First().ItemGroup);
                }
            }
        }

        private List<XElement> ConvertBuildFoldersToXml(BuildFileInfo[] buildFiles)
        {
            // Passes true for injectFolderName, so each file becomes a Content item whatever its
            // extension.
            return ConvertBuildFoldersToXml(buildFiles, string.Empty, true);
        }

        private List<XElement> ConvertBuildFoldersToXml(BuildFileInfo[] buildFiles, string subFolderName, bool injectFolderName = false)
        {
            var listOfElements = new List<XElement>();

            if (buildFiles is null)
            {
                return listOfElements;
            }

            foreach (BuildFileInfo fileInfo in buildFiles)
            {
                // Files that AddToAdditionalFilesGroup rejects are left out, so the list can be
                // shorter than buildFiles.
                XElement element = AddToAdditionalFilesGroup(fileInfo.FileName, subFolderName, injectFolderName);
                if (element != null)
                {
                    listOfElements.Add(element);
                }
            }

            return listOfElements;
        }

        private XElement AddToAdditionalFilesGroup(string path, string subFolderName, bool injectFolderName = false)
        {
            // Blank paths produce no item.
            if (string.IsNullOrWhiteSpace(path))
            {
                return null;
            }

            ITargetInfo targetInfo = TargetService.Value.CurrentTargetInfo;

            // Files already under the project's Images folder are not linked again.
            if (path.StartsWith(Path.Combine(targetInfo.ProjectPath, "Images")))
            {
                return null;
            }

            // The link target is the file name placed under subFolderName. For example, subfolder
            // "Icons" and path "x\a.png" give "Icons\a.png".
            string targetFile = Path.Combine(subFolderName, Path.GetFileName(path));
            var ext = Path.GetExtension(path);
            string fileName = path.Split(Globals.Separator.ToCharArray()).Last();

            // A name already linked, compared without case, is rejected. The name is recorded only
            // after this check passes.
            if (m_ImageNames.Contains(fileName, StringComparer.OrdinalIgnoreCase))
            {
                return null;
            }

            m_ImageNames.Add(fileName);

            string generatedPath = path;

            var isProjectFile = false;

            if (path.StartsWith(targetInfo.GeneratedPath, StringComparison.OrdinalIgnoreCase))
            {
                // A path under the generated path becomes relative to it. When it equals the link
                // target, such as "a.png" with no subfolder, the file is already in place and gets
                // no Link element.
                generatedPath = path.Substring(targetInfo.GeneratedPath.Length).TrimStart(Path.DirectorySeparatorChar);

                if (generatedPath == targetFile)
                {
                    isProjectFile = true;
                }
            }
            else
            {
                if (path.StartsWith(targetInfo.ProjectPath, StringComparison.OrdinalIgnoreCase))
                {
                    // A path under the project path is rewritten to start with ".". For example,
                    // ProjectPath\res\b.png becomes .\res\b.png. The generated path is checked
                    // first.
                    generatedPath = path.Replace(targetInfo.ProjectPath, ".");
                }
                else
                {
                    if (ext.Equals(Globals.ZipFileExtension))
                    {
                        // A zip file outside both trees is not linked into the project. It is
                        // added to the build file's extract group, from BuildFilesPath with its
                        // own name as TargetFileName.
                        AddToBuildFiles(Path.Combine(targetInfo.BuildFilesPath, fileName), Globals.ExtractBuildAction, true);
                        return null;
                    }
                    else
                    {
                        // Paths under the project's assembly folder are written with the assembly
                        // placeholder, so the project file does not hold that folder's absolute
                        // path.
                        string assemblyDirectory = m_ProjectFile.Root.XPathSelectElement(Globals.XPathProjectFolder)?.Value;
                        var isAssemblyPath = !string.IsNullOrEmpty(assemblyDirectory) && path.StartsWith(assemblyDirectory, StringComparison.OrdinalIgnoreCase);
                        if (isAssemblyPath)
                        {
                            generatedPath = path.Replace(assemblyDirectory, Globals.AssemblyPathPlaceHolder);
                        }
                        else if (generatedPath.StartsWith(Globals.AssemblyPathPlaceHolder))
                        {
                            // A path that already starts with the placeholder may need its image
                            // folder segment widened.
                            generatedPath = ProcessAssemblyPath(generatedPath);
                        }
                    }
                }
            }

            // Only the five listed extensions count as content. The comparison is exact, so it is
            // case sensitive.
            bool isContentFile = ext == Globals.ContentFileExtension1
                || ext == Globals.ContentFileExtension2
                || ext == Globals.ContentFileExtension3
                || ext == Globals.ContentFileExtension4
                || ext == Globals.ContentFileExtension5;

            // Content items are used for content extensions or when folder injection is requested,
            // and None items otherwise. Either way the file is copied when newer.
            XElement imageElement = new XElement(isContentFile || injectFolderName ? Globals.Content : Globals.None, new XAttribute(Globals.Include, generatedPath));
            if (!isProjectFile)
            {
                imageElement.Add(new XElement(Globals.Link, targetFile));
            }

            imageElement.Add(new XElement(Globals.CopyToOutputDirectory, Globals.PreserveNewest));
            return imageElement;
        }

        private string ProcessAssemblyPath(string generatedPath)
        {
            // Only an installed release run keeps the path as it is. Every other case maps both
            // short image path forms to the full images path.
            bool isInstalledRelease = m_IxLauncherHelper.Value.IsExecutingInstalledIx() && !m_IxLauncherHelper.Value.IsDebugLevelDeep();
            if (isInstalledRelease)
            {
                return generatedPath;
            }

            return generatedPath.Replace(Globals.XamlImagesPath, Globals.FullImagesPath).Replace(Globals.ShortImagesPath, Globals.FullImagesPath);
        }

        private List<XElement> CollectImagePaths(IEnumerable<string> imagePaths)
        {
            var imageElements = new List<XElement>();

            // A null list yields no items.
            if (imagePaths == null)
            {
                return imageElements;
            }

            foreach (string path in imagePaths)
            {
                // A directory scanned before in this project is skipped, along with its subtree.
                if (m_ContentImageDirectories.Contains(path))
                {
                    continue;
                }

                // The scan is depth first. Subdirectory files come before the directory's own
                // files, and each path must be an existing directory.
                string[] targetElements = Directory.GetDirectories(path);
                imageElements.AddRange(CollectImagePaths(targetElements));

                imageElements.AddRange(ConvertIncludedFolder(path));

                m_ContentImageDirectories.Add(path);
            }

            return imageElements;
        }

        private void AddFilesToProject()
        {
            // Reads the copy file entries inside the template's target elements. Each entry's link
            // attribute is split on the separator, and its last segment is recorded.
            IEnumerable<XElement> targets = m_ProjectFile.Root.Elements(Globals.TargetElementName);

            // Names containing NativeLibHooksName are not recorded, so such files can still be
            // linked later. Every copy file entry must carry the link attribute.
            foreach (XElement file in from target in targets from file in target.XPathSelectElements(Globals.TargetCopyFile) let fileName = file.Attribute(Globals.TargetFileLink).Value.Split(Globals.Separator.ToCharArray()).Last() where !fileName.Contains(Globals.NativeLibHooksName) where !m_ImageNames.Contains(fileName) select file)
            {
                m_ImageNames.Add(file.Attribute(Globals.TargetFileLink).Value.Split(Globals.Separator.ToCharArray()).Last());
            }
        }

        private List<XElement> ConvertIncludedFolder(string fullDir)
        {
            const bool isProjectFile = false;
            string[] itemsToProcessFiles = Directory.GetFiles(fullDir);
            // The files are linked under the directory's own name. For example,
            // ...\Drv\Images\a.png is linked as Images\a.png.
            string dir = new DirectoryInfo(fullDir).Name;
            BuildFileInfo[] originalFileNames = itemsToProcessFiles.ToArray(x => new BuildFileInfo(x, string.Empty));
            // The constant is passed as injectFolderName. These files become Content items only
            // through their extension.
            return ConvertBuildFoldersToXml(originalFileNames, dir, isProjectFile);
        }

        /// <summary>
        /// Configures the exclusive nuget sources.
        /// </summary>
        /// <param name="nugetPackageSource">The selected nuget source.</param>
        /// <param name="nugetSourceElementName">The name of the element to be filled.</param>
        /// <param name="isDeepDebugging">Flag shows if deep debugging is active</param>
        private void ConfigureNugetExclusiveSources(NuGetPackageSources nugetPackageSource, string nugetSourceElementName, bool isDeepDebugging)
        {
            // The element is named for the Default source set or the release set, depending on the
            // selection.
            var mappingsSourceElement = new XElement(nugetPackageSource == NuGetPackageSources.Default ? Globals.NugetMappingSourcesDefault : Globals.NugetMappingSourcesRelease);

            IReadOnlyList<string> packageSources = m_NugetPackagesService.Value.GetNuGetSources(nugetPackageSource, nugetSourceElementName, isDeepDebugging);
            // The service's sources are joined into one value with the NuGet packages separator.
            mappingsSourceElement.Add(string.Join(Globals.NugetPackagesSeparator, packageSources));

            var packageSourcesElement = new XElement(Globals.NugetPackagesKey);
            packageSourcesElement.Add(mappingsSourceElement);
            m_ProjectFile.Root.Add(packageSourcesElement);
        }

        /// <summary>
        /// Adds items to build file.
        /// </summary>
        /// <param name="entryName">Entry name.</param>
        /// <param name="itemGroup">Item group.</param>
        /// <param name="addFileName">Adds the file name of the entry to the item.</param>
        private void AddToBuildFiles(string entryName, string itemGroup, bool addFileName = false)
        {
            // Looks for the item group of the build file target whose attribute equals itemGroup.
            // When none matches, the item is dropped without notice.
            XElement itemToBeAdded = m_BuildFile.Root.XPathSelectElement($"{Globals.Project}/{Globals.Target}[{Globals.TargetAttr} = '{itemGroup}'{Globals.TargetItemGroupXpath}");
            // PackResources entries are embedded resources. All other groups get Content items,
            // which are never copied to the output.
            XName textFileItem = itemGroup == Globals.PackResources ? Globals.EmbeddedResource : Globals.Content;

            var fileElement = new XElement(textFileItem, new XAttribute(Globals.Include, entryName), new XElement(Globals.CopyToOutputDirectory, Globals.Never));
            if (addFileName)
            {
                // TargetFileName keeps only the file name of the entry. For example, C:\b\x.zip
                // becomes x.zip.
                fileElement.Add(new XElement(Globals.TargetFileName, Path.GetFileName(entryName)));
            }

            if (itemToBeAdded != null)
            {
                itemToBeAdded.Add(fileElement);
            }
        }

        private IReadOnlyList<XElement> AddOpcClientFilesToProject(IProjectItem item, IReadOnlyList<IAdditionalStorage> additionalStorages)
        {
            // The storages are asked for build files relative to the item's file name. The results
            // become items without a subfolder.
            BuildFileInfo[] buildItemCollection = ConvertToBuildFiles(additionalStorages, item.Filename);

            return ConvertBuildFoldersToXml(buildItemCollection, string.Empty);
        }

        private IReadOnlyList<XElement> AddExeFilesToProject(IProjectItem item, IReadOnlyList<IAdditionalStorage> additionalStorages)
        {
            List<string> additiionalFileItems = new List<string>();
            foreach (IAdditionalStorage tool in additionalStorages)
            {
                // Each storage returns directory paths for the item. These are scanned recursively
                // below.
                additiionalFileItems.AddRange(GetAdditionalBuildFiles(tool, item.Filename));
            }

            return CollectImagePaths(additiionalFileItems.ToArray());
        }

        /// <summary>
        /// Deletes from the build files the library that a driver's cabinet gave, for each driver
        /// that the update drivers folder holds (IncludeDrivers takes that driver's files from there).
        /// </summary>
        /// <param name="driverNames">The driver names, as IncludeDrivers gets them.</param>
        public void DeleteProjectDll(string[] driverNames)
        {
            // This mirrors IncludeDrivers. Without the update drivers folder there is nothing to
            // delete.
            string sourceFolder = m_IxLauncherHelper.Value.GetUpdateDriversDir();
            if (!Directory.Exists(sourceFolder))
            {
                return;
            }

            string buildFilesPath = TargetService.Value.CurrentTargetInfo.BuildFilesPath;
            // Empty names are skipped. A driver whose folder is not in the update drivers folder
            // keeps its library.
            foreach (string driverName in driverNames.Where(x => !string.IsNullOrEmpty(x)))
            {
                if (!Directory.Exists(Path.Combine(sourceFolder, driverName)))
                {
                    continue;
                }

                // The library name is the driver name with a .dll extension, reduced to its file
                // name. For example, "Drv1" gives BuildFilesPath\Drv1.dll.
                string library = Path.Combine(buildFilesPath, Path.GetFileName(Path.ChangeExtension(driverName, ".dll")));
                // A missing library is not an error. The file is simply not there to delete.
                if (File.Exists(library))
                {
                    File.Delete(library);
                }
            }
        }
    }
}
