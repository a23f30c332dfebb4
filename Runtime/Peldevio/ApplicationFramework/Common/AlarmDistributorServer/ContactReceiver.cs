/*
 * A receiver linked to an address-book contact by ContactID. The address book is fetched through
 * the global reference service, and each Contact access looks the contact up by that id. The
 * display and detail texts are built from the contact, or from the stored ContactFullName plus a
 * missing-in-address-book suffix when the lookup returns null. Subclasses supply
 * GetReceiverTypeText as the prefix. The explicit IContactReceiver members forward to the public
 * ones.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.AlarmDistributorServer
{
  public abstract class ContactReceiver : Receiver, IContactReceiver
  {
    public abstract string GetReceiverTypeText { get; }

    /// <summary>
    /// Filled on first use; a null result is not kept, so the next access asks the service again.
    /// </summary>
    private IAddressBook m_cachedAddressBook;

    /// <summary>
    /// The contact is not cached itself, so each access queries the address book again by
    /// ContactID.
    /// </summary>
    public virtual IContact Contact
    {
      get
      {
        if (AddressBook == null)
        {
          return null;
        }

        return AddressBook.GetContactFromId(ContactID);
      }
    }
    public override string DisplayText
    {
      get
      {
        if (Contact == null)
        {
          // The format gives "type : name " with a trailing space, and the missing suffix follows
          // directly after it.
          return string.Format("{0} : {1} ", GetReceiverTypeText, ContactFullName) + TextsCF.MissingInAddressBook;
        }
        return string.Format("{0} : {1} ", GetReceiverTypeText, ContactFullName);
      }
    }
    public override string FullDetails
    {
      get
      {
        if (Contact == null)
        {
          return ContactFullName + TextsCF.MissingInAddressBook;
        }
        // The ContactFullDetails format gets the email address as {0} and the phone number as {1}.
        return string.Format(TextsCF.ContactFullDetails, Contact.EmailAddress, Contact.PhoneNumber);
      }
    }

    /// <summary>
    /// Serialized as an XML attribute rather than an element.
    /// </summary>
    [XmlAttribute]
    public int ContactID { get; set; }

    /// <summary>
    /// The name is stored next to the id so that the texts stay readable when the contact cannot be
    /// found.
    /// </summary>
    public String ContactFullName { get; set; }

    private IAddressBook AddressBook
    {
      get
      {
        if (m_cachedAddressBook == null)
        {
          m_cachedAddressBook = GetAddressBookInstance();
        }
        return m_cachedAddressBook;
      }
    }

    private static IAddressBook GetAddressBookInstance()
    {
      // Looks up the address book by its reference name on every call, without caching.
      return ServiceContainerCF.GetService<IGlobalReferenceService>().GetObject<IAddressBook>(Constants.ApplicationConstantsCF.AddressBookReferenceName);
    }

    /// <summary>
    /// Returns false when no address book is registered or when it has no contact with ContactID.
    /// </summary>
    public virtual bool ContactExistsInAddressBook()
    {
      IAddressBook addressBook = GetAddressBookInstance();

      if (addressBook == null)
        return false;

      if (AddressBook.GetContactFromId(ContactID) == null)
        return false;

      return true;
    }

    #region IContactReceiver Members

    /// <summary>
    /// Contact object representative of this receiver's contact
    /// </summary>
    IContact IContactReceiver.Contact
    {
      [DebuggerStepThrough]
      get { return Contact; } 
    }
    /// <summary>
    /// Contact id associated with this contact receiver
    /// </summary>
    int IContactReceiver.ContactID
    {
      [DebuggerStepThrough]
      get { return ContactID; }
      [DebuggerStepThrough]
      set { ContactID = value; }
    }

    /// <summary>
    /// Name of the contact
    /// </summary>
    string IContactReceiver.ContactFullName
    {
      [DebuggerStepThrough]
      get { return ContactFullName; }
      [DebuggerStepThrough]
      set { ContactFullName = value; }
    }

    /// <summary>
    /// Checks whether this receiver's contact exists in the addressbook
    /// </summary>
    /// <returns>true if contact exists, false otherwise</returns>
    [DebuggerStepThrough]
    bool IContactReceiver.IsReceiverContactExistsInAddressBook()
    {
      return ContactExistsInAddressBook();
    }

    #endregion
  }
}
