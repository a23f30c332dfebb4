/*
 * Sends a single email over SMTP using the Rebex library, with its connection, login and
 * encryption settings kept as per-instance state. Callers set those settings through the explicit
 * ISmtp properties, and each one forwards to a protected property backed by a private field.
 * Calling ISmtp.SendEmail then reads the settings at that moment. It builds the TLS mode and the
 * message, connects, optionally logs in and sends. The Smtp client is created anew for each call
 * and is disconnected and disposed afterwards, so no connection is kept between sends.
 */
using Peldevio.ApplicationFramework.Interfaces.SecureMail;
using Rebex;
using Rebex.Mail;
using Rebex.Mime.Headers;
using Rebex.Net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Peldevio.ApplicationFramework.Tools.RebexSecureMail
{
    /// <summary>
    /// Represents a Rebex SecureMail which sends emails via SMTP
    /// </summary>
    public abstract class SecureMailBase : ISmtp
    {
        /// <summary>
        /// Backing state shared by the protected properties and the ISmtp forwarders; SendEmail
        /// reads it on every call, so changes apply to the next send.
        /// </summary>
        private string _serverName;
        private int _port;
        private int _timeout;
        private int _EncodingCodePage;

        private string _account;
        private string _password;
        private SMTPAuthMode _authMode;
        private SslEncryptionMode _sslEncryptionMode;
        private bool _advancedEncryption;

        /// <summary>
        /// Constructor
        /// </summary>
        public SecureMailBase()
        {
            // Port 25 is the standard SMTP port and the code page starts as UTF-8's; ServerName,
            // Account and Password stay null and the enum settings keep their default values until
            // set.
            this.Port = 25;
            this.Timeout = -1;
            this.EncodingCodePage = Encoding.UTF8.CodePage;
        }


        /// <summary>
        /// Gets or sets the SMTP server name
        /// </summary>
        protected string ServerName
        {
            get { return this._serverName; }
            set { this._serverName = value; }
        }

        /// <summary>
        /// Gets or sets the SMTP server port
        /// </summary>
        protected int Port
        {
            get { return this._port; }
            set { this._port = value; }
        }

        /// <summary>
        /// Gets or sets the timeout for the communication with SMTP server.
        /// </summary>
        protected int Timeout
        {
            get { return this._timeout; }
            set { this._timeout = value; }
        }

        /// <summary>
        /// Gets or sets the encoding code page.
        /// </summary>
        protected int EncodingCodePage
        {
            get { return this._EncodingCodePage; }
            set { this._EncodingCodePage = value; }
        }

        /// <summary>
        /// Gets or sets the username for authorization.
        /// </summary>
        protected string Account
        {
            get { return this._account; }
            set { this._account = value; }
        }

        /// <summary>
        /// Gets or sets the password for authorization.
        /// </summary>
        protected string Password
        {
            get { return this._password; }
            set { this._password = value; }
        }

        /// <summary>
        /// Gets or sets the authentication mode.
        /// </summary>
        protected SMTPAuthMode AuthMode
        {
            get { return this._authMode; }
            set { this._authMode = value; }
        }

        /// <summary>
        /// Gets or sets the encryption mode.
        /// </summary>
        protected SslEncryptionMode EncryptionMode
        {
            get { return this._sslEncryptionMode; }
            set { this._sslEncryptionMode = value; }
        }

        /// <summary>
        /// Gets or sets the possibility of advanced encryption settings.
        /// </summary>
        protected bool AdvancedEncryption
        {
            get { return this._advancedEncryption; }
            set { this._advancedEncryption = value; }
        }

        /// <summary>
        /// Sends the email
        /// </summary>
        /// <param name="fromName">From name</param>
        /// <param name="fromAddress">From email address</param>
        /// <param name="toAddress">To email address</param>
        /// <param name="subject">Subject</param>
        /// <param name="body">email body</param>
        /// <param name="attachmentPaths">file paths of the attachments</param>
        protected void SendEmail(string fromName, string fromAddress, string toAddress, string subject, string body, List<string> attachmentPaths)
        {
            // Created before the try block so the finally block can disconnect and dispose it
            // whichever step throws.
            Smtp smtp = new Smtp();
            try
            {
                // create set of settings for SSL/TLS
                SslMode sslMode;
                // Maps the encryption setting to a Rebex SslMode: None gives SslMode.None, SSL
                // gives Implicit (TLS from the first byte), and any other value gives Explicit
                // (connection upgraded after connecting).
                switch (this.EncryptionMode)
                {
                    case SslEncryptionMode.None:
                        sslMode = SslMode.None;
                        break;

                    default:
                        // AdvancedEncryption is only looked at when encryption is on; it limits
                        // the cipher suites in the client settings to the TlsCipherSuite.Secure
                        // group.
                        if (this.AdvancedEncryption)
                        {
                            SslSettings sslSettings = smtp.Settings;
                            sslSettings.SslAllowedSuites = TlsCipherSuite.Secure;
                        }
                        sslMode = this.EncryptionMode == SslEncryptionMode.SSL ? SslMode.Implicit : SslMode.Explicit;
                        break;
                }

                // create a message
                MailMessage message = new MailMessage();
                // Only one recipient string is set; there are no Cc or Bcc fields.
                message.To = toAddress;
                message.BodyText = body;
                message.From = new MailAddress(fromAddress, fromName);
                message.Subject = subject;
                // A null list means no attachments. Paths that do not exist are skipped without an
                // error and the mail is still sent, e.g. ["a.pdf", "gone.txt"] with only a.pdf on
                // disk yields one attachment.
                if (attachmentPaths != null)
                {
                    for (int i = 0; i < attachmentPaths.Count; ++i)
                    {
                        if (System.IO.File.Exists(attachmentPaths[i]))
                        {
                            Rebex.Mail.Attachment attachment = new Rebex.Mail.Attachment(attachmentPaths[i]);
                            message.Attachments.Add(attachment);
                        }
                    }
                }

                // connect and login
                smtp.Connect(this.ServerName, this.Port, sslMode);
                // With any AuthMode other than Login, the message is sent without authenticating.
                if (this.AuthMode == SMTPAuthMode.Login)
                {
                    smtp.Login(this.Account, this.Password);
                }

                // send message
                smtp.Send(message);
            }
            catch (Exception e)
            {
                // Every failure, including connect, login and attachment errors, becomes a plain
                // Exception with the resource message, and the real cause is kept as
                // InnerException.
                throw new Exception(ErrorResources.RebexSendMailError, e);
            }
            finally
            {
                // Runs after both success and failure, so each call leaves no open connection
                // behind.
                smtp.Disconnect();
                smtp.Dispose();
            }
        }

        #region ISmtp Members

        /// <summary>
        /// The key is stored in the static Licensing.Key, so setting it on one instance affects
        /// every Rebex user in the process.
        /// </summary>
        string ISmtp.LicenseKey
        {
            get
            {
                return Licensing.Key;
            }
            set
            {
                Licensing.Key = value;
            }
        }

        /// <summary>
        /// The ISmtp members are explicit and only forward to the protected properties, so
        /// subclasses and interface callers see the same values.
        /// </summary>
        string ISmtp.ServerName
        {
            get { return this.ServerName; }
            set { this.ServerName = value; }
        }

        int ISmtp.Port
        {
            get { return this.Port; }
            set { this.Port = value; }
        }

        int ISmtp.Timeout
        {
            get { return this.Timeout; }
            set { this.Timeout = value; }
        }

        int ISmtp.EncodingCodePage
        {
            get { return this.EncodingCodePage; }
            set { this.EncodingCodePage = value; }
        }

        string ISmtp.Account
        {
            get { return this.Account; }
            set { this.Account = value; }
        }

        SMTPAuthMode ISmtp.AuthMode
        {
            get { return this.AuthMode; }
            set { this.AuthMode = value; }
        }

        string ISmtp.Password
        {
            get { return this.Password; }
            set { this.Password = value; }
        }

        SslEncryptionMode ISmtp.SslEncryptionMode
        {
            get { return this.EncryptionMode; }
            set { this.EncryptionMode = value; }
        }

        bool ISmtp.AdvancedEncryption
        {
            get { return this.AdvancedEncryption; }
            set { this.AdvancedEncryption = value; }
        }

        /// <summary>
        /// This is the only public way to send: it delegates to the protected SendEmail, which uses
        /// whatever settings are current at call time.
        /// </summary>
        void ISmtp.SendEmail(string fromName, string fromAddress, string toAddress, string subject, string body, List<string> attachmentPaths)
        {
            this.SendEmail(fromName, fromAddress, toAddress, subject, body, attachmentPaths);
        }

        #endregion
    }
}
