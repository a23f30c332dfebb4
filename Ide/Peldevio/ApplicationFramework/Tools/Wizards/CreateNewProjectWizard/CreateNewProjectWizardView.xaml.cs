/*
 * Runs a tabbed wizard window in which the user picks a terminal, then a controller protocol, then
 * a project location (or import files), and on finish builds an IProjectSettings from those
 * choices. The constructor loads saved user settings into the terminal and controller scenes.
 * OnLoaded then puts the scenes into the tabs and wires the button and protocol handlers. Next and
 * Finish validate the current tab first. UpdateWizardResult collects terminal, driver, name and
 * location data, stores the result, saves it as user settings and sets the location service and
 * target platform. Cancelling leaves WizardResult null, and closing clears the shared Instance so
 * the next access builds a new window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Core.Api.Service;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Runtime;
using Peldevio.ApplicationFramework.Tools.ControllerManager;

namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
    /// <summary>
    /// Interaktionslogik für CreateNewProjectWizardView.xaml
    /// </summary>
    public partial class CreateNewProjectWizardView : Window
    {
        #region Class data

        /// <summary>
        /// Defaults to true so Next is usable on the first tab before any button update runs;
        /// Previous and Finish default to false.
        /// </summary>
        public static readonly DependencyProperty IsNextEnabledProperty =
          DependencyProperty.Register("IsNextEnabled", typeof(bool),
          typeof(CreateNewProjectWizardView),
          new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None));

        public static readonly DependencyProperty IsPreviousEnabledProperty =
          DependencyProperty.Register("IsPreviousEnabled", typeof(bool),
          typeof(CreateNewProjectWizardView),
          new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None));

        public static readonly DependencyProperty IsFinishedEnabledProperty =
          DependencyProperty.Register("IsFinishedEnabled", typeof(bool),
          typeof(CreateNewProjectWizardView),
          new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None));

        /// <summary>
        /// Chooses between the import scene and the normal location scene when the window loads, so
        /// it must be set before the window is shown.
        /// </summary>
        public static readonly DependencyProperty IsImportProperty =
            DependencyProperty.Register("IsImport", typeof(bool),
            typeof(CreateNewProjectWizardView),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        private static CreateNewProjectWizardView m_Instance;
        private IProjectSettings m_WizardResult;
        /// <summary>
        /// Comes from the wizard service as a plain object; code that needs terminal-scene members
        /// casts it to TerminalSelectionScene and skips those steps when the cast fails.
        /// </summary>
        private readonly object m_TerminalSelectionlScene;
        private readonly ICreateProjectStartupViewModel m_CreateProjectStartupViewModel;
        private readonly ControllerSelectionScene m_ControllerSelectionScene;
        private readonly ProjectLocationScene m_ProjectLocationScene;
        /// <summary>
        /// Filled lazily by the CreateNewProjectWizardSettingsService property; read it only
        /// through that property.
        /// </summary>
        private ICreateNewProjectWizardSettingsService cnpws_CreateNewProjectWizardSettingsService;
        #endregion Class data

        #region Construction and Destruction

        public CreateNewProjectWizardView()
        {
            InitializeComponent();

            // The startup scene and its view model come from the service in the constructor so
            // that LoadControllerSelectionScene can push saved settings into the view model before
            // the window is loaded.
            var createProjectWizardSrv = ServiceContainerCF.GetService<ICreateNewProjectWizardService>();
            m_TerminalSelectionlScene = createProjectWizardSrv.GetCreateProjectStartupScene();
            m_CreateProjectStartupViewModel = createProjectWizardSrv.GetCreateProjectStartupViewModelFromView(m_TerminalSelectionlScene);

            // Both scenes must exist before LoadControllerSelectionScene runs, because it writes
            // the saved driver settings into the controller scene.
            m_ControllerSelectionScene = new ControllerSelectionScene();
            m_ProjectLocationScene = new ProjectLocationScene();
            LoadControllerSelectionScene();
            TabToFirst();
            SetButtonStates();
        }

        #endregion Construction and Destruction

        #region Public accessors

        public IProjectSettings WizardResult
        {
            get
            {
                return m_WizardResult;
            }
        }

        private ICreateNewProjectWizardSettingsService CreateNewProjectWizardSettingsService
        {
            get
            {
                // Looked up on first use and cached; if the container returns null, the lookup is
                // tried again on the next access.
                if (cnpws_CreateNewProjectWizardSettingsService == null)
                {
                    cnpws_CreateNewProjectWizardSettingsService = ServiceContainerCF.GetService<ICreateNewProjectWizardSettingsService>();
                }

                return cnpws_CreateNewProjectWizardSettingsService;
            }
        }

        public bool IsNextEnabled
        {
            get { return (bool)this.GetValue(IsNextEnabledProperty); }
            set 
            { 
                this.SetValue(IsNextEnabledProperty, value); 
            }
        }

        public bool IsPreviousEnabled
        {
            get { return (bool)this.GetValue(IsPreviousEnabledProperty); }
            set
            {
                this.SetValue(IsPreviousEnabledProperty, value);
            }
        }

        public bool IsFinishedEnabled
        {
            get { return (bool)this.GetValue(IsFinishedEnabledProperty); }
            set
            {
                this.SetValue(IsFinishedEnabledProperty, value);
            }
        }

        void InitializeLocationScene()
        {
            // An import run gets a new ImportLocationScene each time, while a normal run reuses
            // the one ProjectLocationScene built in the constructor, so its entered name and
            // location persist across loads.
            m_SelectLocationTabItem.Content = IsImport ? new ImportLocationScene() : (ProjectLocationSceneBase)m_ProjectLocationScene;
        }
        
        public bool IsImport
        {
            get { return (bool)this.GetValue(IsImportProperty); }
            set
            {
                // The button refresh runs only when the value is set through this wrapper; a
                // binding or a direct SetValue on IsImportProperty bypasses it.
                this.SetValue(IsImportProperty, value);

                SetButtonStates();
            }
        }
        #endregion Public accessors

        #region Public static accessors

        public static CreateNewProjectWizardView Instance
        {
            get
            {
                // The window is created on first access and again after OnClosed clears the field,
                // since a closed WPF window cannot be shown again.
                if (m_Instance == null) m_Instance = new CreateNewProjectWizardView();
                // Every access resets the import flag, so a caller that wants import mode must set
                // IsImport after fetching the instance and before the window loads.
                m_Instance.IsImport = false;
                return m_Instance;
            }
        }
        #endregion Public static accessors

        #region Event callbacks

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            m_SelectTerminalTabItem.Content = m_TerminalSelectionlScene;

            m_SelectControllerTabItem.Content = m_ControllerSelectionScene;

            // The location tab content must be set here before
            // InitOpcServerForControllerSeleciton, which reads it through LocationScene and throws
            // if it is not a location scene.
            InitializeLocationScene();

            InitializeUI();
            InitOpcServerForControllerSeleciton();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            m_Instance = null;
        }

        private void DlgCreateProjectBehavior_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion Event callbacks

        #region Private methods
        private void BtnNext_Click (object sender, RoutedEventArgs e)
        {
            TabNext();
        }

        private void BtnPrevious_Click (object sender, RoutedEventArgs e)
        {
            TabPrevious();
        }

        private void BtnFinish_Click(object sender, RoutedEventArgs e)
        {
            DialogFinished();
        }

        private void BtnCancel_Click (object sender, RoutedEventArgs e)
        {
            DialogCanceled();
        }

        /// <summary>
        /// SelectionChanged is a bubbling routed event, so this also runs when a selector inside a
        /// tab, such as the OPC server combo box, changes its selection.
        /// </summary>
        private void tabControl_SelectionChanged (object sender, SelectionChangedEventArgs e)
        {
            SetButtonStates();
            // Passes the startup view model's selected terminal to the controller scene's
            // UpdateSupportedFunctions.
            SetProtocolInfos();

        }

        public  void InitializeUI()
        {
            m_NextBtn.Click += new RoutedEventHandler(BtnNext_Click);
            m_PreviousBtn.Click += new RoutedEventHandler(BtnPrevious_Click);
            m_FinishBtn.Click += new RoutedEventHandler(BtnFinish_Click);
            m_CancelBtn.Click += new RoutedEventHandler(BtnCancel_Click);
            m_TabControl.SelectionChanged += tabControl_SelectionChanged;
            // Any change to the protocol choice, server name or node re-evaluates the navigation
            // buttons, so whether the user can go on follows what is being edited.
            m_ControllerSelectionScene.m_OPCServersCombobox.SelectionChanged += locationScene_OnProtocolChanged;
            m_ControllerSelectionScene.m_OPCServersCombobox.LostFocus += locationScene_OnProtocolChanged;
            m_ControllerSelectionScene.m_RemoteServerNodeTextbox.LostFocus += locationScene_OnProtocolChanged;
            m_ControllerSelectionScene.IsVisibleChanged += m_ControllerSelectionScene_IsVisibleChanged;
            m_ControllerSelectionScene.m_OpcUaServerRadiobutton.Click += locationScene_OnProtocolChanged;
            m_ControllerSelectionScene.m_LocalHostRadioButton.Click += locationScene_OnProtocolChanged;
            m_ControllerSelectionScene.m_RemoteServerRadioButton.Click += locationScene_OnProtocolChanged;
            m_ControllerSelectionScene.m_ThirdPartyOPCServerRadiobutton.Click += locationScene_OnProtocolChanged;
            m_ControllerSelectionScene.m_ControllerRadiobutton.Click += locationScene_OnProtocolChanged;
            m_ControllerSelectionScene.m_OPCServersCombobox.PreviewTextInput += OPCServersCombobox_PreviewTextInput;
        }

        /// <summary>
        /// PreviewTextInput fires before the typed character reaches the combo box text, so the
        /// character is exposed through OPCServersComboboxPreviewText only while the button states
        /// are computed, then cleared.
        /// </summary>
        private void OPCServersCombobox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            m_ControllerSelectionScene.OPCServersComboboxPreviewText = e.Text;

            SetButtonStates();

            m_ControllerSelectionScene.OPCServersComboboxPreviewText = string.Empty;
        }

        /// <summary>
        /// Copies the startup choices into the settings. The recent-terminals list is refreshed and
        /// copied only when a terminal is selected, while the panel type group is copied whenever
        /// the scene is a TerminalSelectionScene. Graphics quality is always set to High.
        /// </summary>
        void SetSettings(IProjectSettings projectSettings)
        {
            var selectedTerminal = m_CreateProjectStartupViewModel.SelectedTerminal;
            var terminalSelectionScene = m_TerminalSelectionlScene as TerminalSelectionScene;

            if (selectedTerminal != null)
            {
                projectSettings.Terminal = selectedTerminal;
                if (terminalSelectionScene != null)
                {
                    terminalSelectionScene.UpdateRecentTerminals();
                    projectSettings.RecentTerminals = terminalSelectionScene.RecentTerminals;
                }
            }

            if (terminalSelectionScene != null)
            {
                projectSettings.SelectedPanelTypeGroup = terminalSelectionScene.SelectedPanelTypeGroup;
            }
            
            projectSettings.TemplateProjectGuid = m_CreateProjectStartupViewModel.TemplateProjectGuid;
            projectSettings.GraphicsQualityMode = GraphicsQualityMode.High;
        }

        /// <summary>
        /// Reverse of SetSettings. It restores a saved terminal, its panel type group and recent
        /// list into the scene and view model. With no saved terminal nothing is restored, not even
        /// the panel group.
        /// </summary>
        void GetSettings(IProjectSettings projectSettings)
        {
            if (projectSettings.Terminal == null) return;

            TerminalSelectionScene terminalSelectionLogic = m_TerminalSelectionlScene as TerminalSelectionScene;
            if (terminalSelectionLogic != null)
            {
                terminalSelectionLogic.SelectedPanelTypeGroup = projectSettings.SelectedPanelTypeGroup;
                terminalSelectionLogic.RecentTerminals = projectSettings.RecentTerminals;

            }
            m_CreateProjectStartupViewModel.SelectedTerminal = projectSettings.Terminal;
        }

        /// <summary>
        /// Pushes the saved drivers into the controller scene; despite the name, data flows from
        /// the settings into the scene.
        /// </summary>
        void SetDriverSettings(IProjectSettings projectSettings)
        {
            m_ControllerSelectionScene.SetSelectedProtocol(projectSettings);
        }

        /// <summary>
        /// Reads the protocol chosen in the controller scene into the settings.
        /// </summary>
        void GetDriverSettings(IProjectSettings projectSettings)
        {
            m_ControllerSelectionScene.GetSelectedProtocol(projectSettings);
        }

        private void SetButtonStates()
        {
            UpdateNavigationButtons();
            this.Refresh();
        }

        /// <summary>
        /// Finishing is blocked while the current tab fails validation. UpdateWizardResult is
        /// handed to the service as a callback, so the result is built by that callback rather than
        /// here, and the window closes afterwards.
        /// </summary>
        private void DialogFinished()
        {
            if (!CheckCurrentPage()) return;

            var cnpwService = ServiceContainerCF.GetService<ICreateNewProjectWizardService>();
            cnpwService.UpdateProjectSettings(UpdateWizardResult);

            this.Close();
        }

        private void SetTargetPlatform(IProjectSettings projSettings)
        {
            if ((projSettings == null) || (projSettings.Terminal == null))
            {
                return;
            }

            var targetSrv = ServiceContainerCF.GetServiceSafe<Core.Api.ProjectTarget.ITargetService>();
            if (targetSrv == null) return;

            // PC terminals target desktop Windows with no platform version. Every other terminal
            // targets Windows CE with the terminal's own platform version.
            if (projSettings.Terminal.IsPC)
            {
                targetSrv.SetCurrentTarget(Core.Api.Platform.TargetPlatform.Windows, Core.Api.Platform.TargetPlatformVersion.NotApplicable);
            }
            else
            {
                targetSrv.SetCurrentTarget(Core.Api.Platform.TargetPlatform.WindowsCE,
                                           projSettings.Terminal.PlatformVersion);
            }
        }

        private void SetProjectLocation(IProjectSettings projSettings)
        {
            var projLocationSrv = ServiceContainerCF.GetServiceSafe<IProjectLocationService>();
            if (projLocationSrv != null)
            {
                projLocationSrv.Location = projSettings.Location;
            }
        }

        private static void SaveUserSettings(IProjectSettings projSettings)
        {
            var userSettingsService = ServiceContainerCF.GetServiceSafe<IFileSettingsService>();
            if (userSettingsService == null) return;

            userSettingsService.SaveUserSettings(projSettings);
        }

        /// <summary>
        /// Returns null when no file settings service is registered; LoadControllerSelectionScene
        /// then leaves the scenes at their defaults.
        /// </summary>
        private static IProjectSettings LoadUserSettings()
        {
            var userSettingsService = ServiceContainerCF.GetServiceSafe<IFileSettingsService>();
            if (userSettingsService == null) return null;

            return userSettingsService.LoadUserSettings<ProjectSettings>();
        }

        private void SetProjectSettings(IProjectSettings projectSettings)
        {
            projectSettings.Name = ProjectName;
            projectSettings.Location = Location;
            // ImportFileName takes the first selected import file, or the default value when the
            // list is empty or the location tab holds the normal project scene.
            projectSettings.ImportFileName = (LocationScene as ImportLocationScene)?.ImportLocationFiles.FirstOrDefault();
        }

        /// <summary>
        /// The steps run in a fixed order. A fresh settings object receives the terminal, then the
        /// driver, then name, location and import file. It is stored as WizardResult before the
        /// location is published, the user settings are saved and the target platform is set, so
        /// those later steps see the complete settings.
        /// </summary>
        private void UpdateWizardResult()
        {
            IProjectSettings projectSettings = new ProjectSettings();

            SetSettings(projectSettings);
            GetDriverSettings(projectSettings);
            SetProjectSettings(projectSettings);
            m_WizardResult = projectSettings;
            SetProjectLocation(projectSettings);
            SaveUserSettings(projectSettings);
            SetTargetPlatform(projectSettings);
        }

        private void InitOpcServerForControllerSeleciton()
        {
            // Values preset by the settings service override the scene only when they are
            // non-empty, so an empty ProjectName or ProjectLocation keeps whatever the scene
            // already shows.
            LocationScene.IsFileSelectionEnabled = CreateNewProjectWizardSettingsService.IsFileSelectionEnabled;
            if (!string.IsNullOrEmpty(CreateNewProjectWizardSettingsService.ProjectName))
                LocationScene.ProjectName = CreateNewProjectWizardSettingsService.ProjectName;
            if (!string.IsNullOrEmpty(CreateNewProjectWizardSettingsService.ProjectLocation))
                LocationScene.Location = CreateNewProjectWizardSettingsService.ProjectLocation;
            if (IsImport)
            {
                var selectedTerminal = CreateNewProjectWizardSettingsService.SelectedTerminal;
                return;
            }
        }
        private string ProjectName 
        {
            get
            {
                return LocationScene.ProjectName;
            }
        }

        private string Location
        {
            get
            {
                return LocationScene.Location;
            }
        }

        /// <summary>
        /// Throws InvalidCastException when the location tab content is not a
        /// ProjectLocationSceneBase, so ProjectName, Location and the settings setup depend on
        /// OnLoaded having assigned the scene.
        /// </summary>
        private ProjectLocationSceneBase LocationScene
        {
            get
            {
                var scene = m_SelectLocationTabItem.Content as ProjectLocationSceneBase;

                if (scene == null)
                {
                    throw new InvalidCastException("CreateProjectHomeScene can not be casted!");
                }

                return scene;
            }
        }

        private void LoadControllerSelectionScene()
        {
            var userSettings = LoadUserSettings();
            if (userSettings == null) return;

            // Saved settings without drivers get the service's selected driver, or a new
            // ControllerProtocol, plus a terminal. The service's selected terminal wins first,
            // then a saved terminal with a non-empty name, and last the startup view model's
            // selection. For example, a saved terminal named "X" with no service terminal keeps
            // "X".
            if (userSettings.Drivers.Count == 0)
            {
                var driver = CreateNewProjectWizardSettingsService.SelectedDriver ??
                             new ControllerProtocol();

                userSettings.Drivers.Add(driver);

                if (CreateNewProjectWizardSettingsService.SelectedTerminal != null)
                {
                    userSettings.Terminal = CreateNewProjectWizardSettingsService.SelectedTerminal;
                }
                else if ((userSettings.Terminal != null) && !string.IsNullOrEmpty(userSettings.Terminal.Name))
                {
                    //keep the terminal from the user settings
                }
                else
                {
                    userSettings.Terminal = m_CreateProjectStartupViewModel.SelectedTerminal;
                }
            }

            // The saved or completed settings are pushed into the terminal scene and view model
            // first, then into the controller scene.
            GetSettings(userSettings);
            SetDriverSettings(userSettings);
        }

        private void TabToFirst()
        {
            m_TabControl.SelectedIndex = 0;
        }

        private void DialogCanceled()
        {
            // A cancelled run leaves WizardResult null even after an earlier finish on the same
            // instance, so callers can tell a cancel from a finish.
            m_WizardResult = null;
            this.Close();
        }

        /// <summary>
        /// Going back skips validation, so the user can leave an invalid tab backwards; on the
        /// first tab the index would be -1 and the selection stays put.
        /// </summary>
        private void TabPrevious()
        {
            int selIndex = m_TabControl.SelectedIndex - 1;
            if (selIndex >= 0)
            {
                m_TabControl.SelectedItem = m_TabControl.Items[selIndex];
            }
            SetButtonStates();
        }

        

        /// <summary>
        /// Returns true when no tab is selected or its content is not an IValidator. An invalid
        /// scene shows its ErrorMessage when a message box service exists, and returns false either
        /// way, so navigation is blocked even if no message is shown.
        /// </summary>
        private bool CheckCurrentPage()
        {
            var currentPage = m_TabControl.SelectedItem as TabItem;

            if (currentPage == null) return true;

            var currentScene = currentPage.Content as IValidator;

            if (currentScene != null)
            {
                currentScene.Validate();
                if (!currentScene.IsValid)
                {
                    IMessageBoxServiceIde messageBoxService = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
                    if (messageBoxService != null)
                    {
                        messageBoxService.Show(currentScene.ErrorMessage, Peldevio.ApplicationFramework.Resources.Texts.TextsIde.Error,
                                                    PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.Ok);     
                    }
  
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// On the last tab the selection does not move after validation passes, but the button
        /// states are still refreshed.
        /// </summary>
        private void TabNext()
        {
            if (!CheckCurrentPage()) return;
            
            int selIndex = m_TabControl.SelectedIndex + 1;
            if (selIndex < m_TabControl.Items.Count)
            {
                m_TabControl.SelectedItem = m_TabControl.Items[selIndex];
            }
            SetButtonStates();
        }

        /// <summary>
        /// Only refreshes the window when the controller scene is shown or hidden; the navigation
        /// buttons are not re-evaluated here.
        /// </summary>
        void m_ControllerSelectionScene_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.Refresh();
        }

        void locationScene_OnProtocolChanged(object sender, RoutedEventArgs e)
        {
            SetButtonStates();
        }

        void SetProtocolInfos()
        {
            m_ControllerSelectionScene.UpdateSupportedFunctions(m_CreateProjectStartupViewModel.SelectedTerminal);
        }

        #endregion Private methods
    }
}
