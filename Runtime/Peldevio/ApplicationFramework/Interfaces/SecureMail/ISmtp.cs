using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces.SecureMail
{
    /// <summary>
    /// SMTP authentication mode
    /// </summary>
    public enum SMTPAuthMode
    {
        /// <summary>
        /// The SMTP server doesn't require authentication
        /// </summary>
        None = 0,

        /// <summary>
        /// Uses the simple AUTH LOGIN authentication
        /// </summary>
        AuthLogin = 1,

        /// <summary>
        /// The secure mail sender's name for AuthLogin
        /// </summary>
        Login = AuthLogin
    };

    /// <summary>
    /// SSL encryption mode
    /// </summary>
    public enum SslEncryptionMode
    {
        /// <summary>
        /// No encryption
        /// </summary>
        None = 0,

        /// <summary>
        /// SMTP using an encrypted SSL connection
        /// </summary>
        ImplicitSSL = 1,

        /// <summary>
        /// SMTP with the STARTTLS command to exchange SMTP commands and email messages
        /// </summary>
        ExplicitSSL = 2,

        /// <summary>
        /// The secure mail sender's name for ImplicitSSL (it connects with implicit SSL)
        /// </summary>
        SSL = ImplicitSSL
    };

    /// <summary>
    /// Interface used by the secure email plug-in object
    /// </summary>
    public interface ISmtp
    {
        /// <summary>
        /// License string provided by Visial Soft
        /// </summary>
        string LicenseKey { get; set; }

        /// <summary>
        /// Name or IP address of the server to connect to. If it's an valid and existing mail relay server on the network, this is the only argument you need to supply. Sometimes it is required to set the User property with a valid user name in order for this function to work.
        /// </summary>
        string ServerName { get; set; }

        /// <summary>
        /// Port number normally opened by SMTP servers to handle e-mail from your machine. Default value is 25.
        /// </summary>
        int Port { get; set; }

        /// <summary>
        /// The timeout in milliseconds applied to connection, read and send operations. Default value is 30000.
        /// </summary>
        int Timeout { get; set; }

        /// <summary>
        /// Codepage number, shall you work with different languages at once and must insert Unicode characters in message body and Name properties. Default value is 0.
        /// </summary>
        int EncodingCodePage { get; set; }

        /// <summary>
        /// User name used with AuthMode set to AuthLogin.
        /// </summary>
        string Account { get; set; }

        /// <summary>
        /// The user's password.
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// SMTP authentication mode
        /// </summary>
        SMTPAuthMode AuthMode { get; set; }

        /// <summary>
        /// SSL encryption mode
        /// </summary>
        SslEncryptionMode SslEncryptionMode { get; set; }

        /// <summary>
        /// For using the protection against SSL vulnerabilities from 2018.
        /// </summary>
        bool AdvancedEncryption { get; set; }

        /// <summary>
        /// Sends the given email with the given subject and email body to the given email address.
        /// </summary>
        /// <param name="fromName">The senders name.</param>
        /// <param name="fromAddress">The senders email address.</param>
        /// <param name="toAddress">The recipients email address.</param>
        /// <param name="subject">The subject of the email.</param>
        /// <param name="body">The body that should be contained within the email.</param>
        /// <param name="attachmentPaths">The paths to the file attachments to send</param>
        void SendEmail(string fromName, string fromAddress, string toAddress, string subject, string body, List<string> attachmentPaths);
    }
}
