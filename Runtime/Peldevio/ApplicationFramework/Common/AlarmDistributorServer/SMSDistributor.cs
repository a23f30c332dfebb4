/*
 * Sends alarm events as SMS messages by queueing them on the SMS service, and reports completion
 * only for messages this instance queued. SendMessage checks the service, the receiver and the
 * contact, records the alarm's GuiId under a lock and queues the text built from the SMS device's
 * Body. When sending is disabled, it puts a notice in the result message and logs it instead. The
 * SMSSent handler, subscribed in the constructor outside design mode, matches each event's GuiId
 * against the recorded ids and raises OnMessageSent once for each recorded id.
 */
using System.Collections.Generic;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.AlarmDistributorServer
{
    public class SMSDistributor : Distributor
    {
        #region Constructor(s)

        public SMSDistributor(bool overrideAndStopCommunication)
        {
            this.overrideAndStopCommunication = overrideAndStopCommunication;
            this.sentMessageIds = new List<System.Guid>();
            this.objSync = new object();
            // Reading SMSService here resolves the service from the container and caches it, so
            // the subscription is made on the same instance that later sends use.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                this.SMSService.SMSSent += this.smsService_SMSSent;
            }
        }
        #endregion

        #region IDistributor Members

        public override string Name => Peldevio.ApplicationFramework.Resources.Texts.TextsCF.SMS;

        /// <summary>
        /// Static and separate from PrinterDistributor.Enabled: it switches SMS sending on or off
        /// for every SMSDistributor.
        /// </summary>
        public static bool Enabled
        {
            get
            {
                return enabled;
            }

            set
            {
                enabled = value;
            }
        }

        private Peldevio.ApplicationFramework.Interfaces.ISMSService SMSService
        {
            get
            {
                // Resolved on first use and cached; later reads return the cached service.
                if (this.smsService == null) { this.smsService = Core.Api.Service.ServiceContainerCF.GetService<Peldevio.ApplicationFramework.Interfaces.ISMSService>(); }
                return this.smsService;
            }
        }

        private Peldevio.ApplicationFramework.Interfaces.ISMSDevice Device
        {
            get
            {
                // Unlike SMSService, the device is looked up on every read, and a missing device
                // manager gives null.
                var dMgr = Core.Api.Service.ServiceContainerCF.GetServiceSafe<Peldevio.ApplicationFramework.Interfaces.IDeviceManagerServiceCF>();
                if (dMgr == null) { return null; }
                return dMgr.GetOutputDevice<Peldevio.ApplicationFramework.Interfaces.ISMSDevice>();
            }
        }

        protected override SendResult SendMessage(IReceiver receiver, ITransferAlarmEvent alarmEvent)
        {
            SendResult result = new SendResult();

            if (this.SMSService == null) { return result; }
            // Each failed check returns the new result without setting Message.
            if (!(receiver is ISMSReceiver smsReceiver)) { return result; }

            if (!(smsReceiver.Contact is IContact contact)) { return result; }

            if (enabled && !overrideAndStopCommunication)
            {
                if (this.Device == null) { return result; }
                AlarmDistributorServerLogger.Log($"{TextsCF.TryingToSendSMSTo.GetTranslation()}{((SMSReceiver)smsReceiver).ContactFullName} ({contact.PhoneNumber}");
                // The id is recorded before the message is queued, so a sent notification that
                // arrives right after queueing can still be matched.
                lock (this.objSync)
                {
                    this.sentMessageIds.Add(alarmEvent.GuiId);
                }
                this.SMSService.AddMessageToQueue(
                    contact.PhoneNumber,
                    this.FormatMessage(this.Device.Body, alarmEvent.GetAlarmEventObject()), alarmEvent);
                // SendOK is not set here; the later SMSSent notification is what reports the
                // message as sent.
                return result;
            }

            result.Message = $"{TextsCF.SMSDistributionDisabledMessage.GetTranslation()}{contact.PhoneNumber}";

            this.AlarmDistributorServerLogger?.Log(result.Message);
            return result;
        }

        private void smsService_SMSSent(object sender, Peldevio.ApplicationFramework.Interfaces.Events.DistributionInfoEventArgs e)
        {
            if (e.TransferAlarmEvent == null) { return; }

            bool fireSMSSentEvent = false;
            lock (this.objSync)
            {
                // Removing the id means a repeated notification for the same alarm raises
                // OnMessageSent only once; events for ids this instance never recorded are
                // ignored.
                if (this.sentMessageIds.Contains(e.TransferAlarmEvent.GuiId))
                {
                    this.sentMessageIds.Remove(e.TransferAlarmEvent.GuiId);
                    fireSMSSentEvent = true;
                }
            }
            // Raised outside the lock, so subscribers do not run while objSync is held.
            if (fireSMSSentEvent) { this.OnMessageSent(this, e); }
        }

        #endregion

        #region Private Fields

        private Peldevio.ApplicationFramework.Interfaces.ISMSService smsService;
        private static bool enabled = true;
        /// <summary>
        /// GuiIds of alarms queued but not yet reported as sent; they are read and changed only
        /// inside lock(objSync).
        /// </summary>
        private readonly List<System.Guid> sentMessageIds;
        private readonly object objSync;
        private readonly bool overrideAndStopCommunication;

        #endregion
    }
}
