/*
 * Sends e-mail using the settings of the configured e-mail output device, either directly or by
 * queueing messages to an EMailThread started in Init. SendEmailMessage looks up the IEmailDevice
 * through the device manager and copies its settings into a lazily created ISmtp client. It then
 * makes one send attempt, logs the outcome and returns it as a SendResult. EmailSent is raised
 * only on success or when maxTry is 1; failures with any other maxTry are reported solely through
 * the returned result. The IEmailSenderService members, registered in RegisterServices, forward to
 * the protected virtual methods and the virtual event.
 */
using System;
using System.Collections.Generic;

using Core.Api.DI.PlatformFactory;
using Core.Api.Service;

using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.SecureMail;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Email
{

    public class EmailSenderTool : ToolBase, IEmailSenderService
    {
        private ISmtp smtp;
        private event EventHandler<DistributionInfoEventArgs> emailSent;
        private IAlarmDistributorServerLogger alarmDistributorServerLogger;
        private EMailThread emailThread;

        #region Overriden Methods
        protected override void Init()
        {
            base.Init();
            this.Name = AppDesigner.Resources.Tools.dAlarmNotificationEmail;
            // The queue thread is created and started here. AddMessageToQueue uses emailThread, so
            // queueing requires Init to have run first.
            this.emailThread = new EMailThread();
            emailThread.Start();
        }

        protected IAlarmDistributorServerLogger AlarmDistributorServerLogger
        {
            get
            {
                // The logger is resolved on first use and then cached. While GetServiceSafe keeps
                // returning null, the lookup is repeated on each read.
                if (this.alarmDistributorServerLogger == null)
                {
                    this.alarmDistributorServerLogger = ServiceContainerCF.GetServiceSafe<IAlarmDistributorServerLogger>();
                }
                return this.alarmDistributorServerLogger;
            }
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            this.RegisterService<IEmailSenderService>(this);
        }

        /// <summary>
        /// Occurs when the EmailService send the email or
        /// returns error back in case of fail with
        /// predefined retries.
        /// </summary>
        public virtual event EventHandler<DistributionInfoEventArgs> EmailSent
        {
            add
            {
                // These accessors wrap the private emailSent field. Because they are virtual, an
                // override also governs subscriptions made through IEmailSenderService.EmailSent,
                // which routes through them.
                this.emailSent += value;
            }

            remove
            {
                this.emailSent -= value;
            }
        }

        #endregion
        #region Private Properties

        private ISmtp Smtp
        {
            get
            {
                // The client is created once through the platform factory and reused.
                // SendEmailMessage overwrites its settings from the device on every call, so
                // configuration changes take effect on the next send.
                return this.smtp ?? (this.smtp = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<ISmtp>());
            }

        }

        private IEmailDevice EmailDevice
        {
            get
            {
                // The device manager is queried on every read and the result is not cached. Each
                // use of this property in SendEmailMessage repeats the lookup, and the result is
                // null when the manager service is unavailable.
                IDeviceManagerServiceCF deviceManager = ServiceContainerCF.GetServiceSafe<IDeviceManagerServiceCF>();
                return deviceManager == null ? null : deviceManager.GetOutputDevice<IEmailDevice>();
            }
        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// Adds the message to queue.
        /// </summary>
        /// <param name="toAddress">To address.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="body">The body.</param>
        /// <param name="attachmentPath">Path to the attachment file.</param>
        /// <param name="transferAlarm">The transfer alarm.</param>
        protected virtual void AddMessageToQueue(
            string toAddress,
            string subject,
            string body,
            List<string> attachmentPath,
            ITransferAlarmEvent transferAlarm)
        {
            // Hands the message to the background thread and returns immediately. Sending and any
            // retrying are left to EMailThread.
            emailThread.AddEMailMessageToQueue(toAddress, subject, body, attachmentPath, transferAlarm);
        }

        /// <summary>
        /// Sends an email message by provided smtp server with login.
        /// </summary>
        /// <param name="toAddress">To address.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="body">The body.</param>
        /// <param name="attachmentPath">Path to the attachment file.</param>
        /// <param name="transferAlarm">The transfer alarm.</param>
        /// <param name="maxTry">Maximum limit for connecting to the server.</param>
        protected virtual SendResult SendEmailMessage(
            string toAddress, 
            string subject, 
            string body,
            List<string> attachmentPath,
            ITransferAlarmEvent transferAlarm,
            int maxTry)
        {
            if (this.EmailDevice == null)
            {
                // With no device, the method returns null instead of a SendResult, and neither a
                // log entry nor an event is produced.
                return null;
            }

            this.Smtp.ServerName = this.EmailDevice.SMTPServer;
            this.Smtp.Port = this.EmailDevice.Port;
            this.Smtp.EncodingCodePage = this.EmailDevice.CodePage;
            this.Smtp.AuthMode = this.EmailDevice.AuthMode;
            this.Smtp.SslEncryptionMode = this.EmailDevice.SslEncryptionMode;
            this.Smtp.AdvancedEncryption = this.EmailDevice.AdvancedEncryption;
            // Account and Password come from IEmailDevice.UserName and IEmailDevice.Password,
            // which EmailDevice maps to its converting Encrypted* properties.
            this.Smtp.Account = this.EmailDevice.UserName;
            this.Smtp.Password = this.EmailDevice.Password;
            SendResult result = new SendResult();

            // The message is preset to the translated sent-to text followed by the address. If
            // SendEmail throws, the message is replaced with the exception's text and SendOK is
            // left as constructed.
            result.Message = MultiLanguageCFExtension.GetTranslation(TextsCF.EmaiSentTo) + toAddress;
            try
            {
                this.Smtp.SendEmail(this.EmailDevice.FromName, this.EmailDevice.FromEmailAddress, toAddress, subject, body, attachmentPath);
                result.SendOK = true;
            }
            catch (Exception e)
            {
                result.Message = e.Message;
            }

            this.AlarmDistributorServerLogger.Log(result.Message);
            // Example: a failed attempt with maxTry 3 is logged and returned without raising
            // EmailSent. A failed attempt with maxTry 1, or any successful one, raises it with the
            // message, SendOK and transferAlarm.
            if (result.SendOK || maxTry == 1)
            {
                this.OnEmailSent(new DistributionInfoEventArgs(result.Message, result.SendOK, transferAlarm));
            }

            return result;
        }

        /// <summary>
        /// Raises the <see cref="E:EmailSent" /> event.
        /// </summary>
        /// <param name="e">The <see cref="Peldevio.ApplicationFramework.Interfaces.Events.DistributionInfoEventArgs"/> instance containing the event data.</param>
        private void OnEmailSent(DistributionInfoEventArgs e)
        {
            // With no subscribers the field is null, so nothing is raised.
            if (this.emailSent != null)
            {
                this.emailSent(this, e);
            }
        }
        
        #endregion
        #region Service Contract
        SendResult IEmailSenderService.SendEmail(
            string toAddress,
            string subject,
            string body, 
            List<string> attachmentPath,
            ITransferAlarmEvent transferAlarm, 
            int maxTry)
        {
            // The explicit service members only forward, so subclass overrides of
            // SendEmailMessage, AddMessageToQueue and EmailSent also apply to callers using
            // IEmailSenderService.
            return this.SendEmailMessage(toAddress, subject, body, attachmentPath, transferAlarm, maxTry);
        }

        event EventHandler<DistributionInfoEventArgs> IEmailSenderService.EmailSent
        {
            add
            {
                this.EmailSent += value;
            }

            remove
            {
                this.EmailSent -= value;
            }
        }

        void IEmailSenderService.AddEmailMessageToQueue(
            string toAddress,
            string subject,
            string body,
            List<string> attachmentPath,
            ITransferAlarmEvent transferAlarm)
        {
            this.AddMessageToQueue(toAddress, subject, body, attachmentPath, transferAlarm);
        }
        #endregion
    }
}
