namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The answer a message box hands back. The values match <see cref="System.Windows.Forms.DialogResult"/>.
    /// </summary>
    public enum PeldevioDialogResult
    {
        /// <summary>No answer</summary>
        None = 0,
        /// <summary>OK</summary>
        OK = 1,
        /// <summary>OK</summary>
        Ok = OK,
        /// <summary>Cancel</summary>
        Cancel = 2,
        /// <summary>Abort</summary>
        Abort = 3,
        /// <summary>Retry</summary>
        Retry = 4,
        /// <summary>Ignore</summary>
        Ignore = 5,
        /// <summary>Yes</summary>
        Yes = 6,
        /// <summary>No</summary>
        No = 7,
        /// <summary>Allow</summary>
        Allow = 8,
        /// <summary>View the log</summary>
        ViewLog = 9
    }
}
