namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface for IDataItemProxyProvider that provides a this[name] indexer.
    /// </summary>
    public interface IDataItemProxyProvider
    {
        /// <summary>
        /// Gets a DataItemProxy by the fully qualified name of the DataItemProxy.
        /// For Example: 'this["localhost.datasource.localhost.item"]'.
        /// </summary>
        IDataItemProxy this[string name] { get; }

        /// <summary>
        /// Gets a DataItemProxy by the fully qualified name of the DataItemProxy who does not 
        /// want to be refreshed its 'Value'.
        /// This Data Item will not respond to the changes caused by the components and 
        /// by the user input.
        /// </summary>
        /// <returns>IDataItemProxy.</returns>
        IDataItemProxy GetNonRefreshedProxy(string name);
    }
}
