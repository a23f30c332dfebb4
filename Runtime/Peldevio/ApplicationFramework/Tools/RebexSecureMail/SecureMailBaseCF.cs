/*
 * Sends mail over SMTP through Rebex, as an abstract ISmtp implementation. Connection settings are
 * kept in private fields behind protected properties, and the explicit ISmtp members forward to
 * those same properties. Callers set the server, port, authentication and encryption through ISmtp
 * and then call SendEmail. Each send opens its own Smtp connection, picks the TLS mode, logs in if
 * required, builds the message with any attachments that exist on disk, sends it, and disconnects.
 * No connection is kept between calls.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces.SecureMail;
using Rebex.Mail;
using Rebex.Net;
using SmtpMailMessage = Rebex.Mail.MailMessage;

namespace Peldevio.ApplicationFramework.Tools.RebexSecureMail
{
    /// <summary>
    /// RebexSecureMail
    /// </summary>
    public abstract class SecureMailBaseCF : ISmtp
    {
        #region Property

        /// <summary>
        /// A fixed cipher-suite mask cast from a number. It is applied to SslAllowedSuites only
        /// when AdvancedEncryption is false.
        /// </summary>
        private const TlsCipherSuite LegacyCipherSuites = (TlsCipherSuite)1600;

        private string serverName;
        private int port;
        private int timeout;
        private int encodingCodePage;

        private string account;
        private string password;
        private SMTPAuthMode authMode;
        private SslEncryptionMode encryptionMode;

        private bool advancedEncryption;
        #endregion

        #region Constructor
        /// <summary>
        /// 建構子
        /// </summary>
        public SecureMailBaseCF()
        {
            // These defaults hold until an ISmtp setter overwrites them: port 25, timeout -1, and
            // the UTF-8 code page (65001).
            Port = 25;
            Timeout = -1;
            EncodingCodePage = System.Text.Encoding.UTF8.CodePage;
        }
        #endregion

        #region Prop
        /// <summary>
        /// SMTP Server Name
        /// </summary>
        protected string ServerName
        {
            get { return serverName; }
            set { serverName = value; }
        }

        /// <summary>
        /// SMTP Server Port
        /// </summary>
        protected int Port
        {
            get { return port; }
            set { port = value; }
        }

        /// <summary>
        /// 逾時值
        /// </summary>
        protected int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        /// <summary>
        /// 編碼
        /// </summary>
        protected int EncodingCodePage
        {
            get { return encodingCodePage; }
            set { encodingCodePage = value; }
        }

        /// <summary>
        /// 帳號
        /// </summary>
        protected string Account
        {
            get { return account; }
            set { account = value; }
        }

        /// <summary>
        /// 密碼
        /// </summary>
        protected string Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// 驗證模式
        /// </summary>
        protected SMTPAuthMode AuthMode
        {
            get { return authMode; }
            set { authMode = value; }
        }

        /// <summary>
        /// 安全傳輸
        /// </summary>
        protected SslEncryptionMode EncryptionMode
        {
            get { return encryptionMode; }
            set { encryptionMode = value; }

        }

        /// <summary>
        /// 進階加密啟用與否
        /// </summary>
        protected bool AdvancedEncryption
        {
            get { return advancedEncryption; }
            set { advancedEncryption = value; }
        }

        #endregion

        #region Method
        /// <summary>
        /// SendEmail
        /// </summary>
        protected void SendEmail(string fromName, string fromAddress, string toAddress, string subject, string body,
            List<string> attachmentPaths)
        {
            // A new Smtp object is created for every call.
            using (Smtp smtp = new Smtp())
            {
                try
                {
                    // When EncryptionMode is None this value stays SslMode.None, so Connect opens
                    // a plain connection and the settings block below is skipped.
                    SslMode sslMode = SslMode.None;

                    if (EncryptionMode != SslEncryptionMode.None)
                    {
                        // smtp.Settings is read as SslSettings through an "as" cast before the
                        // allowed suites are narrowed.
                        var tempS = smtp.Settings as SslSettings;

                        // With advanced encryption off, the allowed suites are replaced by the
                        // legacy mask; with it on, the Rebex defaults are left unchanged.
                        if (!AdvancedEncryption)    // 關閉進階加密機制
                        {
                            tempS.SslAllowedSuites = LegacyCipherSuites;
                        }

                        // SSL maps to Implicit, where TLS starts as soon as the socket connects.
                        // Any other non-None mode maps to Explicit, where the connection starts
                        // plain and is upgraded.
                        switch (EncryptionMode)
                        {
                            case SslEncryptionMode.SSL:
                                sslMode = SslMode.Implicit;
                                break;

                            default:
                                sslMode = SslMode.Explicit;
                                break;
                        }
                    }

                    // Connects to ServerName and Port with the TLS mode chosen above.
                    smtp.Connect(ServerName, Port, sslMode);

                    // Login is called only in Login mode; in any other mode the message is sent
                    // without authenticating.
                    if (AuthMode == SMTPAuthMode.Login)
                    {
                        smtp.Login(Account, Password);
                    }

                    // Create a new message.
                    SmtpMailMessage mail = new SmtpMailMessage();

                    // Set the sender address.
                    mail.From = new Rebex.Mime.Headers.MailAddress(fromAddress, fromName);

                    // Set the recipients.
                    mail.To = toAddress;

                    // Set the message subject and body text.
                    mail.Subject = subject;
                    // Only the plain-text body is set; there is no HTML part.
                    mail.BodyText = body;

                    // Add attachments.
                    if (attachmentPaths != null)
                    {
                        // A null list adds no attachments, and any path that does not exist on
                        // disk is skipped without an error.
                        for (int i = 0; i < attachmentPaths.Count; i++)
                        {
                            if (System.IO.File.Exists(attachmentPaths[i]))
                            {
                                Attachment attachment = new Attachment(attachmentPaths[i]);
                                mail.Attachments.Add(attachment);
                            }
                        }
                    }

                    smtp.Send(mail);
                }
                catch (Exception ex)
                {
                    // Any failure from connect, login, message building or send is rethrown with a
                    // fixed message, and the original exception is kept as InnerException.
                    throw new Exception("Peldevio.ApplicationFramework.Tools.RebexSecureMail: Send Mail Failed.", ex);

                }
                finally
                {
                    // The finally block runs after both success and failure, ending the session
                    // before the using block closes.
                    smtp.Disconnect();
                    smtp.Dispose();
                }
            }
        }
        #endregion



        #region ISmtp method
        /// <summary>
        /// Reads and writes the static Rebex.Licensing.Key, so the value is shared by all instances
        /// rather than stored in this object.
        /// </summary>
        string ISmtp.LicenseKey
        {
            get
            {
                return Rebex.Licensing.Key;
            }
            set
            {
                Rebex.Licensing.Key = value;
            }
        }

        /// <summary>
        /// This and the following ISmtp members forward to the protected properties, so interface
        /// callers and subclasses see the same fields.
        /// </summary>
        string ISmtp.ServerName
        {
            get
            {
                return this.ServerName;
            }
            set
            {
                this.ServerName = value;
            }
        }

        int ISmtp.Port
        {
            get
            {
                return this.Port;
            }
            set
            {
                this.Port = value;
            }
        }

        int ISmtp.Timeout
        {
            get
            {
                return this.Timeout;
            }
            set
            {
                this.Timeout = value;
            }
        }

        int ISmtp.EncodingCodePage
        {
            get
            {
                return this.EncodingCodePage;
            }
            set
            {
                this.EncodingCodePage = value;
            }
        }

        string ISmtp.Account
        {
            get
            {
                return this.Account;
            }
            set
            {
                this.Account = value;
            }
        }

        SMTPAuthMode ISmtp.AuthMode
        {
            get
            {
                return this.AuthMode;
            }
            set
            {
                this.AuthMode = value;
            }
        }

        string ISmtp.Password
        {
            get
            {
                return this.Password;
            }
            set
            {
                this.Password = value;
            }
        }

        /// <summary>
        /// The interface's SslEncryptionMode maps onto the EncryptionMode property that SendEmail
        /// checks.
        /// </summary>
        SslEncryptionMode ISmtp.SslEncryptionMode
        {
            get
            {
                return this.EncryptionMode;
            }
            set
            {
                this.EncryptionMode = value;
            }
        }

        bool ISmtp.AdvancedEncryption
        {
            get
            {
                return this.AdvancedEncryption;
            }
            set
            {
                this.AdvancedEncryption = value;
            }
        }

        /// <summary>
        /// Interface callers reach the same SendEmail, which uses whatever settings were set
        /// beforehand.
        /// </summary>
        void ISmtp.SendEmail(string fromName, string fromAddress, string toAddress, string subject, string body, List<string> attachmentPaths)
        {
            this.SendEmail(fromName, fromAddress, toAddress, subject, body, attachmentPaths);
        }
        #endregion
    }
}
