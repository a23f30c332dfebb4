using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Storage
{
    /// <summary>
    /// Names the storage client uses for the SD card and for database copies it checks.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The root of the SD card; a storage folder below it is lost when the card is missing.
        /// </summary>
        internal const string SdCardDriveLetter = TerminalHelper.FirstStorageCardPath;

        /// <summary>
        /// Put before a provider's file extension, so that a copied database carries the name the provider opens.
        /// </summary>
        internal const string UpgradeFileExtension = ".";
    }
}
