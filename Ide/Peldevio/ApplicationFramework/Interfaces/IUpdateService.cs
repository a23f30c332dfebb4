using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides all update functionalities PeldevioAF has to offer.
    /// </summary>
    public interface IUpdateService
    {
        /// <summary>
        /// Downloads the latest installer and calls CheckVersions to identify if it is a higher version.
        /// </summary>
        /// <returns>True if download and version check is successful and false if the download was aborted or an exception occurs.</returns>
        bool GetLatestVersion();

        /// <summary>
        /// False when updates cannot be made in this installation.
        /// </summary>
        bool IsUpdateSupported { get; }

        /// <summary>
        /// Raised before a newer version is downloaded. A handler may set Cancel to stop the
        /// download.
        /// </summary>
        event CancelEventHandler DownloadingNewerVersion;

        /// <summary>
        /// True when a version newer than the installed one is available.
        /// </summary>
        bool NewerVersionExists { get; }

        /// <summary>
        /// The store entry of the latest version, or null when it is not known.
        /// </summary>
        StoreSoftwareManagerLibrary.StoreSoftwareInfo LatestVersionInformation { get; }
    }
}
