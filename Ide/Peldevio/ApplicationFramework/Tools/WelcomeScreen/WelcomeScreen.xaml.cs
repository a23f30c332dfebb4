using log4net.Repository.Hierarchy;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace Peldevio.ApplicationFramework.Tools.WelcomeScreen
{
    /// <summary>
    /// The welcome screen window.
    /// </summary>
    public partial class WelcomeScreen : Window
    {
        #region Fields

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WelcomeScreen));

        /// <summary>
        /// Shall the welcome screen application closed or hidden (for the concept with the common service container)
        /// </summary>
        private bool isHiddenOnClosing = true;

        /// <summary>
        /// Defines whether the welcome screen was opened directly or as a child window
        /// </summary>
        private bool isOpeningAsChildScreen = false;

        /// <summary>
        /// Defines the path to the sample project folder
        /// </summary>
        private string sampleProjectPath;

        private IBrandServiceIde brandService;

        private IWindowServiceIde windowService;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Any window-to-window bindings resolve against this instance, and the title comes from
        /// the brand service, which must already be registered when the window is constructed.
        /// </summary>
        public WelcomeScreen()
        {
            this.InitializeComponent();

            this.DataContext = this;
            this.Title = this.BrandService.DetailedProductName;
        }

        private IBrandServiceIde BrandService
        {
            get
            {
                // The service is looked up once and cached; a null lookup result is not cached, so
                // the next access asks again.
                if (this.brandService == null)
                {
                    this.brandService = Core.Api.Service.ServiceContainerCF.GetService<IBrandServiceIde>();
                }

                return this.brandService;
            }
        }

        private IWindowServiceIde WindowService
        {
            get
            {
                if (this.windowService == null)
                {
                    this.windowService = Core.Api.Service.ServiceContainerCF.GetService<IWindowServiceIde>();
                }

                return this.windowService;
            }
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// If the welcome screen should be closed, the main window will be closed too
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // While this flag is set, closing the welcome screen closes the main window instead of
            // the welcome screen itself; base.OnClosing is skipped, so the Closing event is not
            // raised here.
            if (this.isHiddenOnClosing)
            {
                this.WindowService.MainWindow.Close();
            }
            else
            {
                base.OnClosing(e);
            }
        }

        /// <summary>
        /// Opens the project or hide the welcome screen
        /// </summary>
        /// <param name="fileName"></param>
        public void OpenProjectHideWelcomeScreen(string fileName)
        {
            // The window is hidden before the action runs so the project dialogs are not covered
            // by it; on failure ReturnToWelcomeScreen shows it again in the same mode it was
            // opened with.
            this.Hide();

            if (this.OpenProject(fileName))
            {
                this.CloseWelcomeScreen();
            }
            else
            {
                this.ReturnToWelcomeScreen();
            }
        }

        /// <summary>
        /// Shows the welcome screen as a modal (dialog) window
        /// </summary>
        public bool? ShowDialog()
        {
            // Tool windows and the ribbon are disabled for as long as the welcome screen is up;
            // the flag records the modal mode so that a failed action reopens the window the same
            // way.
            this.WindowService.EnableToolWindowsAndRibbon(false);
            this.isOpeningAsChildScreen = true;
            bool? result = default(bool?);
            try
            {
                result = base.ShowDialog();
            }
            catch (Exception ex)
            {
                // A failure during application shutdown is only logged and yields null; at any
                // other time it is wrapped with a user-facing text and rethrown.
                if (PeldevioApplication.IsShuttingDown)
                {
                    logger.Error(CoreMesgNumIde.C20005, ex);
                    result = default(bool?);
                }
                else
                {
                    throw new InvalidOperationException(TextsIde.CouldNotOpenOrCreateNewProject, ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Show the welcome screen for the case that the main windows was close or not shown at all.
        /// Then the welcome screen will be the shell of the application.
        /// </summary>
        public new void Show()
        {
            this.WindowService.EnableToolWindowsAndRibbon(false);
            // The non-modal mode is used when no main window is shown, so the welcome screen acts
            // as the application shell.
            this.isOpeningAsChildScreen = false;
            base.Show();
        }

        #endregion Methods

        private IProjectManager ProjectManager
        {
            get
            {
                // This lookup is repeated on every access and may return null; each caller then
                // reports failure, which reopens the welcome screen.
                return Core.Api.Service.ServiceContainerCF.GetServiceSafe<IProjectManager>();
            }
        }

        #region Subroutines to execute menu actions

        /// <summary>
        /// Trying to create a new project
        /// </summary>
        /// <returns></returns>
        private bool CreateNewProject()
        {
            IProjectManager projectManager = this.ProjectManager;
            if (projectManager != null)
            {
                return projectManager.NewProjectUI();
            }
            return false;
        }

        /// <summary>
        /// Trying to load file(s) from a target.
        /// </summary>
        /// <returns></returns>
        private bool UploadFromTarget()
        {
            try
            {
                // Any exception from the lookup or the upload dialog is logged and turned into
                // false so the welcome screen comes back.
                return Core.Api.Service.ServiceContainerCF.GetServiceSafe<ITransferClientViewService>().ShowUploadFromTarget();
            }
            catch (Exception ex)
            {
                // Logged with its message number instead of being rethrown, so a failed upload
                // simply returns to the welcome screen.
                logger.Error(CoreMesgNumIde.C20111, ex);
                return false;
            }
        }

        /// <summary>
        /// Trying to open a project.
        /// </summary>
        /// <returns></returns>
        private bool OpenProject()
        {
            IProjectManager projectManager = this.ProjectManager;
            if (projectManager != null)
            {
                return projectManager.OpenProject();
            }
            return false;
        }

        /// <summary>
        /// Trying to open the project.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private bool OpenProject(string fileName)
        {
            IProjectManager projectManager = this.ProjectManager;
            if (projectManager != null)
            {
                return projectManager.OpenProject(fileName);
            }
            return false;
        }

        #endregion Subroutines to execute menu actions

        /// <summary>
        /// Opens the selected project if it exists
        /// </summary>
        /// <param name="selectedItem"></param>
        public void OpenSelectedProject(string selectedItem)
        {
            this.Hide();

            if (this.OpenProject(selectedItem))
            {
                this.CloseWelcomeScreen();
            }
            else
            {
                this.ReturnToWelcomeScreen();
            }
        }

        /// <summary>
        /// Opens the getting started help page
        /// </summary>
        public void OnGettingStartedButtonClick(object sender, RoutedEventArgs e)
        {
            var utilityService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IHelpSystemService>();
            // Without a help service the click does nothing and the welcome screen stays visible.
            if (utilityService == null)
                return;
            utilityService.ShowUserGuide();
        }

        public void OnUploadFromTargetButtonClick(object sender, RoutedEventArgs e)
        {
            this.Hide();
            if (this.UploadFromTarget())
            {
                this.CloseWelcomeScreen();
            }
            else
            {
                this.ReturnToWelcomeScreen();
            }
        }

        #region Methods

        /// <summary>
        /// Closes the welcome screen without closing the main window.
        /// </summary>
        private void CloseWelcomeScreen()
        {
            // Clearing the flag first makes the following Close reach base.OnClosing and close
            // only this window, leaving the main window open.
            this.isHiddenOnClosing = false;
            this.Close();
        }

        #endregion Methods

        /// <summary>
        /// Creates new project and
        /// opens the project wizard if the wizard is successfully closed then the welcome screen will be closed too,
        /// otherwise the welcome screen remains opened
        /// </summary>
        public void OnCreateNewProjectWizardButtonClick(object sender, RoutedEventArgs e)
        {
            this.Hide();
            if (this.CreateNewProject())
            {
                this.CloseWelcomeScreen();
            }
            else
            {
                this.ReturnToWelcomeScreen();
            }
        }

        /// <summary>
        /// Return to the welcome screen
        /// </summary>
        private void ReturnToWelcomeScreen()
        {
            // re-open the welcome screen
            if (this.isOpeningAsChildScreen)
            {
                // Re-entering ShowDialog starts another modal loop inside the handler that is
                // still running; each failed attempt adds one nested level until one action
                // succeeds.
                this.ShowDialog();
            }
            else
            {
                this.Show();
            }
        }

        /// <summary>
        /// Opens the project and
        /// if the project is successfully loaded then the welcome screen will be closed too,
        /// otherwise the welcome screen remains opened
        /// </summary>
        public void OnOpenProjectButtonClick(object sender, RoutedEventArgs e)
        {
            this.Hide();

            if (this.OpenProject())
            {
                this.CloseWelcomeScreen();
            }
            else
            {
                this.ReturnToWelcomeScreen();
            }
        }

        public void OnExitFormButtonClick(object sender, RoutedEventArgs e)
        {
            // Exit closes the main window directly, which ends the application even while the
            // welcome screen is open as a child.
            this.WindowService.MainWindow.Close();
        }

        /// <summary>
        /// Enables the draging of a borderless window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets a borderless window be moved with the left mouse button; it must be
            // called while that button is held down.
            DragMove();
        }

        public string SampleProjectPath
        {
            get
            {
                // The path is resolved on first access and cached; a null or whitespace value is
                // resolved again on the next call.
                if (!string.IsNullOrWhiteSpace(this.sampleProjectPath))
                    return this.sampleProjectPath;

                IFileSettingsServiceIde fileSettingService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IFileSettingsServiceIde>();
                if (fileSettingService != null)
                {
                    // The common application data folder from the settings service is preferred;
                    // the application common documents folder is used only when that service is
                    // not available.
                    this.sampleProjectPath = System.IO.Path.Combine(fileSettingService.CommonApplicationDataFolder, DirectoryConstants.SampleProjectsRootPath);
                }
                else
                {
                    this.sampleProjectPath = System.IO.Path.Combine(PeldevioApplicationDT.PeldevioApplicationCommonDocuments, DirectoryConstants.SampleProjectsRootPath);
                }
                return this.sampleProjectPath;
            }
        }
    }
}
