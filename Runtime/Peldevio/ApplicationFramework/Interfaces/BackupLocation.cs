namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Where the backup action writes the databases on a panel, as the backup action editor offers it.
    /// The editor stores it as the name of a backup target; older projects stored it by name too.
    /// </summary>
    public enum BackupLocation
    {
        Internal = 0,
        MemoryCard,
        SDCard,
        SelectAtRuntime,
        AppData,
        USB,
        Network,
        PC,
        PerformanceDevice
    }
}
