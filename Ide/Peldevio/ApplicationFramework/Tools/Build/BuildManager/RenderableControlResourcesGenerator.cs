/*
 * Produces bitmap resources for controls that are marked for render extraction in designer project
 * items, and works only for Windows targets. RefreshZip collects every ExtractRender
 * cross-reference in the project and maps each one to a path under the target's temp folder. It
 * passes the paths that exist on disk to the renderables zip service to refresh, then gives the
 * service the full path list to remove unused entries. GenerateResources goes through the
 * references of one project item and skips any whose disk file or zip entry is at least as new as
 * the item's file. It then finds the named element in the item's screen designer and renders it on
 * the control's dispatcher thread as a BMP. The explicit interface members at the end route the
 * resource generator contract to these two operations.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using log4net;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Measurement;
using Core.Api.CrossReference;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Utilities.IO;
using Stopwatch = Peldevio.ApplicationFramework.Measurement.Stopwatch;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager
{
    /// <summary>
    /// Generates the custom resources for serializable controls at designtime.
    /// </summary>
    public sealed class RenderableControlResourcesGenerator : IResourceGenerator
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RenderableControlResourcesGenerator));

        /// <summary>
        /// These stay null unless the helper-injecting constructor supplies them; the properties
        /// below create a default instance on first use otherwise.
        /// </summary>
        private DirectoryHelper _directoryHelper;
        private FileHelper _fileHelper;
        private BitmapHelper _bitmapHelper;

        /// <summary>
        /// Holds the renderables zip: it refreshes and prunes files, and supplies entry timestamps
        /// for the up-to-date check.
        /// </summary>
        private readonly IRenderableControlServiceIde renderablesZipService;
        private readonly ILazy<IProjectItemFinder> projectItemFinder;
        private readonly ITargetInfo targetInfo;
        private readonly ITarget target;

        /// <summary>
        /// Resolves the zip service and a lazy project item finder from the service container.
        /// </summary>
        public RenderableControlResourcesGenerator(ITargetInfo targetInfo, ITarget target) : this(targetInfo, target, ServiceContainerCF.GetService<IRenderableControlServiceIde>(), ServiceContainerCF.GetServiceLazy<IProjectItemFinder>())
        { }
        /// <summary>
        /// Chains to the four-argument constructor first, so the helpers assigned here are set
        /// before any property can create defaults.
        /// </summary>
        public RenderableControlResourcesGenerator(ITargetInfo targetInfo, ITarget target, DirectoryHelper directoryHelper, FileHelper fileHelper, BitmapHelper bitmapHelper) : this(targetInfo, target, ServiceContainerCF.GetService<IRenderableControlServiceIde>(), ServiceContainerCF.GetServiceLazy<IProjectItemFinder>())
        {
            _directoryHelper = directoryHelper;
            _fileHelper = fileHelper;
            _bitmapHelper = bitmapHelper;
        }
        public RenderableControlResourcesGenerator(ITargetInfo targetInfo, ITarget target, ILazy<IProjectItemFinder> projectItemFinder) : this(targetInfo, target, ServiceContainerCF.GetService<IRenderableControlServiceIde>(), projectItemFinder)
        { }
        public RenderableControlResourcesGenerator(ITargetInfo targetInfo, ITarget target, IRenderableControlServiceIde renderablesZipService, ILazy<IProjectItemFinder> projectItemFinder)
        {
            this.targetInfo = targetInfo;
            this.target = target;
            this.renderablesZipService = renderablesZipService;
            this.projectItemFinder = projectItemFinder;
        }

        private DirectoryHelper DirectoryHelper => _directoryHelper ?? (_directoryHelper = new DirectoryHelper());
        private FileHelper FileHelper => _fileHelper ?? (_fileHelper = new FileHelper());
        private BitmapHelper BitmapHelper => _bitmapHelper ?? (_bitmapHelper = new BitmapHelper());
        private ITargetInfo TargetInfo => targetInfo;
        private ITarget Target => target;

        /// <summary>
        /// Update the custom renderable resources in the project
        /// </summary>
        public void RefreshZip()
        {
            // For any other target nothing is refreshed or removed.
            if (Target.Id != Core.Api.Platform.TargetPlatform.Windows)
                return;

            // Materialized once because the array is counted for the log message and used again
            // for the removal step.
            var sourceFiles =
                GetReferences()
                .Select(r => Path.Combine(TargetInfo.TempPath, r.SourceFullName))
                .ToArray();

            using (var stopwatch = new Stopwatch($" - Checking for changes ({sourceFiles.Length} files)..."))
            {
                // Only existence on disk is checked here, not timestamps; paths with no file on
                // disk are left out of the refresh.
                var modifiedFiles = sourceFiles
                    .Where(f => FileHelper.Exists(f))
                    .ToList();
                renderablesZipService.RefreshFiles(modifiedFiles);
            }

            using (new Stopwatch(@"Removing unused renderables..."))
            {
                // The complete expected list, including paths with no file on disk, is what the
                // service compares the zip contents against.
                renderablesZipService.RemoveUnusedFilesInZip(sourceFiles.ToList());
            }
        }

        /// <summary>
        /// Generates resources for a given projectitem
        /// </summary>
        public void GenerateResources(IProjectItem projectItem, bool overwrite = false)
        {
            // Builds the helper with the current project's graphics quality mode; non-designer
            // items produce nothing.
            if (!(projectItem is IDesignerProjectItem designerProjectItem))
                return;

            GenerateResources(projectItem, overwrite, new RenderableControlResourcesHelper(designerProjectItem, projectItemFinder, ServiceContainerCF.GetService<IProjectManager>().Project.GraphicsQualityMode));
        }

        /// <summary>
        /// Generates resources for a given projectitem
        /// </summary>
        public void GenerateResources(IProjectItem projectItem, bool overwrite, RenderableControlResourcesHelper renderableControlResourcesHelper)
        {
            // An item must be both an ICompileUnit and an IDesignerProjectItem to get past these
            // checks.
            if (!(projectItem is ICompileUnit))
                return;
            if (Target.Id != Core.Api.Platform.TargetPlatform.Windows)
                return;

            // Creates the temp folder before any rendered file is written into it.
            if (!DirectoryHelper.Exists(TargetInfo.TempPath))
                DirectoryHelper.CreateDirectory(TargetInfo.TempPath);

            var designerProjectItem = projectItem as IDesignerProjectItem;
            if (designerProjectItem == null)
                return;
            // Lazy, so the root designer is looked up only when a reference actually needs
            // rendering; a missing DesignerHost or a non-screen designer yields null.
            Lazy<IScreenRootDesigner> designer = new Lazy<IScreenRootDesigner>(() => designerProjectItem.DesignerHost?.RootDesigner as IScreenRootDesigner);
            foreach (ICrossReferenceItem reference in GetReferences(projectItem))
            {
                var destination = Path.Combine(TargetInfo.TempPath, reference.SourceFullName);
                // Overwrite (a final build through the interface) bypasses both timestamp checks
                // and re-renders everything.
                if (overwrite == false)
                {
                    // Either source being fresh is enough: if the item file was written at 10:00
                    // and the zip entry at 10:05, the reference is skipped.
                    if (IsUpToDate(projectItem, destination) ||
                        IsUpToDateInRenderables(projectItem, destination))
                    {
                        Logger.DebugFormat("Renderables zip already contains an up to date resource for {0}. Skipping creating resource for this file.", reference.SourceFullName);
                        continue;
                    }
                }
                // Return rather than continue, because without a designer none of the remaining
                // references can be rendered either.
                if (designer.Value == null)
                    return;
                // References whose element name matches no element in the designer are skipped
                // silently.
                var name = ElementHelper.GetElementName(reference.TargetFullName);
                FrameworkElement control = designer.Value.FindElementByName(name);
                if (control == null)
                    continue;

                // Brackets rendering with Begin/End on items that support property-change
                // suppression.
                SuppressPropertyChanged(projectItem);
                GenerateControlResource(renderableControlResourcesHelper, control, destination);
                ResumePropertyChanged(projectItem);
            }
        }

        /// <summary>
        /// Saves the resource in the temp folder in the project dir /renderables
        /// </summary>
        private void GenerateControlResource(RenderableControlResourcesHelper renderableControlResourcesHelper, FrameworkElement control, string destination)
        {
            // Called off the UI thread, the method re-invokes itself synchronously on the
            // control's dispatcher at ApplicationIdle priority, and that call does the actual
            // work.
            if (control.CheckAccess() == false)
            {
                control.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new System.Action(() => GenerateControlResource(renderableControlResourcesHelper, control, destination)));
                return;
            }

            // Controls that do not implement ISupportsTransparency produce no resource.
            var renderable = control as ISupportsTransparency;
            if (renderable == null)
                return;

            // Saved so the finally block can restore it; a non-visible control is shown
            // temporarily so it renders content.
            Visibility originalVisibility = control.Visibility;
            if (control.Visibility != Visibility.Visible)
                control.Visibility = Visibility.Visible;

            // Layout is brought up to date before the transform is cleared and rendering starts.
            control.UpdateLayoutIfNeeded();
            Transform originalRenderTransform = control.RenderTransform;

            BitmapSource bitmapSource = null;
            try
            {
                // Clearing the render transform keeps any scaling or rotation out of the bitmap;
                // the finally block restores it even if rendering throws.
                control.RenderTransform = null;

            // The order of checks is relevant. First check for IRenderableState, because it handles statebased rendering
            // and call Render() function with given state
            if (control is IRenderableState renderableState)
            {
                // Only this path receives the destination path.
                bitmapSource = renderableState.Render(destination);
            }
            else if (!renderable.RequiresTransparency //every component requiring transparency should also manualy implement IRenderableState
                     && control is IRenderable renderableForDefaultState)
            {
                // A control that requires transparency never takes this path, even if it
                // implements IRenderable.
                bitmapSource = renderableForDefaultState.Render();
            }
            else
            {
                // the more complicated approach. We need to construct a bitmap file.
                bitmapSource = RenderBitmapToFile(renderableControlResourcesHelper, control);
            }
            }
            finally
            {
                control.RenderTransform = originalRenderTransform;
                control.Visibility = originalVisibility;
            }

            // A null render or a failed conversion writes nothing, so any existing file at the
            // destination stays as it was.
            if (bitmapSource == null)
                return;
            BitmapSource convertedTransparentBitmapSource = BitmapHelper.ConvertToCETransparencyFormat(bitmapSource);
            if (convertedTransparentBitmapSource == null)
                return;

            using (var memoryStream = new MemoryStream())
            {
                // The image is encoded as BMP into memory first, and then that stream is written
                // to the destination file.
                var encoder = new BmpBitmapEncoder();
                BitmapHelper.WriteImageToStream(memoryStream, convertedTransparentBitmapSource, encoder);

                BitmapHelper.SaveStreamToBitmap(memoryStream, destination);
            }
        }

        /// <summary>
        /// Renders this control into a bitmap source.
        /// </summary>
        /// <param name="renderableControlResourcesHelper"></param>
        /// <param name="control">Control to be rendered</param>
        private BitmapSource RenderBitmapToFile(RenderableControlResourcesHelper renderableControlResourcesHelper, FrameworkElement control)
        {
            // The explicit cast throws InvalidCastException if the helper returns an image that is
            // not a Bitmap.
            var drawing = (Bitmap)renderableControlResourcesHelper.GetScreenBitmapImage(control);
            return BitmapHelper.ConvertBitmapToBitmapSource(drawing);
        }

        /// <summary>
        /// Checks if the resource file is at least as new as the project item
        /// </summary>
        private bool IsUpToDate(IProjectItem projectItem, string destination)
        {
            // A missing destination or a missing project item file both count as stale, which
            // forces regeneration.
            if (!FileHelper.Exists(destination))
                return false;
            if (!TryGetLastModifiedDate(projectItem, out DateTime projectItemModifiedDate))
                return false;
            // Uses >=, so equal timestamps count as up to date.
            return FileHelper.GetLastWriteTime(destination) >= projectItemModifiedDate;
        }

        private bool IsUpToDateInRenderables(IProjectItem projectItem, string destination)
        {
            // The zip entry is looked up by the same temp-folder destination path that is used on
            // disk.
            if (!renderablesZipService.TryGetLastModifiedDate(destination, out DateTime renderableModifiedDate))
                return false;
            if (!TryGetLastModifiedDate(projectItem, out DateTime projectItemModifiedDate))
                return false;

            return renderableModifiedDate >= projectItemModifiedDate;
        }

        private bool TryGetLastModifiedDate(IProjectItem item, out DateTime date)
        {
            // The item's Filename is resolved relative to the project path; DateTime.MinValue is
            // returned with false when the file is absent.
            var itemFilename = Path.Combine(TargetInfo.ProjectPath, item.Filename);
            if (!FileHelper.Exists(itemFilename))
            {
                date = DateTime.MinValue;
                return false;
            }
            date = FileHelper.GetLastWriteTime(itemFilename);
            return true;
        }

        /// <summary>
        /// Items without ISuppressPropertyChanged are ignored here and in SuppressPropertyChanged.
        /// </summary>
        private static void ResumePropertyChanged(IProjectItem parametersDefinitionProjectItem)
        {
            if (!(parametersDefinitionProjectItem is ISuppressPropertyChanged projectItemWithSuppressPropertyChanged))
                return;
            projectItemWithSuppressPropertyChanged.End();
        }

        private static void SuppressPropertyChanged(IProjectItem parametersDefinitionProjectItem)
        {
            if (!(parametersDefinitionProjectItem is ISuppressPropertyChanged projectItemWithSuppressPropertyChanged))
                return;
            projectItemWithSuppressPropertyChanged.Begin();
        }

        private IEnumerable<ICrossReferenceItem> GetReferences()
        {
            // Project-wide query; the reference type is passed as the enum member's name string.
            var referenceService = ServiceContainerCF.GetService<ICrossReferenceService>();
            return referenceService.GetReferences<ICrossReferenceItem>(CrossReferenceTypes.ExtractRender.ToString());
        }

        private IEnumerable<ICrossReferenceItem> GetReferences(IProjectItem projectItem)
        {
            // Items that are not reference sources yield an empty sequence, so nothing is
            // generated for them.
            var source = projectItem as ICrossReferenceItemSource;
            if (source == null)
                return Enumerable.Empty<ICrossReferenceItem>();

            return source.GetReferences<ICrossReferenceItem>(CrossReferenceTypes.ExtractRender.ToString());
        }

        // The composers' resource generator contract, in this generator's own terms: the project's
        // renderable resources are refreshed, and an item's resources are generated (overwritten on a
        // final build).
        void IResourceGenerator.GenerateIdeProjectResources() => RefreshZip();

        /// <summary>
        /// isFinalBuild becomes the overwrite flag, so final builds re-render every reference
        /// regardless of timestamps.
        /// </summary>
        void IResourceGenerator.AddResourceToIdeProjectResourceFile(IProjectItem projectItem, bool isFinalBuild) => GenerateResources(projectItem, isFinalBuild);

        void IResourceGenerator.AddResourceToIdeProjectResourceFile(IProjectItem projectItem, bool isFinalBuild, RenderableControlResourcesHelper renderableControlResources) => GenerateResources(projectItem, isFinalBuild, renderableControlResources);
    }
}
