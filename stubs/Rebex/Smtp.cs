// Stand-in for Rebex.Net.Smtp: an SMTP client (plain, implicit TLS or STARTTLS, optional login), handing the work on to MailKit.
using System;
using MailKit.Security;
using MimeKit;
using Rebex.Mail;

namespace Rebex.Net
{
    public enum SslMode
    {
        None,
        Implicit,
        Explicit,
    }

    /// <summary>TLS cipher suites, as flags.</summary>
    [Flags]
    public enum TlsCipherSuite : long
    {
        None = 0,
        Secure = 0x10000,
    }

    public class SslSettings
    {
        /// <summary>The suites a TLS connection may use; the stand-in leaves the choice to the framework's TLS.</summary>
        public TlsCipherSuite SslAllowedSuites { get; set; }
    }

    public class Smtp : IDisposable
    {
        private readonly MailKit.Net.Smtp.SmtpClient client = new MailKit.Net.Smtp.SmtpClient();

        public Smtp()
        {
            Settings = new SslSettings();
        }

        public SslSettings Settings { get; private set; }

        public void Connect(string serverName, int serverPort, SslMode security)
        {
            SecureSocketOptions options = security == SslMode.Implicit ? SecureSocketOptions.SslOnConnect
                : security == SslMode.Explicit ? SecureSocketOptions.StartTls
                : SecureSocketOptions.None;
            client.Connect(serverName, serverPort, options);
        }

        public void Login(string userName, string password)
        {
            client.Authenticate(userName, password);
        }

        public void Send(MailMessage mail)
        {
            MimeMessage message = new MimeMessage();
            message.From.Add(new MailboxAddress(mail.From.DisplayName, mail.From.Address));
            message.To.AddRange(InternetAddressList.Parse(mail.To));
            message.Subject = mail.Subject;
            BodyBuilder body = new BodyBuilder { TextBody = mail.BodyText };
            foreach (Attachment attachment in mail.Attachments)
                body.Attachments.Add(attachment.FileName);
            message.Body = body.ToMessageBody();
            client.Send(message);
        }

        public void Disconnect()
        {
            if (client.IsConnected)
                client.Disconnect(true);
        }

        public void Dispose()
        {
            client.Dispose();
        }
    }
}
