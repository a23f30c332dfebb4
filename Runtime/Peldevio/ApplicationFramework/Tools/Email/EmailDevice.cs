/*
 * Holds the settings of an e-mail output device: sender name and address, SMTP server, port, code
 * page, authentication and SSL modes, credentials, default subject and body, attachment paths and
 * retry values. Each public setter ignores a value equal to the current one; otherwise it stores
 * the value and raises FirePropertyChanged with a resource key, so listeners see only real
 * changes. UserName and Password hold the credentials in stored form. The XmlIgnore'd Encrypted*
 * properties convert through a lazily resolved IEncryptionService on every read and write. The
 * explicit IEmailDevice members forward to the public properties and route credentials through the
 * converting pair, so interface callers deal in the converted values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Component.Api.ComponentModel;

using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Dialogs.Devices;
using Peldevio.ApplicationFramework.Controls.Runtime;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.SecureMail;
using Peldevio.ApplicationFramework.Tools.DeviceManager;

namespace Peldevio.ApplicationFramework.Tools.Email
{
    /// <summary>
    /// The class is registered as a hidden, non-scriptable output device that is not loaded at
    /// startup. It is declared dependent on IEncryptionService because the credential properties
    /// call that service on every access.
    /// </summary>
    [DesignerMetadata(typeof(IOutputDevice), typeof(EmailDevice), AlwaysHidden = true, LoadOnStartup = false, Scriptable = false)]
    [DesignerPresentation("Functions", null, "Resources.Email.png", "Resources.Email.png", null, null, null, null, null)]
    [DependentUpon(typeof(IEncryptionService))]
    public class EmailDevice : OutputDevice, IEmailDevice
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(EmailDevice));

        private string fromName;
        private string fromEmailAddress;
        private int port;
        /// <summary>
        /// Code page number that EmailSenderTool hands to its SMTP client as the encoding. It
        /// defaults to UTF-8 (65001).
        /// </summary>
        private int codepage;
        private SMTPAuthMode authMode;
        private SslEncryptionMode sslEncryptionMode;
        private bool advancedEncryption;
        private string smtpServer;
        private string subject;
        private string body;
        /// <summary>
        /// Starts as an empty list rather than null, but the setter accepts any list, including
        /// null.
        /// </summary>
        private List<string> attachmentPaths;
        /// <summary>
        /// retrySending and timeInterval default to 5 and 300. In this class they are only stored
        /// and exposed through the properties and IEmailDevice; nothing here reads them to drive
        /// sending.
        /// </summary>
        private int retrySending;
        private int timeInterval;
        /// <summary>
        /// The service is resolved on the first access to Value, so constructing the device does
        /// not need the encryption service. After that, every get and set of EncryptedUserName or
        /// EncryptedPassword calls it.
        /// </summary>
        private readonly Core.Api.Utilities.ILazy<IEncryptionService> encryptionService = ServiceContainerCF.GetServiceLazy<IEncryptionService>();
        /// <summary>
        /// userName and password hold the form written by EncryptedUserName and EncryptedPassword,
        /// which is not the text a caller passed in.
        /// </summary>
        private string userName;
        private string password;

        public EmailDevice()
        {
            // Defaults are applied before Name is set. Fields not covered there (sender, server,
            // modes, credentials) keep null or their enum's zero value.
            InitializeDefaults();

            this.Name = AppDesigner.Resources.Tools.dDeviceEmail;
        }

        /// <summary>
        /// Writes the fields directly instead of going through the properties, so no
        /// property-changed notifications fire while the device is being constructed.
        /// </summary>
        private void InitializeDefaults()
        {
            this.port = 25;
            // Encoding.UTF8.CodePage yields 65001, so a new device reports CodePage 65001 until it
            // is changed.
            this.codepage = Encoding.UTF8.CodePage;
            this.subject = AppDesigner.Resources.Tools.dSubjectEmail;
            this.body = "";
            this.attachmentPaths = new List<string>();
            this.retrySending = 5;
            this.timeInterval = 300;
            this.advancedEncryption = false;
        }

        /// <summary>
        /// Gets and sets the Emailer Device's FromName
        /// </summary>
        public string FromName
        {
            get 
            {
                return this.fromName;
            }
            set 
            {
                // Returning early on an equal value keeps FirePropertyChanged from firing on no-op
                // assignments. Every scalar setter below except UserName and Password follows the
                // same pattern.
                if (this.fromName == value)
                {
                    return;
                }
            
                this.fromName = value;
                FirePropertyChanged(AppDesigner.Resources.Tools.pFromNameEmail);
            }
        }

        /// <summary>
        /// Gets and sets the Emailer Device's FromEmailAddress
        /// </summary>
        public string FromEmailAddress
        {
            get 
            {
                return this.fromEmailAddress;
            }
            set 
            {
                if (this.fromEmailAddress == value)
                {
                    return;
                }
                this.fromEmailAddress = value;
                FirePropertyChanged(AppDesigner.Resources.Tools.pAlarmEmail);
            }
        }

        /// <summary>
        /// Gets and sets the Emailer Device's SMTPServer
        /// </summary>
        public string SMTPServer
        {
            get 
            {
                return this.smtpServer;
            }
            set 
            {
                if (this.smtpServer == value)
                {
                    return;
                }
                this.smtpServer = value;
                FirePropertyChanged(AppDesigner.Resources.Tools.pSMTPServerEmail);
            }
        }

        /// <summary>
        /// Gets and sets the Emailer Device's Port
        /// </summary>
        public int Port
        {
            get 
            {
                return this.port;
            }
            set 
            {
                if (this.port == value)
                {
                    return;
                }
                this.port = value;
                FirePropertyChanged(AppDesigner.Resources.Tools.pPortEmail);
            }
        }

        /// <summary>
        /// Gets and sets the Emailer Device's CodePage
        /// </summary>
        public int CodePage
        {
            get 
            {
                return this.codepage;
            }
            set 
            {
                if (this.codepage == value)
                {
                    return;
                }
                this.codepage = value;
                FirePropertyChanged(AppDesigner.Resources.Tools.pCodePageEmail);
            }
        }

        /// <summary>
        /// Gets and sets the Emailer Device's AuthMode
        /// </summary>
        public SMTPAuthMode AuthMode
        {
            get 
            {
                return this.authMode;
            }
            set 
            {
                if (this.authMode == value)
                {
                    return;
                }
          
                this.authMode = value;                
                FirePropertyChanged(AppDesigner.Resources.Tools.pAuthModeEmail);
            }
        }

        /// <summary>
        /// Gets and sets the Emailer Device's SecureMode
        /// </summary>
        public SslEncryptionMode SslEncryptionMode
        {
            get 
            {
                return this.sslEncryptionMode;
            }
            set 
            {
                if (this.sslEncryptionMode == value)
                {
                    return;
                }
                this.sslEncryptionMode = value;
                FirePropertyChanged(AppDesigner.Resources.Tools.pSecureModeEmail);
            }
        }

        /// <summary>
        /// Gets and sets the Emailer Device's advancedEncryption
        /// </summary>
        public bool AdvancedEncryption
        {
            get 
            {
                return this.advancedEncryption;
            }
            set 
            {
                if (this.advancedEncryption == value)
                {
                    return;
                }
                this.advancedEncryption = value;
                FirePropertyChanged(AppDesigner.Resources.Tools.pAdvancedEncryptionEmail);
            }
        }

        /// <summary>
        /// UserName
        /// </summary>
        public string UserName
        {
            get
            {
                return userName;
            }
            // This is a plain accessor for the stored credential form. Unlike EncryptedUserName,
            // it has no equality check, no conversion and no change notification.
            set
            {
                userName = value;
            }
        }

        /// <summary>
        /// Gets and sets the Emailer Device's UserName
        /// </summary>
        [XmlIgnore]
        public string EncryptedUserName
        {
            get
            {
                // Each read runs the stored UserName back through the encryption service with the
                // UserName IV constant. The getter therefore returns the converted value, not the
                // stored text, and is not cached.
                return encryptionService.Value.Deobfuscate(UserName, EncryptionIvConstants.UserName);
            }
            set
            {
                // The incoming value is converted first. The equality check below therefore
                // compares stored forms, not the raw value passed in.
                string encodedString = encryptionService.Value.Obfuscate(value, EncryptionIvConstants.UserName);
                if (this.UserName == encodedString)
                {
                    return;
                }

                this.UserName = encodedString;
                // Notification fires only when the converted form differs from the one already
                // stored.
                FirePropertyChanged(AppDesigner.Resources.Tools.pAccountEmail);
            }
        }

        /// <summary>
        /// Password
        /// </summary>
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                // Like UserName, this is an unconverted, non-notifying accessor over the stored
                // form that EncryptedPassword writes.
                password = value;
            }
        }

        /// <summary>
        /// Gets and sets the Emailer Device's Password
        /// </summary>
        [XmlIgnore]
        public string EncryptedPassword
        {
            get
            {
                // Converts the stored password back with the Password IV constant on every read.
                // The UserName constant is not used here, so the two credentials are converted
                // with different IV constants.
                return encryptionService.Value.Deobfuscate(Password, EncryptionIvConstants.Password);
            }
            set
            {
                // As with EncryptedUserName, the value is converted before the comparison, so
                // equality is judged on the stored form.
                string encodedString = encryptionService.Value.Obfuscate(value, EncryptionIvConstants.Password);
                if (this.password == encodedString)
                {
                    return;
                }

                this.password = encodedString;
                FirePropertyChanged(AppDesigner.Resources.Tools.pPasswordEmail);
            }
        }

        /// <summary>
        /// Gets and sets the Emailer Device's Subject
        /// </summary>
        public string Subject
        {
            get 
            {
                return this.subject;
            }
            set 
            {
                if (this.subject == value)
                {
                    return;
                }
                this.subject = value;
                FirePropertyChanged(AppDesigner.Resources.Tools.pSubjectEmail);
            }
        }

        /// <summary>
        /// Gets and sets the Emailer Device's Body
        /// </summary>
        public string Body
        {
            get 
            {
                return this.body;
            }
            set 
            {
                if (this.body == value)
                {
                    return;
                }
                this.body = value;
                FirePropertyChanged(AppDesigner.Resources.Tools.pBodyEmail);
            }
        }

        /// <summary>
        /// Gets and sets the Emailer Device's AttachmentPaths
        /// </summary>
        public List<string> AttachmentPaths
        {
            get 
            {
                return this.attachmentPaths;
            }
            set 
            {
                // Unlike the other setters, there is no equality check: reassigning the same list
                // still raises FirePropertyChanged. Adding or removing items inside the list
                // raises nothing.
                this.attachmentPaths = value;
                FirePropertyChanged(AppDesigner.Resources.Tools.pFilePathEmail);
            }
        }

        /// <summary>
        /// Gets and sets the Emailer Device's RetrySending value
        /// </summary>
        public int RetrySending
        {
            get 
            {
                return this.retrySending;
            }
            set 
            {
                if (this.retrySending == value)
                {
                    return;
                }
                this.retrySending = value;
                FirePropertyChanged(AppDesigner.Resources.Tools.pRetrySendingEmail);
            }
        }

        /// <summary>
        /// Gets and sets the Emailer Device's TimeInterval value
        /// </summary>
        public int TimeInterval
        {
            get 
            {
                return this.timeInterval;
            }
            set 
            {
                if (this.timeInterval == value)
                {
                    return;
                }
                this.timeInterval = value;
                FirePropertyChanged(AppDesigner.Resources.Tools.pTimeIntervalEmail);
            }
        }

        [Action(
            Name = "EmailConfiguration",
            ActionName = "Email Configuration",
            Image = @"pack://application:,,,/ResourcesIde;component/Images/Actions/ModifyEmail.png",
            GroupName = "OutputDevicesActionGroup",
            KeyPanelIsSupported = KeyPanelSupport.Supported,
            HeadlessIsSupported = HeadlessSupport.NotSupported)]
        public void ShowEmailConfiguration()
        {
            // When called off the UI thread, the method re-invokes itself synchronously through
            // PeldevioApplication and then returns, so the dialog is created only by the call that
            // runs on the UI thread.
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeSynchronized(ShowEmailConfiguration);
                return;
            }
            
                // The dialog is shown modally, so the method blocks until it closes. With
                // ControlBox false, the title bar carries no minimize, maximize or close buttons.
                EmailConfiguration dlgConfiguration = new EmailConfiguration();
                dlgConfiguration.ControlBox = false;
                dlgConfiguration.ShowDialog();
        }

        protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
             // Produces exactly one path: fileName with its extension replaced by
             // Constants.DeviceExtension, combined with sourcePath. buildTarget is not used. For
             // example, sourcePath "Src" and fileName "Project.xml" give Path.Combine("Src",
             // "Project" plus the device extension).
             string sourceFile = Path.Combine(sourcePath, Path.ChangeExtension(fileName, Constants.DeviceExtension));
             return new[] { sourceFile };
        }

        #region Implementing IEmailDevice

        #region Properties

        /// <summary>
        /// Each explicit member forwards to the matching public property, so writes through
        /// IEmailDevice get the same equality check and change notification as direct writes.
        /// </summary>
        string IEmailDevice.FromName
        {
            get { return this.FromName; }
            set { this.FromName = value; }
        }

        string IEmailDevice.FromEmailAddress
        {
            get { return this.FromEmailAddress; }
            set { this.FromEmailAddress = value; }
        }

        string IEmailDevice.SMTPServer
        {
            get { return this.SMTPServer; }
            set { this.SMTPServer = value; }
        }

        int IEmailDevice.Port
        {
            get { return this.Port; }
            set { this.Port = value; }
        }

        int IEmailDevice.CodePage
        {
            get { return this.CodePage; }
            set { this.CodePage = value; }
        }

        SMTPAuthMode IEmailDevice.AuthMode
        {
            get { return this.AuthMode; }
            set { this.AuthMode = value; }
        }

        SslEncryptionMode IEmailDevice.SslEncryptionMode
        {
            get { return this.SslEncryptionMode; }
            set { this.SslEncryptionMode = value; }
        }

        bool IEmailDevice.AdvancedEncryption
        {
            get { return this.AdvancedEncryption; }
            set { this.AdvancedEncryption = value; }
        }

        string IEmailDevice.UserName
        {
            // Maps to EncryptedUserName rather than UserName, so interface callers read and write
            // the converted value. EmailSenderTool assigns this getter's result to its SMTP
            // client's Account.
            get { return this.EncryptedUserName; }
            set { this.EncryptedUserName = value; }
        }

        string IEmailDevice.Password
        {
            // Maps to EncryptedPassword, so EmailSenderTool's Smtp.Password receives the converted
            // value, not the stored form.
            get { return this.EncryptedPassword; }
            set { this.EncryptedPassword = value; }
        }

        string IEmailDevice.Subject
        {
            get { return this.Subject; }
            set { this.Subject = value; }
        }

        string IEmailDevice.Body
        {
            get { return this.Body; }
            set { this.Body = value; }
        }

        List<string> IEmailDevice.AttachmentPaths
        {
            // Returns the device's own list instance. Edits made through the interface change the
            // device's list without raising any notification.
            get { return this.AttachmentPaths; }
            set { this.AttachmentPaths = value; }
        }

        int IEmailDevice.RetrySending
        {
            get { return this.RetrySending; }
            set { this.RetrySending = value; }
        }

        int IEmailDevice.TimeInterval
        {
            get { return this.TimeInterval; }
            set { this.TimeInterval = value; }
        }
        #endregion

        #endregion

    }
}
