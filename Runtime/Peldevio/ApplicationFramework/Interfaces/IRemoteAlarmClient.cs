namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An alarm client that takes its events from a remote server and owns disposable resources.
    /// </summary>
    public interface IRemoteAlarmClient : IAlarmClient, System.IDisposable
    {
        /// <summary>
        /// Gets or sets the maximum alarm events to receive from the server. Warning:
        /// Increases network traffic!
        /// </summary>
        int MaximumAlarmEvents { get; set; }
    }
}
