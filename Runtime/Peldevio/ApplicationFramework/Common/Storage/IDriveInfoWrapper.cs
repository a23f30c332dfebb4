using System.IO;

namespace Peldevio.ApplicationFramework.Common.Storage
{
    /// <summary>
    /// A drive of the panel as the storage selector lists it.
    /// </summary>
    public interface IDriveInfoWrapper
    {
        /// <summary>
        /// Gets the drive's name (its root, e.g. "E:").
        /// </summary>
        string Name { get; }

        DriveType DriveType { get; }

        /// <summary>
        /// Gets the plug-and-play id of the device the drive is on ("USB...", "SD...").
        /// </summary>
        string PNDDeviceId { get; }

        long AvailableFreeSpace { get; }

        long TotalSize { get; }

        string VolumeLabel { get; }
    }
}
