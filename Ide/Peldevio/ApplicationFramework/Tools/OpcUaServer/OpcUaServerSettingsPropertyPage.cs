/*
 * Backs a property page for the OPC UA server settings, keeping each setting in an Observable the
 * page's controls can bind to. On construction it loads the values from the project's single OPC
 * UA server root component, if there is one, and then marks itself initialized. Change handlers
 * keep the credential fields and the exposure controls consistent. Validate checks the user name
 * and password, then either writes every value into the root component (creating it if needed) or
 * deletes it, and finally asks the server service to refresh its state.
 */
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcUaServer;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.CommonPropertyPages;
using Peldevio.ApplicationFramework.Tools.Security;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.OpcUaServer
{
    /// <summary>
    /// Interaction logic for OpcUaServerSettingsPropertyPage.xaml
    /// </summary>
    public partial class OpcUaServerSettingsPropertyPage : ServerPropertyPage
    {
        private readonly IProjectManager _projectManager;
        private readonly IProjectItemFinder _projectItemFinder;
        private readonly IOpcUaServerServiceIde _opcUaServerServiceIde;

        /// <summary>
        /// Stays false while the stored settings load, so enabling the server during loading keeps
        /// the loaded credentials instead of filling in defaults.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Resolves the three services from the service container; the internal overload lets them
        /// be supplied directly.
        /// </summary>
        public OpcUaServerSettingsPropertyPage()
            : this(ServiceContainerCF.GetService<IProjectManager>(),
                   ServiceContainerCF.GetService<IProjectItemFinder>(),
                   ServiceContainerCF.GetService<IOpcUaServerServiceIde>())
        {
        }

        internal OpcUaServerSettingsPropertyPage(IProjectManager projectManager, IProjectItemFinder projectItemFinder, IOpcUaServerServiceIde opcUaServerServiceIde)
        {
            _projectManager = projectManager;
            _projectItemFinder = projectItemFinder;
            _opcUaServerServiceIde = opcUaServerServiceIde;

            // The Observables must exist before InitializeComponent, and the callbacks passed here
            // run when their values change.
            IsOpcUaServerEnabled = new Observable<bool>(false, IsOpcUaServerEnabled_ValueChanged);
            // The default port is 4840, the registered OPC UA TCP port; it is replaced by the
            // stored port if a root component exists.
            Port = new Observable<int>(4840);
            AllowAnonymousLogin = new Observable<bool>(false, AllowAnonymousLogin_ValueChanged);
            UserName = new Observable<string>(string.Empty);
            Password = new Observable<string>(string.Empty);
            UserNameAndPasswordIsEnabled = new Observable<bool>(false);
            PublishTagNameAsNodeId = new Observable<bool>(false);
            ExposureOption = new Observable<OpcUaServerTagExposureOption>(OpcUaServerTagExposureOption.Selected, ExposureOption_ValueChanged);
            ExposureDefaultValue = new Observable<OpcUaServerTagExposureDefaultValue>(OpcUaServerTagExposureDefaultValue.Read);
            IsExposureCustomizable = new Observable<bool>(false);

            // InitializeComponent has to run before InitializeControlStates, because the
            // enabled-change handler reads the anonymous-login check box.
            InitializeComponent();
            InitializeControlStates();
            // Shows the strength of the initial or loaded password before the user edits it.
            UpdateStrongnessLabel();
            UpdateControlsStates();
        }

        public Observable<bool> IsOpcUaServerEnabled { get; private set; }

        public Observable<int> Port { get; private set; }

        public Observable<bool> AllowAnonymousLogin { get; private set; }

        public Observable<string> UserName { get; private set; }

        public Observable<string> Password { get; private set; }

        public Observable<bool> UserNameAndPasswordIsEnabled { get; private set; }

        public Observable<bool> PublishTagNameAsNodeId { get; private set; }

        public Observable<OpcUaServerTagExposureOption> ExposureOption { get; private set; }

        public Observable<OpcUaServerTagExposureDefaultValue> ExposureDefaultValue { get; private set; }

        public Observable<bool> IsExposureCustomizable { get; private set; }

        /// <summary>
        /// Returns false and leaves the project unchanged when a check fails; otherwise it saves,
        /// and the result is always true.
        /// </summary>
        public override bool Validate()
        {
            // This check runs even when the server is disabled, but the disable path clears the
            // credentials and turns the flag off, so it normally fails only while the server is
            // enabled.
            if (UserNameAndPasswordIsEnabled.Value && string.IsNullOrEmpty(UserName.Value))
            {
                ((IMessageBoxServiceCF)ServiceContainerCF.GetService<IMessageBoxServiceIde>()).Show(
                    TextsIde.UserNameMustNotBeEmpty,
                    TextsIde.Error,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning,
                    System.Windows.Forms.DialogResult.OK);
                return false;
            }

            if (IsOpcUaServerEnabled.Value)
            {
                // When credentials are not used, an empty string is validated in place of any
                // leftover password.
                var passwordForValidate = UserNameAndPasswordIsEnabled.Value ? Password.Value : string.Empty;
                if (!ValidatePassword(TextsIde.OpcUaServerSettingsPropertyPage_Password, passwordForValidate, false))
                {
                    return false;
                }
            }

            return SaveValue();
        }

        #region Eventhandler
        /// <summary>
        /// Event handler
        /// </summary>
        private void IsOpcUaServerEnabled_ValueChanged(bool arg)
        {
            // Credentials are used only when the server is on and anonymous login is off. For
            // example, turning the server on with the box unchecked passes true, and turning it
            // off passes false, which clears both fields.
            SetPropertyValuesIfNeeded(arg && m_AllowAnonymousLoginCheckbox.IsChecked.Value == false);
            UpdateControlsStates();
        }

        /// <summary>
        /// Enables or disables the user name and password, filling in defaults or clearing them.
        /// </summary>
        /// <param name="isUserNameAndPasswordEnabled">Whether user name and password are used.</param>
        private void SetPropertyValuesIfNeeded(bool isUserNameAndPasswordEnabled)
        {
            UserNameAndPasswordIsEnabled.Value = isUserNameAndPasswordEnabled;

            if (isUserNameAndPasswordEnabled)
            {
                // During loading the flag is still set, but defaults are not applied, so stored
                // empty values are not overwritten.
                if (!_isInitialized)
                    return;

                // Only empty fields are filled, so a name or password the user already typed is
                // kept.
                if (string.IsNullOrEmpty(UserName.Value))
                    UserName.Value = Constants.DEFAULTUSERNAME;
                if (string.IsNullOrEmpty(Password.Value))
                    Password.Value = PasswordValidator.Instance.GeneratePassword(0);
            }
            else
            {
                // Leaves nothing behind that TryToSaveValue could write into the component once
                // credentials are turned off.
                UserName.Value = string.Empty;
                Password.Value = string.Empty;
            }
        }

        /// <summary>
        /// Saves the settings or removes the server, then updates the server state.
        /// </summary>
        private bool SaveValue()
        {
            if (IsOpcUaServerEnabled.Value)
                TryToSaveValue();
            else
                TryToRemoveComponent();

            // Runs after both the save path and the remove path.
            _opcUaServerServiceIde.UpdateServerState();
            return true;
        }

        /// <summary>
        /// Removes the root component if it exists.
        /// </summary>
        private void TryToRemoveComponent()
        {
            var projectItem = GetOpcUaServerRootProjectItem();
            if (projectItem == null)
                return;

            ((IProjectItem)_projectManager.Project).DeleteChildItem(projectItem);
        }

        /// <summary>
        /// It saves the components to values specified by the user.
        /// </summary>
        private void TryToSaveValue()
        {
            // Creates the designer only when no single root item is found, then fetches the
            // component it contains so all seven values can be written.
            if (IsOpcUaRootComponentAdded() == false)
                _projectManager.AddNewDesigner(typeof(OpcUaServerDesignerDescriptor), false, true);

            var rootProjectItem = GetOpcByUaServerRootComponent();
            rootProjectItem.Port = Port.Value;
            rootProjectItem.AllowAnonymousLogin = AllowAnonymousLogin.Value;
            rootProjectItem.UserName = UserName.Value;
            rootProjectItem.Password = Password.Value;
            rootProjectItem.PublishTagNameAsNodeId = PublishTagNameAsNodeId.Value;
            rootProjectItem.ExposureOption = ExposureOption.Value;
            rootProjectItem.ExposureDefaultValue = ExposureDefaultValue.Value;
        }

        /// <summary>
        /// Initializes the control state.
        /// </summary>
        private void InitializeControlStates()
        {
            // With no root component, the constructor defaults stay in place and the server
            // remains shown as disabled.
            if (IsOpcUaRootComponentAdded())
            {
                UpdateControlStatesByOpcUaServerComponents(GetOpcByUaServerRootComponent());
            }

            _isInitialized = true;
        }

        /// <summary>
        /// Indicates whether the root component exists.
        /// </summary>
        /// <returns>true if it exists, false otherwise.</returns>
        private bool IsOpcUaRootComponentAdded()
        {
            return GetOpcUaServerRootProjectItem() != null;
        }

        /// <summary>
        /// Gets the root project item.
        /// </summary>
        /// <returns>The root project item if it exists. Otherwise, null.</returns>
        private IProjectItem GetOpcUaServerRootProjectItem()
        {
            // Any count other than one, for example zero or two matching items, is treated as no
            // root component.
            var finder = _projectItemFinder;
            var result = finder.GetProjectItems(typeof(OpcUaServerDesignerDescriptor));

            if (result.Count != 1)
            {
                return null;
            }

            return result[0];
        }

        /// <summary>
        /// Gets the opc ua server component from the root project
        /// </summary>
        private IOpcUaServerRootComponent GetOpcByUaServerRootComponent()
        {
            // The as-cast yields null if the contained object is not a root component; callers
            // only use this after the item has been found.
            return GetOpcUaServerRootProjectItem().ContainedObject as IOpcUaServerRootComponent;
        }

        /// <summary>
        /// Updates the status of the controls according to the values from the root component.
        /// </summary>
        /// <param name="opcUaServerRootComponent">The root component.</param>
        private void UpdateControlStatesByOpcUaServerComponents(IOpcUaServerRootComponent opcUaServerRootComponent)
        {
            Port.Value = opcUaServerRootComponent.Port;
            UserName.Value = opcUaServerRootComponent.UserName;
            AllowAnonymousLogin.Value = opcUaServerRootComponent.AllowAnonymousLogin;
            ExposureOption.Value = opcUaServerRootComponent.ExposureOption;
            Password.Value = opcUaServerRootComponent.Password;
            PublishTagNameAsNodeId.Value = opcUaServerRootComponent.PublishTagNameAsNodeId;
            // Credentials count as enabled exactly when anonymous login is off; for example, a
            // stored AllowAnonymousLogin of true gives false here.
            UserNameAndPasswordIsEnabled.Value = AllowAnonymousLogin.Value == false;
            ExposureDefaultValue.Value = opcUaServerRootComponent.ExposureDefaultValue;
            // Set last, so its change handler runs after every other value has been loaded.
            IsOpcUaServerEnabled.Value = true;
        }

        /// <summary>
        /// Updates the password strength when the password changes.
        /// </summary>
        private void m_PasswordTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateStrongnessLabel();
        }

        /// <summary>
        /// Update the strength label.
        /// </summary>
        private void UpdateStrongnessLabel()
        {
            // Reads the text box rather than Password.Value, so the label follows each keystroke.
            m_PasswordStrengthTextBox.Text = PasswordValidator.Instance.GetStrength(m_PasswordTextBox.Text).DisplayName();
        }

        /// <summary>
        /// Toggles the check box when its label is clicked.
        /// </summary>
        private void m_PublishTagNameAsNodeIdLabel_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, and negating it keeps null as null.
            m_PublishTagNameAsNodeIdCheckbox.IsChecked = !m_PublishTagNameAsNodeIdCheckbox.IsChecked;
        }

        /// <summary>
        /// Update controls status.
        /// </summary>
        private void ExposureOption_ValueChanged(OpcUaServerTagExposureOption obj)
        {
            UpdateControlsStates();
        }

        private void UpdateControlsStates()
        {
            // The exposure default is editable only when the server is on and every tag is
            // exposed; for example, enabled with Selected gives false.
            IsExposureCustomizable.Value = IsOpcUaServerEnabled.Value && ExposureOption.Value == OpcUaServerTagExposureOption.All;
        }
        #endregion Eventhandler
    }
}
