/*
 * Property page that lets the user choose the screen a project's alarm button shows. Show takes
 * the property object as an IProject and loads its stored screen name into the combo box. Apply
 * writes the chosen screen's name back to the project. The group box is disabled for projects that
 * are not key panels.
 */
using Peldevio.ApplicationFramework.Controls.PropertySheet;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Ribbon.PropertyPages
{
    /// <summary>
    /// Interaction logic for AlarmButtonPropertyPage.xaml
    /// </summary>
    public partial class AlarmButtonPropertyPage : PropertyPage
    {
        private IProject _project;

        public AlarmButtonPropertyPage()
        {
            InitializeComponent();
            // With the page as its own DataContext, the XAML bindings resolve against this page's
            // members.
            DataContext = this;
        }

        public override void Show(object propertyObject)
        {
            base.Show(propertyObject);
            _project = propertyObject as IProject;
            Initialize();
        }

        public override void Apply()
        {
            base.Apply();
            var selection = m_ScreenBrowserComboBox.SelectedScreenInfo;
            // The ScreenInfoNullObject entry means no screen is chosen, so it is stored the same
            // way as a null selection: as an empty target string.
            if (selection == null ||
                selection is Peldevio.ApplicationFramework.Controls.ScreenBrowseControl.ScreenInfoNullObject)
            {
                _project.AlarmButtonShowScreenTarget = string.Empty;
            }
            else
            {
                _project.AlarmButtonShowScreenTarget = selection.Name;
            }
        }

        private void Initialize()
        {
            m_ScreenBrowserComboBox.SelectedScreenName = _project.AlarmButtonShowScreenTarget;
            if (!_project.IsKeyPanel)
            {
                m_GroupBox.IsEnabled = false;
            }
        }
    }
}
