/*
 * Dialog that edits the receivers of one route. On opening it copies the route's email receivers
 * into a working list, filling in each contact's full name from the address book. It also builds a
 * tree with one group node that holds every address book user with an email address.
 * Double-clicking a contact in the tree adds an email receiver for it unless one with that contact
 * ID is already chosen, and double-clicking a chosen entry removes it. Only OK writes the working
 * list back to the route; Cancel just closes.
 */
using Core.Api.Feature;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.AlarmDistributorServer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer
{
    /// <summary>
    /// Interaction logic for ModifyReceiversWindow.xaml
    /// </summary>
    public partial class ModifyReceiversWindow : Window
    {
        #region Variable
        private const string emailString = "Email";
        private const string addressFindNull = "Address book is missing";

        private IGlobalReferenceService m_GlobalReferenceService;
        /// <summary>
        /// Working copy edited by the dialog; it is a separate list, so clearing the route's list
        /// on OK does not empty it.
        /// </summary>
        private BindingList<IReceiver> m_Receivers;
        /// <summary>
        /// Route whose receivers are read on opening and replaced on OK.
        /// </summary>
        private readonly IRoute m_Route;
        #endregion


        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        internal ModifyReceiversWindow(IRoute route,
                                        IFeatureSecurityService featureSecurityService)
        {
            // The controls must exist before BindReceiver and CreateAllReceiver fill the working
            // list and m_TreeView.
            InitializeComponent();
            m_Route = route;

            BindReceiver();

            CreateAllReceiver();

            // Bindings in the window resolve against this instance, which exposes Receivers.
            this.DataContext = this;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ModifyReceiversWindow(IRoute route)
            : this(route, ServiceContainerCF.GetService<IFeatureSecurityService>())
        {

        }

        #endregion


        #region Property
        /// <summary>
        /// 선택된 Receiver를 보여줌
        /// </summary>
        public BindingList<IReceiver> Receivers
        {
            get
            {

                return m_Receivers;
            }
            set
            {
                m_Receivers = value;
            }
        }

        /// <summary>
        /// GlobalReferenceService
        /// </summary>
        private IGlobalReferenceService m_GlobalRefernceService
        {
            get
            {
                // Lazily fetched and cached; a failed lookup is retried on the next access.
                if (this.m_GlobalReferenceService == null)
                    this.m_GlobalReferenceService = ServiceContainerCF.GetServiceSafe<IGlobalReferenceService>();

                return this.m_GlobalReferenceService;
            }
        }

        private IAddressBook AddressBook
        {
            get
            {
                if (this.m_GlobalRefernceService == null)
                    return null;

                // Looked up on every access rather than cached, so each use sees the address book
                // registered at that moment.
                return this.m_GlobalRefernceService.GetObject<IAddressBook>(global::dgk.aair(158446));
            }
        }

        #endregion

        #region EventHandler

        /// <summary> 
        /// Ok버튼을 눌렀을때 발생하는 이벤트 핸들러 
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            // The route's list is emptied first, so both exits below leave the route without its
            // earlier receivers.
            if (m_Route.Receivers != null)
                m_Route.Receivers.Clear();


            // If the chosen list holds the item equal to the looked-up string, the window closes
            // with the route's list left empty; otherwise the route takes the working list.
            if (m_ChosenReceiverList.Items.Contains(global::dgk.aair(158578)))
            {
                Close();
                return;
            }

            m_Route.Receivers = m_Receivers;
            Close();
        }

        /// <summary> 
        /// Cancel버튼을 눌렀을때 발생하는 이벤트 핸들러 
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Leaves the route's list untouched, though BindReceiver has already set full names on
            // the route's own receiver objects.
            Close();
        }

        /// <summary> 
        /// 선택된 Receiver를 받을사람 리스트에 추가하는 이벤트 핸들러 
        /// </summary>
        private void AllReceiverList_MouseDoubleClick(object sender, EventArgs e)
        {
            if (m_TreeView.SelectedItem == null)
                return;

            //header값이 널일 경우
            if (string.IsNullOrEmpty(((HeaderedItemsControl)m_TreeView.SelectedItem).Header.ToString()))
                return;

            // The parent group header decides the receiver kind, and the selected item's Tag holds
            // the contact ID put there by CreateChildNodeData.
            string selectedType = ((HeaderedItemsControl)((HeaderedItemsControl)m_TreeView.SelectedItem).Parent).Header.ToString();
            // Duplicate check: with contact 7 already chosen as an EmailReceiver, double-clicking
            // contact 7 in that group returns without adding anything.
            for (int nIdx = 0; nIdx < m_Receivers.Count; nIdx++)
            {
                ContactReceiver obj = m_Receivers[nIdx] as ContactReceiver;

                if (obj == null)
                    continue;
                if (selectedType == global::dgk.aair(158674))
                {
                    if ((obj is EmailReceiver) && obj.ContactID == Convert.ToInt32(((TreeViewItem)m_TreeView.SelectedItem).Tag))
                        return;
                }
            }

            ReceiverAdd(selectedType, Convert.ToInt32(((TreeViewItem)m_TreeView.SelectedItem).Tag));
        }

        /// <summary>
        /// Receivers List를 삭제한다
        /// </summary>
        private void DeleteReceiverList_MouseDoubleClick(object sender, EventArgs e)
        {
            if (m_ChosenReceiverList.SelectedItem == null)
                return;

            // Removal is by reference and takes out the first matching instance from the bound
            // list.
            m_Receivers.Remove(m_ChosenReceiverList.SelectedItem as IReceiver);
        }

        #endregion

        #region Function

        /// <summary>
        /// BindReceivers
        /// </summary>
        private void BindReceiver()
        {
            this.m_Receivers = new BindingList<IReceiver>();
            // Only EmailReceiver entries are copied, so after OK any other receiver kinds are gone
            // from the route.
            foreach (IReceiver receiver in this.m_Route.Receivers.Where(a => a is EmailReceiver))
            {
                this.m_Receivers.Add(GetEmailReceiverWithName(receiver));
            }
        }

        /// <summary>
        /// 해당 receiver의 이메일 정보를 가져온다.
        /// </summary>
        /// <param name="receiver"> 해당 receiver </param>
        /// <returns></returns>
        private IReceiver GetEmailReceiverWithName(IReceiver receiver)
        {
            // Receivers that are not ContactReceiver come back unchanged; the others get
            // ContactFullName set in place when the contact exists.
            IContactReceiver contactReceiver = receiver as ContactReceiver;
            if (contactReceiver == null)
                return receiver;

            IContact contact = AddressBook.GetContactFromId(contactReceiver.ContactID);
            if (contact != null)
                contactReceiver.ContactFullName = contact.FirstName + global::dgk.aair(158422) + contact.LastName;

            return contactReceiver;
        }

        /// <summary>
        /// AlarmDistributor 스튜디오의 메일정보를 TreeView 형태로 해당 뷰에 넣어준다.
        /// </summary>
        private void CreateAllReceiver()
        {
            List<IContact> emailReceivers;
            if (AddressBook == null)
                return;

            // The tree is rebuilt from scratch; with no address book the existing items are left
            // as they are.
            m_TreeView.Items.Clear();

            emailReceivers = AddressBook.GetUsersWithEmailAddresses();
            CreateChildNodeData(emailReceivers, global::dgk.aair(158332));
        }

        /// <summary>
        /// 전체 Receivers을 생성해준다.
        /// </summary>
        /// <param name="users"> 해당 email의 데이터 </param>
        /// <param name="emailphone"> 상위 노드의 Header </param>
        private void CreateChildNodeData(List<IContact> users, string emailphone)
        {
            if (users == null)
                return;

            // A null list adds no group node. The group node is not focusable, and each child
            // shows the full name, carries the contact ID in Tag and shows the email and phone in
            // its tooltip.
            TreeViewItem ti = new TreeViewItem();
            ti.Header = emailphone;
            ti.Focusable = false;

            for (int i = 0; i < users.Count; ++i)
            {
                TreeViewItem tt1 = new TreeViewItem();
                tt1.Header = users[i].FirstName + global::dgk.aair(158318) + users[i].LastName;
                tt1.Tag = users[i].ContactID;
                tt1.ToolTip = string.Format(TextsIde.EmailPhone, users[i].EmailAddress, users[i].PhoneNumber);
                ti.Items.Add(tt1);
            }
            // Expanded so the contacts are visible without clicking the group.
            ti.IsExpanded = true;
            m_TreeView.Items.Add(ti);
        }


        /// <summary>
        /// 받을사람 리스트에 추가한다.
        /// </summary>
        /// <param name="selectedItem"> 선택된 노드의 상위 Header </param>
        /// <param name="contactId"> 선택된 객체의 index </param>
        private void ReceiverAdd(string selectedItem, int contactId)
        {
            if (AddressBook == null)
                return;

            IContact contact = AddressBook.GetContactFromId(contactId);
            IReceiver receiver = null;

            // The new receiver copies the contact ID and builds its full name from the address
            // book entry.
            if (selectedItem == global::dgk.aair(158717))
            {
                EmailReceiver emailReceiver = new EmailReceiver();
                emailReceiver.ContactID = contact.ContactID;
                emailReceiver.ContactFullName = contact.FirstName + global::dgk.aair(158690) + contact.LastName;
                receiver = emailReceiver;
            }
            m_Receivers.Add(receiver);

        }
        #endregion
    }
}
