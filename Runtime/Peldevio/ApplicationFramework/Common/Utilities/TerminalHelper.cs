/*
 * Reports whether the code runs on Windows CE and which storage card path counts as external. For
 * the path it asks the BeHwApi library whether an internal compact flash card is present.
 */
using System;
using System.Runtime.InteropServices;


namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public static class TerminalHelper
    {
        #region Const Fields

        public const string FirstStorageCardPath = @"\Storage Card";
        public const string SecondStorageCardPath = @"\Storage Card2";

        #endregion

        #region Imports
        [DllImport("BeHwApi")]
        private static extern int IsInternalCompactFlashPresent();
        #endregion

        #region Public Static Properties

        public static bool IsWinCEPlatform
        {
            get { return Environment.OSVersion.Platform == PlatformID.WinCE; }
        }

        public static string ExternalStorageCardPath
        {
            get {
                // Off Windows CE an empty string is returned, and the native library is never
                // called.
                if (!IsWinCEPlatform)
                    return string.Empty;

                // When the native check returns any nonzero value, the second card path is
                // returned; otherwise the first.
                return HasInternalCompactFlash() ? SecondStorageCardPath : FirstStorageCardPath; }
        }
        #endregion

        private static bool HasInternalCompactFlash()
        {
            return IsInternalCompactFlashPresent() != 0;
        }
    }

}
