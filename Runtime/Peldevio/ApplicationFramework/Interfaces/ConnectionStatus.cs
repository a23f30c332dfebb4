namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Enumeration defining the connection status.
    /// </summary>
    /// <remarks>Used in the Alarm Pager</remarks>
    public enum ConnectionStatus
    {
        /// <summary>The server is connected</summary>
        Connected,
        /// <summary>The server is not connected</summary>
        Disconnected,
        /// <summary>The connection broke off (rather than being closed)</summary>
        Lost
    }
}
