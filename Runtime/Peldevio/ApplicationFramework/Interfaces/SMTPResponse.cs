namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Success response codes issued from the SMTP Host Server
    /// </summary>
    public enum SMTPResponse
    {
        /// <summary>
        /// These are SMTP reply codes: 220 ready, 250 OK, 354 start data, 221 closing.
        /// </summary>
        CONNECTSUCCESS = 220,
        GENERICSUCCESS = 250,
        DATASUCCESS = 354,
        QUITSUCCESS = 221
    }
}
