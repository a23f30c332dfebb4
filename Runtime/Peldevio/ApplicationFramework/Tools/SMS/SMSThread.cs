/*
 * Works through a queue of pending SMS messages on a background thread built on AlarmThreaderBase.
 * AddSMSMessageToQueue wraps each message with the device's retry count and a due time of now.
 * HandleQueuedObject sends a due message through the ISMSService from the service container. After
 * a failure it re-enqueues the message with one try fewer and a due time pushed back by the
 * device's TimeInterval in seconds. Once no tries remain, the stored alarm item for the message is
 * deleted.
 */
using System.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorCommon;

namespace Peldevio.ApplicationFramework.Tools.SMS
{
    public class SMSThread : AlarmThreaderBase
    {
        #region Constructor

        /// <summary>
        /// Resolves the clock service lazily from the container; the other constructor lets a clock
        /// be supplied.
        /// </summary>
        public SMSThread() : this(ServiceContainerCF.GetServiceLazy<IDateTimeEditService>())
        {
        }

        public SMSThread(ILazy<IDateTimeEditService> dateTimeEditService)
        {
            ThreadName = TextsCF.SMSThreadName;
            _dateTimeEditService = dateTimeEditService;
        }


        #endregion

        #region AlarmThreaderBase Implementation
        public override bool HandleQueuedObject(object queuedObject)
        {
            SendResult result = null;
            SmsMessageData message = queuedObject as SmsMessageData;
            if (message == null) // For remaining AlarmData object in queue because of upgrading AlarmDistributorSMS version to previous version.
                return false;

            // A message with no tries left returns false without being dequeued.
            if (message.TryCount <= 0)
            {
                return false;
            }

            // Without a registered ISMSService the message also stays queued and false is
            // returned.
            if(SMSService == null)
            {
                return false;
            }

            // A message not yet due stays queued and true is returned. LastTry holds the earliest
            // time of the next try, not the time of the previous one.
            if (_dateTimeEditService.Value.LocalTime < message.LastTry)
            {
                return true;
            }

            // Removed before sending, so a failed message returns to the queue only through
            // Enqueue below.
            Dequeue();

            // The remaining TryCount goes in as maxTry, which makes SendSMS raise SMSSent on the
            // final try.
            result = SMSService.SendSMS(message.PhoneNumber, message.Message, message.TransferAlarmEvent, message.TryCount);
            if (result != null && result.SendOK)
                return true;

            message.TryCount--;
            {
                // For example, TimeInterval 60 and a failure at 10:00:00 make the next try due at
                // 10:01:00.
                message.LastTry = _dateTimeEditService.Value.LocalTime.AddSeconds(SmsDevice.TimeInterval);
            }

            // With RetrySending 2: the first failure leaves 1 try and re-queues the message. The
            // second failure leaves 0, so the code falls through to deletion and returns false.
            if (message.TryCount > 0)
            {
                Enqueue(message);
                return true;
            }
            {
                // it is needed to remove old PersistentAlarmcount style files.
                ITransferAlarmStorableItem storableAlarmItem = AlarmDistributorHelper.CreateTransferAlarmStorableItem(message.TransferAlarmEvent, Storage.TableName);
                Storage.DeleteItem(storableAlarmItem);
            }
            return false;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Cached after the first non-null lookup.
        /// </summary>
        private ISMSService _sMSService;
        private readonly ILazy<IDateTimeEditService> _dateTimeEditService;

        #endregion

        #region Properties
        private ISMSService SMSService
        {
            get
            {
                if (_sMSService == null)
                {
                    _sMSService = ServiceContainerCF.GetServiceSafe<ISMSService>();
                }
                return _sMSService;
            }
        }


        #endregion

        #region Helper
        public void AddSMSMessageToQueue(string phoneNumber, string message, ITransferAlarmEvent transferAlarm)
        {
            
            // TryCount is copied from the device when queued, so later device changes do not alter
            // messages already waiting.
            SmsMessageData smsMessageData = new SmsMessageData
            {
                PhoneNumber = phoneNumber,
                Message = message,
                LastTry = _dateTimeEditService.Value.LocalTime, // it cause to take out SMSAlarm from queue.
                TryCount = SmsDevice.RetrySending,
                TransferAlarmEvent = transferAlarm
            };
            Enqueue(smsMessageData);
        }
        /// <summary>
        /// Read fresh on each use, so each retry delay takes the current device's TimeInterval.
        /// </summary>
        private ISMSDevice SmsDevice
        {
            get
            {
                IDeviceManagerServiceCF deviceManager = ServiceContainerCF.GetServiceSafe<IDeviceManagerServiceCF>();
                if (deviceManager == null)
                    return null;

                return deviceManager.GetOutputDevice<ISMSDevice>();
            }
        }
        #endregion
    }
}
