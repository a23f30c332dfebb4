namespace Peldevio.ApplicationFramework.Interfaces
{
    using System.Collections.Generic;

    using Peldevio.ApplicationFramework.Interfaces.SecureMail;

    /// <summary>
    /// Defines the structure for a EmailDevice. This class is responsible for allowing the 
    /// IODH_EMail (alarm IO with the "Action" of "Email") code to send results messages through the EmailSender.
    /// </summary>
    public interface IEmailDevice
    {
        #region Parameters
         
        /// <summary>
        /// Gets or sets the user provided "friendly" name to be used when populating the "From" email field.
        /// </summary>
        string FromName { get; set; }

        /// <summary>
        /// Gets or sets the email that email replies will be sent to.
        /// </summary>
        string FromEmailAddress { get; set; }

        /// <summary>
        /// Gets or sets the name of the SMTP (email) server that will be used for sending email messages and will be passed to the EmailSender class.
        /// </summary>
        string SMTPServer { get; set; }

        /// <summary>
        /// Gets or sets the port on the SMTPserver that SMTP messages will be sent through and will be passed to the EmailSender class.
        /// </summary>
        int Port { get; set; }

        /// <summary>
        /// Gets or sets the Code page in which language the email send.
        /// </summary>
        int CodePage { get; set; }

        /// <summary>
        /// Gets or sets the authentication mode that will determine how or if authentication will be used when email is sent.
        /// </summary>
        SMTPAuthMode AuthMode { get; set; }

        /// <summary>
        /// Gets or sets the Secure Sockets Layer encryption type that will determine if the data will be sent encrypted or not.
        /// </summary>
        SslEncryptionMode SslEncryptionMode { get; set; } 

        /// <summary>
        /// Gets or sets a value indicating whether the advanced encryption should be used instead of SSL encryption.
        /// </summary>
        bool AdvancedEncryption { get; set; }
        
        /// <summary>
        /// Gets or sets the user name that will be used during login authentication.
        /// Used when AuthMode is <see cref="SMTPAuthMode.Login">Login</see> or <see cref="SMTPAuthMode.CramMd5">CramMD5</see>
        /// </summary>
        string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password that will be used during login authentication.
        /// Used when AuthMode is <see cref="SMTPAuthMode.Login">Login</see> or <see cref="SMTPAuthMode.CramMd5">CramMD5</see>
        /// </summary>
        string Password { get; set; }
        
        /// <summary>
        /// Gets or sets the value that is used when configuring the subject line of an email containing alarm information.
        /// </summary>
        string Subject { get; set; }

        /// <summary>
        /// Gets or sets the value that is used when configuring the alarm information that should be sent in an email.
        /// </summary>
        string Body { get; set; }

        /// <summary>
        /// Gets or sets the paths of the attachments for sending the email
        /// </summary>
        List<string> AttachmentPaths { get; set; }

        /// <summary>
        /// Gets or sets the times should be retried (0 means no retry).
        /// </summary>
        int RetrySending { get; set; }

        /// <summary>
        /// Gets or sets the interval in milliseconds between two retries.
        /// </summary>
        int TimeInterval { get; set; }

        #endregion

        /// <summary>
        /// This function calls <see cref="Peldevio.ApplicationFramework.Interfaces.IUIService">ShowUIControl</see> on the
        /// "UIEvents.ShowEmailConfiguration" system event.  
        /// </summary>
        void ShowEmailConfiguration();
    } 
}
