using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;

using Peldevio.ApplicationFramework.Interfaces;

using OpenNETCF.Windows.Forms;
using Environment = System.Environment;
using Peldevio.ApplicationFramework.Common.Runtime;
using Microsoft.WindowsCE.Forms;
using PlatformID = System.PlatformID;

namespace Peldevio.ApplicationFramework.Common.MessageFilter
{
    /// <summary>
    /// Base Message filter implement Beep functionality 
    /// </summary>
    public abstract class BeepMessageFilterBase : IMessageFilter
    {
        private const int GWL_ID = -12;
        private const int GWL_STYLE = -16;
        private const int GWL_EXSTYLE = -20;

        private const int WM_LBUTTONDBLCLK = 0x0203;

        /// <summary>
        /// The GetWindowLong function retrieves information about the specified window. 
        /// The function also retrieves the 32-bit (long) value at the specified offset into the extra window memory.
        /// </summary>
        /// <param name="hWnd">The window handle.</param>
        /// <param name="nIndex">The index.</param>
        /// <returns>Returns the requested 32-bit value.</returns>
        [DllImport("coredll.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
        static extern int GetWindowLongCE(IntPtr hWnd, int nIndex);

        /// <summary>
        /// The GetWindowLong function retrieves information about the specified window. 
        /// The function also retrieves the 32-bit (long) value at the specified offset into the extra window memory.
        /// </summary>
        /// <param name="hWnd">The window handle.</param>
        /// <param name="nIndex">The index.</param>
        /// <returns>Returns the requested 32-bit value.</returns>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
        static extern IntPtr GetWindowLongDesktop(IntPtr hWnd, int nIndex);

        [DebuggerStepThrough]
        protected virtual bool PreFilterMessage(Int32 message, IntPtr lParam, IntPtr handle)
        {
            if(message == WindowMessages.WM_LBUTTONDOWN || message == WM_LBUTTONDBLCLK)
            {
                if (!PeldevioFormsWithHandles.GetControlFromHandle(handle, out var sender, out var target))
                {
                    if (!IsWindowsButton(handle))
                    {
                        Beep();
                    }

                    return false;
                }

                if (sender != target)
                {
                    Beep();
                    return false;
                }

                if (!(sender is IFormObject form))
                {
                    return false;
                }

                var xPos = GetLowerWord(lParam);
                var yPos = GetHigherWord(lParam);

                if (!ShouldBeepInner(form, xPos, yPos))
                {
                    return false;
                }

                Beep();
            }
            else if (message == WindowMessages.WM_KEYDOWN)
            {
                Beep();
            }

            return false;
        }

        private static bool ShouldBeepInner(IFormObject form, int xPos, int yPos)
        {
            var formObject = form.GetTopMostObjectUnderMouse(new Point(xPos, yPos)) as IBeepable;
            return formObject != null && formObject.ShouldBeep;
        }


        private bool IsWindowsButton(IntPtr handle)
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return GetWindowLongCE(handle, GWL_ID) != 0;
            }
            return GetWindowLongDesktop(handle, GWL_ID) != IntPtr.Zero;
        }

        private static void Beep()
        {
            var keyBeep = ((ISettings)GlobalsBase.Instance).SystemSettings.KeyBeep;

            if (!keyBeep)
            {
                return;
            }

            // only support CE, because currently no Legacy API for NET Windows
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                BeHwApiProvider.LegacyToBeIncorporatedWithinIBeHwApiInTheLongRun.BeHwApiEx.Beep(4000, 10);
            }
        }

        protected static int GetLowerWord(IntPtr value)
        {
            return unchecked((int) (value.ToInt64() & 0xFFFF));
        }

        protected static int GetHigherWord(IntPtr value)
        {
            return unchecked((int) ((value.ToInt64() & 0xFFFF0000) >> 16));
        }

        [DebuggerStepThrough]
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            return PreFilterMessage(m.Msg, m.LParam, m.HWnd);
        }
    }
}
