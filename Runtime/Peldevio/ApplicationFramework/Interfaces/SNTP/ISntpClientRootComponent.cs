namespace Peldevio.ApplicationFramework.Interfaces.SNTP
{
    /// <summary>
    /// The project's time synchronization: whether the panel sets its clock from a time server,
    /// and which.
    /// </summary>
    public interface ISntpClientRootComponent
    {
        bool IsEnabled { get; set; }

        string ServerName { get; set; }

        /// <summary>
        /// Minutes between two synchronizations.
        /// </summary>
        int UpdateInterval { get; set; }
    }
}
