// Stand-in for Rebex.Mail and Rebex.Mime.Headers: the mail message the secure mail client sends.
using System.Collections.Generic;

namespace Rebex.Mime.Headers
{
    public class MailAddress
    {
        public MailAddress(string address, string displayName)
        {
            Address = address;
            DisplayName = displayName;
        }

        public string Address { get; private set; }

        public string DisplayName { get; private set; }
    }
}

namespace Rebex.Mail
{
    using Rebex.Mime.Headers;

    public class MailMessage
    {
        public MailMessage()
        {
            Attachments = new List<Attachment>();
        }

        public MailAddress From { get; set; }

        /// <summary>The recipients, separated by commas.</summary>
        public string To { get; set; }

        public string Subject { get; set; }

        public string BodyText { get; set; }

        public List<Attachment> Attachments { get; private set; }
    }

    public class Attachment
    {
        public Attachment(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }
    }
}
