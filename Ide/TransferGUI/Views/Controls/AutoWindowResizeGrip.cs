using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Runtime.InteropServices;

namespace TransferGUI.Views.Controls
{
    internal class AutoWindowResizeGrip : ResizeGrip
    {

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImportAttribute("user32.dll")]
        private static extern bool ReleaseCapture();

        private enum ResizeEdge : uint
        {
            Left = 0xF001, Right = 0xF002,
            Top = 0xF003, TopLeft = 0xF004, TopRight = 0xF005,
            Bottom = 0xF006, BottomLeft = 0xF007, BottomRight = 0xF008,
        }

        private const uint WM_NCLBUTTONDOWN = 0xA1;
        private const uint HTCAPTION = 0x2;
        private const uint WM_SYSCOMMAND = 0x0112;

        public AutoWindowResizeGrip()
        {
            Cursor = Cursors.SizeNWSE;
            MouseDown += delegate (object sender, MouseButtonEventArgs e)
            {
                // WPF holds mouse capture after a press, so releasing it lets Windows take the
                // caption-drag message and move the window.
                ReleaseCapture();
                // The handle is null when the grip is not hosted in a window, and then nothing is
                // sent.
                var hwnd = PresentationSource.FromVisual((Visual)sender) as HwndSource;
                if (hwnd != null)
                    SendMessage(hwnd.Handle, WM_NCLBUTTONDOWN, (IntPtr)HTCAPTION, IntPtr.Zero);
            };
            // Preview handlers tunnel, so this runs before the MouseDown handler above, and marking
            // it handled keeps that handler from then moving the window. The WM_SYSCOMMAND with the
            // bottom-right edge value asks Windows to resize the window from that corner.
            PreviewMouseLeftButtonDown += delegate (object sender, MouseButtonEventArgs e)
            {
                var hwnd = PresentationSource.FromVisual((Visual)sender) as HwndSource;
                if (hwnd != null)
                    SendMessage(hwnd.Handle, WM_SYSCOMMAND, (IntPtr)((int)ResizeEdge.BottomRight), IntPtr.Zero);
                e.Handled = true;
            };
        }
    }
}
