namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Enumeration of connection type to Database.
    /// </summary>
    public enum ConnectionType
    {

        /// <summary>Connect to Database through USB.</summary>
        USB,
        /// <summary>Connect to Database through ETHERNET.</summary>
        ETHERNET,
        /// <summary>Connect to Database through SERIAL.</summary>
        SERIAL,
        /// <summary>A printer on a serial (COM) port.</summary>
        Serial = SERIAL,
        /// <summary>A printer on a serial (COM) port.</summary>
        COM = SERIAL,
        /// <summary>A printer on the network.</summary>
        Network = ETHERNET,
        LAN = ETHERNET,
        /// <summary>A printer on the panel's local (USB) port.</summary>
        Port = USB,
        /// <summary>No printer connected.</summary>
        None = 3
    }
}
