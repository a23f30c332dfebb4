/*
 * EmailDistributor queues alarm emails through the email sender service and reports back only the
 * sends it started itself. SendMessage checks the service, the receiver type, the contact and the
 * email device, then records the alarm event's GuiId under a lock and queues a subject and body
 * filled in from the device's templates. When the service raises EmailSent, the handler removes a
 * matching GuiId and only then raises MessageSent, so notices about emails queued by other code
 * are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Common.MultiLanguage;

namespace Peldevio.ApplicationFramework.Common.AlarmDistributorServer
{
    /// <summary>
    /// The class EmailDistributor. Contains the Email-specific distribution properties and
    /// distribution method.
    /// </summary>
    public class EmailDistributor : Distributor
    {
        #region Member Variables
        /// <summary>
        /// Static, so it is shared by every EmailDistributor instance; it hides Distributor's flag,
        /// and SendMessage reads this one.
        /// </summary>
        private static bool enabled = true;

        private IEmailSenderService emailSenderService;
        /// <summary>
        /// GuiIds of alarm events this instance has queued and not yet seen reported as sent; both
        /// SendMessage and the EmailSent handler touch it, so every access takes thisLock.
        /// </summary>
        private readonly List<Guid> myEmailGuids;
        private readonly object thisLock;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="T:EmailDistributor"/> class.
        /// </summary>
        public EmailDistributor()
        {
            myEmailGuids = new List<Guid>();
            thisLock = new object();

            // Subscribing resolves EmailSenderService; in design mode no subscription is made, so
            // the service is not looked up there.
            if (!PeldevioDesignerProperties.IsInDesignMode)
                EmailSenderService.EmailSent += new EventHandler<DistributionInfoEventArgs>(EmailSenderService_EmailSent);
        }
        #endregion

        /// <summary>
        /// Gets the name of the distributor.
        /// </summary>
        public override string Name
        {
            get { return "Email"; }
        }

        #region Public Static Properties
        /// <summary>
        /// Gets or sets whether the distributor is enabled or not.
        /// If disabled, the distributor will not send any message.
        /// </summary>
        public static new bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
        #endregion

        private IEmailSenderService EmailSenderService
        {
            get
            {
                // Cached after the first non-null lookup; a null result is looked up again on the
                // next access.
                if (emailSenderService == null)
                    emailSenderService = ServiceContainerCF.GetService<IEmailSenderService>();
                return emailSenderService;
            }
        }

        private IEmailDevice EmailDevice
        {
            get
            {
                // Looked up on every access and not cached, so one SendMessage call fetches the
                // device several times.
                IDeviceManagerServiceCF devManService = ServiceContainerCF.GetServiceSafe<IDeviceManagerServiceCF>();
                if (devManService == null)
                    return null;
                return devManService.GetOutputDevice<IEmailDevice>();
            }
        }

        /// <summary>
        /// Sends the message to the specified receiver.
        /// </summary>
        /// <param name="receiver">The receiver who receives the sending message.</param>
        /// <param name="alarmEvent">The alarm event which will be sent.</param>
        /// <returns>SendResult</returns>
        protected override SendResult SendMessage(IReceiver receiver, ITransferAlarmEvent alarmEvent)
        {
            SendResult result = new SendResult();

            // Each early return gives an empty SendResult with no message, so the caller cannot
            // tell from the result which check failed.
            if (EmailSenderService == null)
                return result;

            EmailReceiver emailReceiver = receiver as EmailReceiver;
            if (emailReceiver == null)
                return result;

            IContact emailcontact = emailReceiver.Contact;
            if (emailcontact == null)
                return result;
            
            if (EmailDevice == null)
                return result;

            if (Enabled)
            {
                AlarmDistributorServerLogger.Log(TextsCF.TryingToSendEmailTo.GetTranslation() + emailReceiver.ContactFullName + "(" + emailcontact.EmailAddress); //Used in Alarm Log
                //Thread safe actions

                lock(thisLock)
                {
                    // Recorded before queuing so that an EmailSent callback arriving quickly still
                    // finds it; the list allows duplicates, so two sends with one GuiId need two
                    // EmailSent events to clear.
                    myEmailGuids.Add(alarmEvent.GuiId);
                }
                

                // FormatMessage fills placeholders such as {0} with alarm attributes and returns
                // an empty string on a bad template, so an email can be queued with an empty
                // subject or body.
                EmailSenderService.AddEmailMessageToQueue(
                                        emailcontact.EmailAddress,
                                        FormatMessage(this.EmailDevice.Subject, alarmEvent.GetAlarmEventObject()),
                                        FormatMessage(this.EmailDevice.Body, alarmEvent.GetAlarmEventObject()),
                                        this.EmailDevice.AttachmentPaths,
                                        alarmEvent);
            }
            else
            {
                // When disabled nothing is queued and no GuiId is recorded, so no MessageSent
                // follows.
                result.Message = TextsCF.EmailDistributionDisabledMessage.GetTranslation() + emailcontact.EmailAddress;
                AlarmDistributorServerLogger.Log(result.Message);
            }

            return result;
        }

        private void EmailSenderService_EmailSent(object sender, DistributionInfoEventArgs e)
        {
            if (e.TransferAlarmEvent == null)
                return;

            bool tmpResult = false;
            // Matching and removal happen under the lock, but OnMessageSent is raised after it is
            // released, so subscribers never run while thisLock is held.
            lock(thisLock)
            {
                if(myEmailGuids.Contains(e.TransferAlarmEvent.GuiId))
                {
                    myEmailGuids.Remove(e.TransferAlarmEvent.GuiId);
                    tmpResult = true; //The send of email belongs to this Distributor
                }
            }

            if(tmpResult)
                OnMessageSent(this, e);
        }
    }
}
