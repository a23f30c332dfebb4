/*
 * Defines an address-book contact as a component derived from ValueConnectionDesignerItemBase
 * whose properties raise change notifications, plus a list type for such contacts. The FirstName,
 * EmailAddress and PhoneNumber setters validate before storing and throw ArgumentException with a
 * translated message on bad input, while ContactID and LastName accept any value. Each setter
 * stores and notifies only when the new value differs from the stored one. Notifications reach
 * INotifyPropertyChanged subscribers through a protected event.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.AddressBook
{
    public class Contact : ValueConnectionDesignerItemBase, IContact, INotifyPropertyChanged
    {
        /// <summary>
        /// Container created by InitializeComponent and released in Dispose.
        /// </summary>
        private IContainer components;

        public Contact()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigns the backing fields directly and skips the setters, so no empty-name check runs
        /// and no PropertyChanged is raised; new Contact("", "x") succeeds, although FirstName = ""
        /// would throw.
        /// </summary>
        public Contact(string firstName, string lastName)
            : this()
        {
            this.firstName = firstName;
            this.lastName = lastName;
        }

        #region IContact Members

        /// <summary>
        /// These interface members forward to the public properties, so access through IContact
        /// gets the same validation and change notification.
        /// </summary>
        int IContact.ContactID { get => ContactID; set => ContactID = value; }
        string IContact.FirstName { get => FirstName; set => FirstName = value; }
        string IContact.LastName { get => LastName; set => LastName = value; }
        string IContact.EmailAddress { get => EmailAddress; set => EmailAddress = value; }
        string IContact.PhoneNumber { get => PhoneNumber; set => PhoneNumber = value; }

        #endregion

        private int contactID;

        [PeldevioDisplayName("Property_ContactID")]
        public int ContactID
        { 
            get
            {
                return this.contactID;
            }
            set
            {
                // Skipping equal values keeps a reassignment of the same ID from raising a
                // redundant ContactID notification.
                if (this.contactID != value)
                {
                    this.contactID = value;
                    this.FirePropertyChanged("ContactID");
                }
            }            
        }

        private string lastName;

        [PeldevioDisplayName("Property_LastName")]
        [PeldevioDescription("Last Name")]
        public string LastName
        {
            get
            {
                return this.lastName;
            }
            set
            {
                if (this.lastName != value)
                {
                    this.lastName = value;
                    this.FirePropertyChanged("LastName");
                }
            }
        }

        private string firstName;

        [PeldevioDisplayName("Property_FirstName")]
        [PeldevioDescription("First Name")]
        public string FirstName
        {
            get
            {
                return this.firstName;
            }
            set
            {
                // This check runs before the equality test, so null or empty always throws, even
                // when the stored name is already null, as it is after the parameterless
                // constructor.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(TextsCF.FirstNameCannotBeEmpty.GetTranslation());
                }


                if (this.firstName != value)
                {
                    this.firstName = value;
                    this.FirePropertyChanged("FirstName");
                }
            }
        }

        private string emailAddress;

        [PeldevioDisplayName("Property_EmailAddress")]
        [PeldevioDescription("Email Address")]
        public string EmailAddress
        {
            get
            {
                return this.emailAddress;
            }
            set
            {
                // Validation runs only for a changed value. A blank string is accepted because the
                // helper treats blank as valid, and a rejected value leaves the stored address
                // unchanged.
                if (this.emailAddress != value)
                {
                    if (!AddressBookValidationHelper.ValidateEmailAddress(value))
                    {
                        throw new ArgumentException(TextsCF.EmaiAaddressMustBeDefinedAs.GetTranslation());
                    }
                    else
                    {
                        this.emailAddress = value;
                        this.FirePropertyChanged("EmailAddress");
                    }
                }
            }
        }
        
        private string phoneNumber;

        [PeldevioDisplayName("Property_PhoneNumber")]
        [PeldevioDescription("Phone Number")]
        public string PhoneNumber
        {
            get
            {
                return this.phoneNumber;
            }
            set
            {
                if (this.phoneNumber != value)
                {
                    // A number like "+41 79" is rejected because of the space, and the old number
                    // stays.
                    if (!AddressBookValidationHelper.ValidatePhoneNumber(value))
                    {
                        throw new ArgumentException(TextsCF.PhoneMustBeDefinedAsEg99999999.GetTranslation());
                    }
                    else
                    {
                        this.phoneNumber = value;
                        this.FirePropertyChanged("PhoneNumber");
                    }
                }
            }

        }

        #region public members

        /// <summary>
        /// The explicit implementation routes interface subscriptions onto the protected event, so
        /// outside code can subscribe only through an INotifyPropertyChanged reference.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                this.PropertyChanged += value;
            }
            remove
            {
                this.PropertyChanged -= value;
            }
        }

        #endregion

        #region private members

        protected event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given property name; because of the null test, a contact
        /// with no subscribers changes without raising anything.
        /// </summary>
        protected void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Disposes the container only when disposing is true, then lets the base release its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);    
        }

        #endregion               

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
        }

        #endregion
    }

    [EditorBrowsable(EditorBrowsableState.Always)]
    public class Contacts : OwnedList<IContact>
    {
        /// <summary>
        /// Hands the owning component and typeof(Contact) to the OwnedList&lt;IContact&gt; base
        /// constructor.
        /// </summary>
        public Contacts(IComponent owner)
            : base(owner, typeof(Contact))
        { }
    }
}
