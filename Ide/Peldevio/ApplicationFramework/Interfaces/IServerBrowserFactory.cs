namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract ServerBrowserFactory implements (registered by the server browser tool); the member its callers use.
    /// </summary>
    public interface IServerBrowserFactory
    {
        IServerBrowser CreateServerBrowser(IDataSourceContainer controller, bool performSynchronization = false, bool keepStructure = false);
    }
}
