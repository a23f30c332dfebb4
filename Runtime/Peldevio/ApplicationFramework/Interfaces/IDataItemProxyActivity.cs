namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface for DataItemProxyActive that manages whether the proxy is currently active/referenced
    /// </summary>
    public interface IDataItemProxyActivity
    {
        /// <summary>
        /// Get whether the DataItemProxy is active/referenced.
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// Gets whether the DataItemProxy has connected clients that are using it currently.
        /// </summary>
        bool HasConnectedClients { get; }

        /// <summary>
        /// Activate the DataItemProxy to be used/referenced
        /// </summary>
        void Activate();

        /// <summary>
        /// Deactivate the DataItemProxy when it is no longer used/referenced
        /// </summary>
        void Deactivate();

        /// <summary>
        /// This method will clear the count of the number of connected clients.  Having the count from when the Screen was shown
        /// may be incorrect until it is refreshed.
        /// </summary>
        void ResetConnectedClients();
    }
}
