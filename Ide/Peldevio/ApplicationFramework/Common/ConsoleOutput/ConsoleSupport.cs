using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Common.ConsoleOutput
{
    /// <summary>
    /// Static methods for using a Win32 console window in a Windows Forms application.
    /// <para>Forms application can show a console window using AttachConsole or AllocConsole.</para>
    /// <para>AttachConsole asks Windows to attach the console from the parent process to this WinForms app.
    /// AllocConsole creates a new console window attached to this WinForms app.</para>
    /// <remarks>
    /// "Windows doesn't maintain a count of AttachConsole calls and it is
    ///C++/CLI HOW TO: Create an Application with Both a Graphical User Interface and a Console
    /// http://support.microsoft.com/kb/815545
    /// </remarks>
    /// </summary>
    public static class ConsoleSupport
    {
        /// <summary>
        /// Attach Win32 console window to the process of the WinForms program.
        /// This might be the command window that was used to start the process;
        /// if not, and if there is no existing console window, then a new console window is created.
        /// </summary>
        /// <param name="processId">The process ID of the processs for which to attach the console.</param>
        /// <returns>True if a console is connected to the process, whether new or existing or parent.</returns>
        public static bool AttachConsole(int processId = -1)
        {
            // Try to attach to a console of an existing process.
            // This opens a new window if the parent doesn't have a console.
            if (!NativeApi.AttachConsole(processId))
            {
                // There is no console for this process: just create one.
                return NativeApi.AllocConsole();
            }

            // Reached when attaching succeeded; no new console is allocated.
            return true;
        }

        /// <summary>
        /// Frees the console.
        /// </summary>
        /// <returns></returns>
        public static bool FreeConsole()
        {
            // Detaches from whichever console was attached or allocated. Output written afterwards
            // no longer appears in it.
            return NativeApi.FreeConsole();
        }

        /// <summary>
        /// Native Windows Api.
        /// </summary>
        private static class NativeApi
        {
            /// <summary>
            /// The default processId of -1 is ATTACH_PARENT_PROCESS, meaning the console of the
            /// parent process. SetLastError lets Marshal.GetLastWin32Error report why a call
            /// failed.
            /// </summary>
            [DllImport("Kernel32.dll", SetLastError = true)]
            public static extern bool AttachConsole(int processIdOrFlag);

            /// <summary>
            /// Returns false if the process has no console.
            /// </summary>
            [DllImport("Kernel32.dll", SetLastError = true)]
            public static extern bool FreeConsole();

            /// <summary>
            /// Fails if the process already has a console, which is why attaching is tried first.
            /// </summary>
            [DllImport("Kernel32.dll", SetLastError = true)]
            public static extern bool AllocConsole();
        }
    }
}
