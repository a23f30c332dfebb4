/*
 * Shows a dialog for creating a new address-book contact or editing an existing one, and picks the
 * mode by whether a contact was passed in. The feature flag is read once per instance and decides
 * whether the mobile phone label and text box are created at all, so every use of them is guarded
 * by that flag. The add button's click handler checks the first name, asks the address book to
 * create or edit the contact, then saves the address book as XML and closes the dialog. Any
 * failure along the way keeps the dialog open.
 */
using System;
using System.Windows.Forms;
using Core.Api.Feature;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Controls.Runtime;
using Peldevio.ApplicationFramework.Resources.Texts;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.AddressBook
{
    public partial class AddressBookConfigurationAddEdit : FormBase
    {
        readonly IAddressBook addressBook;
        /// <summary>
        /// Null when the dialog was opened with the single-argument constructor, which makes
        /// okButton_Click create a contact rather than edit one.
        /// </summary>
        readonly IContact contact;
        private IContainer components;

        IContact Contact
        {
            get { return contact; }
        }

        /// <summary>
        /// Field initializers run before any constructor body, so this flag is already set when
        /// InitializeComponent reads it; when it is false, label3 and textBoxMobilePhone stay null.
        /// </summary>
        readonly bool isAlarmDistributorAdditionalFeatureActivated = IsAlarmDistributorAdditionalFeatureIsActivated();

        public AddressBookConfigurationAddEdit(IAddressBook addressBook)
        {
            InitializeComponent();

            this.ApplyResourcesOnForm();

            this.addressBook = addressBook;

            textBoxFirstName.Text = TextsCF.NewContact.GetTranslation();

            SubscribeToTextBoxFocusEvents();

            SetupWindowSizeAndPosition();
        }

        /// <summary>
        /// Chains to the create constructor first, so the placeholder first name set there is
        /// overwritten here with the contact's stored values.
        /// </summary>
        public AddressBookConfigurationAddEdit(IAddressBook addressBook, IContact contact) : this(addressBook)
        {
            this.contact = contact;

            Text = TextsCF.ContactEdit.GetTranslation();

            textBoxFirstName.Text = contact.FirstName;
            textBoxLastName.Text = contact.LastName;
            textBoxEmailAddress.Text = contact.EmailAddress;
            if (isAlarmDistributorAdditionalFeatureActivated)
            {
                textBoxMobilePhone.Text = contact.PhoneNumber;
            }
        }

        private void SubscribeToTextBoxFocusEvents()
        {
            textBoxFirstName.GotFocus += OnTextBoxesGotFocus;
            textBoxLastName.GotFocus += OnTextBoxesGotFocus;
            textBoxEmailAddress.GotFocus += OnTextBoxesGotFocus;

            textBoxFirstName.LostFocus += OnTextBoxesLostFocus;
            textBoxLastName.LostFocus += OnTextBoxesLostFocus;
            textBoxEmailAddress.LostFocus += OnTextBoxesLostFocus;
            if (isAlarmDistributorAdditionalFeatureActivated)
            {
                textBoxMobilePhone.GotFocus += OnTextBoxesGotFocus;
                textBoxMobilePhone.LostFocus += OnTextBoxesLostFocus;
            }
        }

        static bool IsAlarmDistributorAdditionalFeatureIsActivated()
        {
            return ServiceContainerCF.GetService<IFeatureSecurityService>().IsActivated<AlarmDistributorAdditionalFeature>();
        }

        private void CancelButtonClicked(object sender, EventArgs e)
        {
            Close();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Only a null or empty first name is rejected; a name made only of spaces passes.
            if (string.IsNullOrEmpty(textBoxFirstName.Text))
            {
                MessageBox.Show(TextsCF.FirstNameCannotBeEmpty.GetTranslation(), TextsCF.ErrorWhenCreatingContact.GetTranslation(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return;
            }

            if (Contact == null)
            {
                try
                {
                    // When the phone box was never created, an empty string is passed as the phone
                    // number.
                    addressBook.CreateContact(textBoxFirstName.Text, textBoxLastName.Text, textBoxEmailAddress.Text, isAlarmDistributorAdditionalFeatureActivated ? textBoxMobilePhone.Text : string.Empty);
                }
                catch (Exception ex)
                {
                    // Returning here leaves the dialog open with the entered values and skips the
                    // XML save.
                    MessageBox.Show(ex.Message, TextsCF.ErrorWhenCreatingContact.GetTranslation(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    return;
                }
            }
            else
            {
                try
                {
                    addressBook.EditContact(Contact.ContactID, textBoxFirstName.Text, textBoxLastName.Text, textBoxEmailAddress.Text, isAlarmDistributorAdditionalFeatureActivated ? textBoxMobilePhone.Text : string.Empty);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, TextsCF.ErrorWhenSavingContact.GetTranslation(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    return;
                }
            }

            // Reached only after CreateContact or EditContact returned without throwing, so the
            // XML is written only then.
            addressBook.SaveXMLFromAddressBookConfiguration();
            Close();
        }
    }
}
