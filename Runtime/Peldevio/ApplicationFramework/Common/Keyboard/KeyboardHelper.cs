/*
 * Drives an external on-screen keyboard process by filling in the hooks of KeyboardHelperBase,
 * while the IME and Windows layout hooks do nothing. Show, hide and close each first look for a
 * running host process named after the executable path, and that path depends on whether the Wow64
 * keyboard executable exists on disk. Show either starts the host or sends a FirstTimeActivation
 * message to its main window, then brings back the window that was in front before. Hide sends the
 * same message with a different wParam. Close kills the host and then every OnScreenKeyboardPC
 * process. The attributes register the class with the platform factory for targets and simulation,
 * and copy the keyboard executable and layouts to the output.
 */
using Peldevio.ApplicationFramework.Interfaces;
using log4net;

using Core.Api.DI.PlatformFactory;
using Core.Api.ProjectOutput;

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Peldevio.ApplicationFramework.Common.Keyboard
{
    /// <summary>
    /// This class encapsulates operation that must be made when an On-Screen-keyboard gets visible, so it can be used with standard edit controls.
    /// </summary>
    [PlatformFactory(typeof(KeyboardHelper), typeof(IKeyboardHelper))]
    [PlatformFactoryUsage] // Used on any target platform
    [PlatformFactorySimulationUsage] // Used for simulation
    [CopyToOutput("OnScreenKeyboardPC.exe")]
    [CopyToOutput("KeyboardLayouts\\Numeric.kbl", true)]
    [CopyToOutput("KeyboardLayouts\\NumericHex.kbl", true)]
    [CopyToOutput("KeyboardLayouts\\NumericIP.kbl", true)]
    public class KeyboardHelper : KeyboardHelperBase
    {
        #region Private fields

        /// <summary>
        /// Represents an static instance of <see cref="ILog"/> to do log operations.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(KeyboardHelper));

        #endregion Private fields

        #region Properties

        /// <summary>
        /// Gets the <see cref="ILog"/> that can be used by all inheriting classes to do log operations.
        /// </summary>
        protected override ILog Log
        {
            // Returns the one static logger shared by every instance, so base class logging is
            // written under the KeyboardHelper logger.
            get
            {
                return log;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Passes the key string to Windows Forms SendKeys, which sends it to the active
        /// application; the string uses the SendKeys key syntax.
        /// </summary>
        protected override void SendKeys(string key)
        {
            System.Windows.Forms.SendKeys.Send(key);
        }

        /// <summary>
        /// Returns the <see cref="Process"/>es that are currently active to provide keyboard for the current display.
        /// </summary>
        /// <returns>The <see cref="Process"/>es that are currently active to provide keyboard for the current display.</returns>
        protected override Process[] GetKeyboardProcesses()
        {
            // Looks processes up by the base class KeyboardProcessName and returns an empty array
            // when none is running.
            return Process.GetProcessesByName(KeyboardProcessName);
        }


        /// <summary>
        /// These hooks and the ones up to TryChangePreloadedIme do nothing; the two Boolean hooks
        /// return false, so the base class never sees an IME change as needed or made.
        /// </summary>
        protected override void ActivateIme()
        {
            return;
        }

        protected override void DeactivateIme()
        {
            return;
        }

        protected override void SetWindowsOnScreenKeyboardLayout(IKeyboardLayoutInfo keyboardLayoutInfo)
        {
            return;
        }

        protected override void ActivateWindowsOnScreenKeyboardLayout(String hkl)
        {
            return;
        }

        protected override void SyncWindowsOnScreenKeyboardWithImeInputMode()
        {
            return;
        }

        protected override Boolean IsChangeOfPreloadedImeNeeded(IKeyboardLayoutInfo keyboardLayoutInfo)
        {
            return false;
        }

        protected override Boolean TryChangePreloadedIme(IKeyboardLayoutInfo keyboardLayoutInfo, bool askUserForPermission)
        {
            return false;
        }

        protected override void HideWindowsOnScreenKeyboard()
        {
            // With no running host there is nothing to hide, so the method returns without sending
            // anything.
            Process oskHost = GetVisibleOskHost();
            if (oskHost == null)
                return;

            // The wParam depends on the Wow64 file check: 2 when the file exists, 3 when it does
            // not.
            if (IsChildWindowVisible())
            {
                base.NativeAPI.SendMessage(oskHost.MainWindowHandle, (UInt32)KeyboardProcessMessages.FirstTimeActivation, new IntPtr(2), IntPtr.Zero);
            }
            else
            {
                base.NativeAPI.SendMessage(oskHost.MainWindowHandle, (UInt32)KeyboardProcessMessages.FirstTimeActivation, new IntPtr(3), IntPtr.Zero);
            }
        }

        protected override void CloseWindowsOnScreenKeyboard()
        {
            Process oskHost = GetVisibleOskHost();
            if (oskHost == null)
                return;

            // The host found above is killed first; the sweep after it also catches any other
            // processes named OnScreenKeyboardPC.
            oskHost.Kill();

            killAllOskProcesses();
        }

        protected override void ShowWindowsOnScreenKeyboard(String message)
        {
            Process oskHost = GetVisibleOskHost();
            if (oskHost != null)
            {
                // The current foreground window is saved here and set back to the front after
                // activation.
                var previouslyFocusedWindow = base.NativeAPI.GetForegroundWindow();

                if (IsChildWindowVisible())
                {
                    startOskChildWindow(true);
                }
                else
                {
                    base.NativeAPI.SendMessage(oskHost.MainWindowHandle, (UInt32)KeyboardProcessMessages.FirstTimeActivation, new IntPtr(4), IntPtr.Zero);
                }

                base.NativeAPI.SetForegroundWindow(previouslyFocusedWindow);
            }
            else
            {
                // No host is running, so one is started; when the Wow64 file exists, the start
                // goes through ShellExecute.
                startOskChildWindow(IsChildWindowVisible());
            }
        }

        private void killAllOskProcesses()
        {
            try
            {
                // The first exception, for example from a process that has already exited, ends
                // the loop and is logged, and later processes are left running.
                Process[] oskProcesses = Process.GetProcessesByName("OnScreenKeyboardPC");
                for (Int32 i = 0; i < oskProcesses.Length; i++)
                    oskProcesses[i].Kill();
            }
            catch (Exception ex)
            {
                Log.Error("Could not kill all OnScreenKeyboardHost processes.", ex);
            }
        }

        private void startOskChildWindow(bool useShellExecute)
        {
            // On a 64-bit OS the useShellExecute flag is ignored and the shell command always runs
            // with file system redirection turned off.
            if (Environment.Is64BitOperatingSystem)
            {
                tryShowDynamicKeyboardNative();
                return;
            }

            if (useShellExecute)
            {
                base.NativeAPI.ShellExecute(IntPtr.Zero, "open", getStartOskCommand(), null, null, ShowCommands.SW_SHOWNORMAL);
                return;
            }

            Process.Start(getOskHostPath());
        }

        private Boolean IsChildWindowVisible()
        {
            // True when the file at the Wow64 path exists; this one check picks the path, the
            // command string and the wParam across the class.
            return File.Exists(Keyboard.Settings.KeyboardExecutablePathWithWow64);
        }

        private String getOskHostPath()
        {
            return (IsChildWindowVisible() ? Keyboard.Settings.KeyboardExecutablePathWithWow64 : Keyboard.Settings.KeyboardExecutablePath);
        }

        private String getStartOskCommand()
        {
            return (IsChildWindowVisible() ? "ShowOnScreenKeyboard(-KickOff\u0000)" : "ShowOnScreenKeyboard(-KickOff)");
        }

        private void tryShowDynamicKeyboardNative()
        {
            IntPtr ptr = default(IntPtr);
            // Turning off redirection lets a 32-bit process reach the native system directory; the
            // token written to ptr is needed to turn it back on.
            Boolean disableWow64RedirectSucceeded = base.NativeAPI.Wow64DisableWow64FsRedirection(ref ptr);

            try
            {
                base.NativeAPI.ShellExecute(IntPtr.Zero, "open", getStartOskCommand(), null, null, ShowCommands.SW_SHOWNORMAL);
            }
            finally
            {
                // Redirection is reverted only if it was turned off, and in finally so it is
                // restored even when ShellExecute throws.
                if (disableWow64RedirectSucceeded)
                    base.NativeAPI.Wow64RevertWow64FsRedirection(ptr);
            }
        }

        private Process GetVisibleOskHost()
        {
            // Matches by the executable's file name without its extension and returns the first
            // match, or null when none is found.
            return Process.GetProcessesByName(Path.GetFileNameWithoutExtension(getOskHostPath())).FirstOrDefault();
        }

        #endregion Methods
    }
}
