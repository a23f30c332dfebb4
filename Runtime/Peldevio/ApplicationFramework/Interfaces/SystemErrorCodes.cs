namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Win32 system error codes, as they stand in the low word of an exception's HResult
    /// </summary>
    public enum SystemErrorCodes
    {
        /// <summary>
        /// There is not enough space on the disk
        /// </summary>
        ERROR_DISK_FULL = 112
    }
}
