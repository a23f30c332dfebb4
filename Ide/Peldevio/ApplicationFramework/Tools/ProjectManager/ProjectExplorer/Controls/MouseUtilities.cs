using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Controls
{
    /// <summary>
    /// The mouse position while WPF's own (Mouse.GetPosition) is not updated, as during a drag.
    /// </summary>
    internal static class MouseUtilities
    {
        /// <summary>
        /// The cursor's position relative to the given element.
        /// </summary>
        public static Point GetMousePosition(Visual relativeTo)
        {
            GetCursorPos(out Win32Point point);
            return relativeTo.PointFromScreen(new Point(point.X, point.Y));
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetCursorPos(out Win32Point point);

        [StructLayout(LayoutKind.Sequential)]
        private struct Win32Point
        {
            public int X;
            public int Y;
        }
    }
}
