/*
 * Collects Win32 window message identifiers and MK_ mouse-key state flags as integer constants
 * whose values match the Win32 constants of the same names.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Window message constants.
    /// </summary>
    public static class WindowMessages
    {
        public const int WM_ACTIVATE = 0x0006;
        /// <summary>
        /// WA_ACTIVE is not a message but a value found in the low word of wParam for WM_ACTIVATE.
        /// </summary>
        public const int WA_ACTIVE = 1;
        public const int WM_CLOSE = 0x0010;
        public const int WM_ACTIVATEAPP = 0x001C;
        public const int WM_NCACTIVATE = 0x0086;
        public const int WM_CHILDACTIVATE = 0x0022;
        public const int WM_WINDOWPOSCHANGING = 0x0046;
        public const int WM_WINDOWPOSCHANGED = 0x0047;
        public const int WM_KEYDOWN = 0x0100;
        public const int WM_KEYUP = 0x0101;
        public const int WM_CHAR = 0x0102;
        public const int WM_SYSKEYDOWN = 0x0104;
        public const int WM_SYSKEYUP = 0x0105;
        public const int WM_SYSCHAR = 0x0106;
        /// <summary>
        /// Mouse messages start at 0x0200; for button and move messages, wParam carries the MK_
        /// flags below as a bit mask.
        /// </summary>
        public const int WM_MOUSEMOVE = 0x0200;
        public const int WM_LBUTTONDOWN = 0x0201;
        public const int WM_LBUTTONUP = 0x0202;
        public const int WM_LBUTTONDBLCLK = 0x0203;
        public const int WM_RBUTTONDOWN = 0x0204;
        public const int WM_RBUTTONUP = 0x0205;
        public const int WM_RBUTTONDBLCLK = 0x0206;
        public const int WM_MBUTTONDOWN = 0x0207;
        public const int WM_MBUTTONUP = 0x0208;
        public const int WM_MBUTTONDBLCLK = 0x0209;
        public const int WM_MOUSEWHEEL = 0x020A;
        public const int WM_PARENTNOTIFY = 0x0210;

        /// <summary>
        /// Each MK_ value is a single bit, so flags combine with OR and test with AND; for example,
        /// MK_LBUTTON | MK_CONTROL is 0x0009.
        /// </summary>
        public const int MK_LBUTTON = 0x0001;
        public const int MK_RBUTTON = 0x0002;
        public const int MK_SHIFT = 0x0004;
        public const int MK_CONTROL = 0x0008;
        public const int MK_MBUTTON = 0x0010;
        public const int MK_XBUTTON1 = 0x0020;
        public const int MK_XBUTTON2 = 0x0040;
    }
}
