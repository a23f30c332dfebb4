/*
 * Drives a modal dialog for managing security users. On construction it sizes itself to the
 * screen, loads translated texts, fills the touch list from the security service and hooks up
 * button handlers. Create, edit, remove, lock and unlock each act on the selected list entry
 * through the security service or the user wizard, then rebuild the list. After a selection
 * change, removal, lock or unlock, RapidEnablingAndDisabling sets which buttons can be used. The
 * security and message box services are fetched from ServiceContainerCF and kept in fields.
 */
#region using

using System;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Extensions;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

#endregion

namespace Peldevio.ApplicationFramework.Tools.Security
{
    public partial class UsersForm : DialogForm
    {
        private ISecurityServiceCF m_securityService;
        private IMessageBoxServiceCF m_messageBoxServiceCF;

        #region Constructors

        /// <summary>
        /// The handlers are registered last, so filling the list during setup does not trigger
        /// OnUsersTouchListBoxSelectedValueChanged. Button states are set once here from whatever
        /// selection the list holds after it is filled.
        /// </summary>
        public UsersForm()
        {
            InitializeComponent();

            UpdateSizeDependingOnScreenResolution();

            this.ApplyResourcesOnForm();
            ApplyResources_Startnoone();
            SetDataProviders_Startnoone();
            RapidEnablingAndDisabling(SelectedUser != null);

            if (m_selectedUserPictureCF != null)
            {
                m_selectedUserPictureCF.LoadSystemImage("Default_User_picture");
            }

            RegisterEventHandlers_Startnoone();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only runs when the base class reports a height delta. For a delta of 40, the dialog
        /// grows by 40 and the list height goes from 116 to 156. The buttons at Top 155 move to 195
        /// and those at 200 move to 240, so the buttons stay below the taller list.
        /// </summary>
        private void UpdateSizeDependingOnScreenResolution()
        {
            int heightDelta;
            if (!TryGetDeltaHeightForResizingDialogDependingOnScreenResolution(out heightDelta))
            {
                return;
            }

            Height += heightDelta;
            m_editButton.Top = m_editButton.Top + heightDelta;
            m_createButton.Top = m_createButton.Top + heightDelta;
            m_removeButton.Top = m_removeButton.Top + heightDelta;
            m_lockButton.Top = m_lockButton.Top + heightDelta;
            m_unlockButton.Top = m_unlockButton.Top + heightDelta;
            m_exitButton.Top = m_exitButton.Top + heightDelta;
            m_usersTouchListBoxHostCF.Height = m_usersTouchListBoxHostCF.Height + heightDelta;
        }

        private void RegisterEventHandlers_Startnoone()
        {
            m_editButton.Click += OnEditClicked;
            m_createButton.Click += OnCreateClicked;
            m_removeButton.Click += OnRemoveButtonClicked;
            m_lockButton.Click += OnLockButtonClicked;
            m_unlockButton.Click += OnUnlockButtonClicked;
            m_exitButton.Click += OnExitClicked;
            m_usersTouchListBoxHostCF.SelectedValueChanged += OnUsersTouchListBoxSelectedValueChanged;
        }

        /// <summary>
        /// The six button captions are looked up in the English culture and then passed through
        /// GetTranslation. The header is looked up in the current culture. ApplyLanguage calls this
        /// again, so texts follow a language switch.
        /// </summary>
        private void ApplyResources_Startnoone()
        {
            var manager = new System.ComponentModel.ComponentResourceManager(typeof(UsersForm));

            m_exitButton.Text = (manager.GetString("m_exitButton.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation());
            m_removeButton.Text = (manager.GetString("m_removeButton.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation());
            m_editButton.Text = (manager.GetString("m_editButton.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation());
            m_createButton.Text = (manager.GetString("m_createButton.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation());
            m_lockButton.Text = (manager.GetString("m_lockButton.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation());
            m_unlockButton.Text = (manager.GetString("m_unlockButton.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation());
            m_head.Text = (manager.GetString("m_head.Text").GetTranslation());
            // The message box service is stored here because UnlockUnlockUser uses the field. The
            // constructor calls this method before any button can be clicked.
            m_messageBoxServiceCF = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>();
            this.ApplyResourcesOnForm();
        }

        /// <summary>
        /// Lets the base dialog treat m_head as its header.
        /// </summary>
        protected override FontObject HeaderObject { get { return m_head; } }

        protected override void ApplyLanguage()
        {
            ApplyResources_Startnoone();
            base.ApplyLanguage();
        }

        /// <summary>
        /// Returns the service's BindingList itself, not a filtered copy.
        /// </summary>
        public System.ComponentModel.BindingList<ISecurityUser> Users
        {
            get { return SecurityService.Users; }
        }

        /// <summary>
        /// Fetches the service lazily on first use and caches it once it is non-null.
        /// </summary>
        private ISecurityServiceCF SecurityService
        {
            get
            {
                if (m_securityService == null)
                {
                    m_securityService = ServiceContainerCF.GetService<ISecurityServiceCF>();
                }

               return m_securityService;
            }
        }

	    protected override void OnFormClosed(FormClosedEventArgs e)
	    {
			// needed for formcloding, when m_usersTouchListBoxHostCF.DataSource has a value and the form gets closed,
			// because the list is working with events and it make a crash here
			if (m_usersTouchListBoxHostCF != null)
				m_usersTouchListBoxHostCF.DataSource = null;
		    base.OnFormClosed(e);
	    }

		/// <summary>
		/// If the service has no user list, this returns early and leaves the current data source
		/// as it is.
		/// </summary>
		private void SetDataProviders_Startnoone()
        {
            if (Users == null)
            {
                return;
            }

	        m_usersTouchListBoxHostCF.DataMemberName = "Username";
            // Users in an invisible group and emergency users are hidden, and the rest are sorted
            // by Username. ToList makes a snapshot, so changes in the service list only show after
            // this method runs again.
            m_usersTouchListBoxHostCF.DataSource = Users.Where(user => user.BelongsToAnInvisibleGroup == false).Where(user => user.IsEmergencyUser == false).OrderBy(user => user.Username).ToList();
        }

        /// <summary>
        /// All four selection-dependent buttons first take the given value. When enabled, the
        /// selected user's state narrows them. For example, if the logged-in user "admin" selects
        /// "admin" and that user is unlocked, Remove and Lock are off and Unlock is off, so only
        /// Edit stays on.
        /// </summary>
        private void RapidEnablingAndDisabling(bool enable)
        {
            m_removeButton.Enabled = enable;
            m_editButton.Enabled = enable;
            m_lockButton.Enabled = enable;
            m_unlockButton.Enabled = enable;

            if (enable)
            {
                // Remove is off for the logged-in user and for users flagged as not erasable.
                if (SecurityService.CurrentUser == SelectedUser.Username || SelectedUser.IsErasable == false)
                {
                    m_removeButton.Enabled = false;
                }

                bool selectedUserIsLocked = SelectedUser.IsLocked;

                // Lock and Unlock follow IsLocked and are never both enabled.
                m_lockButton.Enabled = !selectedUserIsLocked;
                m_unlockButton.Enabled = selectedUserIsLocked;

                if (SecurityService.CurrentUser == SelectedUser.Username)
                {
                    m_lockButton.Enabled = false;
                }
            }

            Invalidate();
        }

        /// <summary>
        /// Reads the list's current selection on every access, so the value changes whenever the
        /// selection or the data source changes.
        /// </summary>
        private ISecurityUser SelectedUser
        {
            get
            {
                return m_usersTouchListBoxHostCF.SelectedItem as ISecurityUser;
            }
        }

        /// <summary>
        /// The data source is cleared while the wizard is open. It is rebuilt afterwards so a newly
        /// created user appears.
        /// </summary>
        private void OnCreateClicked(object sender, EventArgs e)
        {
            m_usersTouchListBoxHostCF.DataSource = null;
            UsersWizardForm wizards = new UsersWizardForm();
            wizards.ShowDialog();

            SetDataProviders_Startnoone();
        }

        private void OnEditClicked(object sender, EventArgs e)
        {
            if (SelectedUser == null)
            {
                return;
            }

			// The user is captured before the data source is cleared, because SelectedUser reads
			// the list's live selection.
			ISecurityUser selectedUserToEdit = SelectedUser;
	        m_usersTouchListBoxHostCF.DataSource = null;

			using (UsersWizardForm wizards = new UsersWizardForm(selectedUserToEdit))
			{
				wizards.ShowDialog();
			}

			SetDataProviders_Startnoone();
		}

        private void OnRemoveButtonClicked(object sender, EventArgs e)
        {
            if (SelectedUser == null)
            {
                return;
            }

            IMessageBoxServiceCF messageBoxServiceCF = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>();

            // The logged-in user cannot be removed. An error box is shown instead.
            if (SecurityService.CurrentUser == SelectedUser.Username)
            {
                messageBoxServiceCF.Show(TextsCF.LoggedInUserCantBeRemoved.GetTranslation(), TextsCF.RemovingUserFailed.GetTranslation(),
                    PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);

                return;
            }

            // Removal stops only on an explicit No, with Yes as the default answer.
            if (messageBoxServiceCF.Show(TextsCF.RemoveUserQuestion.GetTranslation(), TextsCF.RemoveUser.GetTranslation(),
                PeldevioMessageBoxButtons.YesNo, PeldevioDialogResult.Yes) == PeldevioDialogResult.No)
            {
                return;
            }

            // The username is saved before removal for use in the log entry.
            string username = SelectedUser.Username;

            SecurityService.RemoveUser(SelectedUser);

            // This uses the field directly. The SecurityService getter has already filled it on
            // the lines above.
            m_securityService.LogSecurityEvent(
                "Peldevio.ApplicationFramework.SecurityService.LogProviderMessages.UserRemoved" + username,
                "Peldevio.ApplicationFramework.SecurityService.LogProviderMessages.UserRemoved" +
                username +
                "; Action initiated by:" + SecurityService.CurrentUser,
                SecurityService.CurrentUser);

            SetDataProviders_Startnoone();
            // After removal nothing is selected, so the selection-dependent buttons are disabled.
            RapidEnablingAndDisabling(false);
        }

        private void OnUnlockButtonClicked(object sender, EventArgs e)
        {
            // The three strings are resource keys resolved in UnlockUnlockUser, not display texts.
            UnlockUnlockUser(SecurityService.UnlockUser,
                "TextsCF.UnlockUserQuestion",
                "m_unlockButton.Text",
                "TextsCF.UserUnlockSucessfull");
        }

        private void OnLockButtonClicked(object sender, EventArgs e)
        {
            UnlockUnlockUser(SecurityService.LockUser,
                "TextsCF.LockUserQuestion",
                "m_lockButton.Text",
                "TextsCF.UserLockSucessfull");
        }

        /// <summary>
        /// Shared flow for lock and unlock. It confirms with the user, calls the given service
        /// method with the username, reports success, rebuilds the list, reselects the same user
        /// and refreshes the buttons.
        /// </summary>
        private void UnlockUnlockUser(Action<string> serviceMethod, string question, string questionTitle, string success)
        {
            if (SelectedUser == null)
            {
                return;
            }

            // The username is kept so the same user can be found again after the list is rebuilt.
            string userTolock = SelectedUser.Username;

            var resources = new System.ComponentModel.ComponentResourceManager(typeof(UsersForm));

            // The translated question text is formatted with the username as its argument.
            string questionMessage = string.Format(
                resources.GetString(question).GetTranslation(),
                SelectedUser.Username);

            // Anything other than Yes cancels, and No is the default answer.
            if (m_messageBoxServiceCF.Show(questionMessage, resources.GetString(questionTitle).GetTranslation(),
                PeldevioMessageBoxButtons.YesNo, PeldevioDialogResult.No) != PeldevioDialogResult.Yes)
            {
                return;
            }

			serviceMethod.Invoke(SelectedUser.Username);

			string successMessage = string.Format(
                resources.GetString(success).GetTranslation(),
				SelectedUser.Username);

            m_messageBoxServiceCF.Show(successMessage, TextsCF.Success.GetTranslation(),
                PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Information, PeldevioDialogResult.OK);

            SetDataProviders_Startnoone();

            // Searches the service's full list by name to restore the selection in the rebuilt
            // list.
            ISecurityUser securityUser = Users.FirstOrDefault(user => user.Username == userTolock);

            if (securityUser != null)
            {
                m_usersTouchListBoxHostCF.SelectedItem = securityUser;
            }

            RapidEnablingAndDisabling(true);
        }

		private void OnExitClicked(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Reapplies the button rules on every selection change, disabling the four buttons when
		/// nothing is selected.
		/// </summary>
		private void OnUsersTouchListBoxSelectedValueChanged(object sender, EventArgs e)
		{
			RapidEnablingAndDisabling(SelectedUser != null);
		}

        #endregion
    }
}
