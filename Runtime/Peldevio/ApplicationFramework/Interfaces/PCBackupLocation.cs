namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Where the backup action writes the databases on a PC, as the backup action editor offers it.
    /// The editor stores it as the name of a backup target; older projects stored it by name too.
    /// </summary>
    public enum PCBackupLocation
    {
        FileDirectory = 0,
        DecideAtRuntime,
        Network,
        PC,
        PD
    }
}
