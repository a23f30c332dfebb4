using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Controls.Runtime;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.AddressBook
{
    /// <summary>
    /// The address book's contacts: add, edit and delete them.
    /// </summary>
    public class AddressBookConfiguration : FormBase
    {
        #region Fields

        private readonly ILazy<IGlobalReferenceService> globalReferenceService;

        #endregion

        #region Ctor

        public AddressBookConfiguration()
            : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>())
        {
        }

        public AddressBookConfiguration(ILazy<IGlobalReferenceService> globalReferenceService)
        {
            Assert.IsNotNull(globalReferenceService, "globalReferenceService is null");

            this.globalReferenceService = globalReferenceService;

            this.InitializeComponent();
            this.SetupWindowSizeAndPosition();
            this.RefreshContacts();
        }

        #endregion

        #region Properties

        private IAddressBook AddressBook
        {
            get
            {
                return globalReferenceService.Value.GetObject<IAddressBook>(ApplicationConstantsCF.AddressBookReferenceName);
            }
        }

        private IContact SelectedContact
        {
            get
            {
                return contactsListBox.SelectedItem as IContact;
            }
        }

        #endregion

        #region Methods

        private void RefreshContacts()
        {
            contactsListBox.DataSource = null;
            if (AddressBook != null)
            {
                contactsListBox.DataSource = AddressBook.Contacts;
                contactsListBox.DisplayMember = "FirstName";
            }
        }

        private void ShowContactDialog(FormBase dialog)
        {
            dialog.ControlBox = false;
            dialog.ShowDialog();
            RefreshContacts();
        }

        #endregion

        #region Events

        private void AddButton_Click(object sender, EventArgs e)
        {
            if (AddressBook == null)
            {
                MessageBox.Show(TextsCF.AddressBookNotFound.GetTranslation());
                return;
            }

            ShowContactDialog(new AddressBookConfigurationAddEdit(AddressBook));
        }

        private void EditButton_Click(object sender, EventArgs e)
        {
            if (SelectedContact == null)
            {
                return;
            }

            ShowContactDialog(new AddressBookConfigurationAddEdit(AddressBook, SelectedContact));
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            if (SelectedContact == null)
            {
                return;
            }

            if (MessageBox.Show(
                    TextsCF.DeleteContact.GetTranslation(),
                    TextsCF.AddressBookFunctionDisplayName.GetTranslation(),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1) == DialogResult.No)
            {
                return;
            }

            if (AddressBook.RemoveContact(SelectedContact.ContactID))
            {
                AddressBook.SaveXMLFromAddressBookConfiguration();
            }
            RefreshContacts();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region ~Generated Code~

        private System.Windows.Forms.ListBox contactsListBox;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.Button editButton;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Button closeButton;

        private void InitializeComponent()
        {
            this.contactsListBox = new ListBox();
            this.addButton = new Button();
            this.editButton = new Button();
            this.deleteButton = new Button();
            this.closeButton = new Button();
            this.SuspendLayout();

            this.contactsListBox.Location = new Point(8, 8);
            this.contactsListBox.Size = new Size(200, 160);
            this.contactsListBox.Name = "contactsListBox";

            this.addButton.Location = new Point(216, 8);
            this.addButton.Size = new Size(88, 28);
            this.addButton.Name = "addButton";
            this.addButton.Text = "Add";
            this.addButton.Click += new EventHandler(this.AddButton_Click);

            this.editButton.Location = new Point(216, 44);
            this.editButton.Size = new Size(88, 28);
            this.editButton.Name = "editButton";
            this.editButton.Text = TextsCF.ContactEdit.GetTranslation();
            this.editButton.Click += new EventHandler(this.EditButton_Click);

            this.deleteButton.Location = new Point(216, 80);
            this.deleteButton.Size = new Size(88, 28);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Text = "Delete";
            this.deleteButton.Click += new EventHandler(this.DeleteButton_Click);

            this.closeButton.Location = new Point(216, 140);
            this.closeButton.Size = new Size(88, 28);
            this.closeButton.Name = "closeButton";
            this.closeButton.Text = "Close";
            this.closeButton.Click += new EventHandler(this.CloseButton_Click);

            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new Size(312, 176);
            this.Text = TextsCF.AddressBookFunctionDisplayName.GetTranslation();
            this.Controls.Add(this.contactsListBox);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.editButton);
            this.Controls.Add(this.deleteButton);
            this.Controls.Add(this.closeButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddressBookConfiguration";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
