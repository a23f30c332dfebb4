using System.Windows;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Interfaces.Keyboard
{
    /// <summary>
    /// Shows and hides the on-screen keyboard for a system dialog, placed by the dialog's screen area.
    /// </summary>
    public static class DialogKeyboardExtensions
    {
        public static void ShowKeyboard(this Window window)
        {
            var point = window.PointToScreen(new Point());
            var area = new System.Drawing.Rectangle((int)point.X, (int)point.Y, (int)window.Width, (int)window.Height);
            KeyboardHelperFactory.KeyboardHelper.ShowFullKeyboard(area);
        }

        public static void HideKeyboard(this Window window)
        {
            KeyboardHelperFactory.KeyboardHelper.HideKeyboard();
        }
    }
}
