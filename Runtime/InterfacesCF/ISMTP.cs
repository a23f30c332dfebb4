using System.Collections.Generic;

namespace InterfacesCF
{
    /// <summary>
    /// None sends without credentials; AuthLogin uses Account and Password.
    /// </summary>
    public enum SMTPAuthMode
    {
        None ,
        AuthLogin 
    }

    /// <summary>
    /// Contract for sending e-mail over SMTP; server, port, timeout, encoding and credentials are
    /// set as properties before calling SendEmail.
    /// </summary>
    public interface ISMTP
    {
        #region properties
        /// <summary>
        /// Gets or sets the license key.
        /// </summary>
        /// <value>The license key.</value>
        string LicenseKey { get; set; }


        /// <summary>
        /// Gets or sets the name of the SMTP server.
        /// </summary>
        /// <value>The name of the SMTP server.</value>
        string ServerName { get; set; }

        /// <summary>
        /// Gets or sets the port.
        /// </summary>
        /// <value>The port.</value>
        int Port { get; set; }

        /// <summary>
        /// Gets or sets the timeout.
        /// </summary>
        /// <value>The timeout.</value>
        int Timeout { get; set; }

        /// <summary>
        /// Gets or sets the encoding code page.
        /// </summary>
        /// <value>The encoding code page.</value>
        int EncodingCodePage { get; set; }

       
        /// <summary>
        /// Gets or sets the account.
        /// </summary>
        /// <value>The account.</value>
        string Account { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        string Password { get; set; }

        /// <summary>
        /// Gets or sets the authentication mode.
        /// </summary>
        /// <value>The authentication mode.</value>
        SMTPAuthMode AuthMode { get; set; }
        #endregion

        #region methods
        /// <summary>
        /// Sends one message to a single recipient address; attachmentPaths lists files to attach
        /// by path.
        /// </summary>
        void SendEmail(string fromName, string fromAddress, string toAddress, string subject, string body, List<string> attachmentPaths);
        #endregion
    }
}
