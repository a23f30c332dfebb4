/*
 * Holds a fixed snapshot of one drive's properties, set once through the internal constructor and
 * exposed read-only through IDriveInfoWrapper. Nothing is queried or recalculated after
 * construction, so values such as the free space reflect the moment the object was built and never
 * change. The volume label is optional and stays null when the caller leaves it out.
 */
using System.IO;
using Peldevio.ApplicationFramework.Common.Storage;

internal class CimDriveInfo : IDriveInfoWrapper
{
    private readonly string name;
    private readonly DriveType driveType;
    private readonly string pnpDeviceId;
    private readonly long availableFreeSpace;
    private readonly long totalSize;
    private readonly string volumeLabel;

    internal CimDriveInfo(string name, DriveType driveType, string pnpDeviceId, long availableFreeSpace, long totalSize, string volumeLabel = null)
    {
        this.name = name;
        this.driveType = driveType;
        this.pnpDeviceId = pnpDeviceId;
        this.availableFreeSpace = availableFreeSpace;
        this.totalSize = totalSize;
        this.volumeLabel = volumeLabel;
    }

    public string Name
    {
        get { return name; }
    }

    public DriveType DriveType
    {
        get { return driveType; }
    }

    public string PNDDeviceId
    {
        get { return pnpDeviceId; }
    }

    public long AvailableFreeSpace
    {
        get { return availableFreeSpace; }
    }

    public long TotalSize
    {
        get { return totalSize; }
    }

    public string VolumeLabel
    {
        get { return volumeLabel; }
    }
}
