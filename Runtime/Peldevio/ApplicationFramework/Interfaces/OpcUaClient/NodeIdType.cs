namespace Peldevio.ApplicationFramework.Interfaces.OpcUaClient
{
    /// <summary>
    /// How the identifier of an OPC UA node is given.
    /// </summary>
    public enum NodeIdType
    {
        Numeric = 0,
        String = 1
    }
}
