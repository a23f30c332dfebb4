/*
 * Plain data holder for a contact, with the five IContactBase fields plus a project Guid marked
 * with XmlAttribute. Setters store values as given, with no validation and no change notification,
 * so it can hold data that Contact's setters would reject.
 */
using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Interfaces;  

namespace Peldevio.ApplicationFramework.Tools.AddressBook
{
    public class ContactSerializable : IContactBase
    {
        /// <summary>
        /// Explicit members forward to the public properties, so reading or writing through
        /// IContactBase touches the same fields.
        /// </summary>
        int IContactBase.ContactID { get => ContactID; set => ContactID = value; }
        string IContactBase.FirstName { get => FirstName; set => FirstName = value; }
        string IContactBase.LastName { get => LastName; set => LastName = value; }
        string IContactBase.EmailAddress { get => EmailAddress; set => EmailAddress = value; }
        string IContactBase.PhoneNumber { get => PhoneNumber; set => PhoneNumber = value; }

        private int contactID;

        public int ContactID
        {
            get { return this.contactID; }
            set { this.contactID = value; }
        }

        private string lastName = null;

        public string LastName
        {
            get { return this.lastName; }
            set { this.lastName = value; }
        }

        private string firstName = null;

        public string FirstName
        {
            get { return this.firstName; }
            set { this.firstName = value; }
        }

        private string emailAddress = null;

        public string EmailAddress
        {
            get { return this.emailAddress; }
            set { this.emailAddress = value; }
        }

        private string phoneNumber = null;

        public string PhoneNumber
        {
            get { return this.phoneNumber; }
            set { this.phoneNumber = value; }
        }

        /// <summary>
        /// Under XmlSerializer this Guid is written as an attribute of the contact element, while
        /// the other public properties become child elements.
        /// </summary>
        [XmlAttribute]
        public System.Guid ProjectGuid { get; set; }
    }
}
