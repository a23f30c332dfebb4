/*
 * Sends SMS messages through the SMS output device registered with the device manager, either at
 * once or through a background queue. SendSMS fills the device's URL template with the phone
 * number and the message text, encoded for the device's code page. It hands the URL to the
 * SMSSender field and turns the outcome into a SendResult. AddMessageToQueue only passes the
 * message to the SMSThread started in Init, which later calls back through the ISMSService
 * registered in RegisterServices. SMSSent subscribers are told when a send succeeds or when maxTry
 * is 1.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorCommon;

namespace Peldevio.ApplicationFramework.Tools.SMS
{
    public class SMSSenderTool : ToolBase, ISMSService
    {
        #region Fields

        /// <summary>
        /// Reused for every send: SendSMS overwrites its URL in each call before Send reads it.
        /// </summary>
        SMSSender ISMSSender;

        /// <summary>Stands in the device's URL for the phone number.</summary>
        private const string UrlPlaceholder = "<phone>";

        /// <summary>Stands in the device's URL for the message text.</summary>
        private const string TextPlaceholder = "<text>";
        /// <summary>
        /// Filled on first read of the AlarmDistributorServerLogger property.
        /// </summary>
        IAlarmDistributorServerLogger alarmDistributorServerLogger;
        SMSThread sMSThread;
        #endregion

        #region Events
        /// <summary>
        /// Backing delegate; the public event and the explicit interface event both add to and
        /// remove from this field.
        /// </summary>
        private event EventHandler<DistributionInfoEventArgs> sMSSent;

        #endregion

        #region ToolBase implementation

        /// <summary>
        /// The thread is started last, so the sender already exists if the thread calls SendSMS on
        /// this tool.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            ISMSSender = new SMSSender();
            sMSThread = new SMSThread();

            this.Name = "SMSSender";
            sMSThread.Start();
        }

        #endregion
        #region ISMSService implementation

        protected IAlarmDistributorServerLogger AlarmDistributorServerLogger
        {
            get
            {
                // Looked up once and cached; while the lookup yields null it is repeated on each
                // read.
                if (alarmDistributorServerLogger == null)
                {
                    alarmDistributorServerLogger = ServiceContainerCF.GetServiceSafe<IAlarmDistributorServerLogger>();
                }
                return alarmDistributorServerLogger;
            }
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();

            // This registration is what SMSThread resolves as ISMSService and calls for every
            // queued message.
            RegisterService(this as ISMSService);
        }

        /// <summary>
        /// Returns an insance of active device, instance of ISMSDevice. It can be null if the device is not found.
        /// </summary>
        private ISMSDevice SmsDevice
        {
            get
            {
                // Not cached, so the next send sees the device the manager currently reports;
                // yields null when either the manager or an SMS device is missing.
                var deviceManager = ServiceContainerCF.GetServiceSafe<IDeviceManagerServiceCF>();
                if (deviceManager == null)
                    return null;

                return deviceManager.GetOutputDevice<ISMSDevice>() as ISMSDevice;
            }
        }

        /// <summary>
        /// Sends SMS to the specified phone number. 
        /// Returns a result that indicates whether sending was successful; its Message property describes the outcome. 
        /// </summary>
        /// <param name="phoneNumber">Target phone number. It must be in international format determined by GSM standards.</param>
        /// <param name="message">SMS text.</param>
        /// <param name="transferAlarmEvent">Alarm event that is reported together with the result.</param>
        /// <param name="maxTry">Required Max trial</param>
        /// <returns>A result that indicates whether sending was successful.</returns>
        protected virtual SendResult SendSMS(string phoneNumber, string message, ITransferAlarmEvent transferAlarmEvent, int maxTry)
        {
            ISMSDevice smsDevice;

            SendResult result = new SendResult();

            smsDevice = SmsDevice;
            // Without a device no SendResult is produced at all; SMSThread counts a null result as
            // a failed try.
            if (SmsDevice == null)
                return null;

            // The template is used only when both placeholders occur; otherwise the result carries
            // just the invalid-URL text, SendOK is never assigned here and no SMSSent event is
            // raised.
            if( SmsDevice.URL.IndexOf(UrlPlaceholder) != -1 && SmsDevice.URL.IndexOf(TextPlaceholder) != -1)
            {
                ISMSSender.URL = SmsDevice.URL.Replace(UrlPlaceholder, phoneNumber);
                try
                {
                    // If the code page is unknown or encoding throws, the catch inserts the
                    // message text unencoded.
                    ISMSSender.URL = ISMSSender.URL.Replace(TextPlaceholder, SMSTextEncoder.EncodeString(message, Encoding.GetEncoding(smsDevice.CodePage)));
                }
                catch
                {
                    ISMSSender.URL = ISMSSender.URL.Replace(TextPlaceholder, message);
                }
            }
            else
            {
                result.Message = TextsCF.SMSURLIsNotValid.GetTranslation();
                return result;
            }

            bool success = ISMSSender.Send();
            result.Message = TextsCF.SMSSentTo.GetTranslation() + phoneNumber;

            if (!success)
            {
                // The reason text comes from the sender's error code of this failed Send.
                result.Message += TextsCF.SMSFailedDueTo.GetTranslation() + ISMSSender.GenerateFailMessage(ISMSSender.GetErrorCode());
            }

            result.SendOK = success;

            // maxTry is the number of tries left, as SMSThread passes its remaining TryCount. With
            // RetrySending 3 and repeated failures, listeners hear nothing after tries 1 and 2 and
            // get the failure only on the third, when maxTry is 1. A success is reported on any
            // try.
            if (result.SendOK || maxTry == 1)
            {
                OnSMSSent(new DistributionInfoEventArgs(result.Message, result.SendOK, transferAlarmEvent));
            }

            return result;
        }

        private void OnSMSSent(DistributionInfoEventArgs e)
        {
            if (sMSSent != null)
            {
                sMSSent(this, e);
            }
        }

        /// <summary>
        /// Returns at once; sending happens later on the SMSThread.
        /// </summary>
        protected virtual void AddMessageToQueue(string phoneNumber, string message, ITransferAlarmEvent transferAlarmEvent)
        {
            sMSThread.AddSMSMessageToQueue(phoneNumber, message, transferAlarmEvent);
        }

        #endregion





        #region ISMSService Members

        public virtual event EventHandler<DistributionInfoEventArgs> SMSSent
        {
            add { sMSSent += value; }
            remove { sMSSent -= value; }
        }

        #endregion

        #region ISMSService Members

        /// <summary>
        /// Forwards to the public virtual event, so a subclass override of SMSSent also governs
        /// subscribers who use the interface.
        /// </summary>
        event EventHandler<DistributionInfoEventArgs> ISMSService.SMSSent
        {
            add { SMSSent += value; }
            remove { SMSSent -= value; }
        }

        #endregion

        #region ISMSService Members

        SendResult ISMSService.SendSMS(string phoneNumber, string message, ITransferAlarmEvent transferAlarmEvent, int maxTry)
        {
            return SendSMS(phoneNumber, message, transferAlarmEvent, maxTry);
        }

        void ISMSService.AddMessageToQueue(string phoneNumber, string message, ITransferAlarmEvent transferAlarmEvent)
        {
            AddMessageToQueue(phoneNumber, message, transferAlarmEvent);
        }

        #endregion
    }
}
