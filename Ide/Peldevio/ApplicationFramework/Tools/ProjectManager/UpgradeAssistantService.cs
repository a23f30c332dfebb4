/*
 * Shows the upgrade assistant dialog and, once it is confirmed, copies the dialog's
 * suppress-unsupported-features choice into the current project. The project is changed only if
 * that choice differs from the current setting, and then it is marked dirty. Turning suppression
 * on also queues a background dispatcher call that focuses the main window and clears the error
 * list. Dependencies arrive as lazy handles, and their Value is read only inside the dialog flow.
 */
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager.UpgradeAssistant;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
	/// <summary>
	/// Service for interacting with the upgrade assistant.
	/// </summary>
    public sealed class UpgradeAssistantService : Peldevio.ApplicationFramework.Interfaces.IUpgradeAssistantService
    {
        private readonly Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IProjectManager> projectManager;

		private readonly Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IMessageBoxServiceIde> messageBoxService;

		private readonly Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IErrorListService> errorListService;

        /// <summary>
        /// Resolves all three dependencies as lazy handles from ServiceContainerCF, so none is
        /// created until first used.
        /// </summary>
        public UpgradeAssistantService() : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<Peldevio.ApplicationFramework.Interfaces.IProjectManager>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<Peldevio.ApplicationFramework.Interfaces.IMessageBoxServiceIde>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<Peldevio.ApplicationFramework.Interfaces.IErrorListService>())
        {
        }

        /// <summary>
        /// Each dependency is asserted non-null before it is stored.
        /// </summary>
        public UpgradeAssistantService(Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IProjectManager> projectManager, Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IMessageBoxServiceIde> messageBoxService, Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IErrorListService> errorListService)
		{
			global::Core.Utilities.Assertion.Assert.IsNotNull<Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IProjectManager>>(projectManager, AssertionMessages.ServiceNotNull);

			this.projectManager = projectManager;

			global::Core.Utilities.Assertion.Assert.IsNotNull<Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IMessageBoxServiceIde>>(messageBoxService, AssertionMessages.ServiceNotNull);

			this.messageBoxService = messageBoxService;

			global::Core.Utilities.Assertion.Assert.IsNotNull<Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IErrorListService>>(errorListService, AssertionMessages.ServiceNotNull);

			this.errorListService = errorListService;
		}

		/// <summary>
		/// Shows the upgrade assistant window.
		/// </summary>
        void Peldevio.ApplicationFramework.Interfaces.IUpgradeAssistantService.ShowUpgradeAssistant()
        {
			UpgradeAssistantDialogView dialogView = new Peldevio.ApplicationFramework.Tools.ProjectManager.UpgradeAssistant.UpgradeAssistantDialogView();

			// When ShowWpfDialog returns false, the method ends without touching the project.
			if (!messageBoxService.Value.ShowWpfDialog(dialogView))
			{
				return;
			}

			// If the DataContext is not an UpgradeAssistantDialogViewModel, the cast gives null
			// and nothing changes.
			Peldevio.ApplicationFramework.Tools.ProjectManager.UpgradeAssistant.UpgradeAssistantDialogViewModel dialogViewModel = dialogView.DataContext as Peldevio.ApplicationFramework.Tools.ProjectManager.UpgradeAssistant.UpgradeAssistantDialogViewModel;

			if (dialogViewModel == null)
			{
				return;
			}

			// An unchanged setting returns early, so the project root is not marked dirty without
			// cause.
			if (projectManager.Value.Project.SuppressUnsupportedFeatures == dialogViewModel.IsUnsupportedFeaturesSuppressed)
			{
				return;
			}

			projectManager.Value.Project.SuppressUnsupportedFeatures = dialogViewModel.IsUnsupportedFeaturesSuppressed;

			// Errors are cleared only when suppression is switched on; switching it off leaves the
			// error list as it is.
			if (projectManager.Value.Project.SuppressUnsupportedFeatures)
			{
				ScheduleErrorListClear();
			}

			// Reached in both directions of the change, so any new value marks the project root
			// dirty.
			projectManager.Value.Project.SetProjectRootDirty();
		}

		private void ScheduleErrorListClear()
		{
			// BeginInvoke queues the work without waiting, and Background priority runs it after
			// pending input and render work on the UI dispatcher.
			System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(FocusMainWindowAndClearErrors));
		}

		private void FocusMainWindowAndClearErrors()
		{
			System.Windows.Window mainWindow = System.Windows.Application.Current.MainWindow;

			if (mainWindow != null)
			{
				mainWindow.Focus();
			}

			// The list is cleared even when there is no main window to focus.
			errorListService.Value.Clear();
		}
	}
}
