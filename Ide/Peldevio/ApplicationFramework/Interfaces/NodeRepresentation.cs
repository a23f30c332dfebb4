namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// How a browsed OPC UA node is shown.
    /// </summary>
    public enum NodeRepresentation
    {
        Node,
        Folder
    }
}
