/*
 * Shows a modal upgrade dialog and, only when it is confirmed with a changed setting, copies its
 * unsupported-features suppression choice onto the current project and marks the project root
 * dirty. When suppression is switched on, the error list is also cleared later, on the UI
 * dispatcher once the application is idle. The three dependencies are lazy, so none is resolved
 * until a method first reads its Value. UpgradeAssistantToolIde registers an instance built by the
 * parameterless constructor as the IUpgradeAssistantService.
 */
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager.UpgradeAssistant;
using System;
using Peldevio.ApplicationFramework.Common.Tools;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
    public sealed class UpgradeAssistantService : IUpgradeAssistantService
    {
        private readonly ILazy<IProjectManager> _projectManager;
        private readonly ILazy<IMessageBoxServiceIde> _messageBoxService;
        private readonly ILazy<IErrorListService> _errorListService;

        /// <summary>
        /// Resolves each dependency lazily from the service container, so building the service does
        /// not require the project manager, message box or error list services to exist yet.
        /// </summary>
        public UpgradeAssistantService()
            : this(
                projectManager: ServiceContainerCF.GetServiceLazy<IProjectManager>(),
                messageBoxService: ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(),
                errorListService: ServiceContainerCF.GetServiceLazy<IErrorListService>()
            )
        {
        }

        public UpgradeAssistantService(ILazy<IProjectManager> projectManager,
            ILazy<IMessageBoxServiceIde> messageBoxService, ILazy<IErrorListService> errorListService)
        {
            // Only the lazy wrappers are checked here; a service that fails to resolve shows up
            // only when its Value is first read.
            Assert.IsNotNull(projectManager, $"{nameof(projectManager)} must not be null.");
            Assert.IsNotNull(messageBoxService, $"{nameof(messageBoxService)} must not be null.");
            Assert.IsNotNull(errorListService, $"{nameof(errorListService)} must not be null.");

            _projectManager = projectManager;
            _messageBoxService = messageBoxService;
            _errorListService = errorListService;
        }

        void IUpgradeAssistantService.ShowUpgradeAssistant()
        {
            var view = new UpgradeAssistantDialogView();
            // Show view as modal
            var result = _messageBoxService.Value.ShowWpfDialog(view);
            // A cancelled or closed dialog leaves the project untouched.
            if (!result)
                return;

            //Get changes view model
            if (!(view.DataContext is UpgradeAssistantDialogViewModel vm)) return;

            // Returning when the flag is unchanged keeps the project from being marked dirty, so
            // confirming the dialog without edits changes nothing.
            if (_projectManager.Value.Project.SuppressUnsupportedFeatures == vm.IsUnsupportedFeaturesSuppressed)
                return;

            _projectManager.Value.Project.SuppressUnsupportedFeatures = vm.IsUnsupportedFeaturesSuppressed;

            // Errors are cleared only when suppression is turned on; turning it off leaves the
            // list as it is.
            if (_projectManager.Value.Project.SuppressUnsupportedFeatures)
                ClearErrors();

            _projectManager.Value.Project.SetProjectRootDirty();
        }

        private void ClearErrors()
        {
            // Queued at ApplicationIdle, so the clear runs after pending dispatcher work and after
            // this method has returned, not inside the dialog call.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                {
                    var window = System.Windows.Application.Current.MainWindow;
                    // Without a main window nothing happens, and the error list is not cleared
                    // either.
                    if (window == null) return;
                    // bump main window to the front so notifications are visible when error list is clicked
                    window.Focus();
                    _errorListService.Value.Clear();
                }));
        }
    }

    [PeldevioTool]
    public sealed class UpgradeAssistantToolIde : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();

            // Each tool instance registers a new service whose dependencies come from the service
            // container.
            RegisterService<IUpgradeAssistantService>(new UpgradeAssistantService());
        }
    }   
}
