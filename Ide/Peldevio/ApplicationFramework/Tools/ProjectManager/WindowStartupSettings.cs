/*
 * Holds a window's bounds rectangle and WPF window state as settable properties.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public class WindowStartupSettings
    {
        public Rect Location { get; set; }
        public WindowState WindowState { get; set; }
    }
}
