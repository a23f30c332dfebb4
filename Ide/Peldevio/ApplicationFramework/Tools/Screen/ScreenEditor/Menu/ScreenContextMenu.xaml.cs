/*
 * A context menu for the screen editor that answers WPF routed commands by forwarding each
 * Executed or CanExecute handler to an injected IScreenEditorCommands object. The commanded
 * constructor stores that object, loads the XAML, and then sets two Visibility dependency
 * properties from the feature security service, so the two template save items follow feature
 * activation. Every handler marks its event handled after delegating. Grid settings are edited in
 * a modal dialog built here rather than through the commands object.
 */
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using IWindowService = Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindowService;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Features;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using Peldevio.ApplicationFramework.Controls.Features;
using Core.Api.Service;
using Core.Api.Feature;


namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Menu
{
    using ContextMenu = System.Windows.Controls.ContextMenu;

    /// <summary>
    /// Interaction logic for ScreenContextMenu.xaml
    /// </summary>
    public partial class ScreenContextMenu : ContextMenu
    {
        /// <summary>
        /// Assigned only by the commanded constructor; every command handler below calls through
        /// it.
        /// </summary>
        readonly IScreenEditorCommands m_ScreenEditorCommands;

        /// <summary>
        /// Despite the Is prefix, the value is a Visibility rather than a bool, so it can be
        /// applied directly as an element's visibility.
        /// </summary>
        public static readonly DependencyProperty IsSaveAsTemplateAllowedProperty =
            DependencyProperty.Register("IsSaveAsTemplateAllowed", typeof(Visibility), typeof(ScreenContextMenu));

        public static readonly DependencyProperty IsSaveProjectScreenTemplateAllowedProperty =
            DependencyProperty.Register("IsSaveProjectScreenTemplateAllowed", typeof(Visibility), typeof(ScreenContextMenu));

        /// <summary>
        /// Loads the XAML only; the commands field stays unset and both visibility properties keep
        /// their registered default.
        /// </summary>
        public ScreenContextMenu()
        {
            InitializeComponent();
        }

        public ScreenContextMenu(IScreenEditorCommands screenEditorCommands)
        {
            m_ScreenEditorCommands = screenEditorCommands;
            InitializeComponent();

            // Evaluated once per menu instance, so a feature activated or revoked after
            // construction is only reflected by a newly created menu.
            IsSaveAsTemplateAllowed =  GetSaveAsTemplateVisibility();
            IsSaveProjectScreenTemplateAllowed = GetAdminProjectScreenTemplateVisibility();
        }

        void OnPaste(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            m_ScreenEditorCommands.Paste();
            // Setting Handled stops the routed command from travelling further up the element
            // tree; each handler in this class does the same.
            e.Handled = true;
        }

        void OnUndo(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            m_ScreenEditorCommands.Undo();
            e.Handled = true;
        }

        void OnCanExecuteUndo(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_ScreenEditorCommands.CanExecuteUndo();
            e.Handled = true;
        }

        void OnShowInfo(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            m_ScreenEditorCommands.ShowInfo();
            e.Handled = true;
        }

        void OnCanExecuteShowInfo(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // The CanExecute query doubles as the point where the check mark is synced: when the
            // query comes from a MenuItem, its IsChecked mirrors whether the info display is
            // currently visible.
            MenuItem menuItem = e.Source as MenuItem;
            if (menuItem != null)
            {
                menuItem.IsChecked = m_ScreenEditorCommands.IsInfoVisible;
            }
            // Showing info is always allowed; only the check state varies.
            e.CanExecute = true;
            e.Handled = true;
        }

        void OnCanExecuteSetAsStartupScreen(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_ScreenEditorCommands.CanExecuteSetAsStartupScreen();
            e.Handled = true;
        }

        void OnCanExecuteRedo(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_ScreenEditorCommands.CanExecuteRedo();
            e.Handled = true;
        }

        void OnRedo(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            m_ScreenEditorCommands.Redo();
            e.Handled = true;
        }

        void OnProperties(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            m_ScreenEditorCommands.Properties();
            e.Handled = true;
        }

        void OnSetAsStartupScreen(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            m_ScreenEditorCommands.SetAsStartupScreen();
            e.Handled = true;
        }

        void OnSaveScreenAsTemplate(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            m_ScreenEditorCommands.SaveScreenAsTemplate();
            e.Handled = true;
        }

        void OnSaveScreenAsProjectScreenTemplate(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            m_ScreenEditorCommands.SaveScreenAsProjectScreenTemplate();
            e.Handled = true;
        }
        /// <summary>
        /// Read and written through the dependency property system, so bindings see changes made by
        /// the constructor.
        /// </summary>
        public Visibility IsSaveAsTemplateAllowed
            {
                get { return (Visibility)GetValue(IsSaveAsTemplateAllowedProperty); }
                set { SetValue(IsSaveAsTemplateAllowedProperty, value); }
            }

        public Visibility IsSaveProjectScreenTemplateAllowed
        {
            get { return (Visibility)GetValue(IsSaveProjectScreenTemplateAllowedProperty); }
            set { SetValue(IsSaveProjectScreenTemplateAllowedProperty, value); }
        }

        private static Visibility GetSaveAsTemplateVisibility()
        {
            // A missing security service hides the item, so the template entry defaults to hidden
            // rather than shown.
            IFeatureSecurityServiceIde securityService = ServiceContainerCF.GetServiceSafe<IFeatureSecurityServiceIde>();
            if (securityService == null)
            {
                return Visibility.Collapsed;
            }

            // Visible only when SaveAsTemplateFeature is activated; any other answer collapses the
            // item, removing it from layout rather than leaving a gap.
            if (securityService.IsActivated<SaveAsTemplateFeature>())
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Same rule as the plain template item, gated instead on
        /// ProjectScreenTemplateFeature.
        /// </summary>
        private static Visibility GetAdminProjectScreenTemplateVisibility()
        {
            IFeatureSecurityServiceIde securityService = ServiceContainerCF.GetServiceSafe<IFeatureSecurityServiceIde>();
            if(securityService == null)
            {
                return Visibility.Collapsed;
            }

            if(securityService.IsActivated<ProjectScreenTemplateFeature>())
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        void OnShowTerminal(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            m_ScreenEditorCommands.ShowTerminalAround();
            e.Handled = true;
        }

        void OnGridPopup(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // The dialog receives the same commands object the menu uses, so grid changes go
            // through the editor.
            GridSettingsDialog gridSettingsDialog = new GridSettingsDialog(m_ScreenEditorCommands);
            IWindowService windowService = ServiceContainerCF.GetServiceSafe<IWindowService>();
            // An owner is set only when a window service is registered; without one the dialog is
            // shown with no owner.
            if (windowService != null)
            {
                windowService.SetOwner(gridSettingsDialog);
            }            
            // ShowDialog blocks until the dialog closes, and only then is the event marked
            // handled.
            gridSettingsDialog.ShowDialog();
            e.Handled = true;
        }
    }
}
