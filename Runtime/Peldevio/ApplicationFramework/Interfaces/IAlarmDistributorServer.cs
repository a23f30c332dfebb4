using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The interface of the alarm distributor server.
    /// </summary>
    public interface IAlarmDistributorServer
    {
        /// <summary>
        /// Gets or sets the message count.
        /// </summary>
        /// <value>The message count.</value>
        int MessageCount { get; set; }

        /// <summary>
        /// Gets or sets the route manager (for editing usage).
        /// </summary>
        IRouteManager RouteManager { get; }

        /// <summary>
        /// Gets or sets the port number which will serve as a communication port.
        /// </summary>
        /// <value>The port number.</value>
        int PortNumber { get; set; }

        /// <summary>
        /// gets / sets the distributor factory
        /// </summary>
        IDistributorFactory DistributorFactory { get;}

        /// <summary>
        /// Fires when the route manager changes.
        /// </summary>
        event EventHandler<Events.RouteManagerChangedEventArgs> RouteManagerChanged;

        /// <summary>
        /// Distributes the alarm event internally.
        /// </summary>
        /// <param name="transferAlarmEvent">Alarm event to be distributed.</param>
        void DistributeAlarmInternally(ITransferAlarmEvent transferAlarmEvent);

        /// <summary>
        /// Saves the configuration files (routing and settings).
        /// </summary>
        void SaveConfigurationFiles();

        #region Alarm Distributor
        /// <summary>
        /// Show modify routes.
        /// </summary>
        void ShowModifyRoutes();

        /// <summary>
        /// Show add routes.
        /// </summary>
        void ShowAddRoutes();

        /// <summary>
        /// Show Print Setting Window.
        /// </summary>
        void ShowPrintSettings();
        #endregion
    }
}
