using System.IO;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Common.Keyboard
{
    /// <summary>
    /// Where the keyboard helper finds the on-screen keyboard program: beside the runtime, where the
    /// keyboard helper's CopyToOutput puts it.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// The path of the on-screen keyboard program.
        /// </summary>
        public static string KeyboardExecutablePath
        {
            get { return Path.Combine(PeldevioApplication.StartupPath ?? string.Empty, KeyboardConstants.OnScreenKeyboardExePC); }
        }

        /// <summary>
        /// The path of the on-screen keyboard program as a program under WOW64 sees it; the program's own
        /// folder is not redirected, so it is the same path.
        /// </summary>
        public static string KeyboardExecutablePathWithWow64
        {
            get { return KeyboardExecutablePath; }
        }
    }
}
