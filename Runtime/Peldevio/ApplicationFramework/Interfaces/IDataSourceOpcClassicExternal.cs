namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Manages the communication with an external OPC Classic Server.
    /// </summary>
    public interface IDataSourceOpcClassicExternal : IDataSourceOpcClassic, IDataSourceOpc
    {
        /// <summary>
        /// Gets or sets the external OPC timeout counter.
        /// </summary>
        uint ExternalOpcTimeoutCounter { get; set; }

        /// <summary>
        /// Forces an external OPC Server to be reconnected.
        /// </summary>
        void ForceReconnectExternalOpcServer();               
    }
}
