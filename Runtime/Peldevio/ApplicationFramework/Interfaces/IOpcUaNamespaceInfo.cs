namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// One OPC UA namespace: the name it goes by in addresses and its URI on the server.
    /// </summary>
    public interface IOpcUaNamespaceInfo
    {
        string Name { get; set; }

        string Uri { get; set; }
    }
}
