namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Results of formatting an external storage card
    /// </summary>
    public enum FormatExternalStorageCardResult
    {
        /// <summary>
        /// Card formatted correctly
        /// </summary>
        Ok = 0,

        /// <summary>
        /// Card not present in device
        /// </summary>
        NotPresent,

        /// <summary>
        /// Card is write-protected
        /// </summary>
        WriteProtected,

        /// <summary>
        /// Card was not formatted as exFAT
        /// </summary>
        NotExFatFormatted,

        /// <summary>
        /// Generic error occurred while formatting
        /// </summary>
        Error,

        // The names the SD card service uses for the same results.
        FormatOK = Ok,
        ExternalStorageWasNotFoundOnHardDisk = NotPresent
    }
}
