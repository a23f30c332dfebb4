namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The SD Card CE Service
    /// </summary>
    public interface ISdCardCeService
    {
        /// <summary>
        /// Check whether an external storage card is present and if so whether it is correctly formatted.
        /// </summary>
        /// <returns>An appropriate response.</returns>
        FormatExternalStorageCardResult IsExternalStorageCardPresent();

        /// <summary>
        /// Returns the available memory on the SD Card
        /// </summary>
        /// <returns>Available memory size</returns>
        ulong GetAvailableMemory();

        /// <summary>
        /// Perform all required runtime project start checks prior to a project being started.
        /// </summary>
        void SdCardProjectStartChecks();

        /// <summary>
        /// Should the DB be stored on the SD Card
        /// </summary>
        /// <param name="settings">The Settings</param>
        /// <returns>True if the DB should be located on SD Card, false otherwise</returns>
        bool ShouldDbBeStoredOnSD(ISettings settings);
    }
}
