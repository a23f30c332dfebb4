namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This interface provides the ability for components to have a property called DataConnection
    /// that can be connected to any other component that exposes a value.
    /// </summary>
    public interface IDataConnection
    {
        /// <summary>
        /// Gets or sets the connection string to the Runtime DataItem.
        /// </summary>
        string DataItem { get; set; }
    }
}
