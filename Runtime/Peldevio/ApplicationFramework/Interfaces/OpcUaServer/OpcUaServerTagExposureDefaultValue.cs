namespace Peldevio.ApplicationFramework.Interfaces.OpcUaServer
{
    /// <summary>
    /// The exposure a tag gets when it has none of its own.
    /// </summary>
    public enum OpcUaServerTagExposureDefaultValue
    {
        Read,
        Publish,
        Exposed
    }
}
