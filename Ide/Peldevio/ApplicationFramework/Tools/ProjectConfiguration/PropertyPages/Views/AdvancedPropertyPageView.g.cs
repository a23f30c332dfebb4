namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.Views {
    using System;
    using System.Windows;
    
    
    /// <summary>
    /// AdvancedPropertyPageView
    /// </summary>
    public partial class AdvancedPropertyPageView : Peldevio.ApplicationFramework.Controls.PropertySheet.PropertyPage {
        
        private readonly Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.ViewModels.AdvancedPropertyPageViewModel m_ViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedPropertyPageView" /> class.
        /// </summary>
        public AdvancedPropertyPageView() {
            this.InitializeComponent();
            m_ViewModel = (Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.ViewModels.AdvancedPropertyPageViewModel)(this.DataContext);
        }
        
        private void OnCacheAllClick(object sender, System.Windows.RoutedEventArgs e) {
            m_ViewModel.ChangeCacheOnAllScreens(true, this);
        }
        
        private void OnRemoveAllClick(object sender, System.Windows.RoutedEventArgs e) {
            m_ViewModel.ChangeCacheOnAllScreens(false, this);
        }
        
        public override void Apply() {
            base.Apply();
            ApplyScreenCacheDefault();
            m_ViewModel.ApplyChanges();
        }
        
        private void ApplyScreenCacheDefault() {
            if (!m_DefaultScreenCache.IsChecked.HasValue) {
                return;
            }
            m_ViewModel.ChangeScreenCacheDefault(m_DefaultScreenCache.IsChecked.Value);
            if (m_ViewModel.ShowMemoryManagement) {
                m_ViewModel.SetGcCollectionMode();
            }
        }
        
        public override void Show(object propertyObject) {
            base.Show(propertyObject);
            m_DefaultScreenCache.IsChecked = new System.Nullable<bool>(m_ViewModel.IsScreenCacheEnabledByDefault());
        }
        
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
            if (disposing) {
                m_ViewModel.Dispose();
            }
        }
    }
}
