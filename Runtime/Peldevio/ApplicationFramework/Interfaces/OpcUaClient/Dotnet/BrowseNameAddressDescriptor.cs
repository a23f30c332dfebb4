namespace Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet
{
    /// <summary>
    /// An address given by the browse name of the node.
    /// </summary>
    public class BrowseNameAddressDescriptor : OpcUaAddressDescriptor
    {
        public BrowseNameAddressDescriptor(string namespaceValue, string browseName)
            : base(true, namespaceValue)
        {
            BrowseName = browseName;
        }

        public string BrowseName { get; }
    }
}
