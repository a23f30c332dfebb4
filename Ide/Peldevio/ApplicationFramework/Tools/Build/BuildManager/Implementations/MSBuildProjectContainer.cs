using Core.Api.ProjectOutput;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Ide;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.FontUsageManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations
{
    /// <summary>
    /// ProjectContainer class that is responsible for container of ProductProjects;
    /// You can see this class as a link between the File Based Project in MSBuild and the Current Buildmananger system design.
    /// </summary>
    internal class MSBuildProjectContainer : ProjectContainer
    {
        #region Members

        private readonly RemoteAssemblyBinder m_AssemblyBinder;
        private MSBuildProject m_MSBuildProject;
        private readonly Dictionary<string, string> m_AssembliesDictionary;

        #endregion Members

        #region Constructors

        public MSBuildProjectContainer()
            : this(ServiceContainerCF.GetServiceLazy<IFontService>(),
                ServiceContainerCF.GetServiceLazy<IToolManagerIde>(),
                ServiceContainerCF.GetServiceLazy<IProjectItemFinder>(),
                ServiceContainerCF.GetServiceLazy<ITargetService>(),
                ServiceContainerCF.GetServiceLazy<ICabinetHandler>())
        {
        }

        public MSBuildProjectContainer(ILazy<IFontService> fontService, ILazy<IToolManagerIde> toolManager,
            ILazy<IProjectItemFinder> projectItemFinder, ILazy<ITargetService> targetService,
            ILazy<ICabinetHandler> cabinetHandler)
            : base(fontService, toolManager, projectItemFinder, targetService, cabinetHandler)
        {
            m_AssemblyBinder = new RemoteAssemblyBinder(AppDomain.CurrentDomain.BaseDirectory);
            var messageBoxAssemblyPath = Path.Combine(PeldevioApplication.StartupPath, "Peldevio.ApplicationFramework.Controls.dll");
            // Maps a file name to its full path so references can be matched by file name alone,
            // ignoring the folder they were resolved from.
            m_AssembliesDictionary = new Dictionary<string, string>()
            {
                {Path.GetFileName(messageBoxAssemblyPath), messageBoxAssemblyPath},
            };
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Add additional files (i.e. resources and scripts to compile unit)
        /// </summary>
        public override void AddAdditionalFilesToProject()
        {
            // Requires CreateNewProject to have run first, since every step writes into the
            // MSBuild project.
            AddAssembliesToProject();

            AddResourcesToApplicationsProject();

            AddFontsToProject();
        }

        /// <summary>
        /// Adds new project item cod file into designated filename
        /// </summary>
        /// <param name="item">Projectitem which represents the code file</param>
        /// <param name="codeFileGenerator">Code file generator that contains the file name of the codefile</param>
        public override void AddToProject(IProjectItem item, ICodeFileGenerator codeFileGenerator)
        {
            // When the generator has no entry for the item, filename stays null, no compile file
            // is added, and AddProjectItem still runs with a null code file.
            if (codeFileGenerator.CodeFiles.TryGetValue(item, out var filename))
            {
                m_MSBuildProject.AddCompileFile(filename);
            }

            AddProjectItem(item, filename);

            // Items with extra storages also get their storage code and resource files added,
            // beyond the generated code file.
            if (HasAdditionalStorages(item))
            {
                AddProjectItemToCompileList(item);
            }
        }

        /// <summary>
        /// Creates new Project
        /// </summary>
        /// <param name="targetInfo">Active target info</param>
        /// <param name="target">Active target</param>
        public override void CreateNewProject(string projectFullPath, ITargetInfo targetInfo, ITarget target)
        {
            // Replaces any earlier project without disposing it.
            m_MSBuildProject = new MSBuildProject(projectFullPath, targetInfo, target);
        }

        /// <summary>
        /// Saves project into specified directory
        /// </summary>
        /// <param name="saveDirectory">Directory in which project will be saved</param>
        public override void SaveProject(string saveDirectory)
        {
            // References are set here from the binder that AddReferenceAssemblies filled for each
            // item, so every AddToProject call must come before saving.
            m_MSBuildProject.SetProjectReferences(m_AssemblyBinder.Assemblies);
            m_MSBuildProject.SetOutputDirectory(saveDirectory);
            m_MSBuildProject.SetResourceCopyPaths();
            m_MSBuildProject.Save();
        }

        /// <summary>
        /// Cleanup and removes all projects from the container
        /// </summary>
        public override bool Cleanup()
        {
            // Only the bound references are cleared; the MSBuild project is kept until Dispose.
            m_AssemblyBinder.Clear();

            return true;
        }

        /// <summary>
        /// Performs cleanup
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The project may never have been created, so it is checked for null before disposing.
            m_MSBuildProject?.Dispose();
            base.Dispose(disposing);
        }

        #endregion Methods

        #region Private Methods

        /// <summary>
        /// Adds unreferenced assemblies to remote assemblies
        /// </summary>
        /// <param name="compileUnit">Compile unit from which assemblies will be unreferenced</param>
        /// <param name="assemblyBinder">Remote assembly binder</param>
        private void AddReferenceAssemblies(ICompileUnit compileUnit, RemoteAssemblyBinder assemblyBinder)
        {
            foreach (IRemoteAssembly remoteAssembly in compileUnit.ReferencedAssemblies)
            {
                // On a Windows CE target every referenced assembly is bound as is, with no lookup
                // in the local assembly map and no Compact Framework check.
                if (m_TargetService.Value.GetCurrentTargetPlatform() == TargetPlatform.WindowsCE)
                {
                    assemblyBinder.AddAssembly(remoteAssembly);
                    continue;
                }

                var tmpAssemblyName = Path.GetFileName(remoteAssembly.FullName);
                // A reference whose file name is in the local map is replaced by the copy under
                // the startup path, loaded here from that exact file; other references are kept
                // only when they target the Compact Framework, so the rest are dropped.
                if (m_AssembliesDictionary.TryGetValue(tmpAssemblyName, out var tmpAssemblyPath))
                {
                    Assembly tmpAssembly;
                    tmpAssembly = Assembly.LoadFile(tmpAssemblyPath);
                    assemblyBinder.AddAssembly(new RemoteAssembly(tmpAssembly));
                }
                else if (remoteAssembly.TargetsCompactFramework)
                    assemblyBinder.AddAssembly(remoteAssembly);
            }
        }

        private void AddAssembliesToProject()
        {
            // Assemblies come from every tool that offers extra storage, asked for the current
            // target; each path is loaded with Assembly.LoadFrom, which happens when
            // SetProjectReferences enumerates the query.
            var assembliesFromTryGetAdditionalStorage = m_ToolManager.Value.Tools
                .OfType<IAdditionalStorage>()
                .SelectMany(_ => _.GetReferencedAssemblies(m_TargetService.Value.CurrentTarget.Id));
            var referenceAssemblies = assembliesFromTryGetAdditionalStorage.Select(assemblyPath =>
                new RemoteAssembly(Assembly.LoadFrom(assemblyPath)));

            m_MSBuildProject.SetProjectReferences(referenceAssemblies);
        }

        /// <summary>
        /// Adds fonts into project
        /// </summary>
        private void AddFontsToProject()
        {
            foreach (var project in m_ProjectItemFinder.Value.GetProjectItems(typeof(IProjectConfiguration)))
            {
                var projConfiguration = project.ContainedObject as IProjectConfiguration;
                if (projConfiguration == null)
                    continue;

                // Both the normal and the title font are looked up and added, so each
                // configuration adds two font files even when the two fonts are the same.
                foreach (var font in new[] { projConfiguration.UISettings.Font, projConfiguration.UISettings.TitleFont })
                {
                    // Font sizes are held in pixels but the font service is asked in points, so
                    // the size is converted first.
                    var fontInfo = new FontManagerInfo(font.FamilyName,
                        TextMeasurementHelper.FontSizeToPoints((double)font.SizePixels), font.Bold, font.Italic,
                        font.Underline);
                    var fullFontFile = m_FontService.Value.GetFontFile(fontInfo);

                    // Font files go in through the same call as compile files, with an empty
                    // second argument.
                    m_MSBuildProject.SetCompileFiles(new[] { fullFontFile }, string.Empty);
                }
            }
        }

        /// <summary>
        /// Receives tools files and adds them into list of compile paths.
        /// </summary>
        private void AddResourcesToApplicationsProject()
        {
            var toolFilesForCopy = m_ToolManager.Value.Tools
                .OfType<IAdditionalStorage>()
                .SelectMany(_ => GetStorageFiles(_, string.Empty))
                .ToArray();

            m_MSBuildProject.SetCompileFiles(toolFilesForCopy, string.Empty);
        }

        /// <summary>
        /// Adds single project item into list of compiled files.
        /// </summary>
        /// <param name="projectItem">Project item that has to be compiled</param>
        private void AddProjectItemToCompileList(IProjectItem projectItem)
        {
            var additionalStorages = GetAdditionalStorages(projectItem);
            var resourceFilePaths = new List<string>();
            // Compile files and resource files are gathered from the same storages keyed by the
            // item's file name.
            var compileFiles = GetCompileFiles(additionalStorages, projectItem.Filename);

            m_MSBuildProject.SetCompileFiles(compileFiles, string.Empty);

            var fileName = projectItem.Filename;

            foreach (var resourceStorage in additionalStorages)
            {
                resourceFilePaths.AddRange(GetResourceFiles(resourceStorage, fileName));
            }
            m_MSBuildProject.SetResourceFilePaths(resourceFilePaths.ToArray());
        }

        /// <summary>
        /// Adds single project item into specified file.
        /// </summary>
        /// <param name="projectItem">Project item that need to be added into project</param>
        private void AddProjectItem(IProjectItem projectItem, string codeFile)
        {
            // Items that are not compile units add nothing: no code files and no references.
            var compileUnit = projectItem as ICompileUnit;
            if (compileUnit == null)
            {
                return;
            }

            var scriptOwner = projectItem as IScriptOwner;

            m_MSBuildProject.SetCodeFiles(codeFile, compileUnit.ResourceFiles);

            // Custom script code is added only when the script text is non-empty; a null
            // ScriptText still passes this test.
            if (scriptOwner != null && scriptOwner.ScriptText != string.Empty)
            {
                m_MSBuildProject.SetCustomCodeFiles(codeFile, scriptOwner.ScriptFile);
            }

            AddReferenceAssemblies(compileUnit, m_AssemblyBinder);
        }
        #endregion Private Methods

    }
}
