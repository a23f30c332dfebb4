namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Handshake setting in PrintSetting file
    /// </summary>
    public enum HandshakeType
    {
        /// <summary>
        /// Handshake Xon/Xoff
        /// </summary>
        XONXOFF = 0,

        /// <summary>
        /// Handshake CTS/RTS
        /// </summary>
        CTSRTS = 1,

        /// <summary>
        /// Handshake CTS/RTS
        /// </summary>
        RequestToSend = CTSRTS,

        /// <summary>
        /// No handshake.
        /// </summary>
        None = 2,
    }
}
