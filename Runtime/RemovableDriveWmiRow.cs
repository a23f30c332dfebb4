/// <summary>
/// Fixed pairing of a disk name with one of its partitions, each stored as given without checks.
/// </summary>
internal sealed class RemovableDriveWmiRow
{
    private readonly string _diskName;
    private readonly RemovableDrive _partition;

    public RemovableDriveWmiRow(string diskName, RemovableDrive partition)
    {
        _diskName = diskName;
        _partition = partition;
    }

    public string DiskName => _diskName;

    public RemovableDrive Partition => _partition;
}
