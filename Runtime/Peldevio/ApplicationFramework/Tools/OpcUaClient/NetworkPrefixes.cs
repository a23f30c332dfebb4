namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    /// <summary>
    /// The prefix that marks a tag address as an OPC UA node id ("ns=Namespace;...");
    /// an address without it is a browse name in the default namespace.
    /// </summary>
    internal static class NetworkPrefixes
    {
        internal const string OpcUa = "ns=";
    }
}
