using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Dialogs.AddressBook;
using Peldevio.ApplicationFramework.Controls.Runtime;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.AddressBook
{
	/// <summary>
	/// Provides a container for user contact information.
	/// </summary>
	[DesignerMetadata(typeof(Component), typeof(AddressBook),
	  AlwaysHidden = true, AllowMultiple = false, Deletable = true,
	  Scriptable = false, LoadOnStartup = false)]
	[PeldevioDesigner("Peldevio.ApplicationFramework.Tools.AddressBook.AddressBookRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
	[DesignerPresentation("Functions",
	  "AddressBookFunctionDisplayName",
	  "pack://application:,,,/ResourcesIde;component/Images/Designers/Light/AddressBook_32x32.png",
	  null, null, null, null, null, null)]
	[CustomTypeCodeDomSerializerOptions(true)]
	[DesignerRuntimeInstantiation(
	  true,
	  true,
	  "AddressBook",
	  null)]
	public class AddressBook : DesignerItemBase, ISupportInitialize, IAddressBook
	{
		private IContainer components;

		#region Constructors

		/// <summary>
		/// Always calls the paramterless base constructor to instantiate the object.
		/// </summary>
		public AddressBook()
		{
			if (!GlobalsBase.IsInDevelopmentMode)
			{
				if (!PeldevioDesignerProperties.IsInDesignMode)
				{
					GlobalsBase.CopyFileToFileStorageFolder(Path.Combine(PeldevioApplication.StartupPath, AddressBookFileName), ApplicationConstantsCF.AppDataPolicy);
				}
			}
			InitializeComponent();
			Contacts = new Contacts(this);
			Contacts.ListChanged += ContactsListChanged;
		}

		#endregion
		#region Properties

		/// <summary>
		/// Gets the last used contact ID.
		/// </summary>
		/// <value>
		/// The last used contact ID.
		/// </value>
		[PeldevioDisplayName("Property_LastUsedID")]
		public int LastUsedID
		{
			get
			{
				return Contacts.OrderByDescending(item => item.ContactID).Select(item => item.ContactID).FirstOrDefault();
			}
		}

		/// <summary>
		/// Gets or sets the ID that was last used by a contact.
		/// </summary>
		/// <value>
		/// The ID that was last used by a contact.
		/// </value>
		[PeldevioDisplayName("Property_LastUsedContactId")]
		[PeldevioDesignerSerializationVisibilityAttribute(PeldevioDesignerSerializationVisibility.Visible)]
		public int LastUsedContactId { get; set; }

		/// <summary>
		/// Gets the list of contacts.
		/// </summary>
		/// <value>
		/// The list of contacts.
		/// </value>
		[PeldevioDisplayName("Property_Contacts")]
		[PeldevioDesignerSerializationVisibilityAttribute(PeldevioDesignerSerializationVisibility.Hidden)]
		public Contacts Contacts { get; set; }

		private string AppDataPath
		{
			get { return GlobalsBase.Environment.Application.CommonApplicationData; }
		}

		private string AddressBookFileName
		{
			get { return Path.ChangeExtension(GetType().Name, ".json"); }
		}

		#endregion  // Properties

		#region Operation Methods
		/// <summary>
		/// Creates the contact.
		/// </summary>
		/// 
		/// <param name="firstName">First Name of the contact.</param>
		/// <param name="lastName">Last Name of the contact.</param>
		/// <param name="emailAddress">The email address of the contact.</param>
		/// <param name="phoneNumber">The phone number of the contact.</param>
		/// 
		/// <returns>A reference to the created contact.</returns>
		protected IContact CreateContact(string firstName, string lastName, string emailAddress, String phoneNumber)
		{
			// Create a new contact.
			IContact contact = new Contact(firstName, lastName);

			// Set the properties of the new contact.
			contact.ContactID = LastUsedID + 1;
			contact.EmailAddress = emailAddress;
			contact.PhoneNumber = phoneNumber;

			// Add the contact to the address book.
			Contacts.Add(contact);

			// return the contact from the Address Book.
			return contact;
		}

		/// <summary>
		/// Edits the contact.
		/// </summary>
		/// <param name="contactId">The contact identifier.</param>
		/// <param name="firstName">First Name of the contact.</param>
		/// <param name="lastName">Last Name of the contact.</param>
		/// <param name="emailAddress">The email address of the contact.</param>
		/// <param name="phoneNumber">The phone number of the contact.</param>
		/// 
		/// <returns>A reference to the retrieved contact.</returns>
		protected IContact EditContact(int contactId, string firstName, string lastName, string emailAddress, String phoneNumber)
		{
			// Get the contact using it's ID.
			IContact contact = GetContactFromId(contactId);

			if (contact == null)
			{
				return null;
			}

			// Set the contact's properties.
			contact.EmailAddress = emailAddress;
			contact.PhoneNumber = phoneNumber;
			contact.FirstName = firstName;
			contact.LastName = lastName;

			// Return the contact from the address book.
			return contact;
		}

		/// <summary>
		/// Removes the contact.
		/// </summary>
		/// 
		/// <param name="contactId">The ID of the contact.</param>
		protected bool RemoveContact(int contactId)
		{
			IContact contact = GetContactFromId(contactId);

			if (contact == null)
			{
				return false;
			}

			// Remove the contact from the contact address book.
			return Contacts.Remove(contact);
		}

		/// <summary>
		/// Gets a contact from the address book based on the first name.
		/// </summary>
		/// 
		/// <param name="firstName">First name of the contact.</param>
		/// 
		/// <returns>A reference to the retrieved contact.</returns>
		protected IContact GetContactFromFirstName(String firstName)
		{
			return GetContact(contact => contact.FirstName == firstName);
		}

		/// <summary>
		/// Gets the contact from phone number.
		/// </summary>
		/// <param name="phoneNumber">The phone number.</param>
		/// 
		/// <returns>A reference to the retrieved contact.</returns>
		protected IContact GetContactFromPhoneNumber(string phoneNumber)
		{
			return GetContact(contact => contact.PhoneNumber == phoneNumber);
		}

		/// <summary>
		/// Gets a contact from the address book based on the email address.
		/// </summary>
		/// 
		/// <param name="emailAddress">Email address of the contact.</param>
		/// 
		/// <returns>The retrieved contact.</returns>
		protected IContact GetContactFromEmailAddress(String emailAddress)
		{
			return GetContact(contact => contact.EmailAddress == emailAddress);
		}

		/// <summary>
		/// Gets a contact from the address book based on the contact's ID.
		/// </summary>
		/// 
		/// <param name="contactId">The ID of the contact.</param>
		/// 
		/// <returns>A reference to the retrieved contact.</returns>
		protected IContact GetContactFromId(Int32 contactId)
		{
			return GetContact(contact => contact.ContactID == contactId);
		}

		/// <summary>
		/// Gets all users with phone numbers.
		/// </summary>
		/// <returns>Contact List with all users connected to a list</returns>
		protected List<IContact> GetUsersWithPhoneNumbers()
		{
      return GetContacts(contact => !String.IsNullOrEmpty(contact.PhoneNumber));
		}

		/// <summary>
		/// Gets all users with email addresses.
		/// </summary>
		/// <returns>Contact List with all users connected to a list</returns>
		protected List<IContact> GetUsersWithEmailAddresses()
		{
		  return GetContacts(contact => !String.IsNullOrEmpty(contact.EmailAddress));
		}

		/// <summary>
		/// Retrieves a contact using a provided lambda match.
		/// </summary>
		/// 
		/// <param name="match"></param>
		/// 
		/// <returns>A reference to a contact.</returns>
		protected IContact GetContact(Func<IContact, bool> match)
		{
			List<IContact> contacts = GetContacts(match);

			return contacts.Count == 0 ? null : contacts.First();
		}

		/// <summary>
		/// Retrieves a contact using a provided lambda match.
		/// </summary>
		/// 
		/// <param name="match"></param>
		/// 
		/// <returns>A reference to a contact.</returns>
		protected List<IContact> GetContacts(Func<IContact, bool> match)
		{
			List<IContact> contactsResult = Contacts.OrderBy(item => item.FirstName).Where(contact => match(contact)).ToList();

			return contactsResult;
		}

		/// <summary>
		/// Signals the object that initialization is complete.
		/// </summary>
		protected virtual void EndInit()
		{
			if (PeldevioDesignerProperties.IsInDesignMode)
			{
				return;
			}

			Load(AppDataPath, AddressBookFileName);
		}
		#endregion Operation Methods

		/// <summary>
		/// Converts a BDT version of IContact to a serializable version.
		/// </summary>
		/// <param name="contact">The contact.</param>
		/// <returns>A new instance of ContactSerializable.</returns>
		private ContactSerializable ConvertContact(IContact contact)
		{
			Contact convertContact = contact as Contact;

			return new ContactSerializable
			{
				ContactID = convertContact.ContactID,
				EmailAddress = convertContact.EmailAddress,
				FirstName = convertContact.FirstName,
				LastName = convertContact.LastName,
				PhoneNumber = convertContact.PhoneNumber,
				ProjectGuid = convertContact.ProjectGuid
			};
		}

		private List<IContactBase> AllContactsList 
		{
			get 
			{
				List<IContactBase> allContacts = new List<IContactBase>();

				for (int i = 0; i < Contacts.Count; i++)
				{
					allContacts.Add(ConvertContactBase(Contacts[i]));
				}

				return allContacts;
			}
		}

		private IContactBase ConvertContactBase(IContact contact)
		{
			return new ContactSerializable
			{
				ContactID = contact.ContactID,
				FirstName = contact.FirstName,
				LastName = contact.LastName,
				EmailAddress = contact.EmailAddress,
				PhoneNumber = contact.PhoneNumber,
				ProjectGuid = contact.ProjectGuid
			};
		}

		#region Serialization

		/// <summary>
		/// Loads the item from the file system.
		/// </summary>
		/// <param name="sourcePath">The source path.</param>
		/// <param name="fileName">Name of the file.</param>
		protected override void Load(string sourcePath, string fileName)
		{
			string fileNamePath = Path.Combine(sourcePath, Path.ChangeExtension(fileName, ".json"));

			if (!File.Exists(fileNamePath))
			{
				log.ErrorFormat("Address book {0} does not exist. Address book will be empty.", fileNamePath);
				return;
			}

			List<ContactSerializable> contactList = (XmlTypeSerializer.Instance.Load<List<ContactSerializable>>(fileNamePath));

			for (int i = 0; i < contactList.Count; i++)
			{
				Contact contact = new Contact();
				ContactSerializable contactRead = contactList[i];
				contact.ContactID = contactRead.ContactID;
				contact.EmailAddress = contactRead.EmailAddress;
				contact.FirstName = contactRead.FirstName;
				contact.LastName = contactRead.LastName;
				contact.PhoneNumber = contactRead.PhoneNumber;
				contact.ProjectGuid = contactRead.ProjectGuid;
				Contacts.Add(contact);
			}
		}

		/// <summary>
		/// Exposition of the easier to use widget.
		/// </summary>
		[Peldevio.ApplicationFramework.Interfaces.Action(Name = "OpenAddressBook",
									ActionName = "Open AddressBook",
									Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/ModifyAddressbook.png",
								  GroupName = "AddressBookActionGroup",
									KeyPanelIsSupported = Peldevio.ApplicationFramework.Interfaces.KeyPanelSupport.IsSupported,
								  HeadlessIsSupported = Peldevio.ApplicationFramework.Interfaces.HeadlessSupport.RuntimeManagerExecutionNecessary)]

		public void ShowAddressBookConfiguration()
		{
			// Show the dialog to edit contacts.
			if (PeldevioApplication.InvokeRequired)
			{
				PeldevioApplication.InvokeSynchronized(new Action(ShowAddressBookConfiguration));
				return;
			}

			FormBase formRef = new AddressBookConfiguration {ControlBox = false};
			formRef.ShowDialog();
		}

		/// <summary>
		/// Shows the address book configuration.
		/// Method used when the menu item "Add contact" is affected.
		/// </summary>
		public void ShowAddressBookConfigurationAdd()
		{
			FormBase formRef = new AddressBookConfigurationAddEdit(this) { ControlBox = false };
			formRef.ShowDialog(); 
		}

		/// <summary>
		/// Saves the address book in XML format.
		/// </summary>
		public void SaveXMLFromAddressBookConfiguration()
		{
			Save(AppDataPath, AddressBookFileName);
		}

		/// <summary>
		/// Saves the item to the file system.
		/// </summary>
		/// <param name="destinationPath">The destination path.</param>
		/// <param name="fileName">Name of the file.</param>
		protected override void Save(string destinationPath, string fileName)
		{
			string fileNamePath = Path.Combine(destinationPath, Path.ChangeExtension(fileName, ".json"));

			try
			{
				List<IContact> contactsList = new List<IContact>(Contacts);
				List<ContactSerializable> contacts = contactsList.ConvertAll(ConvertContact);
			  	XmlTypeSerializer.Instance.Save(fileNamePath, contacts);
			}
			catch (Exception ex)
			{
				log.Error("The address book could not be saved.", ex);
			}
		}

		/// <summary>
		/// Gets the build files.
		/// </summary>
		/// <param name="sourcePath">The source path.</param>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="buildTarget">The build target.</param>
		/// <returns>The array name files</returns>
		protected override string[] GetBuildFiles(string sourcePath, string fileName, Core.Api.Platform.TargetPlatform buildTarget)
		{
			string path = Path.Combine(sourcePath, Path.ChangeExtension(fileName, ".json"));
			return new string[] { path };
		}

		/// <summary>
		/// Deletes the item from the file system.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <param name="fileName">name of the file.</param>
		protected override void Delete(string path, string fileName)
		{
			File.Delete(Path.Combine(path, Path.ChangeExtension(fileName, ".json")));
		}
		#endregion  // Serialization

		/// <summary>
		/// Determines whether [is sub item valid] [the specified component].
		/// </summary>
		/// <param name="component">The component.</param>
		/// <returns>true-The component is valid</returns>
		protected override bool IsSubItemValid(IComponent component)
		{
			return true;
		}

		#region Event Handlers

		/// <summary>
		/// Handles the ListChanged event of the Contacts control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="ListChangedEventArgs"/> instance containing the event data.</param>
		private void ContactsListChanged(object sender, ListChangedEventArgs e)
		{
			FirePropertyChanged("Count");
		}

		/// <summary>
		/// Handles the PropertyChanged event of the RootObjectChanged control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
		private void RootObjectChanged(object sender, PropertyChangedEventArgs e)
		{
			FirePropertyChanged(e.PropertyName);
		}

		#endregion

		#region ISupportInitialize Implementation

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
			EndInit();
		}

		#endregion // ISupportInitialize Members

		#region IAddressBook implementation

		IBindingList IAddressBook.Contacts
		{
			get { return Contacts; }
		}

		List<IContactBase> IAddressBook.AllContacts
		{
			get
			{
				return AllContactsList;
			}
		}

		int IAddressBook.LastUsedId
		{
			get { return LastUsedID;  }
		}

		int IAddressBook.LastUsedContactId 
		{
			get { return LastUsedContactId; }
			set { LastUsedContactId = value; }
		}

    IContact IAddressBook.CreateContact(string firstName, string lastName, string emailAddress, string phoneNumber)
    {
      return CreateContact(firstName, lastName, emailAddress, phoneNumber);
    }

    IContact IAddressBook.EditContact(Int32 contactId, string firstName, string lastName, string emailAddress, string phoneNumber)
    {
      return EditContact(contactId, firstName, lastName, emailAddress, phoneNumber);
    }

    bool IAddressBook.RemoveContact(Int32 contactId)
    {
      return RemoveContact(contactId);
    }

    IContact IAddressBook.GetContactFromId(Int32 iD)
    {
      return GetContactFromId(iD);
    }

    IContact IAddressBook.GetContactFromFirstName(string firstName)
    {
      return GetContactFromFirstName(firstName);
    }

    IContact IAddressBook.GetContactFromEmailAddress(string emailAddress)
    {
      return GetContactFromEmailAddress(emailAddress);
    }

    IContact IAddressBook.GetContactFromPhoneNumber(string phoneNumber)
    {
      return GetContactFromPhoneNumber(phoneNumber);
    }

    List<IContact> IAddressBook.GetUsersWithPhoneNumbers()
    {
      return GetUsersWithPhoneNumbers();
    }

    List<IContact> IAddressBook.GetUsersWithEmailAddresses()
    {
      return GetUsersWithEmailAddresses();
    }

		void IAddressBook.SaveXMLFromAddressBookConfiguration()
		{
			SaveXMLFromAddressBookConfiguration();
		}
    #endregion IAddressBook implementation

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
        if (components != null)
          components.Dispose();
      base.Dispose(disposing);
    }

    #region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// The log used in this class
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(typeof(AddressBook));
	}
}
