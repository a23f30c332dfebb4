/*
 * Shows a two-page modal dialog for adding a security user or editing an existing one: a details
 * page with username, password, description and emergency flag, and a groups page with a checked
 * list. The parameterless constructor builds the controls, binds the group list and opens the
 * details page, and the overload then fills the fields from an existing user and switches to edit
 * mode. Page switches and text or check changes route through EnableButtons, which enables Next,
 * Previous and OK based on the current page, the username and the checked groups. OK calls
 * ProcessUserInformation, which adds the user or changes its password through the security
 * service, logs the event and writes groups, description and emergency flag back to the user
 * object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Extensions;
using Peldevio.ApplicationFramework.Controls.Security;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Controls.TouchListBox;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Service;
using Button = Peldevio.ApplicationFramework.Controls.Controls.Button;
using CheckBox = Peldevio.ApplicationFramework.Controls.Controls.CheckBox;
using Label = Peldevio.ApplicationFramework.Controls.Controls.Label;
using TextBox = Peldevio.ApplicationFramework.Controls.Controls.TextBox;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    using Controls = Peldevio.ApplicationFramework.Controls; // Tools.Controls (the needle tools) would hide it
    public class UsersWizardForm : DialogForm
    {
        #region Types Definitions
        /// <summary>
        /// Which page of the wizard is shown; SwitchModes toggles control visibility from it and
        /// EnableButtons uses it to decide which navigation button is live.
        /// </summary>
        private enum WizardPage
        {
            Details = 0,
            Groups = 1
        }

        /// <summary>
        /// Whether the dialog creates a new user or edits one; OnLanguageChanged reads it to pick
        /// the header text.
        /// </summary>
        private enum FormMode
		{
			Add = 0,
			Edit = 1
		}
        #endregion

        #region Member Variables
        /// <summary>
        /// Null until a user exists: ProcessUserInformation treats null as add mode and, after a
        /// successful AddUser, holds the created user so groups and description can be written to
        /// it.
        /// </summary>
        private ISecurityUser _user;
        private ISecurityServiceCF _securityService;
        /// <summary>
        /// Bound to groupsListbox; its IsGroupSelected flags are the only source
        /// BuildUserGroupsFlags reads when building the user's group set.
        /// </summary>
        private BindingList<SecurityGroupWrapper> _groups;
        /// <summary>
        /// Current wizard page, set by GoToGroupsPage and GoToUsersPage before EnableButtons runs.
        /// </summary>
        private WizardPage m_Mode;
        private FormMode m_eWizardMode;

        private IContainer components;
        private TouchListBoxHostCF groupsListbox;
        private Button cancelButton;
        private Button okButton;
        private PictureCF ImageControl;
        private Label topLabel;
        private Button _submitButton;
        private Button _createButton;
        private Label _sLabel;
        private Label _createLabel;
        private PasswordTextBoxCF passwordTextBox;
        private TextBox _unTextBox;
        private Label usernameDescLabel;
        private TextBox usernameDescTextBox;
        private Label passwordDesclabel;
        private CheckBox _deviceUserCheckbox;
        #endregion

        #region Constructor, Destructor

        public UsersWizardForm()
        {
            InitializeComponent();
            this.ApplyResourcesOnForm();//translation
            _securityService = ServiceContainerCF.GetService<ISecurityServiceCF>();
            this.CenterOnScreen();
            // Add mode is set before OnLanguageChanged so the header shows the add-user text; the
            // overload switches to Edit only after this constructor finishes.
            m_eWizardMode = FormMode.Add;
            AssignButtonEvents();
            // EnableButtons runs here before _groups exists; it only reaches BuildUserGroupsFlags
            // when the username box is non-empty, because the && in its OK check short-circuits on
            // an empty username.
            GoToUsersPage();
            OnLanguageChanged();
            // The list must be populated before the editing overload calls SelectGroupsForUser,
            // which iterates _groups.
            PopulateUserGroupsList();
            passwordTextBox.Text = string.Empty;
            if (ImageControl != null) ImageControl.LoadSystemImage("Peldevio.Standard.SecurityWizard");
            // Runs last so the resize shifts the controls from their final designer positions.
            ObjectSizingHelper();

        }

        /// <summary>
        /// Chains to the parameterless constructor first, so every control and the group list
        /// already exist; a null user leaves the dialog in add mode.
        /// </summary>
        public UsersWizardForm(ISecurityUser securityUser) :
            this()
        {
            _user = securityUser;

            if (securityUser != null)
            {
                m_eWizardMode = FormMode.Edit;
                // The username is the key for ChangePassword, so it is locked both by disabling
                // and by making it read-only.
                this._unTextBox.Enabled = false;
                this._unTextBox.Text = securityUser.Username;
                this.passwordTextBox.Text = securityUser.Password;
                this.usernameDescTextBox.Text = securityUser.Description;
                this._deviceUserCheckbox.Checked = securityUser.IsEmergencyUser;
                // Checks the listed groups the user already belongs to; the list must already be
                // bound, which the chained constructor guarantees.
                SelectGroupsForUser(securityUser.Groups);
                _unTextBox.ReadOnly = true;
            }
            // Normalises a null password from the user object to an empty string.
            if (passwordTextBox.Text == null)
            {
                passwordTextBox.Text = "";
            }
            // Re-evaluates the buttons now that the username and groups are filled in, so OK can
            // start enabled in edit mode.
            EnableButtons();
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the component container is released when disposing; CloseKeyboard runs after
            // the base disposal on both the disposing and finalizing paths.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
            CloseKeyboard();
        }
        #endregion

        #region Object Sizing
        private void ObjectSizingHelper()
        {
            // Leaves the layout untouched when the helper reports no height change for this
            // screen.
            if (!this.TryGetDeltaHeightForResizingDialogDependingOnScreenResolution(out int deltaHeight))
            {
                return;
            }

            // Grows the dialog by the delta, moves the button row down by the same amount and
            // stretches only the group list; with a delta of 40 the buttons go from Top 201 to 241
            // and the list from 148 to 188 pixels high.
            this.Height += deltaHeight;
            this.okButton.Top = this.okButton.Top + deltaHeight;
            this.cancelButton.Top = this.cancelButton.Top + deltaHeight;
            this.groupsListbox.Height = this.groupsListbox.Height + deltaHeight;
            this._submitButton.Top = this._submitButton.Top + deltaHeight;
            this._createButton.Top = this._createButton.Top + deltaHeight;
        }
        #endregion

        #region Language Changes
        /// <summary>
        /// Tells the base dialog that topLabel is its header element.
        /// </summary>
        protected override FontObject HeaderObject => this.topLabel;

        #region OnLanguageChanged
        /// <summary>
        /// OnLanguageChanged
        /// </summary>
        private void OnLanguageChanged()
        {
            // Each resource string is read in English culture and then passed through
            // GetTranslation, so the runtime language comes from the translation lookup and not
            // from the resource culture.
            var resources = new ComponentResourceManager(typeof(UsersWizardForm));
            this.cancelButton.Text = resources.GetString("cancelButton.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            this.okButton.Text = resources.GetString("okButton.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            // The header is chosen from m_eWizardMode when this runs, so it reflects the mode at
            // the time of the call.
            this.topLabel.Text = m_eWizardMode == FormMode.Add ? TextsCF.AddUser.GetTranslation() : TextsCF.EditUser.GetTranslation();
            this.usernameDescLabel.Text = resources.GetString("labelDescription.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            this._submitButton.Text = resources.GetString("_submitButton.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            this._createButton.Text = resources.GetString("_createButton.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            this._sLabel.Text = resources.GetString("_sLabel.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            this._createLabel.Text = resources.GetString("_createLabel.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            this.passwordDesclabel.Text = resources.GetString("passwordDesclabel.Text", MultiLanguageCFExtension.EnglishCulture).GetTranslation();
            this.ApplyResourcesOnForm();
        }

        /// <summary>
        /// Refreshes this form's texts before the base class applies its own language handling.
        /// </summary>
        protected override void ApplyLanguage()
        {
            OnLanguageChanged();
            base.ApplyLanguage();
        }
        #endregion
        #endregion //Language Changes

        #region AssignButtonEvents

        private void AssignButtonEvents()
        {
            // Username edits re-run EnableButtons so Next and OK follow whether the box is empty.
            this._unTextBox.TextChanged += UsernameTextBoxTextChanged;
            this.cancelButton.Click += CancelButtonClick;
            this.okButton.Click += OkButtonClick;
            this._submitButton.Click += NextButtonClick;
            this._unTextBox.TextChanged += UsernameTextBoxTextChanged;
            this._unTextBox.KeyDown += UsernameTextBoxKeyDown;
            this._createButton.Click += PreviousButtonClick;
            // Checking or unchecking a group can change whether any group is flagged, which gates
            // OK.
            this.groupsListbox.CheckStateChanged += GroupsListboxCheckStateChanged;

        }
        #endregion

        #region Event Handlers

        #region GroupsListboxCheckStateChanged
        /// <summary>
        /// when user select the props.
        /// </summary>
        /// <param name="sender">sender as an object</param>
        /// <param name="e">EventsArgs e</param>
        private void GroupsListboxCheckStateChanged(object sender, EventArgs e)
        {
            this.EnableButtons();
        }
        #endregion
        #region CancelButtonClick
        /// <summary>
        /// close the form when escape Operation
        /// </summary>
        /// <param name="sender">sender as an object</param>
        /// <param name="e">EventsArgs e</param>
        private void CancelButtonClick(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion

        #region OkButtonClick
        /// <summary>
        /// When user Press Okay Button
        /// </summary>
        /// <param name="sender">sender as an object</param>
        /// <param name="e">EventsArgs e</param>
        private void OkButtonClick(object sender, EventArgs e)
        {
            // The dialog stays open with no result set when saving fails; ProcessUserInformation
            // has already shown the reason.
            if (this.ProcessUserInformation())         //Save user info
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
        #endregion

        #region NextButtonClick1
        /// <summary>
        /// to go Next page.
        /// </summary>
        /// <param name="sender">sender as an object</param>
        /// <param name="e">EventsArgs e</param>
        void NextButtonClick(object sender, EventArgs e)
        {
            this.GoToGroupsPage();
        }
        #endregion

        #region  UsernameTextBoxTextChanged
        /// <summary>
        /// when new text in put in users Box
        /// </summary>
        /// <param name="sender">sender as an object</param>
        /// <param name="e">EventsArgs e</param>
        private void UsernameTextBoxTextChanged(object sender, EventArgs e)
        {
            this.EnableButtons();
        }
        #endregion


        #region UsernameTextBoxKeyDown
        /// <summary>
        /// when enter key pressed
        /// </summary>
        /// <param name="sender">sender as an object</param>
        /// <param name="e">KeyEventsArgs e</param>
        private void UsernameTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter is acted on; it re-evaluates the buttons and marks the key handled so it
            // goes no further.
            if (e.KeyCode != Keys.Enter) return;
            UsernameTextBoxTextChanged(sender, e);
            e.Handled = true;
        }
        #endregion

        #region PreviousButtonClick
        /// <summary>
        /// When user Pressed preivous button
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">EventsArgs e</param>
        private void PreviousButtonClick(object sender, EventArgs e)
        {
            GoToUsersPage();
        }
        #endregion
        #endregion

        #region SwitchModes
        #region Switch Modes
        #region SwitchModes1
        /// <summary>
        /// Details-page fields and the group list share the same screen area, so exactly one set is
        /// visible per page; passwordDesclabel is shown on the groups page.
        /// </summary>
        private void SwitchModes(WizardPage mode)
        {
            this.groupsListbox.Visible = (mode == WizardPage.Groups);
            this._deviceUserCheckbox.Visible = (mode == WizardPage.Details);
            this._sLabel.Visible = (mode == WizardPage.Details);
            this.usernameDescTextBox.Visible = (mode == WizardPage.Details);
            this.passwordTextBox.Visible = (mode == WizardPage.Details);
            this._unTextBox.Visible = (mode == WizardPage.Details);
            this.usernameDescLabel.Visible = (mode == WizardPage.Details);
            this._createLabel.Visible = (mode == WizardPage.Details);
            this.passwordDesclabel.Visible = (mode == WizardPage.Groups);
            this.Invalidate();
        }
        #endregion //SwitchModes1
        #endregion
        /// <summary>
        /// The page field must be set before EnableButtons, which branches on it.
        /// </summary>
        private void GoToGroupsPage()
        {
            this.m_Mode = WizardPage.Groups;
            this.SwitchModes(WizardPage.Groups);
            this.EnableButtons();
        }
        private void GoToUsersPage()
        {
            this.m_Mode = WizardPage.Details;
            this.SwitchModes(WizardPage.Details);
            this.EnableButtons();
        }
        #endregion //SwitchModes
        #region EnabledButtonStates
        private void EnableButtons()
        {
            // Details page: Next needs a non-empty username and Previous is off; groups page:
            // Previous is on and Next is off.
            if (this.m_Mode == WizardPage.Details)
            {
                this._submitButton.Enabled = !String.IsNullOrEmpty(this._unTextBox.Text);
                this._createButton.Enabled = false;
            }
            else if (this.m_Mode == WizardPage.Groups)
            {
                _createButton.Enabled = true;
                this._submitButton.Enabled = false;
            }
            
            // OK needs both a username and at least one checked group; for example username "op1"
            // with no group checked gives SecurityGroups.None, so OK stays disabled on either
            // page.
            this.okButton.Enabled = !String.IsNullOrEmpty(this._unTextBox.Text) && this.BuildUserGroupsFlags() != SecurityGroups.None;
            this.Invalidate();
        }
        #endregion

        /// <summary>
        /// Get the list of groups and build the BindingList of SecurityGroupWrapper objects.
        /// </summary>
        private void PopulateUserGroupsList()
        {
            // Fetches the service again instead of using _securityService; if it is null the list
            // stays empty and is never bound.
            _groups = new BindingList<SecurityGroupWrapper>();
            var service = ServiceContainerCF.GetService<ISecurityServiceCF>();
            if (service != null)
            {
                foreach (var group in service.Groups.OrderBy(g => g.GroupName))
                {
                    // Groups flagged UsersInvisibleInRuntime are left out of the list, so they can
                    // never be selected or written into a user's groups from this dialog.
                    if (!group.UsersInvisibleInRuntime)
                    {
                        _groups.Add(new SecurityGroupWrapper(group));
                    }
                }

                // The list shows GroupName as text and binds its check column to IsGroupSelected,
                // so checking a row updates the wrapper that BuildUserGroupsFlags reads.
                this.groupsListbox.CheckCellDataMemberName = "IsGroupSelected";
                this.groupsListbox.DataMemberName = "GroupName";
                this.groupsListbox.IsCheckedListBox = true;
                this.groupsListbox.DataSource = _groups;
            }
        }

        /// <summary>
        /// Then edit user modes SelectGroupsForUser set the checkbox state of the users display.
        /// </summary>
        /// <param name="a_Groups">SecurityGoups</param>
        private void SelectGroupsForUser(SecurityGroups a_Groups)
        {
            // Only sets checks and never clears them; it relies on each wrapper starting unchecked
            // after PopulateUserGroupsList.
            foreach (var group in _groups)
            {
                if (a_Groups.IsAnyGroupFlagged(group.SecurityGroup.Group))
                {
                    group.IsGroupSelected = true;
                }
            }
        }
        /// <summary>
        /// After a new user is made or update is made, BuildUserGroupsFlag 
        /// </summary>
        /// <returns>Security Groups</returns>
        private SecurityGroups BuildUserGroupsFlags()
        {
            // Starts from None and adds the flag of every checked group; checking groups A and B
            // yields None.FlagGroup(A).FlagGroup(B), and nothing checked returns None.
            var groups = SecurityGroups.None;
            foreach (var group in _groups)
            {
                if (group.IsGroupSelected)
                {
                    groups = groups.FlagGroup(group.SecurityGroup.Group);
                }
            }
            return groups;
        }

        /// <summary>
        /// HELPER METHOD.
        /// Adds user or updated the user setting
        /// </summary>
        /// <returns>bool</returns>
        private bool ProcessUserInformation()
        {
            // Compares with string.Empty, so only an empty text triggers the message; the username
            // is selected to help the user retype it.
            if (this._unTextBox.Text == string.Empty)   //Check if user
            {
                MessageBox.Show(TextsCF.UsernameCannotBeEmpty.GetTranslation());
                {
                    _unTextBox.SelectAll();
                    return false;
                }
            }
            if (this._user == null)//Check if new user
            {
				try
				{
					// The password is validated before AddUser so a policy failure surfaces as one
					// of the caught exceptions and no user is created.
					this._securityService.ValidatePassword(passwordTextBox.Password);
					this._user = this._securityService.AddUser(this._unTextBox.Text, this.passwordTextBox.Password);
					// A null result from AddUser is treated as a duplicate username and leaves
					// _user null, so the next attempt still takes the add path.
					if (this._user == null)
					{
						MessageBox.Show(TextsCF.TheUserAlreadyExist.GetTranslation());
						_unTextBox.SelectAll();
						return false;
					}
					{
						this._securityService.LogSecurityEvent(
						 "User Add: " + _unTextBox.Text,
						 "User " + _unTextBox.Text + " Added by User " + this._securityService.CurrentUser,
						 this._securityService.CurrentUser);
					}
				}
				catch (PasswordComplexityNotMetException ex)
				{
					// Each caught exception shows its own message in a service message box and
					// returns false, leaving the dialog open.
					ServiceContainerCF.GetService<IMessageBoxServiceCF>().Show(ex.Message, TextsCF.ErrorSettingPassword.GetTranslation());
					return false;
				}
				catch (PasswordHistoryException ex)
				{
					ServiceContainerCF.GetService<IMessageBoxServiceCF>().Show(ex.Message, TextsCF.ErrorSettingPassword.GetTranslation());
					return false;
				}
				catch (InvalidUsernameOrPasswordException ex)
				{
					ServiceContainerCF.GetService<IMessageBoxServiceCF>().Show(ex.Message, TextsCF.ChangePassword.GetTranslation());
					return false;
				}
            }
            else//Update user
            {
                try
                {
                    // In edit mode the password is validated and ChangePassword is called on every
                    // save, even when the password text was not changed.
                    _securityService.ValidatePassword(passwordTextBox.Password);
                    _securityService.ChangePassword(_unTextBox.Text, passwordTextBox.Password);
                    _securityService.LogSecurityEvent(
                     "User Password Change: " + _unTextBox.Text,
                     "User " + _unTextBox.Text + " password changed by User " + _securityService.CurrentUser,
                     _securityService.CurrentUser);
                }
                catch (PasswordComplexityNotMetException ex)
                {
                    ServiceContainerCF.GetService<IMessageBoxServiceCF>().Show(ex.Message, TextsCF.ErrorSettingPassword.GetTranslation());
                    return false;
                }
                catch (PasswordHistoryException ex)
                {
                    ServiceContainerCF.GetService<IMessageBoxServiceCF>().Show(ex.Message, TextsCF.ErrorSettingPassword.GetTranslation());
                    return false;
                }
                catch (InvalidUsernameOrPasswordException ex)
                {
                    ServiceContainerCF.GetService<IMessageBoxServiceCF>().Show(ex.Message, TextsCF.ChangePassword.GetTranslation());
                    return false;
                }
            }


            // Reached only after a successful add or password change; the checked groups replace
            // the user's group set, so groups hidden from the list are not included.
            this._user.Groups = this.BuildUserGroupsFlags();

            this._user.Description = this.usernameDescTextBox.Text;
            this._user.IsEmergencyUser = this._deviceUserCheckbox.Checked;   //Check to see if Emergency user

            return true;
        }

        #region Designer
        /// <summary>
        /// Builds all controls inside BeginInit/EndInit and SuspendLayout/ResumeLayout so
        /// properties are applied without intermediate layout; the group list goes into Controls
        /// while the other elements are added as drawing primitives.
        /// </summary>
        protected override void OnInitializeComponent()
        {
            this.components = new Container();
            var groupsIntervalMapper = new StringIntervalMapperCF();
            var cancelButtonIntervalMapper = new SymbolIntervalMapper();
            var okButtonIntervalMapper = new SymbolIntervalMapper();
            var submitButtonIntervalMapper = new SymbolIntervalMapper();
            var createButtonIntervalMapper = new SymbolIntervalMapper();
            this.groupsListbox = new TouchListBoxHostCF();
            this.cancelButton = new Button();
            this.okButton = new Button();
            this.ImageControl = new PictureCF();
            this.topLabel = new Label();
            this._submitButton = new Button();
            this._createButton = new Button();
            this._sLabel = new Label();
            this._createLabel = new Label();
            this._unTextBox = new TextBox();
            this.usernameDescLabel = new Label();
            this.usernameDescTextBox = new TextBox();
            this.passwordDesclabel = new Label();
            this.passwordTextBox = new PasswordTextBoxCF();
            this._deviceUserCheckbox = new CheckBox();
            ((ISupportInitialize)this.groupsListbox).BeginInit();
            ((ISupportInitialize)this.cancelButton).BeginInit();
            ((ISupportInitialize)this.okButton).BeginInit();
            ((ISupportInitialize)this.ImageControl).BeginInit();
            ((ISupportInitialize)this.topLabel).BeginInit();
            ((ISupportInitialize)this._submitButton).BeginInit();
            ((ISupportInitialize)this._createButton).BeginInit();
            ((ISupportInitialize)this._sLabel).BeginInit();
            ((ISupportInitialize)this._createLabel).BeginInit();
            ((ISupportInitialize)this._unTextBox).BeginInit();
            ((ISupportInitialize)this.usernameDescLabel).BeginInit();
            ((ISupportInitialize)this.usernameDescTextBox).BeginInit();
            ((ISupportInitialize)this.passwordDesclabel).BeginInit();
            ((ISupportInitialize)this.passwordTextBox).BeginInit();
            ((ISupportInitialize)this._deviceUserCheckbox).BeginInit();
            this.SuspendLayout();

            this.Background = new BrushCF(Color.FromArgb(0, 114, 188), Color.FromArgb(86, 188, 255), FillDirection.ForwardDiagonal);
            this.BorderStyle = ScreenBorderStyle.FixedSingle;
            this.ClientSize = new Size(425, 250);
            this.ControlBox = false;

            this.groupsListbox.AlternateBackground = new BrushCF(Color.FromArgb(164, 161, 161), Color.FromArgb(107, 107, 107), FillDirection.Vertical);
            this.groupsListbox.AlternateForeground = Color.FromArgb(232, 232, 232);
            this.groupsListbox.Background = new BrushCF(Color.White, Color.FromArgb(236, 236, 236), FillDirection.Vertical);
            this.groupsListbox.BorderColor = Color.White;
            this.groupsListbox.BorderThickness = 1;
            this.groupsListbox.FontName = StringResolver.Resolve("", 59779);
            this.groupsListbox.FontSize = 18D;
            this.groupsListbox.Foreground = Color.Black;
            groupsIntervalMapper.DefaultValue = null;
            this.groupsListbox.IntervalMapper = groupsIntervalMapper;
            this.groupsListbox.IsSeparatorVisible = true;
            this.groupsListbox.ItemHeight = 30;
            this.groupsListbox.Location = new Point(127, 46);
            this.groupsListbox.Name = StringResolver.Resolve("", 62025);
            this.groupsListbox.ScrollBarWidth = 20;
            this.groupsListbox.SelectedBackground = new BrushCF(Color.FromArgb(15, 136, 255), Color.Empty, FillDirection.None);
            this.groupsListbox.SelectedForeground = Color.White;
            this.groupsListbox.SeparatorColor = Color.White;
            this.groupsListbox.Size = new Size(288, 148);
            this.groupsListbox.TabIndex = int.MaxValue;
            this.groupsListbox.TouchScrollSensitivity = 8;
            this.Controls.Add(this.groupsListbox);

            this.cancelButton.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), FillDirection.Vertical);
            this.cancelButton.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, FillDirection.None);
            this.cancelButton.BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
            this.cancelButton.FontSizePixels = 12;
            this.cancelButton.Foreground = Color.FromArgb(255, 255, 255);
            this.cancelButton.Height = 40;
            this.cancelButton.IndicatorMargin = null;
            this.cancelButton.Left = 317;
            this.cancelButton.Name = StringResolver.Resolve("", 61480);
            this.cancelButton.ScreenOwnerName = StringResolver.Resolve("", 59771);
            this.cancelButton.SymbolIntervalMapper = cancelButtonIntervalMapper;
            this.cancelButton.TextHeight = 14;
            this.cancelButton.TextValue = 0D;
            this.cancelButton.TextWidth = 91;
            this.cancelButton.Top = 201;
            this.cancelButton.Value = 0D;
            this.cancelButton.Width = 97;

            this.okButton.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), FillDirection.Vertical);
            this.okButton.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, FillDirection.None);
            this.okButton.BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
            this.okButton.FontSizePixels = 12;
            this.okButton.Foreground = Color.FromArgb(255, 255, 255);
            this.okButton.Height = 40;
            this.okButton.IndicatorMargin = null;
            this.okButton.Left = 215;
            this.okButton.Name = StringResolver.Resolve("", 62053);
            this.okButton.ScreenOwnerName = StringResolver.Resolve("", 59771);
            this.okButton.SymbolIntervalMapper = okButtonIntervalMapper;
            this.okButton.TextHeight = 14;
            this.okButton.TextValue = 0D;
            this.okButton.TextWidth = 91;
            this.okButton.Top = 201;
            this.okButton.Value = 0D;
            this.okButton.Width = 97;

            this.ImageControl.Height = 106;
            this.ImageControl.Left = 8;
            this.ImageControl.Name = StringResolver.Resolve("", 61019);
            this.ImageControl.ScreenOwnerName = StringResolver.Resolve("", 59771);
            this.ImageControl.SymbolName = StringResolver.Resolve("", 58151);
            this.ImageControl.Top = 60;
            this.ImageControl.Transparent = true;
            this.ImageControl.Width = 104;

            this.topLabel.FontSizePixels = 22;
            this.topLabel.Foreground = Color.FromArgb(255, 255, 255);
            this.topLabel.Height = 21;
            this.topLabel.Left = 118;
            this.topLabel.Name = StringResolver.Resolve("", 58459);
            this.topLabel.ScreenOwnerName = StringResolver.Resolve("", 59771);
            this.topLabel.Top = 2;
            this.topLabel.Width = 51;

            this._submitButton.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), FillDirection.Vertical);
            this._submitButton.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, FillDirection.None);
            this._submitButton.BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
            this._submitButton.FontSizePixels = 12;
            this._submitButton.Foreground = Color.FromArgb(255, 255, 255);
            this._submitButton.Height = 40;
            this._submitButton.IndicatorMargin = null;
            this._submitButton.Left = 113;
            this._submitButton.Name = StringResolver.Resolve("", 57961);
            this._submitButton.ScreenOwnerName = StringResolver.Resolve("", 59771);
            this._submitButton.SymbolIntervalMapper = submitButtonIntervalMapper;
            this._submitButton.TextHeight = 14;
            this._submitButton.TextValue = 0D;
            this._submitButton.TextWidth = 91;
            this._submitButton.Top = 201;
            this._submitButton.Value = 0D;
            this._submitButton.Width = 97;

            this._createButton.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), FillDirection.Vertical);
            this._createButton.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, FillDirection.None);
            this._createButton.BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
            this._createButton.FontSizePixels = 12;
            this._createButton.Foreground = Color.FromArgb(255, 255, 255);
            this._createButton.Height = 40;
            this._createButton.IndicatorMargin = null;
            this._createButton.Left = 11;
            this._createButton.Name = StringResolver.Resolve("", 59557);
            this._createButton.ScreenOwnerName = StringResolver.Resolve("", 59771);
            this._createButton.SymbolIntervalMapper = createButtonIntervalMapper;
            this._createButton.TextHeight = 14;
            this._createButton.TextValue = 0D;
            this._createButton.TextWidth = 91;
            this._createButton.Top = 201;
            this._createButton.Value = 0D;
            this._createButton.Width = 97;

            this._sLabel.FontSizePixels = 14;
            this._sLabel.Foreground = Color.FromArgb(255, 255, 255);
            this._sLabel.Height = 21;
            this._sLabel.Left = 120;
            this._sLabel.Name = StringResolver.Resolve("", 63592);
            this._sLabel.ScreenOwnerName = StringResolver.Resolve("", 59771);
            this._sLabel.Top = 85;
            this._sLabel.Width = 57;

            this._createLabel.FontSizePixels = 14;
            this._createLabel.Foreground = Color.FromArgb(255, 255, 255);
            this._createLabel.Height = 21;
            this._createLabel.Left = 120;
            this._createLabel.Name = StringResolver.Resolve("", 61091);
            this._createLabel.ScreenOwnerName = StringResolver.Resolve("", 59771);
            this._createLabel.Top = 37;
            this._createLabel.Width = 60;

            this._unTextBox.Background = new BrushCF(Color.FromArgb(255, 255, 255), Color.Empty, FillDirection.None);
            this._unTextBox.BorderBrush = new BrushCF(Color.FromArgb(143, 164, 190), Color.Empty, FillDirection.None);
            this._unTextBox.BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
            this._unTextBox.FontSizePixels = 11;
            this._unTextBox.Height = 28;
            this._unTextBox.IsNumeric = false;
            this._unTextBox.Left = 125;
            this._unTextBox.Name = StringResolver.Resolve("", 61301);
            this._unTextBox.ScreenOwnerName = StringResolver.Resolve("", 59771);
            this._unTextBox.TextVerticalAlignment = StringResolver.Resolve("", 60688);
            this._unTextBox.Top = 58;
            this._unTextBox.Width = 286;

            this.usernameDescLabel.FontSizePixels = 14;
            this.usernameDescLabel.Foreground = Color.FromArgb(255, 255, 255);
            this.usernameDescLabel.Height = 21;
            this.usernameDescLabel.Left = 120;
            this.usernameDescLabel.Name = StringResolver.Resolve("", 63590);
            this.usernameDescLabel.ScreenOwnerName = StringResolver.Resolve("", 59771);
            this.usernameDescLabel.Top = 133;
            this.usernameDescLabel.Width = 65;

            this.usernameDescTextBox.Background = new BrushCF(Color.FromArgb(255, 255, 255), Color.Empty, FillDirection.None);
            this.usernameDescTextBox.BorderBrush = new BrushCF(Color.FromArgb(143, 164, 190), Color.Empty, FillDirection.None);
            this.usernameDescTextBox.BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
            this.usernameDescTextBox.FontSizePixels = 11;
            this.usernameDescTextBox.Height = 28;
            this.usernameDescTextBox.IsNumeric = false;
            this.usernameDescTextBox.Left = 125;
            this.usernameDescTextBox.Name = StringResolver.Resolve("", 62729);
            this.usernameDescTextBox.ScreenOwnerName = StringResolver.Resolve("", 59771);
            this.usernameDescTextBox.TextVerticalAlignment = StringResolver.Resolve("", 60688);
            this.usernameDescTextBox.Top = 154;
            this.usernameDescTextBox.Width = 286;

            this._deviceUserCheckbox = new CheckBox();
            this._deviceUserCheckbox.FontSizePixels = 11;
            this._deviceUserCheckbox.ForeColor = Color.FromArgb(255, 255, 255);
            this._deviceUserCheckbox.Height = 20;
            this._deviceUserCheckbox.Left = 125;
            this._deviceUserCheckbox.Name = StringResolver.Resolve("", 58600);
            this._deviceUserCheckbox.Text = StringResolver.Resolve("", 60159);
            this._deviceUserCheckbox.Top = 185;
            this._deviceUserCheckbox.Width = 286;

            this.passwordDesclabel.FontSizePixels = 11;
            this.passwordDesclabel.Foreground = Color.FromArgb(255, 255, 255);
            this.passwordDesclabel.Height = 21;
            this.passwordDesclabel.Left = 125;
            this.passwordDesclabel.Name = StringResolver.Resolve("", 63215);
            this.passwordDesclabel.ScreenOwnerName = StringResolver.Resolve("", 59771);
            this.passwordDesclabel.Top = 26;
            this.passwordDesclabel.Width = 117;

            this.passwordTextBox.Background = new BrushCF(Color.FromArgb(255, 255, 255), Color.Empty, FillDirection.None);
            this.passwordTextBox.BorderBrush = new BrushCF(Color.FromArgb(143, 164, 190), Color.Empty, FillDirection.None);
            this.passwordTextBox.BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
            this.passwordTextBox.FontSizePixels = 10;
            this.passwordTextBox.Height = 28;
            this.passwordTextBox.IsNumeric = false;
            this.passwordTextBox.Left = 125;
            this.passwordTextBox.Name = StringResolver.Resolve("", 60560);
            this.passwordTextBox.ScreenOwnerName = StringResolver.Resolve("", 59771);
            this.passwordTextBox.SelectionLength = 0;
            this.passwordTextBox.SelectionStart = 0;
            this.passwordTextBox.TextVerticalAlignment = StringResolver.Resolve("", 60688);
            this.passwordTextBox.Top = 106;
            this.passwordTextBox.Width = 286;

            this.DrawingPrimitives.Add(this.cancelButton);
            this.DrawingPrimitives.Add(this.okButton);
            this.DrawingPrimitives.Add(this.ImageControl);
            this.DrawingPrimitives.Add(this.topLabel);
            this.DrawingPrimitives.Add(this._submitButton);
            this.DrawingPrimitives.Add(this._createButton);
            this.DrawingPrimitives.Add(this._sLabel);
            this.DrawingPrimitives.Add(this._createLabel);
            this.DrawingPrimitives.Add(this._unTextBox);
            this.DrawingPrimitives.Add(this.usernameDescLabel);
            this.DrawingPrimitives.Add(this.usernameDescTextBox);
            this.DrawingPrimitives.Add(this.passwordDesclabel);
            this.DrawingPrimitives.Add(this.passwordTextBox);
            this.DrawingPrimitives.Add(this._deviceUserCheckbox);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.InstanceName = null;
            this.Location = new Point(0, 0);
            this.ModalScreen = true;
            this.Name = StringResolver.Resolve("", 59771);
            this.PopupScreen = true;
            this.ScreenID = null;
            this.ScreenTitle = "";
            this.StyleName = StringResolver.Resolve("", 60928);
            this.WindowState = FormWindowState.Normal;
            ((ISupportInitialize)this.groupsListbox).EndInit();
            ((ISupportInitialize)this.cancelButton).EndInit();
            ((ISupportInitialize)this.okButton).EndInit();
            ((ISupportInitialize)this.ImageControl).EndInit();
            ((ISupportInitialize)this.topLabel).EndInit();
            ((ISupportInitialize)this._submitButton).EndInit();
            ((ISupportInitialize)this._createButton).EndInit();
            ((ISupportInitialize)this._sLabel).EndInit();
            ((ISupportInitialize)this._createLabel).EndInit();
            ((ISupportInitialize)this._unTextBox).EndInit();
            ((ISupportInitialize)this.usernameDescLabel).EndInit();
            ((ISupportInitialize)this.usernameDescTextBox).EndInit();
            ((ISupportInitialize)this.passwordDesclabel).EndInit();
            ((ISupportInitialize)this.passwordTextBox).EndInit();
            ((ISupportInitialize)this._deviceUserCheckbox).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
