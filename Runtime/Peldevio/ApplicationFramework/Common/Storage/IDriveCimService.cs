namespace Peldevio.ApplicationFramework.Common.Storage
{
    /// <summary>
    /// Finds the panel's drives through the operating system's management interface.
    /// </summary>
    public interface IDriveCimService
    {
        IDriveInfoWrapper[] GetDrives();

        /// <summary>
        /// Gets the drive letter of the removable device of the requested kind, or null when none is plugged in.
        /// </summary>
        string GetDriveLetter(ScriptRequest scriptRequest);
    }
}
