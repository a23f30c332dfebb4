/*
 * A property page for choosing an installed template project for the current project; applying the
 * choice can retarget the project and then reloads it. Show must run before Apply. It stores the
 * IProject it is given and passes that project to a view model that is bound to the selection
 * control. Apply reads the selection and, when the terminal or screen setup differs, asks the user
 * and a transformation service before it records the template's GUID. It then queues a save, close
 * and reopen of the project on the WPF dispatcher.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

using Core.Api.Service;

using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.PropertySheet;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Resources;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ViewModels;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement
{
    public partial class TemplateProjectSelectionPropertyPage : PropertyPage
    {
        /// <summary>
        /// Set by Show. Apply dereferences it without a check, so Apply relies on Show having run
        /// first.
        /// </summary>
        private IProject m_Project;

		private readonly InstalledTemplateProjectsViewModel m_ViewModel;

		public TemplateProjectSelectionPropertyPage()
        {
            InitializeComponent();

            m_ViewModel = new InstalledTemplateProjectsViewModel();
            m_ViewModel.ShowBorderRectangle = true;

            // Because of this binding, the user's choice reaches Apply through
            // SelectedTemplateProject.
            m_TemplateProjectSelection.DataContext = m_ViewModel;
        }

        public override void Show(object propertyObject)
        {
            base.Show(propertyObject);

			// The direct cast throws if the property object is not an IProject.
			m_Project = (IProject)propertyObject;

            m_ViewModel.ReferenceProject = m_Project;

            // A project sees headless templates only when the project is itself headless.
            m_ViewModel.ShowHeadlessProjects = m_Project.IsHeadless;
		}

        public override void Apply()
        {
            var selectedProject = m_ViewModel.SelectedTemplateProject;

            if (selectedProject != null && selectedProject.IsValidProject)
            {
                ITerminal newTerminal = selectedProject.Terminal;

                ScreenResolution selectedResolution = null;

                // When the template has no resolution string, this stays null, and later size
                // logic falls back to the new terminal's screen size.
                if (selectedProject.TerminalResolution != null)
                {
                    selectedResolution = ScreenResolution.Parse(selectedProject.TerminalResolution);
                }

                bool terminalChanged;

                if (selectedResolution != null)
                {
                    // For example, a template size that differs from the project's screen size
                    // gives true even when headless mode matches. This branch compares headless
                    // mode with the template project, not the terminal.
                    terminalChanged =
                        selectedResolution.Size != m_Project.Terminal.ScreenSize ||
                        m_Project.IsHeadless != selectedProject.IsHeadless;
                }
                else
                {
                    terminalChanged = m_Project.IsHeadless != newTerminal.IsHeadless;
                }

                bool headlessChanged = m_Project.IsHeadless != newTerminal.IsHeadless;

                string title = MergeUiTextsIde.TemplateProjectChangeTarget_ChangeTargetHeader;
                string message = string.Format(MergeUiTextsIde.TemplateProjectChangeTarget_QueryChange, selectedProject.ProjectName);

                // With no name change and no computed change, no prompt is shown and the GUID is
                // stored directly.
                if (newTerminal.Name != m_Project.Terminal.Name || terminalChanged)
                {
                    if (ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(message,
                        title,
						PeldevioMessageBoxButtons.YesNo,
						PeldevioMessageBoxIcon.Question,
						PeldevioDialogResult.Yes) == PeldevioDialogResult.Yes)
                    {
                        // A false result returns before base.Apply, as declining does. The
                        // callback applies the template's rotation angle to the project.
                        if (!ServiceContainerCF.GetService<ITerminalTargetChangeService>().QueryTransformProject(
                            m_Project,
                            newTerminal,
                            selectedResolution != null ? selectedResolution.Size : newTerminal.ScreenSize,
                            title,
                            terminalChanged,
                            () => m_Project.ScreenRotation = new ScreenRotation(selectedProject.ScreenRotationAngle),
                            this,
                            true,
                            headlessChanged))
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }

				// Reached only when no prompt was needed or the transformation succeeded.
				m_Project.TemplateProjectGuid = selectedProject.ProjectGuid;
            }

            // This also runs when no valid template was selected, so the reload below happens in
            // that case too.
            base.Apply();

            // Background priority defers the save, close and reopen until after Apply returns.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var projectManager = ServiceContainerCF.GetService<IProjectManager>();

                // The path is captured before closing because the reopen step needs it.
                var projectFile = Path.Combine(projectManager.Project.FolderPath, projectManager.Project.Filename);

                // Each step runs only if the previous one succeeded, so the welcome screen appears
                // only after a successful reopen.
                if (projectManager.SaveProject(this))
                {
                    if (projectManager.CloseProject(true))
                    {
                        if (projectManager.OpenProject(projectFile))
                        {
                            Tools.ProjectManager.ProjectManager.ShowWelcomeScreen();
                        }
                    }
                }
            }),
            DispatcherPriority.Background);
        }
    }
}
