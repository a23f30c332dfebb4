/*
 * A text box for display only, which cannot take focus, react to the mouse, or keep a text
 * selection. It hands focus to its parent, drops all left-button and mouse-move messages, and
 * passes every other message to the base handler before clearing any selection that remains.
 */
using System;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling
{
    internal sealed class ReadOnlyNoSelectionTextBox : TextBox
    {
        private const int WM_SETFOCUS = 0x0007;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_LBUTTONDBLCLK = 0x0203;
        private const int WM_MOUSEMOVE = 0x0200;
        private const int EM_GETSEL = 0x00B0;

        public ReadOnlyNoSelectionTextBox()
        {
            ReadOnly = true;
            TabStop = false;
            ShortcutsEnabled = false;
            HideSelection = true;
            Cursor = Cursors.Arrow;
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_SETFOCUS:
                    // Hands focus to the parent instead of taking it; with no parent, the message
                    // is dropped.
                    if (Parent != null) Parent.Focus();
                    return;

                case WM_LBUTTONDOWN:
                case WM_LBUTTONUP:
                case WM_LBUTTONDBLCLK:
                case WM_MOUSEMOVE:
                    return;

                default:
                    base.WndProc(ref m);
                    if (m.Msg != EM_GETSEL && SelectionLength > 0)
                        BeginInvoke(new Action(DeselectAll));
                    break;
            }
        }
    }
}
