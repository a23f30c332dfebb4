namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.Views {
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// FontConfigurationView
    /// </summary>
    public partial class FontConfigurationView : System.Windows.Controls.UserControl {
        
        /// <summary>
        /// The Dependency Property for selected font family name.
        /// </summary>
        public static readonly DependencyProperty SelectedFamilyNameProperty;
        
        /// <summary>
        /// The Dependency Property for selected font size.
        /// </summary>
        public static readonly DependencyProperty SelectedSizeProperty;
        
        private bool m_IsUpdating;
        
        static FontConfigurationView() {
            SelectedFamilyNameProperty = System.Windows.DependencyProperty.Register(global::dgk.aair(91205), typeof(string), typeof(FontConfigurationView), new System.Windows.FrameworkPropertyMetadata("", ((System.Windows.FrameworkPropertyMetadataOptions)(global::dgn.aaiv(38)))));
            SelectedSizeProperty = System.Windows.DependencyProperty.Register(global::dgk.aair(97253), typeof(double), typeof(FontConfigurationView), new System.Windows.FrameworkPropertyMetadata(global::dgn.aaiy(2), ((System.Windows.FrameworkPropertyMetadataOptions)(global::dgn.aaiv(38)))));
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="FontConfigurationView" /> class.
        /// </summary>
        public FontConfigurationView() {
            this.InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(OnLoaded);
        }
        
        /// <summary>
        /// Gets or sets the selected font's family name.
        /// </summary>
        /// <value>
        /// The selected font's family name.
        /// </value>
        public string SelectedFamilyName {
            get {
                return ((string)(this.GetValue(SelectedFamilyNameProperty)));
            }
            set {
                this.SetValue(SelectedFamilyNameProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the size of the selected font.
        /// </summary>
        /// <value>
        /// The size of the selected font.
        /// </value>
        public double SelectedSize {
            get {
                return ((double)(this.GetValue(SelectedSizeProperty)));
            }
            set {
                this.SetValue(SelectedSizeProperty, value);
            }
        }
        
        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e) {
            m_FontComboBox.ItemsSource = Peldevio.ApplicationFramework.Common.Utilities.SystemFontInfo.Fonts;
            m_FontSizeComboBox.ItemsSource = Peldevio.ApplicationFramework.Common.Utilities.SystemFontInfo.FontSizes;
            UpdateSelectedFontSize();
            UpdateSelectedFont();
        }
        
        private void OnFontSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            if (m_IsUpdating) {
                return;
            }
            Peldevio.ApplicationFramework.Interfaces.IFontFamilyListItem fontItem = m_FontComboBox.SelectedItem as Peldevio.ApplicationFramework.Interfaces.IFontFamilyListItem;
            if (fontItem != null) {
                this.SelectedFamilyName = fontItem.DisplayName;
            }
        }
        
        private void OnFontSizeSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            if (m_IsUpdating) {
                return;
            }
            object selectedItem = m_FontSizeComboBox.SelectedItem;
            if (selectedItem is double) {
                this.SelectedSize = ((double)(selectedItem));
            }
        }
        
        private void OnFontSizeLostFocus(object sender, System.Windows.RoutedEventArgs e) {
            double size;
            if (double.TryParse(m_FontSizeComboBox.Text, ((System.Globalization.NumberStyles)(global::dgn.aaiv(276))), System.Globalization.CultureInfo.InvariantCulture, out size)) {
                this.SelectedSize = size;
            }
            else {
                m_FontSizeComboBox.Text = this.SelectedSize.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        
        protected override void OnPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e) {
            base.OnPropertyChanged(e);
            if (e.Property == SelectedFamilyNameProperty) {
                UpdateSelectedFont();
            }
            else if (e.Property == SelectedSizeProperty) {
                UpdateSelectedFontSize();
            }
        }
        
        private void UpdateSelectedFont() {
            if (m_FontComboBox.ItemsSource == null) {
                return;
            }
            string familyName = this.SelectedFamilyName;
            System.Collections.Generic.List<Peldevio.ApplicationFramework.Interfaces.IFontFamilyListItem> fonts = Peldevio.ApplicationFramework.Common.Utilities.SystemFontInfo.Fonts;
            Peldevio.ApplicationFramework.Interfaces.IFontFamilyListItem fontItem = fonts == null
                ? null
                : fonts.FirstOrDefault(item => item.DisplayName == familyName);
            m_IsUpdating = true;
            m_FontComboBox.SelectedItem = fontItem;
            m_IsUpdating = false;
        }
        
        private void UpdateSelectedFontSize() {
            if (m_FontSizeComboBox.ItemsSource == null) {
                return;
            }
            double size = this.SelectedSize;
            string sizeText = size.ToString(System.Globalization.CultureInfo.InvariantCulture);
            System.Collections.ObjectModel.ObservableCollection<double> fontSizes = Peldevio.ApplicationFramework.Common.Utilities.SystemFontInfo.FontSizes;
            object sizeItem = fontSizes == null
                ? null
                : fontSizes.Cast<object>().FirstOrDefault(item => Convert.ToString(item, System.Globalization.CultureInfo.InvariantCulture) == sizeText);
            m_IsUpdating = true;
            if (sizeItem != null) {
                m_FontSizeComboBox.SelectedItem = sizeItem;
            }
            else {
                m_FontSizeComboBox.Text = sizeText;
            }
            m_IsUpdating = false;
        }
    }
}
