namespace Peldevio.ApplicationFramework.Tools.OPCUAServer
{
    /// <summary>
    /// The names of the OPC UA server settings' project item metadata.
    /// </summary>
    internal static class OpcUaServerPropertyConstants
    {
        public const string OPCUA = "OPCUA";
        public const string OPCUASERVER = "OPCUASERVER";
    }
}
