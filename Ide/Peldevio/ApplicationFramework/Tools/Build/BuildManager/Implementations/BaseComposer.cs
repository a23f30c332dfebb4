/*
 * Abstract base for composers that assemble a build project for the current target. The
 * constructor reads the current target and its info once from the target service, and creates
 * default code and resource generators when none are passed in. Each explicit IComposer member
 * forwards to a protected virtual or abstract member. Subclasses therefore supply the
 * project-specific steps (csproj path, file generation, file grouping, project preparation), while
 * controller directory setup, controller file name lookup and encryption-based finalization are
 * shared. Apart from the disposal flag, all state is fixed once construction ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.NuGetPackages;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;
using Core.Api.Utilities;
using Core.Api.ProjectTarget;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations
{
    internal abstract partial class BaseComposer : IComposer, IDisposable
    {
        /// <summary>
        /// Set only in the constructor from TargetService.Value, so a later change of the current
        /// target in the service is not seen by this composer.
        /// </summary>
        protected readonly ITargetInfo CurrentTargetInfo;
        protected readonly ITarget m_Target;
        
        protected readonly ILazy<IBuildFilesHandler> BuildFilesHandler;
        protected readonly ILazy<ITargetService> TargetService;
        protected readonly ILazy<IStorageTableVersionsServiceIde> StorageTableVersionsService;
        protected readonly ILazy<IBuildEncryptionService> BuildEncryptionService;

        protected readonly ICodeFileGenerator CodeFileGenerator;
        
        protected readonly IResourceGenerator ResourceGenerator;

        private readonly ILazy<IControllerManagerService> ControllerManagerService;

        protected readonly ILazy<IOpcClientServiceIde> DataSource;

        protected bool disposedValue;

        /// <summary>
        /// The platform of the target the composer works for.
        /// </summary>
        protected Core.Api.Platform.TargetPlatform BaseId => m_Target.Id;

        protected virtual void AddAdditionalFiles()
        {
        }

        protected abstract void AddFilesAsGroup(System.Action addAction);
        protected abstract void GenerateAndAddToProject(IProjectItem file);
        protected abstract string GetCsprojPath();
        protected abstract string PrepareProject(string compilerParams, WarningsBehavior warnings,
            NuGetPackageSources packageSources, IReadOnlyCollection<IPackageReference> packageReferences);

        protected BaseComposer(ILazy<IBuildFilesHandler> buildFilesHandler,
            ILazy<ITargetService> targetService,
            ILazy<IStorageTableVersionsServiceIde> storageTableVersionsService,
            ILazy<IOpcClientServiceIde> dataSource,
            ICodeFileGenerator codeFileGenerator = null,
            IResourceGenerator resourceGenerator = null,
            ILazy<IBuildEncryptionService> buildEncryptionService = null,
            ILazy<IControllerManagerService> controllerManagerService = null)
        {
            // Only dataSource is asserted. TargetService.Value is read a few lines below, so the
            // target service must already be usable when the composer is constructed.
            Assert.IsNotNull(dataSource);
            BuildFilesHandler = buildFilesHandler;
            TargetService = targetService;
            StorageTableVersionsService = storageTableVersionsService;
            CurrentTargetInfo = TargetService.Value.CurrentTargetInfo;
            m_Target = TargetService.Value.CurrentTarget;
            DataSource = dataSource;
            CodeFileGenerator = codeFileGenerator ?? new CodeFileGenerator(CurrentTargetInfo, m_Target);
            ResourceGenerator = resourceGenerator ?? new RenderableControlResourcesGenerator(CurrentTargetInfo, m_Target);
            BuildEncryptionService = buildEncryptionService;
            ControllerManagerService = controllerManagerService;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only flips the flag, so repeated calls do nothing more; overrides that release their own
        /// resources should still reach this base implementation.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        /// <summary>
        /// Does its work synchronously, and the await of an already completed task keeps the async
        /// signature for overrides. Output assemblies under both the project and build-files paths
        /// are processed before the build files under the project path.
        /// </summary>
        protected virtual async Task FinalizeAsync(string outputBuildPath)
        {
            BuildEncryptionService.Value.ProcessOutputAssemblies(new[] {CurrentTargetInfo.ProjectPath, CurrentTargetInfo.BuildFilesPath});
            BuildEncryptionService.Value.ProcessBuildFiles(CurrentTargetInfo.ProjectPath);
            await Task.CompletedTask;
        }

        // IComposer接口实现
        void IComposer.AddAdditionalFiles() => AddAdditionalFiles();
        /// <summary>
        /// The explicit interface members below keep the protected members reachable through
        /// IComposer while hiding them from the class's public surface.
        /// </summary>
        void IComposer.GenerateAndAddToProject(IProjectItem file) => GenerateAndAddToProject(file);
        string IComposer.GetCsprojPath() => GetCsprojPath();

        /// <summary>
        /// Passes the project path to the drivers of the matching controllers
        /// </summary>
        /// <returns>return false if there is no data source</returns>
        protected virtual bool PrepareDirectories()
        {
            // A missing data source yields false; a data source with no controllers, or none of
            // type COBALT, still yields true.
            if (DataSource.Value == null)
            {
                return false;
            }
            // Only COBALT controllers receive the project path; controllers of every other data
            // source type are left unchanged.
            foreach (var controller in DataSource.Value.Controllers.Where(con => con.DataSourceType == DataSourceType.COBALT))
            {
                controller.PutProjectPathToDriver(CurrentTargetInfo.ProjectPath);
            }

            return true;
        }

        /// <summary>
        /// Looks up each controller's driver protocol, drops null protocols and null file names,
        /// and removes duplicates. For example, three controllers whose drivers map to file names
        /// X, X and no protocol give a single entry, X.
        /// </summary>
        protected string[] GetControllerFileNames()
        {
            return DataSource.Value.Controllers
                .Select(ds =>
                {
                    var controllersProtocol = ControllerManagerService.Value.GetControllersProtocol(ds.Driver);
                    return controllersProtocol?.FileName;
                })
                .Where(name => name != null)
                .Distinct()
                .ToArray();
        }

        bool IComposer.PrepareDirectories() => PrepareDirectories();

        string IComposer.PrepareProject(string compilerParams, WarningsBehavior warnings, 
            NuGetPackageSources packageSources, IReadOnlyCollection<IPackageReference> packageReferences) 
            => PrepareProject(compilerParams, warnings, packageSources, packageReferences);

        /// <summary>
        /// Awaits the virtual FinalizeAsync, so a subclass override runs instead of the base
        /// encryption steps unless it calls base.
        /// </summary>
        async Task IComposer.FinalizeAsync(string outputBuildPath) => await FinalizeAsync(outputBuildPath);

        void IComposer.AddFilesAsGroup(System.Action addAction) => AddFilesAsGroup(addAction);
    }
}
