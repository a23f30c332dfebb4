// Stand-in for the Actipro Docking containers (Workspace, TabbedMdiHost, TabbedMdiContainer, DockingWindowContainerBase; not served): tab controls that hold the open docking windows.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using ActiproSoftware.Windows.Controls.Docking.Primitives;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/docking", "ActiproSoftware.Windows.Controls.Docking")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/docking", "ActiproSoftware.Windows.Controls.Docking.Primitives")]

namespace ActiproSoftware.Windows.Controls.Docking.Primitives
{
    public abstract class DockingWindowContainerBase : TabControl
    {
        /// <summary>A window is removed from its container when it closes; an empty floating container closes its window.</summary>
        internal void Remove(DockingWindow window)
        {
            Items.Remove(window);
        }
    }

    /// <summary>Holds the docking windows that are docked beside the workspace, or floating.</summary>
    public class ToolWindowContainer : DockingWindowContainerBase
    {
    }

    /// <summary>The window switcher (Ctrl+Tab) of a dock site: lists the open windows and activates the chosen one.</summary>
    public class SwitcherBase
    {
        public DockingWindow Next(DockSite dockSite)
        {
            var open = dockSite.OpenWindows;
            if (open.Count == 0)
            {
                return null;
            }

            var index = open.IndexOf(dockSite.ActiveWindow);
            var next = open[(index + 1) % open.Count];
            next.Activate();
            return next;
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Docking
{
    [ContentProperty("Content")]
    public class Workspace : ContentControl
    {
    }

    [ContentProperty("Content")]
    public class TabbedMdiHost : ContentControl
    {
        public static readonly DependencyProperty HasTabCloseButtonsProperty =
            DependencyProperty.Register("HasTabCloseButtons", typeof(bool), typeof(TabbedMdiHost), new FrameworkPropertyMetadata(true));

        public bool HasTabCloseButtons
        {
            get { return (bool)GetValue(HasTabCloseButtonsProperty); }
            set { SetValue(HasTabCloseButtonsProperty, value); }
        }
    }

    public class TabbedMdiContainer : DockingWindowContainerBase
    {
        public DockingWindow SelectedWindow
        {
            get { return SelectedItem as DockingWindow; }
        }
    }
}
