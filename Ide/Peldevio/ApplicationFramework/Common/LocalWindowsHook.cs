/*
 * Lets a subclass watch or swallow the Windows messages of this application before they are
 * dispatched to their controls. Install registers the instance with Application.AddMessageFilter,
 * which routes each message through PreFilterMessage to the virtual FilterMessage. Uninstall
 * removes the same instance. The base FilterMessage blocks nothing. Subclasses also get
 * ClientToScreen and helpers that split a message parameter into its low and high 16-bit words.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Common
{
    public class LocalWindowsHook : IMessageFilter
    {
        #region POINT structure
        /// <summary>
        /// The sequential layout of two 32-bit ints matches the native POINT, so it can be passed
        /// by ref to ClientToScreen.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
            public struct POINT
        {
            public int X;
            public int Y;

            public POINT(int x, int y)
            {
                X = x;
                Y = y;
            }

            /// <summary>
            /// These implicit conversions let callers pass and receive System.Drawing.Point without
            /// copying fields by hand.
            /// </summary>
            public static implicit operator Point(POINT p)
            {
                return new Point(p.X, p.Y);
            }

            public static implicit operator POINT(Point p)
            {
                return new POINT(p.X, p.Y);
            }
        }
        #endregion

        #region Windows function imports

        /// <summary>
        /// Converts the point in place from client coordinates of hWnd to screen coordinates, and
        /// returns false on failure.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ClientToScreen")]
        protected static extern bool ClientToScreen(IntPtr hWnd, ref POINT lpPoint);

        #endregion

        #region IMessageFilter Members

        /// <summary>
        /// Return true to consume the message so it is not dispatched; the default false lets every
        /// message through.
        /// </summary>
        protected virtual bool FilterMessage(ref Message message)
        {
            return false;
        }

        bool IMessageFilter.PreFilterMessage(ref Message message)
        {
            return FilterMessage(ref message);
        }

        #endregion

        #region Public methods


        /// <summary>
        /// Installs the IMessageFilter into the Message pipeline.
        /// </summary>
        public void Install()
        {
            Application.AddMessageFilter(this);
        }

        /// <summary>
        /// Uninstalls the IMessageFilter from the Message pipeline.
        /// </summary>
        public void Uninstall()
        {
            Application.RemoveMessageFilter(this);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Gets the loword.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected uint GetLowerWord(IntPtr value)
        {
            // The mask keeps bits 0–15; for example 0x00120034 gives 0x34.
            return (uint)(value.ToInt64() & 0xffff);
        }

        /// <summary>
        /// Gets the higherword.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected uint GetHigherWord(IntPtr value)
        {
            // Bits 16–31 are masked and shifted down, and anything above bit 31 is dropped; for
            // example 0x00120034 gives 0x12.
            return (uint)((value.ToInt64() & 0xffff0000) >> 0x10);
        }
        #endregion
    }
}
