namespace Peldevio.ApplicationFramework.Common.AlarmDistributorServer
{
    /// <summary>
    /// Interface describing running "instances" of SMS receivers
    /// </summary>
    public interface ISMSReceiver : Interfaces.IContactReceiver
    {
        /// <summary>
        /// Returns the type of SMS receiver in text
        /// </summary>
        /// <example>
        /// Clickatell
        /// </example>
        string GetReceiverTypeText
        {
            // Implementations only expose a getter, so the receiver type text cannot be changed
            // through this interface.
            get;
        }
    }
}
