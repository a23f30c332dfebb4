using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Dockable tool window with an icon.
    /// </summary>
    public interface IToolWindow : WindowManagement.IWindow
    {
        ImageSource ImageSource { get; }

        /// <summary>
        /// The content, or null while it has not been created yet.
        /// </summary>
        System.Windows.FrameworkElement Content { get; }

        /// <summary>
        /// Whether the window stays open when the IDE runs without its main window; the manager
        /// closes the others and marks them IsClosedDueToHeadless to open them again.
        /// </summary>
        bool IsAvailableWhenHeadless { get; }
        bool IsClosedDueToHeadless { get; set; }
    }
}
