/*
 * Sends queued email messages on an alarm worker thread and retries failures after a delay.
 * AddEMailMessageToQueue enqueues an item that is due at once and carries the email device's retry
 * count. HandleQueuedObject waits until the item is due, dequeues and sends it, and on failure
 * re-enqueues it with a later attempt time. When retries run out, the transfer alarm's stored
 * record is deleted.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorCommon;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Email
{
    public class EMailThread : AlarmThreaderBase
    {
        private readonly ILazy<IDateTimeEditService> dateTimeEditService;
        private IEmailSenderService iEmailSenderService;
        
        public EMailThread()
            : this(ServiceContainerCF.GetServiceLazy<IDateTimeEditService>())
        {
        }
        
        public EMailThread(ILazy<IDateTimeEditService> dateTimeEditService)
        {
            ThreadName = "SEND_EMAIL";
            this.dateTimeEditService = dateTimeEditService;
        }

        /// <summary>
        /// Returns true when the item was sent, is not yet due or was re-enqueued, and false for a
        /// non-email item, no retries left, no sender, or a final failure.
        /// </summary>
        public override bool HandleQueuedObject(object queuedObject)
        {
            SendResult sendResult;
            if (!(queuedObject is EmailQueueItem sendItem))
                return false;

            if (sendItem.RetryCount <= 0)
                return false;

            if (IEmailSenderService is null)
                return false;

            // The item is not due yet, so it stays in the queue untouched and is reported as
            // handled.
            if (this.dateTimeEditService.Value.LocalTime < sendItem.NextAttemptTime)
                return true;

            // The item is removed before sending, so a failed item goes back into the queue only
            // through Enqueue.
            Dequeue();

            sendResult = IEmailSenderService.SendEmail(sendItem.ToAddress, sendItem.Subject, sendItem.Body, sendItem.AttachmentPaths, sendItem.TransferAlarm, sendItem.RetryCount);

            if (!(sendResult is null))
            {
                if (sendResult.SendOK)
                {
                    return true;
                }
            }

            sendItem.NextAttemptTime = this.dateTimeEditService.Value.LocalTime.AddSeconds(IEmailDevice.TimeInterval);

            // With RetryCount 3, the first failure leaves 2 and re-enqueues the item, and the
            // second leaves 1. The third failure reaches 0, so the stored alarm record is deleted
            // and false is returned.
            sendItem.RetryCount--;

            if (sendItem.RetryCount > 0)
            {
                Enqueue(sendItem);
                return true;
            }

            var toDelete = AlarmDistributorHelper.CreateTransferAlarmStorableItem(sendItem.TransferAlarm, this.Storage.TableName);
            Storage.DeleteItem(toDelete);

            return false;
        }

        private IEmailSenderService IEmailSenderService
        {
            get 
            {
                // The service is cached only once a lookup returns non-null, so a missing sender
                // is looked up again on later calls.
                if (this.iEmailSenderService is null)
                    this.iEmailSenderService = ServiceContainerCF.GetServiceSafe<IEmailSenderService>();
                return this.iEmailSenderService;
            }
        }

        #region Public Methods
        
        public void AddEMailMessageToQueue(string toAddress, string subject, string body, List<string> attachmentPath, ITransferAlarmEvent transferAlarm)
        {
            // RetryCount comes from the email device and replaces the item's default of 3, and
            // NextAttemptTime is the current time, so the item is due immediately.
            var sendItem = new EmailQueueItem
            {
                RetryCount = IEmailDevice.RetrySending,
                ToAddress = toAddress,
                Subject = subject,
                Body = body,
                NextAttemptTime = this.dateTimeEditService.Value.LocalTime,
                TransferAlarm = transferAlarm,
                AttachmentPaths = attachmentPath
            };
            
            Enqueue(sendItem);
        }
        
        private IEmailDevice IEmailDevice
        {
            get
            {
                if (!(ServiceContainerCF.GetServiceSafe<IDeviceManagerServiceCF>() is IDeviceManagerServiceCF service))
                    return null;

                return service.GetOutputDevice<IEmailDevice>();
            }
        }
        #endregion
    }
}

sealed class EmailQueueItem
{
    /// <summary>
    /// Default used when RetryCount is never assigned.
    /// </summary>
    private int retryCount = 3;

    public string ToAddress { get; set; }

    public string Subject { get; set; }

    public string Body { get; set; }

    public List<string> AttachmentPaths { get; set; }

    public ITransferAlarmEvent TransferAlarm { get; set; }

    public int RetryCount
    {
        get { return this.retryCount; }
        set { this.retryCount = value; }
    }

    public System.DateTime NextAttemptTime { get; set; }
}
