namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The buttons a message box shows. The values match <see cref="System.Windows.Forms.MessageBoxButtons"/>.
    /// </summary>
    public enum PeldevioMessageBoxButtons
    {
        /// <summary>OK</summary>
        OK = 0,
        /// <summary>OK</summary>
        Ok = OK,
        /// <summary>OK only</summary>
        OKOnly = OK,
        /// <summary>OK and Cancel</summary>
        OKCancel = 1,
        /// <summary>OK and Cancel</summary>
        OkCancel = OKCancel,
        /// <summary>Abort, Retry and Ignore</summary>
        AbortRetryIgnore = 2,
        /// <summary>Yes, No and Cancel</summary>
        YesNoCancel = 3,
        /// <summary>Yes and No</summary>
        YesNo = 4,
        /// <summary>Retry and Cancel</summary>
        RetryCancel = 5,
        /// <summary>Allow and Deny</summary>
        AllowDeny = 6,
        /// <summary>OK and View log</summary>
        OKViewLog = 7
    }
}
