using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Define a service for sms notification
    /// </summary>
    public interface ISMSService
    {
        /// <summary>
        /// Fires when an sms is sent.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        event System.EventHandler<DistributionInfoEventArgs> SMSSent;

        /// <summary>
        /// Sends the specified sms via smsService configured with the phone numbers configured in the form.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        SendResult SendSMS(string phoneNumber, string message, ITransferAlarmEvent transferAlarmEvent, int maxTry);

        /// <summary>
        /// Add a message to the fifo queue and start a thread for sending the messages in the queue
        /// </summary>
        /// <param name="phoneNumber">The specified phone number</param>
        /// <param name="message">The message</param>
        /// <param name="transferAlarmEvent">The transfer alarm event</param>
        void AddMessageToQueue(string phoneNumber, string message, ITransferAlarmEvent transferAlarmEvent);
    }
}
