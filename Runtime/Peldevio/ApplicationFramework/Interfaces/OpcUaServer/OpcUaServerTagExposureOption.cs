namespace Peldevio.ApplicationFramework.Interfaces.OpcUaServer
{
    /// <summary>
    /// Which tags the OPC UA server publishes, and the access it gives to them.
    /// </summary>
    public enum OpcUaServerTagExposureOption
    {
        None,
        All,
        Selected,
        PublishBasedOnChild,
        NoAccess,
        ReadOnly,
        FullAccess
    }
}
