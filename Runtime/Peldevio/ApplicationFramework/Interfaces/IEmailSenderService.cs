namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// This interface defines protocol for the email sender service.
    /// </summary>
    public interface IEmailSenderService
	{
        /// <summary>
        /// This event is fired when a Email send successfull
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        event EventHandler<Peldevio.ApplicationFramework.Interfaces.Events.DistributionInfoEventArgs> EmailSent;

        /// <summary>
        /// Sends the email.
        /// </summary>
        /// <param name="toAddress">To address. Can be a list o letters. SEE MORE INFO</param>
        /// <param name="subject">The subject.</param>
        /// <param name="body">The body.</param>
        /// <param name="attachment">The attachment.</param>
        /// <param name="transferAlarm">The transfer alarm.</param>
        /// <returns>
        /// Returns SendResult Value. It can returns Sucess, or PreconditionFailed (The email configuration settings is wrong),
        /// OperationFailed (The email configuration is not complete or attachment is invalid ), Unkown (For unkown error).
        /// </returns>
        /// <remarks>
        /// If the Email is send successfully, the EmailSent event will be fired.
        /// The {toAddress} parameter can be a single address, or some addresses joined with ";" or "," strings.
        /// </remarks>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        SendResult SendEmail(string toAddress, string subject, string body, List<string> attachment, ITransferAlarmEvent transferAlarm, int maxTry);

        /// <summary>
        /// Adds the email message to queue.
        /// </summary>
        /// <param name="toAddress">To address.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="body">The body.</param>
        /// <param name="attachment">Attachment </param>
        /// <param name="transferAlarm">The transfer alarm.</param>
        /// <seealso cref="SendEmail(System.String,System.String,System.String,System.Collections.Generic.List{System.String},ITransferAlarmEvent,System.Int32)"/>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        void AddEmailMessageToQueue(string toAddress,string subject, string body, List<string> attachment, ITransferAlarmEvent transferAlarm);
    }
}
