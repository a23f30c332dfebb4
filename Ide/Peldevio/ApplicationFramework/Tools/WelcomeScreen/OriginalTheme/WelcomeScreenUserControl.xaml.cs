/*
 * Code-behind for the original-theme welcome screen; it exposes the recent and sample project
 * lists, branding texts and the selected entries as properties that bind to itself as DataContext.
 * On Loaded it subscribes to the recent-projects service, fills the recent list from the service's
 * FileNames and scans the sample project folder recursively. On Unloaded it unsubscribes again.
 * Button clicks and list double-clicks are forwarded to the parent WelcomeScreen, so ParentWindow
 * must be set before they happen. Which list a double-click opens depends on the tab last
 * selected, which is tracked in m_ListBox.
 */
namespace Peldevio.ApplicationFramework.Tools.WelcomeScreen.OriginalTheme
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Interfaces;
    using Common.Utilities;
    using Core.Api.Feature;
    using Core.Api.Service;
    using Resources.Texts;

    /// <summary>
    /// Interaction logic for WelcomeScreenUserControl.xaml
    /// </summary>
    public partial class WelcomeScreenUserControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The list box that double-clicks open from. It stays null until
        /// OnProjectTabControlChanged first runs, and OnListBoxItemOpen does nothing while it is
        /// null.
        /// </summary>
        private ListBox m_ListBox;
        /// <summary>
        /// Cache filled on first access to BrandService.
        /// </summary>
        private IBrandServiceIde m_BrandService;

        public WelcomeScreenUserControl()
        {
            this.InitializeComponent();

            // The XAML bindings resolve against this control's own properties.
            this.DataContext = this;
        }

        private void OnUserControlLoaded(object sender, RoutedEventArgs e)
        {
            // In the designer, skip all service lookups and file scanning.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            // Subscribing before the first fill means later FileNames changes reach
            // UpdateRecentProjects; unsubscribing in Unloaded balances this.
            AttachRecentProjectsList();
            OnAccessingUnsafeFeatures();
            UpdateRecentProjects();
            InitializeSampleProjects();
        }

        private void OnUserControlUnLoaded(object sender, RoutedEventArgs e)
        {
            DetachRecentProjectsList();
        }

        private void OnAccessingUnsafeFeatures()
        {
            m_UploadFromTargetButton.Description = TextsIde.WelcomeScreen_UploadFromTargetButton;
            m_UploadFromTargetButton.SubTitle1 = TextsIde.WelcomeScreen_UploadFromTargetText;
        }

        private void InitializeSampleProjects()
        {
            // Populate only adds entries, so clearing first keeps a repeated Loaded from
            // duplicating the list.
            SampleProjects.Clear();
            var path = this.SampleProjectPath;
            this.Populate(path);
        }

        /// <summary>
        /// Adds each file in path that matches the brand's project file extension, then recurses
        /// depth-first into the subdirectories. For example, a root holding A with a subfolder S
        /// holding B yields A, then B. A missing directory adds nothing. Each call resets
        /// SelectedSampleProject to the first list entry, so the selection ends on the first file
        /// found overall.
        /// </summary>
        private void Populate(string path)
        {
            var helper = new DirectoryHelper();
            
            if (!helper.Exists(path)) return;
            
            string[] files = helper.GetFiles(path, @"*" + this.BrandService.ProjectFileExtension);
            for (var i = 0; i < files.Length; i++)
            {
                var file = files[i];
                SampleProjects.Add(file);
            }

            var directories = helper.GetDirectories(path);
            foreach (var directory in directories)
            {
                this.Populate(directory);
            }

            this.SelectedSampleProject = SampleProjects.FirstOrDefault();
        }

        public WelcomeScreen ParentWindow
        {
            get { return (WelcomeScreen)GetValue(ParentWindowProperty); }
            set { SetValue(ParentWindowProperty, value); }
        }

        /// <summary>
        /// Resolved once from the service container and kept in m_BrandService.
        /// </summary>
        private IBrandServiceIde BrandService => this.m_BrandService ?? (this.m_BrandService = ServiceContainerCF.GetService<IBrandServiceIde>());

        public string SelectedProject
        {
            get { return (string)GetValue(SelectedProjectProperty); }
            set { SetValue(SelectedProjectProperty, value); }
        }

        public string SelectedSampleProject
        {
            get { return (string)GetValue(SelectedSampleProjectProperty); }
            set { SetValue(SelectedSampleProjectProperty, value); }
        }

        public ObservableCollection<string> RecentProjects
        {
            get { return (ObservableCollection<string>)GetValue(RecentProjectsProperty); }
            set { SetValue(RecentProjectsProperty, value); }
        }

        public ObservableCollection<string> SampleProjects
        {
            get { return (ObservableCollection<string>)GetValue(SampleProjectsProperty); }
            set { SetValue(SampleProjectsProperty, value); }
        }

        public static readonly DependencyProperty ParentWindowProperty = DependencyProperty.Register(
            nameof(WelcomeScreenUserControl.ParentWindow), typeof(WelcomeScreen), typeof(WelcomeScreenUserControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedProjectProperty = DependencyProperty.Register(
            nameof(WelcomeScreenUserControl.SelectedProject), typeof(string), typeof(WelcomeScreenUserControl),
            new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty SelectedSampleProjectProperty = DependencyProperty.Register(
            nameof(WelcomeScreenUserControl.SelectedSampleProject), typeof(string), typeof(WelcomeScreenUserControl),
            new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty RecentProjectsProperty = DependencyProperty.Register(
            nameof(WelcomeScreenUserControl.RecentProjects), typeof(ObservableCollection<string>), typeof(WelcomeScreenUserControl),
            new PropertyMetadata(new ObservableCollection<string>()));

        public static readonly DependencyProperty SampleProjectsProperty = DependencyProperty.Register(
            nameof(WelcomeScreenUserControl.SampleProjects), typeof(ObservableCollection<string>), typeof(WelcomeScreenUserControl),
            new PropertyMetadata(new ObservableCollection<string>()));

        public string Product => this.BrandService.ExtendedDetailedProductName;

        public string ByCompany => this.BrandService.ByCompany;

        public string ImportProjectText => StringResourceService.GetResourceString(() => TextsIde.WelcomeScreen_ImportProjectButtonLabel);

        /// <summary>
        /// The localized text is used as a format string, with the brand's InformationDesigner
        /// product name inserted.
        /// </summary>
        public string ImportProjectTextBlockText => string.Format(StringResourceService.GetResourceString(() => TextsIde.WelcomeScreen_ImportProjectText), this.BrandService.InformationDesignerProductName);

        /// <summary>
        /// Looked up from the container on every access and never cached.
        /// </summary>
        private static IStringResourceService StringResourceService => ServiceContainerCF.GetService<IStringResourceService>();

        private void AttachRecentProjectsList()
        {
            // The service may be absent (null); attach, detach and update all skip their work in
            // that case.
            var recentProjectsList = this.RecentProjectsList;
            if (recentProjectsList != null)
            {
                recentProjectsList.PropertyChanged += OnRecentProjectsListChanged;
            }
        }

        private void DetachRecentProjectsList()
        {
            var recentProjectsList = this.RecentProjectsList;
            if (recentProjectsList != null)
            {
                recentProjectsList.PropertyChanged -= OnRecentProjectsListChanged;
            }
        }

        /// <summary>
        /// Rebuilds RecentProjects from the service's FileNames and selects the first entry, which
        /// is null when the list is empty. If FileNames is null, the list is left empty.
        /// </summary>
        private void UpdateRecentProjects()
        {
            var recentProjectsList = this.RecentProjectsList;
            if (recentProjectsList != null)
            {
                this.RecentProjects.Clear();
                if (recentProjectsList.FileNames != null)
                {
                    this.RecentProjects.AddRange(recentProjectsList.FileNames);
                }
                SelectedProject = RecentProjects.FirstOrDefault();
            }

            // Raised even when the service is absent, so listeners on this control always get a
            // FileNames notification.
            this.FirePropertyChanged("FileNames");
        }

        /// <summary>
        /// Fetched from the container on every access, with no caching.
        /// </summary>
        private IRecentProjectsListService RecentProjectsList
        {
            get { return ServiceContainerCF.GetServiceSafe<IRecentProjectsListService>(); }
        }

        /// <summary>
        /// A protected virtual event lets subclasses raise or override it; INotifyPropertyChanged
        /// reaches it through the explicit accessors below.
        /// </summary>
        protected virtual event PropertyChangedEventHandler PropertyChanged;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { this.PropertyChanged += value; }
            remove { this.PropertyChanged -= value; }
        }

        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached.
        /// </summary>
        protected virtual void FirePropertyChanged(string changedPropertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));
            }
        }

        /// <summary>
        /// This handler and the four below are wired in XAML and forward to ParentWindow, which
        /// must be non-null when a click arrives.
        /// </summary>
        private void OnGettingStartedButtonClick(object sender, RoutedEventArgs e)
        {
            this.ParentWindow.OnGettingStartedButtonClick(sender, e);
        }

        private void OnUploadFromTargetButtonClick(object sender, RoutedEventArgs e)
        {
            this.ParentWindow.OnUploadFromTargetButtonClick(sender, e);
        }

        private void OnCreateNewProjectWizardButtonClick(object sender, RoutedEventArgs e)
        {
            this.ParentWindow.OnCreateNewProjectWizardButtonClick(sender, e);
        }

        private void OnOpenProjectButtonClick(object sender, RoutedEventArgs e)
        {
            this.ParentWindow.OnOpenProjectButtonClick(sender, e);
        }

        private void OnExitButtonClick(object sender, RoutedEventArgs e)
        {
            this.ParentWindow.OnExitFormButtonClick(sender, e);
        }

        /// <summary>
        /// Opens the selected entry of whichever list box the active tab chose, passing the item's
        /// ToString as the project path. It returns quietly if no list is tracked or nothing is
        /// selected.
        /// </summary>
        private void OnListBoxItemOpen()
        {
            if (this.m_ListBox == null)
            {
                return;
            }

            if (this.m_ListBox.SelectedItem == null)
            {
                return;
            }

            this.ParentWindow.OpenSelectedProject(this.m_ListBox.SelectedItem.ToString());
        }

        /// <summary>
        /// This handler and the two below cover different event signatures, and all of them go to
        /// OnListBoxItemOpen.
        /// </summary>
        private void OnListBoxItemDoubleClick(object sender, RoutedEventArgs e)
        {
            this.OnListBoxItemOpen();
        }

        private void OnListBoxItemDoubleClick(object sender, MouseEventArgs e)
        {
            this.OnListBoxItemOpen();
        }

        private void OnListBoxDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.OnListBoxItemOpen();
        }

        private void OnRecentProjectsListChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only changes to FileNames trigger a refresh; other property names are ignored.
            if (args.PropertyName.Equals("FileNames"))
            {
                this.UpdateRecentProjects();
            }
        }

        private void OnProjectTabControlChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any tab other than the sample tab, including no selection, maps to the recent
            // projects list.
            if (this.m_ProjectsTabControl.SelectedItem as TabItem == this.m_SampleProjectTab)
            {
                this.m_ListBox = this.m_SampleProjectsListBox;
            }
            else
            {
                this.m_ListBox = this.m_RecentProjectsListBox;
            }
        }

        /// <summary>
        /// Null while ParentWindow is unset.
        /// </summary>
        private string SampleProjectPath => this.ParentWindow?.SampleProjectPath;
    }
}
