using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement
{
    /// <summary>
    /// Interaction logic for the Template Project Settings property page.
    /// </summary>
    public partial class TemplateProjectSettingsPropertyPage : INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public TemplateProjectSettingsPropertyPage()
        {
            InitializeComponent();
            m_ViewModel = (TemplateProjectSettingsViewModel) FindResource("ViewModel");
        }

        /// <summary>
        /// Get the show or hide state of the password box.
        /// </summary>
        public Boolean ShowPasswordPlaintext
        {
            get
            {
                return m_ShowPasswordPlaintext;
            }
            set
            {
                m_ShowPasswordPlaintext = value;
                // The property name string must match ShowPasswordPlaintext exactly, or nothing
                // listening for this name gets the change.
                OnPropertyChanged("ShowPasswordPlaintext");
            }
        }

        #region PropertyPage overrides

        /// <inheritdoc />
        public override void Show(Object propertyObject)
        {
            base.Show(propertyObject);

            m_Project = propertyObject as IProject;

            m_ViewModel.IsHeadless = m_Project.IsHeadless;
            m_ViewModel.Project = m_Project;

            DataContext = m_ViewModel;
            ((INotifyPropertyChanged) m_ViewModel).PropertyChanged += OnViewModelPropertyChanged;

            // With no forced parent screen, the null-conditional leaves TemplateScreen null, and
            // Apply writes that null back.
            m_ViewModel.TemplateScreen = (ITemplateScreen) m_Project.TemplateProjectForcedParentScreen?.Clone();
            // The page edits the value returned by Clone, or new default settings when the project
            // has none. The project only receives it in Apply, so the edits reach the project only
            // if Apply runs.
            m_ViewModel.TemplateProjectSettings = m_Project.TemplateProjectSettings == null ?
                new TemplateProjectSettings() : (ITemplateProjectSettings)m_Project.TemplateProjectSettings.Clone();
        }

        /// <inheritdoc />
        public override void Apply()
        {
            base.Apply();

            // Apply writes the view model's copies back to the project. Settings and forced parent
            // screen are replaced as whole objects, not merged.
            m_Project.TemplateProjectSettings = m_ViewModel.TemplateProjectSettings;
            m_Project.TemplateProjectForcedParentScreen = m_ViewModel.TemplateScreen;
        }

        /// <inheritdoc />
        public override Boolean Validate()
        {
            // If base validation fails, IsValid is never called.
            return base.Validate() && this.IsValid();
        }

        #endregion

        #region private members

        private IProject m_Project;
        private Boolean m_ShowPasswordPlaintext = false;

        #region Password textbox handlers

        /// <summary>
        /// Ensures that text typed into the Poll Group Interval text box is a valid short timer value or else
        /// dismisses the input.
        /// </summary>
        /// <param name="sender">The object that originated the event</param>
        /// <param name="e">Arguments for the event including the text composition</param>
        private void OnPollGroupTextPreview(object sender, TextCompositionEventArgs e)
        {
            var text = e.Text;

            // try to parse the text as a short so that only a valid value may be entered in the text box
            short newVal;
            // PreviewTextInput passes only the newly typed fragment, not the whole box text, so
            // each keystroke is checked on its own. A digit such as "7" parses and is kept. A
            // letter or a lone "-" fails to parse, and marking it handled drops it.
            e.Handled = !short.TryParse(text, out newVal);
        }

        /// <summary>
        /// Restores the masked password when the mouse button is released over the icon
        /// </summary>
        /// <param name="sender">The object that originated the event</param>
        /// <param name="e">Arguments for the event</param>
        private void ViewPasswordIcon_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button, or leaving the icon (below), masks the password again, so
            // plaintext only shows while the button is held on the icon.
            ShowPasswordPlaintext = false;
        }

        /// <summary>
        /// Exposes the plaintext form of the password when the mouse button is pressed on the icon
        /// </summary>
        /// <param name="sender">The object that originated the event</param>
        /// <param name="e">Arguments for the event</param>
        private void ViewPasswordButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ShowPasswordPlaintext = true;
        }

        /// <summary>
        /// Restores the masked password value when the mouse leaves the icon
        /// </summary>
        /// <param name="sender">The object that originated the event</param>
        /// <param name="e">Arguments for the event</param>
        private void ViewPasswordbutton_MouseLeave(object sender, MouseEventArgs e)
        {
            ShowPasswordPlaintext = false;
        }

        #endregion

        #region event handlers

        private void TemplateProjectSettingsPropertyPage_Loaded(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password cannot be data bound, so the stored password is copied in by
            // hand on load. PasswordBox_PasswordChanged copies it back out.
            m_PasswordBox.Password = m_ViewModel.DownloadProjectSourcesPassword;
        }
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            m_ViewModel.DownloadProjectSourcesPassword = m_PasswordBox.Password;
        }
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "DownloadProjectSourcesPassword")
            {
                return;
            }

            // Setting PasswordBox.Password raises PasswordChanged, which writes the view model and
            // raises this event again. Returning early when the values already match stops that
            // round trip.
            if (m_PasswordBox.Password == m_ViewModel.DownloadProjectSourcesPassword)
            {
                return;
            }

            m_PasswordBox.Password = m_ViewModel.DownloadProjectSourcesPassword;
        }
        #endregion

        private readonly TemplateProjectSettingsViewModel m_ViewModel;

        private void OnPropertyChanged(String propertyName)
        {
            var invokable = PropertyChanged;
            invokable?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
