/*
 * Adapts the base composer's build hooks to an MSBuild project held in an MSBuildProjectContainer.
 * PrepareProject creates the project file in the current target's temp path.
 * GenerateAndAddToProject then writes each item's code and resources and copies simulation files
 * for its storages. FinalizeAsync prunes references, adds tool simulation files, saves the project
 * and writes the storage table versions file. The services come lazily from the base class, which
 * also holds the shared m_IdeProject and m_Target state.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.NuGetPackages;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;
using Core.Api.ProjectTarget;
using Core.Api.ProjectOutput;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations
{
    internal class MsBuildComposer : BaseComposer
    {
        #region Fields

        /// <summary>
        /// Every override below goes through this container, and Dispose(true) disposes it.
        /// </summary>
        private readonly MSBuildProjectContainer _projectContainer;

        #endregion

        #region Constructors

        /// <summary>
        /// Resolves each service lazily from ServiceContainerCF and passes null for both the code
        /// generator and the resource generator.
        /// </summary>
        public MsBuildComposer(IProjectContainer container)
            : this(
                container,
                ServiceContainerCF.GetServiceLazy<IBuildFilesHandler>(),
                ServiceContainerCF.GetServiceLazy<ITargetService>(),
                ServiceContainerCF.GetServiceLazy<IStorageTableVersionsServiceIde>(),
                ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>(),
                null,
                null,
                ServiceContainerCF.GetServiceLazy<IBuildEncryptionService>(),
                ServiceContainerCF.GetServiceLazy<IControllerManagerService>())
        {
        }

        public MsBuildComposer(
            IProjectContainer container,
            ILazy<IBuildFilesHandler> buildHandler,
            ILazy<ITargetService> targetService,
            ILazy<IStorageTableVersionsServiceIde> storageTableVersionService,
            ILazy<IOpcClientServiceIde> opcService,
            ICodeFileGenerator codeGenerator,
            IResourceGenerator resourceGenerator,
            ILazy<IBuildEncryptionService> buildEncryptionService,
            ILazy<IControllerManagerService> controllerManagerService
        )
            : base(buildHandler, targetService, storageTableVersionService, opcService, codeGenerator,
                  resourceGenerator, buildEncryptionService, controllerManagerService)
        {
            // Requires the container to be an MSBuildProjectContainer, because the overrides use
            // members that only that type provides.
            _projectContainer = Assert.CastNotNull<MSBuildProjectContainer>(container);
        }

        #endregion

        #region Methods

        protected override void AddAdditionalFiles()
        {
            _projectContainer.AddAdditionalFilesToProject();
        }

        /// <summary>
        /// The files are added straight away, with no wrapping around the group.
        /// </summary>
        protected override void AddFilesAsGroup(System.Action addFiles)
        {
            addFiles();
        }

        protected override async Task FinalizeAsync(string csprojPath)
        {
            // References are pruned and tool simulation files added before SaveProject, so the
            // saved project file reflects both changes.
            await _projectContainer.CleanupNonRelevantReferencesForUwpApp(m_IdeProject.TempPath);
            _buildHandler.Value.AddSimulationFilesFromTools(m_IdeProject, m_Target);
            _projectContainer.SaveProject(csprojPath);
            // The versions file goes to the current target's OutputPath, not to csprojPath.
            _storageTableVersionService.Value.SerializeStorageTableVersionsFile(_targetService.Value.CurrentTargetInfo.OutputPath);
            // The base step runs only after the project file has been saved.
            await base.FinalizeAsync(csprojPath);
        }

        protected override void GenerateAndAddToProject(IProjectItem projectItem)
        {
            m_CodeGenerator.GenerateCodeFile(projectItem);
            // isDryRun false makes this generate the resx for real, and the item is added with its
            // resources only when the call returns true.
            if (projectItem.GenerateResxFile(isDryRun: false)) // Is for VS project its generating the resource files
            {
                _projectContainer.AddToProject(projectItem, m_ResourceGenerator);
            }

            // Each additional storage of the item gets its simulation files copied to the temp
            // directory.
            foreach (IAdditionalStorage additionalStorage in _projectContainer.GetAdditionalStoragesForProjectItem(projectItem))
            {
                _opcClientService.Value.CopySimulationFilesToTempDirectory(additionalStorage, m_IdeProject, m_Target);
            }
        }

        /// <summary>
        /// This is the IDE project's own path, not the temp path that PrepareProject returns.
        /// </summary>
        protected override String GetCsprojPath() => m_IdeProject.ProjectPath;

        protected override bool PrepareDirectories()
        {
            // The container's directories and the output and temp directories are made before the
            // base step runs.
            _projectContainer.EnsureDirectoriesExist();
            _buildHandler.Value.CreateOutputDirectory(m_IdeProject);
            _buildHandler.Value.CreateTempDirectory(m_IdeProject);
            return base.PrepareDirectories();
        }

        protected override string PrepareProject(string projectName, WarningsBehavior behavior, NuGetPackageSources nuGetPackageSource, IReadOnlyCollection<IPackageReference> packageReferences)
        {
            ITargetInfo targetInfo = _targetService.Value.CurrentTargetInfo;
            ITarget target = _targetService.Value.CurrentTarget;
            // The MSBuild files are copied into the temp directory before the project file is
            // created there.
            _buildHandler.Value.CopyMSBuildFilesToTempDirectory(targetInfo, target);

            // For example, a TempPath of "out\tmp" and a ProjectFileName of "App.csproj" give
            // "out\tmp\App.csproj".
            var filePath = Path.Combine(targetInfo.TempPath, target.ProjectFileName);

            _projectContainer.CreateNewProject(filePath, targetInfo, target);
            return filePath;
        }

        protected override void Dispose(Boolean disposing)
        {
            // The m_Disposed flag makes a second call do nothing, and the container is disposed
            // only when disposing is true.
            if (!m_Disposed)
            {
                if (disposing)
                {
                    _projectContainer.Dispose();
                }
                m_Disposed = true;
            }
        }

        #endregion
    }
}
