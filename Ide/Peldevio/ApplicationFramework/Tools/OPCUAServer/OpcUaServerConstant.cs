namespace Peldevio.ApplicationFramework.Tools.OPCUAServer
{
    /// <summary>
    /// The cross reference category the OPC UA server metadata is filed under.
    /// </summary>
    internal static class OpcUaServerConstant
    {
        public const string NAMESAPCE = "NAMESAPCE";
    }
}
