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
        SERIAL
    }
}
