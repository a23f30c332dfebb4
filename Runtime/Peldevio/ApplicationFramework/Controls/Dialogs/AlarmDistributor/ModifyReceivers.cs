/*
 * Lets the user edit a route's list of alarm receivers. The route's receivers are copied into a
 * bound working list, and address-book contacts appear in combo boxes: those with email addresses
 * always, and those with phone numbers plus a printer entry only when the additional sendout
 * feature is active. The user adds or removes receivers, and each addition is checked for
 * duplicates against the working list. OK writes that list back to the route, while Cancel only
 * closes. The feature flag is read once per form and decides which controls exist, which receivers
 * are loaded and which duplicate rules apply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.AlarmDistributorServer;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Controls.Runtime;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Service;
using Core.Api.Feature;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.AlarmDistributor
{
    public partial class ModifyReceivers : FormBase
    {
        private IRouteManager routeManager;
        private readonly IRoute route;
        private readonly IAddressBook addressBook;
        
        private IRouteManager RouteManager
        {
            get { return this.routeManager; }
            set { this.routeManager = value; }
        }

        private IRoute Route
        {
            get { return this.route; }
        }

        private IAddressBook AddressBook
        {
            get { return this.addressBook; }
        }

        /// <summary>
        /// Working copy of the route's receivers, bound to the list box; edits reach the route only
        /// when OK is clicked.
        /// </summary>
        private BindingList<IReceiver> _receivers;
        /// <summary>
        /// Field initializers run before any constructor body, so this flag is already set when
        /// InitializeComponent reads it to decide which controls to build.
        /// </summary>
        private readonly bool isAdditionalSendoutFeatureActivated = IsAdditionalSendoutFeatureActivated();

        public ModifyReceivers()
        {
            InitializeComponent();
            this.ApplyResourcesOnForm();
            this.SetupWindowSizeAndPosition();
        }

        /// <summary>
        /// Only this constructor loads data; the parameterless one leaves route and address book
        /// null and the lists empty.
        /// </summary>
        public ModifyReceivers(IRouteManager routeManager, IRoute route, IAddressBook addressBook)
            : this()
        {
            this.RouteManager = routeManager;
            this.route = route;
            this.addressBook = addressBook;

            // The binding list must exist before SetInputs binds the list box to it.
            SetBindingList();
            SetInputs();
        }

        private void SetBindingList()
        {
            _receivers = new BindingList<IReceiver>();
            // Without the additional feature only email receivers are kept, so SMS and printer
            // receivers are left out of the working list. Saving with OK then replaces the route's
            // list with one that lacks them.
            foreach (var receiver in Route.Receivers.Where(CheckIsFeatureActivatedForReceiver))
            {
                // With the feature active, a null entry passes the filter above, so it is dropped
                // here instead.
                if (receiver == null)
                {
                    continue;
                }
                _receivers.Add(PerformReceiverModify(receiver));
            }
        }

        /// <summary>
        /// A contact receiver is listed under the current name of its contact in the address book.
        /// </summary>
        private IReceiver PerformReceiverModify(IReceiver receiver)
        {
            // Receivers that are not contact receivers, or any receiver when no address book is
            // given, pass through unchanged.
            var contactReceiver = receiver as IContactReceiver;
            if (contactReceiver == null || AddressBook == null)
            {
                return receiver;
            }

            // The name is set on the same receiver object the route holds, so the refreshed name
            // stays even if the dialog is cancelled. A contact no longer found keeps its old name.
            IContact contact = AddressBook.GetContactFromId(contactReceiver.ContactID);
            if (contact != null)
            {
                contactReceiver.ContactFullName = string.Format("{0} {1}", contact.FirstName, contact.LastName);
            }

            return receiver;
        }

        private IReceiver SelectedReceiver
        {
            get
            {
                var manager = BindingContext[lb_Receivers.DataSource] as CurrencyManager;
                if (manager == null)
                {
                    return null;
                }
                // An empty list has no current item, so null is returned before Current is read.
                if (manager.Count == 0)
                {
                    return null;
                }
                return manager.Current as IReceiver;
            }
        }
        
        private IContact SelectedEmailContact
        {
            get
            {
                var manager = BindingContext[cbox_EmailContact.DataSource] as CurrencyManager;
                if (manager == null)
                {
                    return null;
                }
                if (manager.Count == 0)
                {
                    return null;
                }
                return manager.Current as IContact;
            }
        }
        
        private IContact SelectedSmsContact
        {
            get
            {
                var manager = BindingContext[cbox_SMSContact.DataSource] as CurrencyManager;
                if (manager == null)
                {
                    return null;
                }
                if (manager.Count == 0)
                {
                    return null;
                }
                return manager.Current as IContact;
            }
        }

        private void SetInputs()
        {
            // Clearing the data source first forces the list box to rebind to the new list instead
            // of keeping an old binding.
            lb_Receivers.DataSource = null;
            lb_Receivers.DataSource = _receivers;
            lb_Receivers.DisplayMember = "DisplayText";

            // DropDownList stops the user typing free text, so only real contacts or the
            // placeholder can be chosen.
            cbox_EmailContact.DropDownStyle = ComboBoxStyle.DropDownList;
            this.FillEmailAddressComboBox();

            // The SMS and printer controls exist only when the feature is active, since
            // InitializeComponent creates them under the same flag.
            if (this.isAdditionalSendoutFeatureActivated)
            {
                this.FillSmsComboBox();
                this.fillPrinterComboBox();
            }
        }

        private void FillEmailAddressComboBox()
        {
            // The address book is queried twice, once to count and once to bind. With no matches,
            // a translated placeholder item replaces the binding.
            int emailContacts = AddressBook.GetUsersWithEmailAddresses().Count;
            if (emailContacts > 0)
            {
                cbox_EmailContact.DataSource = null;
                cbox_EmailContact.DataSource = AddressBook.GetUsersWithEmailAddresses();
                cbox_EmailContact.DisplayMember = "EmailAddress";
            }
            else
            {
                // The placeholder is not a contact, so the add button is disabled to keep it from
                // being turned into a receiver.
                cbox_EmailContact.Items.Add(MultiLanguageCFExtension.GetTranslation(TextsCF.ReceiverNotAvailable));
                cbox_EmailContact.SelectedIndex = 0;
                cbox_EmailContact.Enabled = false;
                btn_EmailAdd.Enabled = false;
            }
        }

        private void FillSmsComboBox()
        {
            cbox_SMSContact.DropDownStyle = ComboBoxStyle.DropDownList;
            if (AddressBook.GetUsersWithPhoneNumbers().Count > 0)
            {
                cbox_SMSContact.DataSource = null;
                cbox_SMSContact.DataSource = AddressBook.GetUsersWithPhoneNumbers();
                cbox_SMSContact.DisplayMember = "PhoneNumber";
            }
            else
            {
                cbox_SMSContact.Items.Add(MultiLanguageCFExtension.GetTranslation(TextsCF.ReceiverNotAvailable));
                cbox_SMSContact.SelectedIndex = 0;
                cbox_SMSContact.Enabled = false;
                btn_SMSAdd.Enabled = false;
            }
        }

        /// <summary>
        /// The printer box binds to a single translated label; adding a printer never depends on
        /// which item is selected.
        /// </summary>
        private void fillPrinterComboBox()
        {
            cbox_Printer.DropDownStyle = ComboBoxStyle.DropDownList;

            this.cbox_Printer.DataSource = new[] { MultiLanguageCFExtension.GetTranslation(TextsCF.Printer) };
        }

        /// <summary>
        /// Called from a field initializer, so the service lookup runs once per form, before
        /// InitializeComponent.
        /// </summary>
        private static bool IsAdditionalSendoutFeatureActivated()
        {
            var featureSecurityService = ServiceContainerCF.GetService<IFeatureSecurityService>();
            return featureSecurityService.IsActivated<AlarmDistributorAdditionalFeature>();
        }
        
        private void button1_Click(object sender, EventArgs e)
        {
            // The bound list itself is handed to the route, so the route ends up holding exactly
            // what the list box showed.
            Route.Receivers = _receivers;
            this.Close();
        }

        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btn_Remove_Click(object sender, EventArgs e)
        {
            if (SelectedReceiver == null)
            {
                return;
            }
            // SelectedReceiver is read again here; it still returns the same current item because
            // nothing has changed between the two reads.
            _receivers.Remove(SelectedReceiver);
        }
        
        private void btn_SMSAdd_Click(object sender, EventArgs e)
        {
            PerformAddContactReceiver(SelectedSmsContact, new SMSReceiver());
        }

        private void btn_EmailAdd_Click(object sender, EventArgs e)
        {
            PerformAddContactReceiver(SelectedEmailContact, new EmailReceiver());
        }

        /// <summary>
        /// Used by both email and SMS adding; the caller supplies a fresh receiver of the right
        /// kind, and this method fills in its contact data.
        /// </summary>
        private void PerformAddContactReceiver(IContact contactToAdd, IContactReceiver receiver)
        {
            var selectedContact = contactToAdd;
            if (selectedContact == null)
            {
                return;
            }

            // The contact is fetched again by ID so the receiver takes the address book's current
            // ID and name. If the lookup fails, nothing is added.
            IContact contactFromIndex = AddressBook.GetContactFromId(contactToAdd.ContactID);
            if (contactFromIndex == null)
            {
                return;
            }
            receiver.ContactID = contactFromIndex.ContactID;
            receiver.ContactFullName = string.Format("{0} {1}", contactFromIndex.FirstName, contactFromIndex.LastName);

            // The duplicate check runs after ContactID is set, because the comparison keys on it.
            if (DoesReceiverExist(receiver))
            {
                return;
            }

            _receivers.Add(receiver);
        }

        /// <summary>
        /// Scans the whole working list, skipping non-contact receivers such as printers, and stops
        /// at the first match.
        /// </summary>
        private bool DoesReceiverExist(IContactReceiver checkReceiver)
        {
            for (int i = 0; i < _receivers.Count; i++)
            {
                if (!(_receivers[i] is IContactReceiver))
                {
                    continue;
                }
                if (CheckReceiverContactEquals(checkReceiver, i))
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Two receivers match only if they share a contact ID, are the same kind and have the same
        /// address. Example: an email receiver and an SMS receiver for contact 7 do not match, so
        /// both can be added.
        /// </summary>
        private bool CheckReceiverContactEquals(IContactReceiver checkReceiver, int index)
        {
            var current = (IContactReceiver)_receivers[index];
            int refContactId = current.ContactID;
            int checkContactId = checkReceiver.ContactID;
            if (refContactId == checkContactId)
            {
                if (checkReceiver is EmailReceiver && current is EmailReceiver)
                {
                    if (current.Contact.EmailAddress == checkReceiver.Contact.EmailAddress)
                    {
                        return true;
                    }
                }
                // SMS receivers are compared only when the feature is active; otherwise SMS
                // duplicates are never reported.
                if (this.isAdditionalSendoutFeatureActivated && checkReceiver is SMSReceiver && current is SMSReceiver)
                {
                    if (current.Contact.PhoneNumber == checkReceiver.Contact.PhoneNumber)
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Compares receivers by their ToString text. A second printer receiver is rejected when
        /// its text equals that of one already listed.
        /// </summary>
        private bool CheckSystemReceiverEquals(IReceiver checkReceiver)
        {
            for (int i = 0; i < _receivers.Count; i++)
            {
                if (_receivers[i].ToString().Equals(checkReceiver.ToString()))
                {
                    return true;
                }
            }

            return false;
        }

        private void btn_PrinterAdd_Click(object sender, EventArgs e)
        {
            var printerReceiver = new PrinterReceiver();
            if (CheckSystemReceiverEquals(printerReceiver))
            {
                return;
            }

            _receivers.Add(printerReceiver);
        }

        /// <summary>
        /// Frees the designer's component container before letting the base form dispose its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) 
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// The printer and SMS controls are created, configured and added only when the feature
        /// flag is set; otherwise those fields remain null.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModifyReceivers));
            this.lb_Receivers = new System.Windows.Forms.ListBox();
            this.cbox_EmailContact = new System.Windows.Forms.ComboBox();
            this.btn_EmailAdd = new System.Windows.Forms.Button();
            this.lbl_Receivers = new System.Windows.Forms.Label();
            if (this.isAdditionalSendoutFeatureActivated)
            {
                this.cbox_Printer = new System.Windows.Forms.ComboBox();
                this.btn_PrinterAdd = new System.Windows.Forms.Button();
                this.lbl_Printers = new System.Windows.Forms.Label();
                this.cbox_SMSContact = new System.Windows.Forms.ComboBox();
                this.btn_SMSAdd = new System.Windows.Forms.Button();
                this.lbl_SMSReceivers = new System.Windows.Forms.Label();
            }
            this.btn_Remove = new System.Windows.Forms.Button();
            this.btn_Ok = new System.Windows.Forms.Button();
            this.btn_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lb_Receivers
            // 
            resources.ApplyResources(this.lb_Receivers, "lb_Receivers");
            this.lb_Receivers.Name = "lb_Receivers";
            // 
            // cbox_EmailContact
            // 
            resources.ApplyResources(this.cbox_EmailContact, "cbox_EmailContact");
            this.cbox_EmailContact.Name = "cbox_EmailContact";
            // 
            // btn_EmailAdd
            // 
            resources.ApplyResources(this.btn_EmailAdd, "btn_EmailAdd");
            this.btn_EmailAdd.Name = "btn_EmailAdd";
            this.btn_EmailAdd.Click += new System.EventHandler(this.btn_EmailAdd_Click);
            // 
            // lbl_Receivers
            // 
            resources.ApplyResources(this.lbl_Receivers, "lbl_Receivers");
            this.lbl_Receivers.Name = "lbl_Receivers";
            if (this.isAdditionalSendoutFeatureActivated)
            {
                // 
                // cbox_Printer
                // 
                resources.ApplyResources(this.cbox_Printer, "cbox_Printer");
                this.cbox_Printer.Name = "cbox_Printer";
                // 
                // btn_PrinterAdd
                // 
                resources.ApplyResources(this.btn_PrinterAdd, "btn_PrinterAdd");
                this.btn_PrinterAdd.Name = "btn_PrinterAdd";
                this.btn_PrinterAdd.Click += new System.EventHandler(this.btn_PrinterAdd_Click);
                // 
                // lbl_Printers
                // 
                resources.ApplyResources(this.lbl_Printers, "lbl_Printers");
                this.lbl_Printers.Name = "lbl_Printers";
                // 
                // cbox_SMSContact
                // 
                resources.ApplyResources(this.cbox_SMSContact, "cbox_SMSContact");
                this.cbox_SMSContact.Name = "cbox_SMSContact";
                // 
                // btn_SMSAdd
                // 
                resources.ApplyResources(this.btn_SMSAdd, "btn_SMSAdd");
                this.btn_SMSAdd.Name = "btn_SMSAdd";
                this.btn_SMSAdd.Click += new System.EventHandler(this.btn_SMSAdd_Click);
                // 
                // lbl_SMSReceivers
                // 
                resources.ApplyResources(this.lbl_SMSReceivers, "lbl_SMSReceivers");
                this.lbl_SMSReceivers.Name = "lbl_SMSReceivers";
            }
            // 
            // btn_Remove
            // 
            resources.ApplyResources(this.btn_Remove, "btn_Remove");
            this.btn_Remove.Name = "btn_Remove";
            this.btn_Remove.Click += new System.EventHandler(this.btn_Remove_Click);
            // 
            // btn_Ok
            // 
            resources.ApplyResources(this.btn_Ok, "btn_Ok");
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.Click += new System.EventHandler(this.button1_Click);
            // 
            // btn_Cancel
            // 
            resources.ApplyResources(this.btn_Cancel, "btn_Cancel");
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
            // 
            // ModifyReceivers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_Ok);
            this.Controls.Add(this.btn_Remove);
            this.Controls.Add(this.lbl_Receivers);
            this.Controls.Add(this.cbox_EmailContact);
            this.Controls.Add(this.btn_EmailAdd);
            if (this.isAdditionalSendoutFeatureActivated)
            {
                this.Controls.Add(this.lbl_Printers);
                this.Controls.Add(this.btn_PrinterAdd);
                this.Controls.Add(this.cbox_Printer);
                this.Controls.Add(this.lbl_SMSReceivers);
                this.Controls.Add(this.btn_SMSAdd);
                this.Controls.Add(this.cbox_SMSContact);
            }
            this.Controls.Add(this.lb_Receivers);
            this.Name = "ModifyReceivers";
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private ListBox lb_Receivers;
        private ComboBox cbox_EmailContact;
        private Button btn_EmailAdd;
        private Label lbl_Receivers;
        /// <summary>
        /// The fields from here to lbl_SMSReceivers stay null when the additional sendout feature
        /// is inactive.
        /// </summary>
        private ComboBox cbox_Printer;
        private Button btn_PrinterAdd;
        private Label lbl_Printers;
        private ComboBox cbox_SMSContact;
        private Button btn_SMSAdd;
        private Label lbl_SMSReceivers;
        private Button btn_Remove;
        private Button btn_Ok;
        private Button btn_Cancel;

        #endregion

        /// <summary>
        /// Filter for loading receivers: with the feature active every receiver passes, and without
        /// it only email receivers do.
        /// </summary>
        private bool CheckIsFeatureActivatedForReceiver(IReceiver receiver)
        {
            return this.isAdditionalSendoutFeatureActivated || receiver is EmailReceiver;
        }
    }
}
