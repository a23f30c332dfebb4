using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface of address book.
    /// </summary>
    public interface IAddressBook
    {
        /// <summary>
        /// Gets the contact based on the index.
        /// </summary>
        IBindingList Contacts { get; }

        /// <summary>
        /// Gets all contact in the address book
        /// </summary>
        List<IContactBase> AllContacts { get; }

        /// <summary>
        /// Gets the maximum of Id here.
        /// </summary>
        int LastUsedId { get; }

        /// <summary>
        /// Gets the last used contact Id of the Last Login User.
        /// </summary>
        int LastUsedContactId { get; set; }

        /// <summary>
        /// Creates the contact and add to address book.
        /// </summary>
        /// <param name="firstName">First name.</param>
        /// <param name="lastName">Last name.</param>
        /// <param name="emailAddress">Email address.</param>
        /// <param name="phoneNumber">Phone number.</param>
        /// <returns>Contact created.</returns>
        IContact CreateContact(string firstName, string lastName, string emailAddress, string phoneNumber);

        /// <summary>
        /// Edits the contact information.
        /// </summary>
        /// <param name="contactId">Contact Id.</param>
        /// <param name="firstName">First name.</param>
        /// <param name="lastName">Last name.</param>
        /// <param name="emailAddress">Email address.</param>
        /// <param name="phoneNumber">Phone number.</param>
        /// <returns>Contact edited.</returns>
        IContact EditContact(int contactId, string firstName, string lastName, string emailAddress, string phoneNumber);

        /// <summary>
        /// Remove a contact of specified contact index from address book
        /// </summary>
        /// <param name="contactId">Contact Id</param>
        /// <returns>true if successfull</returns>
        bool RemoveContact(int contactId);

        /// <summary>
        /// Gets contact based on contact Id.
        /// </summary>
        /// <param name="contactId">Contact Id.</param>
        /// <returns>Contact.</returns>
        IContact GetContactFromId(int contactId);

        /// <summary>
        /// Gets contact based on first name.
        /// </summary>
        /// <param name="firstName">First name.</param>
        /// <returns>Contact Index.</returns>
        IContact GetContactFromFirstName(string firstName);

        /// <summary>
        /// Gets contact based on email address.
        /// </summary>
        /// <param name="emailAddress">Email address.</param>
        /// <returns>Contact.</returns>
        IContact GetContactFromEmailAddress(string emailAddress);

        /// <summary>
        /// Gets contact based on phone number.
        /// </summary>
        /// <param name="phoneNumber">Phone number.</param>
        /// <returns>Contact.</returns>
        IContact GetContactFromPhoneNumber(string phoneNumber);

        /// <summary>
        /// Gets all the contacts in the address book that have a phone number.
        /// </summary>
        /// <returns>Contact index collections.</returns>
        List<IContact> GetUsersWithPhoneNumbers();

        /// <summary>
        /// Gets all the contacts in the address book that have an email address.
        /// </summary>
        /// <returns>Contact index collections.</returns>
        List<IContact> GetUsersWithEmailAddresses();

        /// <summary>
        /// Saves address book configuration to XML
        /// </summary>
        void SaveXMLFromAddressBookConfiguration();

        /// <summary>
        /// Shows the address book configuration.
        /// </summary>
        void ShowAddressBookConfiguration();

        /// <summary>
        /// Shows the address book configuration in "Add" mode
        /// </summary>
        void ShowAddressBookConfigurationAdd();
    }
}
