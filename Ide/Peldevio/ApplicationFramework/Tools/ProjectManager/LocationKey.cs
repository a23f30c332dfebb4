namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The locations the transfer program fetches from, by the names TransferCopierBase writes
    /// into its args file (every key but the black-listed ones becomes a fetch entry).
    /// </summary>
    public enum LocationKey
    {
        ProjectRoot,
        ProjectConfiguration,
        ClientBinaries,
        Scripts,
        TransferClient,
        X2Databases
    }
}
