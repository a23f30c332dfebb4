/*
 * Connects the project manager tool to the IDE lifecycle. RegisterServices publishes the tool's
 * services, RegisterFeatureAccess sets feature defaults, and Init builds the hosted UI and
 * subscribes to window, build and target events. Run opens the project named on the command line,
 * and Stop saves the recent projects list. Build events move ProjectActivity to Build and back to
 * Inactive, and every build end restores the UI culture. Error list double-clicks go first to the
 * item's own action and then, if allowed, to the matching project item's editor and error focus.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Forms.Integration;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using IWindowService = Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindowService;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Tools.ImportExport.PostImportCommands;
using Peldevio.ApplicationFramework.Tools.MessageRecorder;
using Peldevio.ApplicationFramework.Tools.ProjectManager.AutoUpdateServer;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Features;
using Peldevio.ApplicationFramework.Tools.ProjectManager.LoadOnDemand;
using Peldevio.ApplicationFramework.Tools.ProjectManager.TargetSupport;
using Peldevio.ApplicationFramework.Tools.Transfer;
using Peldevio.ApplicationFramework.Tools.TransferClient;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Represents the tool responsible for managing a project lifecycle.
    /// </summary>
    public partial class ProjectManager : ToolBaseIde, IProjectManager, INotifyPropertyChanged, IProjectItemFinder
    {
        #region Properties

        /// <summary>
        /// Reads and writes the rsg field directly, with no check and no change notification.
        /// </summary>
        private bool ReadOnlyNeededForAutoTransfer
        {
            get
            {
                return rsg;
            }
            set
            {
                rsg = value;
            }
        }

        #endregion

        #region Methodes

        /// <inheritdoc cref="ITool.RegisterServices" />
        protected override void RegisterServices()
        {
            base.RegisterServices();

            this.RegisterService<IExpandCompressedProjectDialogSettingsService>(new ExpandCompressedProjectDialogSettingsService());
            this.RegisterService<IProjectDefaultSettingsService>(new ProjectDefaultSettingsService());
            this.RegisterService<IProjectLocationService>(new ProjectLocationService());
            // The nameService field is registered itself, so callers share the instance that Init
            // later initialises with nameService.Init.
            this.RegisterService<INameService>(this.nameService);
            this.RegisterService<ILoadOnDemandService>(new LoadOnDemandService());
            // One nameCreationService object is registered under INameCreationService and
            // INameCreationServiceCF, and again below under the framework serialization interface
            // through an as cast.
            this.RegisterService<INameCreationService>(this.nameCreationService);
            this.RegisterService<INameCreationServiceCF>(this.nameCreationService);
            this.RegisterService<IProjectManager>(this);
            this.RegisterService<IMessageRecorderService>(new MessageRecorderService(new MessageRecorderViewFactory()));
            this.RegisterService<System.ComponentModel.Design.Serialization.INameCreationService>(this.nameCreationService as System.ComponentModel.Design.Serialization.INameCreationService);
            // A lazy accessor is passed instead of the resolved service, so the name creation
            // service is looked up only when the project name service needs it.
            this.RegisterService<IProjectNameCreationServiceIde>(new ProjectNameCreationService(GetServiceLazy<INameCreationService>()));
            this.RegisterService<IProjectManagerOpenService>(new ProjectManagerOpenService());
            this.RegisterService<IProjectItemFinder>(this);
            this.RegisterService<ISubItemsServiceIde>(new SubItemsServiceIde());

            // The factory runs only on first request; the reference service below gets a lazy
            // accessor to it too, so building that service does not force the instance into being.
            this.RegisterServiceLazy<IProtectableItemServiceIde>(() => new ProtectableItemServiceIde());
            this.RegisterService<IPostImportActionsCommand>(
                new PostImportActionsCommand(new IActionCommand[] { new XDocumentPostImportActionCommand(this) }));
            this.RegisterService<IProtectableItemsReferenceServiceIde>(
                new ProtectableItemsReferenceServiceIde(
                    ServiceContainerCF.GetService<IGlobalReferenceService>(),
                    ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>()));
            this.RegisterService<ITargetSupportChecker>(new TargetSupportChecker());
            // Asks for HandleErrorListServiceChanged to be called when the lazily created
            // IErrorListService is made, rather than resolving that service now.
            InterceptLazyServiceCreated<IErrorListService>(this.HandleErrorListServiceChanged);

            this.RegisterService<ITransferClientCliCopier>(new TransferClientCliCopier());
            this.RegisterService<IFeatureDependencyValidator>(new FeatureDependencyValidator());

            // The instance is kept in a field as well as registered, so this class and service
            // consumers use the same object.
            this.autoUpdateService = new AutoUpdateService();
            this.RegisterService<IAutoUpdateService>(this.autoUpdateService);
            this.RegisterService<ITransferClientCopier>(new TransferClientCopier());
        }

        /// <inheritdoc cref="ITool.RegisterFeatureAccess" />
        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();

            // Only OpenProjectRequiresTemplateFeature gets false; the other three features are
            // registered with true.
            RegisterFeatureAccess(new OpenProjectRequiresTemplateFeature(false));
            RegisterFeatureAccess(new SaveAsTemplateFeature(true));
            RegisterFeatureAccess(new SystemTabEnabledFeature(true));
            RegisterFeatureAccess(new AutoTransferUploadFeature(true));
        }

        /// <inheritdoc cref="ToolBase.Init" />
        protected override void Init()
        {
            base.Init();

            // The UI must exist before it is hosted and sited below, and before later handlers
            // such as OnMainWindowLoaded touch it.
            this.projectManagerUI = new ProjectManagerUI();
            this.FillRecentProjectsListService();

            // The Windows Forms UI is wrapped in a WPF WindowsFormsHost, and the next line gives
            // it a ToolViewSite as its Site.
            var host = new WindowsFormsHost();
            host.Child = this.projectManagerUI as System.Windows.Forms.Control;

            ((System.Windows.Forms.Control)this.projectManagerUI).Site = new ToolViewSite();

            // With no window service, OnIDEClosing and OnMainWindowLoaded are never attached.
            var windowService = (IWindowService)this.GetServiceProvider().GetService(typeof(IWindowService));
            if (windowService != null)
            {
                windowService.MainWindow.Closing += this.OnIDEClosing;
                windowService.MainWindow.Loaded += this.OnMainWindowLoaded;
            }

            // The factory must be created before SubscribeProjectFactoryEvents, which dereferences
            // projectFactory.
            this.projectFactory = new ProjectFactory();
            this.SubscribeProjectFactoryEvents();

            // Reading buildService.Value resolves the build service here. A build start sets the
            // Build activity, and completed, failed and canceled builds all pass through
            // OnBuildFinished.
            this.buildService.Value.BuildStarted += this.OnBuildStarted;
            this.buildService.Value.BuildCompleted += this.OnBuildCompleted;
            this.buildService.Value.BuildFailed += this.OnBuildFailed;
            this.buildService.Value.BuildCanceled += this.OnBuildCanceled;

            // The event broker is optional; without it, target changes never reach
            // OnTargetChanged.
            var eventBrokerService = ServiceContainerCF.GetService<IEventBrokerService>();
            if (eventBrokerService != null)
            {
                eventBrokerService.Subscribe<TargetChangedEvent, TargetChangedEventArgs>(this.OnTargetChanged);
            }

            this.nameService.Init();
        }

        /// <summary>
        /// Takes the terminal from TargetService's current target info, not from e, and applies it
        /// before firing terminalChanged, so listeners read values already updated.
        /// </summary>
        private void OnTargetChanged(TargetChangedEventArgs e)
        {
            this.SetTargetInfoValues(this.TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>());
            this.terminalChanged.Fire(this, EventArgs.Empty);
        }

        /// <summary>
        /// Cuts a path down to a file name for GetProjectItem, dropping the directory part.
        /// </summary>
        private static string RemoveInvalidChars(string filename)
        {
            filename = Path.GetFileName(filename);

            // Everything from the first '|' onward is dropped, so "Main.cs|3" becomes "Main.cs". A
            // name without '|' is returned unchanged.
            var indexOfValidFilterChars = filename.IndexOf('|');
            if (indexOfValidFilterChars >= 0)
            {
                filename = filename.Substring(0, indexOfValidFilterChars);
            }

            return filename;
        }

        /// <summary>
        /// Resolved on first use and cached. If GetServiceSafe yields null, nothing is cached and
        /// the lookup is tried again on the next access.
        /// </summary>
        private IMessageRecorderService MessageRecorderService
        {
            get
            {
                if (this.messageRecorderService == null)
                {
                    this.messageRecorderService = GetServiceSafe<IMessageRecorderService>();
                }

                return this.messageRecorderService;
            }
        }

        /// <summary>
        /// Same lazy caching as MessageRecorderService, but through GetService, and through a local
        /// copy of the field.
        /// </summary>
        private ITerminalManagerService TerminalManagerService
        {
            get
            {
                var service = this.terminalManagerService;
                if (service == null)
                {
                    service = this.terminalManagerService = GetService<ITerminalManagerService>();
                }

                return service;
            }
        }

        /// <summary>
        /// Clears the tree's root item when the main window finishes loading with no project open.
        /// </summary>
        private void OnMainWindowLoaded(object sender, RoutedEventArgs e)
        {
            if (this.Project == null)
                this.projectManagerUI.ProjectRootTreeItem = null;
        }

        /// <summary>
        /// ProjectActivity is set before the event fires, so BuildStarted listeners already see
        /// Build.
        /// </summary>
        private void OnBuildStarted(object sender, EventArgs e)
        {
            this.ProjectActivity = ProjectActivities.Build;
            this.FireBuildStarted();
        }

        private void OnBuildCompleted(object sender, EventArgs e)
        {
            this.OnBuildFinished();
            this.FireBuildCompleted();
        }

        private void OnBuildFailed(object sender, BuildFailedEventArgs e)
        {
            this.OnBuildFinished();
            this.FireBuildFailed(e);
        }

        private void OnBuildCanceled(object sender, EventArgs e)
        {
            this.OnBuildFinished();
        }

        /// <summary>
        /// Completed, failed and canceled builds all run this, so each one ends the PreparingBuild
        /// progress task and sets ProjectActivity back to Inactive. Canceled builds fire no further
        /// event.
        /// </summary>
        private void OnBuildFinished()
        {
            // Puts back the UI culture kept in originalCulture, so texts shown after the
            // build use that culture and not whatever the build left on this thread.
            Thread.CurrentThread.CurrentUICulture = this.originalCulture;

            ServiceContainerCF.GetService<IInformationProgressService>().EndTask(TextsIde.PreparingBuild);
            this.ProjectActivity = ProjectActivities.Inactive;
        }

        private void OnDoubleClickErrorListItem(object sender, EventArgs args)
        {
            var item = errorListService.Value.SelectedItem;

            // first, look to see if the errorlist item has a doublick action defined
            if (item.DoubleClickAction != null)
            {
                var context = new DoubleClickActionContext(item);
                item.DoubleClickAction(context);

                // if the item's doubleclickaction wants to continue with the default actions,
                // look for the opporunity to navigate to the error
                if (!context.ContinueWithDefaultAction)
                    return;
            }
            // Reached when the item has no double-click action, or its action left
            // ContinueWithDefaultAction set.
            OpenProjectItemOnDoubleClickErrorListItem(item);
        }

        /// <summary>
        /// Items without a file path are ignored. Otherwise the project item is looked up by file
        /// name alone, while ShowEditor gets the full FilePath and a line that is 0 when no text
        /// position is known.
        /// </summary>
        private void OpenProjectItemOnDoubleClickErrorListItem(ErrorListItem item)
        {
            if (string.IsNullOrEmpty(item.FilePath))
                return;

            var filename = RemoveInvalidChars(item.FilePath);

            var projectItem = GetProjectItem(filename);
            var scriptOwner = projectItem as IScriptOwner;
            if (scriptOwner != null)
                scriptOwner.ShowEditor(item.TextFilePosition == null ? 0 : item.TextFilePosition.GetValueOrDefault().Line, item.FilePath);
            // Lets pending UI work, such as a newly shown editor, run before the error is focused.
            // This runs whether or not an editor was opened.
            PeldevioApplication.DoEvents();

            // An item can be both IScriptOwner and IErrorFocusable; here it is asked to focus the
            // error by its number.
            var errorFocusable = projectItem as IErrorFocusable;
            if (errorFocusable == null)
                return;
            errorFocusable.Focus(item.ErrorNumber);
        }

        /// <summary>
        /// Objects that are not project items are ignored. For project items, CallStateChange runs
        /// before the removal event is fired.
        /// </summary>
        private void OnProjectItemRemoved(object sender, ObjectEventArgs e)
        {
            var projectItem = e.Object as IProjectItem;
            if (projectItem != null)
            {
                this.CallStateChange(projectItem as IProjectTreeItem);
                this.FireProjectItemRemoved(projectItem);
            }
        }

        /// <summary>
        /// Attaches OnProjectItemRemoved to the ItemRemoved event of the current project, not of
        /// the new item. Nothing is attached if the project is not an IProjectTreeItem.
        /// </summary>
        private void OnCreateProjectItem(object sender, ProjectItemFactoryEventArgs e)
        {
            var projectTreeItem = this.project as IProjectTreeItem;
            if (projectTreeItem == null)
                return;

            projectTreeItem.ItemRemoved += this.OnProjectItemRemoved;
        }

        /// <summary>
        /// Does nothing when no PropertyChanged handler is attached; otherwise raises it with this
        /// manager as sender.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.propertyChanged == null)
                return;
            this.propertyChanged((object)this, new PropertyChangedEventArgs(propertyName));
        }

        /// <inheritdoc cref="ToolBase.Stop" />
        protected override void Stop()
        {
            base.Stop();

            // The list is present only if FillRecentProjectsListService found the service during
            // Init.
            if (this.recentProjectsList != null)
            {
                this.recentProjectsList.SaveList();
            }
        }

        /// <inheritdoc cref="ToolBase.Run" />
        protected override void Run()
        {
            // The command line project is opened only after the base Run step has finished.
            base.Run();

            this.OpenProjectOnCommandLine();
        }

        private void FillRecentProjectsListService()
        {
            // The service may be absent. When present, it is cast to INotifyPropertyChanged so
            // that its changes reach OnRecentProjectsListServicePropertyChanged.
            this.recentProjectsList = ServiceContainerCF.GetServiceSafe<IRecentProjectsListService>();

            if (this.recentProjectsList != null)
            {
                ((INotifyPropertyChanged)this.recentProjectsList).PropertyChanged += this.OnRecentProjectsListServicePropertyChanged;
            }
        }

        private void SubscribeProjectFactoryEvents()
        {
            this.projectFactory.ProjectOpenFailed += this.OnProjectFactoryOpenFailed;
        }

        /// <summary>
        /// Passes project factory open failures on as this manager's own ProjectOpenFailed event.
        /// </summary>
        private void OnProjectFactoryOpenFailed(object sender, ActivityFailedEventArgs eventArgs)
        {
            this.FireProjectOpenFailed(eventArgs);
        }

        private void OpenProjectOnCommandLine()
        {
            // A null, empty or whitespace Filename is reported as an UnknownError failure, naming
            // FilenameActual rather than Filename.
            if (string.IsNullOrWhiteSpace(this.commandLineService.Value.Filename))
            {
                FireProjectOpenFailed(Interfaces.ErrorCodes.UnknownError,
                    commandLineService.Value.FilenameActual, "Unknown reason", null);
                return;
            }

            // OpenProject returning false is always reported as FileInUse, whatever the cause. On
            // success, the opened-on-command-line event fires with false.
            if (this.projectMgr.OpenProject(this.commandLineService.Value.Filename))
            {
                this.FireProjectOpenedOnCommandLine(false);
            }
            else
            {
                this.FireProjectOpenFailed(Interfaces.ErrorCodes.FileInUse, this.commandLineService.Value.Filename, null, null);
            }
        }

        #endregion
    }
}
