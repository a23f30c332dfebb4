/*
 * Abstract base for project containers that holds lazily resolved IDE services and leaves project
 * creation, item addition and saving to subclasses. It finds the additional storages of a project
 * item in three places: the item itself, its designer's root designer, or its contained object. It
 * then asks those storages for build files and directories, using the current target's project
 * path and id. Cabinet unpacking walks the controller project items and unpacks each non-empty
 * driver initialization string through the cabinet handler. It then copies the resulting assembly
 * into the output path. Build file and directory queries read the target service's current target
 * and target info, so both must be set before those calls.
 */
namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    using global::Core.Utilities.Assertion;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Build;
    using Peldevio.ApplicationFramework.Interfaces.NuGetPackages;
    using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;
    using Peldevio.ApplicationFramework.Tools.Cabinet;
    using Peldevio.ApplicationFramework.Tools.ProjectManager;

    using Core.Api.ProjectOutput;
    using Core.Api.ProjectTarget;
    using Core.Api.Tools;
    using Core.Api.Utilities;

    internal abstract class ProjectContainer : IProjectContainer
    {
        protected readonly ILazy<IFontService> fontService;
        protected readonly ILazy<IToolManagerIde> toolManager;
        protected readonly ILazy<IProjectItemFinder> m_ProjectItemFinder;
        protected readonly ILazy<ITargetService> targed;

        private readonly ILazy<ICabinetHandler> cabinetHandler;
        private bool disposed;

        protected ILazy<ITargetService> TargetService => this.targed;

        protected ILazy<IToolManagerIde> ToolManager => this.toolManager;

        protected ProjectContainer(
            ILazy<IFontService> fontService,
            ILazy<IToolManagerIde> toolManager,
            ILazy<IProjectItemFinder> projectItemFinder,
            ILazy<ITargetService> targed,
            ILazy<ICabinetHandler> cabinetHandler)
        {
            // Each injected dependency is asserted before it is stored, because the members below
            // call Value on these fields without further checks.
            Assert.IsNotNull(fontService, nameof(fontService));
            Assert.IsNotNull(toolManager, nameof(toolManager));
            Assert.IsNotNull(projectItemFinder, nameof(projectItemFinder));
            Assert.IsNotNull(targed, nameof(targed));
            Assert.IsNotNull(cabinetHandler, nameof(cabinetHandler));

            this.fontService = fontService;
            this.toolManager = toolManager;
            this.m_ProjectItemFinder = projectItemFinder;
            this.targed = targed;
            this.cabinetHandler = cabinetHandler;
        }

        public abstract void AddAdditionalFilesToProject();

        public abstract void AddToProject(IProjectItem item, ICodeFileGenerator generator);

        public abstract void CreateNewProject(string projectPath, ITargetInfo targedInfo, ITarget target);

        public abstract void SaveProject(string projectPath);

        /// <summary>
        /// These virtual hooks do nothing by default, so a subclass overrides only the steps its
        /// project format needs.
        /// </summary>
        public virtual void IncludeDrivers(string[] driverFiles)
        {
        }

        public virtual void AddContentToGroup()
        {
        }

        public virtual void ConfigureProject(WarningsBehavior warningsBehavior, NuGetPackageSources nuGetPackageSources)
        {
        }

        public IReadOnlyList<IAdditionalStorage> ToAdditionalStorage(IProjectItem item)
        {
            // An item that is itself a storage short-circuits, so its designer and contained
            // object are not consulted.
            if (item is IAdditionalStorage additionalStorage)
            {
                return new[] { additionalStorage };
            }

            // The capacity of 2 matches the two sources checked below. A designer item whose root
            // designer and contained object are both storages yields two entries. A plain item
            // whose contained object is not a storage yields an empty list.
            var storages = new List<IAdditionalStorage>(2);
            var designerProjectItem = item as IDesignerProjectItem;
            if (designerProjectItem != null && designerProjectItem.DesignerHost.RootDesigner is IAdditionalStorage additionalStorage1)
            {
                storages.Add(additionalStorage1);
            }

            if (item.ContainedObject is IAdditionalStorage additionalStorage2)
            {
                storages.Add(additionalStorage2);
            }

            return storages;
        }

        public bool SupportsAdditionalStorage(IProjectItem item)
        {
            if (item is IAdditionalStorage)
            {
                return true;
            }

            var designerProjectItem = item as IDesignerProjectItem;
            if (designerProjectItem != null)
            {
                // This also accepts a designer type that is assignable to IAdditionalStorage, so
                // it can return true for an item whose ToAdditionalStorage list is empty.
                return typeof(IAdditionalStorage).IsAssignableFrom(designerProjectItem.DesignerType)
                    || designerProjectItem.DesignerHost.RootDesigner is IAdditionalStorage
                    || item.ContainedObject is IAdditionalStorage;
            }

            return item.ContainedObject is IAdditionalStorage;
        }

        public void Dispose()
        {
            this.Dispose(true);

            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the flag is set, and repeated calls change nothing; subclasses that release
        /// resources should call this base method.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.disposed = true;
            }
        }

        protected string[] GetAdditionalBuildDirectories(IAdditionalStorage additionalStorage, string targetPath)
        {
            // The project path and target id are read from the target service on every call rather
            // than cached.
            return additionalStorage.GetBuildDirectories(this.targed.Value.CurrentTargetInfo.ProjectPath, targetPath, this.targed.Value.CurrentTarget.Id);
        }

        string[] IProjectContainer.GetAdditionalBuildFiles(object itemContainedObject, string targetPath)
        {
            // A contained object that is not a storage becomes null here; the null filter in the
            // overload below then turns it into an empty array.
            return this.GetAdditionalBuildFiles(itemContainedObject as IAdditionalStorage, targetPath);
        }

        protected string[] GetAdditionalBuildFiles(IAdditionalStorage additionalStorage, string targetPath)
        {
            var additionalStorages = new[] { additionalStorage };
            return this.GetAdditionalBuildFiles(additionalStorages, targetPath);
        }

        protected string[] GetAdditionalBuildFiles(IEnumerable<IAdditionalStorage> allAdditionalStorages, string targetPath)
        {
            // Null storages are skipped, and the files from each remaining storage are
            // concatenated in enumeration order.
            return allAdditionalStorages
                .Where(additionalStorage => additionalStorage != null)
                .SelectMany(additionalStorage => additionalStorage.GetBuildFiles(this.targed.Value.CurrentTargetInfo.ProjectPath, targetPath, this.targed.Value.CurrentTarget.Id))
                .ToArray();
        }

        private string[] GetDriverInitializationStrings()
        {
            IList<string> driverInitializationStrings = new List<string>();
            // Only controller items whose contained object is a data source container contribute.
            // Their strings may still be null or empty and are filtered by the caller.
            foreach (ControllerProjectItem controllerProjectItem in this.m_ProjectItemFinder.Value.GetProjectItems<ControllerProjectItem>())
            {
                if (controllerProjectItem.ContainedObject is IDataSourceContainer dataSourceContainer)
                {
                    driverInitializationStrings.Add(dataSourceContainer.DriverInitializationString);
                }
            }

            return driverInitializationStrings.ToArray();
        }

        async Task IProjectContainer.UnpackCabinetFilesAsync(string targetPath)
        {
            await this.UnpackCabinetFilesAsync(targetPath);
        }

        public async Task UnpackCabinetFilesAsync(string outputPath)
        {
            // Null or empty strings are dropped, so the cabinet handler never receives them.
            var driverInitializationStrings = this.GetDriverInitializationStrings()
                .Where(driverInitializationString => !driverInitializationString.IsNullOrEmpty());

            foreach (var driverInitializationString in driverInitializationStrings)
            {
                await this.cabinetHandler.Value.UnpackCabinetFileAsync(driverInitializationString);

                // The assembly name is the string's file name with its extension swapped, so
                // "drivers/Foo.cab" gives "Foo.dll".
                var assemblyName = Path.GetFileName(Path.ChangeExtension(driverInitializationString, ".dll"));

                string source = Path.Combine(CabinetHandler.TemporaryCabinetUnpackingSubdirectory, assemblyName);
                string dest = Path.Combine(outputPath, assemblyName);

                // An existing assembly in the output path is overwritten.
                File.Copy(source, dest, true);

                // The shared temporary directory is deleted after each copy, so the next driver
                // unpacks into a fresh directory. The copy must happen first, because the source
                // file lives in that directory.
                Directory.Delete(CabinetHandler.TemporaryCabinetUnpackingSubdirectory, true);

                // The copied file's last write time is set to the moment of copying.
                File.SetLastWriteTime(dest, DateTime.Now);
            }
        }
    }
}
