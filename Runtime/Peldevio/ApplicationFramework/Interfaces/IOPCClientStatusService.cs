namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Keeps count of the controllers that have a communication error.
    /// </summary>
    public interface IOPCClientStatusService
    {
        void RegisterController(IDataSourceContainer dataSourceContainer);

        void CommErrorSet(IDataSourceContainer dataSourceContainer, bool commErrorActive);

        int NbrOfActiveCommErrors { get; }
    }
}
