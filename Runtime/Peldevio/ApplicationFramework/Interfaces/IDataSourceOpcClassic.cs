using Peldevio.ApplicationFramework.Interfaces.ExternalAlarm;
namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Manages the communication with an OPC Classic Server.
    /// </summary>
    public interface IDataSourceOpcClassic : IDataSourceOpc
    {
        /// <summary>
        /// Gets or sets the servername of the OPC Server to connect to.
        /// </summary>
        string Servername { get; set; }
        /// <summary>
        /// Machine that hosts the OPC Classic server.
        /// </summary>
        string Node { get; set; }

        /// <summary> Gets the link to the alarms server.  </summary> 
        IExternalAlarmChanged ExternalAlarmClient { get; }
    }
}
