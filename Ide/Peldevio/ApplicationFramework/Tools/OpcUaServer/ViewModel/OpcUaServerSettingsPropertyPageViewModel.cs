/*
 * Backs the OPC UA server settings page: it loads values from the one OpcUaServerRootComponent
 * project item, if there is one, and exposes them as change-notifying properties. On save it
 * either writes them back, creating the designer when it is missing, or deletes the item, and then
 * asks the server service to update its state. A stored password is never loaded; a random
 * four-digit placeholder is shown instead and kept in TempPassword, so the stored password is
 * overwritten only when the user types something else. The isInitialized flag turns on only after
 * loading, so side effects in setters do not fire for loaded values.
 */
using System;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcUaServer;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Security;
using Core.Api.Utilities;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.OpcUaServer.ViewModel
{
	public class OpcUaServerSettingsPropertyPageViewModel : NotifyPropertyChanged
	{
		#region Constructors and Initializers

		/// <summary>
		/// Resolves the project item finder right away; the project manager, server service and
		/// message box service are resolved lazily through the container.
		/// </summary>
		public OpcUaServerSettingsPropertyPageViewModel() : this(ServiceContainerCF.GetServiceLazy<IProjectManager>(), 
															   ServiceContainerCF.GetService<IProjectItemFinder>(),
															   ServiceContainerCF.GetServiceLazy<IOpcUaServerServiceIde>(),
															   ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(),
															   PasswordValidator.Instance)
		{}

		private OpcUaServerSettingsPropertyPageViewModel(ILazy<IProjectManager> projectManager, IProjectItemFinder projectItemFinder, ILazy<IOpcUaServerServiceIde> opcUaServerService,
														 ILazy<IMessageBoxServiceIde> messageBoxService, PasswordValidator passwordValidator)
		{
			this.projectManager = projectManager;
			this.projectItemFinder = projectItemFinder;
			this.opcUaServerService = opcUaServerService;
			this.messageBoxService = messageBoxService;
			this.passwordValidator = passwordValidator;
			// Defaults come first and are then overwritten by saved values in InitControls.
			// Setting IsOpcUaServerEnabled to false runs SetAll(false), which clears user name and
			// password, so the default user name must be assigned after it.
			IsOpcUaServerEnabled = false;
			Port = 4840;
			AllowAnonymousLogin = false;
			UserNameAndPasswordIsEnabled = false;
			UserName = user;
			Password = string.Empty;
			PublishTagNameAsNodeId = false;
			ExposureOption = OpcUaServerTagExposureOption.None;
			ExposureDefaultValue = OpcUaServerTagExposureDefaultValue.Publish;
			IsExposureCustomizable = false;
			TempPassword = String.Empty;
			UpdateExposureOptionControls();
			// Runs last because it is what sets isInitialized, which keeps loading from showing
			// the node-id reminder or filling in a default user name.
			InitControls();
		}

		#endregion

		#region Properties

		public bool IsOpcUaServerEnabled
		{
			get {return isOpcUaServerEnabled;}
			set
			{
				// Runs before the field changes. With anonymous login on, credentials are disabled
				// and cleared. With it off, they are enabled, and after initialization an empty
				// user name becomes "user".
				SetAll(value && !AllowAnonymousLogin);
				SetAndFirePropertyChanged(() => IsOpcUaServerEnabled, ref isOpcUaServerEnabled, value);
				UpdateExposureOptionControls();
			}
		}

		public int Port
		{
            get { return port; }
            set { SetAndFirePropertyChanged(() => Port, ref port, value); }
		}

		public bool AllowAnonymousLogin
		{
            get { return isAllowAnonymousLoginEnabled; }
            set { SetAndFirePropertyChanged(() => AllowAnonymousLogin, ref isAllowAnonymousLoginEnabled, value); }
		}

		public string UserName
		{
            get { return userName ?? String.Empty; }
            set { SetAndFirePropertyChanged(() => UserName, ref userName, value); }
		}

		public string Password
		{
            get { return passwordContent ?? String.Empty; }
            set
            {
                // Runs before the field is assigned, so the dirty check compares the candidate
                // with the previous value still in passwordContent.
                ProofPasswordState(value);
                SetAndFirePropertyChanged(() => Password, ref passwordContent, value);
            }
		}

        /// <summary>
        /// Holds the placeholder shown for a stored password; SaveServer compares Password with it
        /// to tell an untouched field from a new entry.
        /// </summary>
        public string TempPassword { get; private set; }

        public PasswordStrength PasswordStrength
        {
            get { return passwordStrength; }
            private set { SetAndFirePropertyChanged(() => PasswordStrength, ref passwordStrength, value); }
        }

        /// <summary>
        /// True when no password is stored. When one is stored, it is true only once the field is
        /// dirty, because until then the field holds the placeholder and not the real password.
        /// </summary>
        public bool IsPasswordReadable { get { return IsPasswordSet ? IsPasswordDirty : true; } }

        public bool IsPasswordSet
        {
            get { return isPasswordSet; }
            private set
            {
                SetAndFirePropertyChanged(() => IsPasswordSet, ref isPasswordSet, value);
                FirePropertyChanged(() => IsPasswordReadable);
            }
        }

        public bool IsPasswordDirty
        {
            get { return isPasswordDirty; }
            set
            {
                SetAndFirePropertyChanged(() => IsPasswordDirty, ref isPasswordDirty, value);
                FirePropertyChanged(() => IsPasswordReadable);
            }
        }

        public bool IsPasswordValid
        {
            get { return isPasswordValid; }
            set { SetAndFirePropertyChanged(() => IsPasswordValid, ref isPasswordValid, value); }
        }

		public bool UserNameAndPasswordIsEnabled
		{
            get { return isUserNameAndPasswordCredentialEnabled; }
            set { SetAndFirePropertyChanged(() => UserNameAndPasswordIsEnabled, ref isUserNameAndPasswordCredentialEnabled, value); }
		}

		public bool PublishTagNameAsNodeId
		{
			get { return isPublishTagNameAsNodeIdEnabled; }
			set
			{
				SetAndFirePropertyChanged(() => PublishTagNameAsNodeId, ref isPublishTagNameAsNodeIdEnabled, value);
				// After initialization the warning is shown on every assignment, including a
				// change back to false; during loading it is suppressed.
				if (isInitialized == false)
				{
					return;
				}

				var messageBoxServiceIde = messageBoxService.Value;
				if (messageBoxServiceIde == null)
				{
					return;
				}

				messageBoxServiceIde.Show(TextsIde.PublishTagNameAsNodeIdReminder, TextsIde.Warning);
			}
		}

		public OpcUaServerTagExposureOption ExposureOption
		{
            get { return exposureOption; }
            set
            {
                SetAndFirePropertyChanged(() => ExposureOption, ref exposureOption, value);
                UpdateExposureOptionControls();
            }
		}

		public OpcUaServerTagExposureDefaultValue ExposureDefaultValue
		{
            get { return exposureDefaultValue; }
            set { SetAndFirePropertyChanged(() => ExposureDefaultValue, ref exposureDefaultValue, value); }
		}

		public bool IsExposureCustomizable
		{
            get { return isExposureCommonlyCustomizable; }
            set { SetAndFirePropertyChanged(() => IsExposureCustomizable, ref isExposureCommonlyCustomizable, value); }
		}

		#endregion

		#region Public Methods

		public bool Validate()
		{
			// Passes unless credentials are enabled and the user name is empty; a null name reads
			// as empty through the getter.
			if (UserNameAndPasswordIsEnabled == false || string.IsNullOrEmpty(UserName) == false)
			{
				return true;
			}

			messageBoxService.Value.Show(TextsIde.UserNameMustNotBeEmpty, TextsIde.Error, PeldevioMessageBoxButtons.Ok,
							  PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.Ok);
			return false;
		}

		public bool SaveValues()
		{
			if (IsOpcUaServerEnabled)
			{
				SaveServer();
			}
			else
			{
				DeleteProjectItem();
			}

		    // Called in both branches, so the service sees both an enabled and a removed server.
		    opcUaServerService.Value.UpdateServerState();

		    return true;
		}

	    internal void ClearPassword()
	    {
            Password = string.Empty;
            // Set after Password, because the Password setter has just recomputed strength from
            // the empty string.
            PasswordStrength = PasswordStrength.Empty;
	    }

        private void ProofPasswordState(string passwordCandidate)
        {
            // The dirty check runs first so that IsPasswordReadable, which the strength check
            // reads, already reflects this edit.
            ProofIsPasswordDirty(passwordCandidate);
            ProofPasswordStrength(passwordCandidate);
            ProofIsPasswordValid(passwordCandidate);
        }

        private void ProofIsPasswordDirty(string passwordCandidate)
        {
            // Dirty is sticky here; this method never resets it to false.
            if (IsPasswordDirty)
            {
                return;
            }

            // Only a non-empty current value can become dirty. For example, replacing the
            // placeholder "4821" with "4822" marks it dirty, and retyping "4821" does not.
            if (!String.IsNullOrEmpty(passwordContent))
            {
                if (passwordCandidate != passwordContent)
                {
                    IsPasswordDirty = true;
                }
            }
        }

        private void ProofPasswordStrength(string passwordCandidate)
        {
            // While the placeholder is showing, the strength loaded from the saved item is kept
            // instead of rating the placeholder digits.
            if (IsPasswordReadable)
            {
                PasswordStrength = passwordValidator.GetStrength(passwordCandidate);
            }
        }

        private void ProofIsPasswordValid(string passwordCandidate)
        {
            IsPasswordValid = passwordValidator.ValidatePassword(passwordCandidate);
        }

		private void SetAll(bool isEnabled)
		{
			UserNameAndPasswordIsEnabled = isEnabled;

			if (!isEnabled)
			{
				UserName = string.Empty;
				Password = string.Empty;
			}
			else if (isInitialized)
			{
				// Only after initialization, so a saved empty user name is not replaced with
				// "user" during loading.
				if (string.IsNullOrEmpty(UserName))
				{
					UserName = user;
				}
			}
		}

		private void DeleteProjectItem()
		{
			var projectItem = GetOpcUaServerProjectComponent();
			if (projectItem == null)
			{
				return;
			}

			this.projectManager.Value.Project.DeleteChildItem(projectItem);
		}

        private void SaveServer()
        {
            if (HasAccessTokenProject() == false)
            {
                this.projectManager.Value.AddNewDesigner(typeof(OpcUaServerRootComponent), false, true);
            }

            // GetOpcUaServerRootComponent dereferences the project item, so exactly one matching
            // item must exist at this point.
            var opcUaServerRootComponent = GetOpcUaServerRootComponent();
            opcUaServerRootComponent.UserName = UserName;
            opcUaServerRootComponent.Port = Port;
            opcUaServerRootComponent.AllowAnonymousLogin = AllowAnonymousLogin;

            // Writes the password only when it is non-blank and differs from the placeholder, and
            // stores it trimmed. An untouched placeholder such as "5173" leaves the stored
            // password as it was.
            if (string.IsNullOrWhiteSpace(Password) == false
                && TempPassword != Password)
            {
                opcUaServerRootComponent.Password = Password.Trim();
            }
            // Stored as the enum name; InitControlsBySavedValues parses it back with
            // Enum.TryParse.
            opcUaServerRootComponent.PasswordStrength = PasswordStrength.ToString();

			opcUaServerRootComponent.PublishTagNameAsNodeId = PublishTagNameAsNodeId;
			opcUaServerRootComponent.ExposureDefaultValue = ExposureDefaultValue;
			opcUaServerRootComponent.ExposureOption = ExposureOption;
		}

		private void InitControls()
		{
            if (HasAccessTokenProject() == true)
            {
                InitControlsBySavedValues(GetOpcUaServerRootComponent());
            }

            isInitialized = true;
		}

		private bool HasAccessTokenProject()
		{
			return GetOpcUaServerProjectComponent() != null;
		}

		private IProjectItem GetOpcUaServerProjectComponent()
		{
			var projectItems = projectItemFinder.GetProjectItems(typeof(OpcUaServerRootComponent));
			// Both zero matches and more than one match give null, and HasAccessTokenProject
			// treats either as no server item.
			var projectItem = projectItems.Count != 1 ? null : projectItems[0];

			return projectItem;
		}

		private IOpcUaServerRootComponent GetOpcUaServerRootComponent()
		{
			var projectItem = GetOpcUaServerProjectComponent();

			return projectItem.ContainedObject as IOpcUaServerRootComponent;
		}

		private void InitControlsBySavedValues(IOpcUaServerRootComponent opcUaServerRootComponent)
		{
			Port = opcUaServerRootComponent.Port;
            IsPasswordSet = !string.IsNullOrEmpty(opcUaServerRootComponent.Password);
			AllowAnonymousLogin = opcUaServerRootComponent.AllowAnonymousLogin;
			UserName = opcUaServerRootComponent.UserName;

            // Random.Next(1000, 9999) yields 1000 to 9998, always four digits. It is assigned to
            // both properties, so SaveServer sees it as unchanged unless the user edits it.
            var generatedOpcUaClientPassword = IsPasswordSet ? new Random().Next(1000, 9999).ToString() : string.Empty;
            TempPassword = Password = generatedOpcUaClientPassword;
            
            PasswordStrength passwordStrength;
            // Text that cannot be parsed is logged and falls back to Empty instead of failing the
            // page load.
            if (Enum.TryParse(opcUaServerRootComponent.PasswordStrength, out passwordStrength))
            {
                PasswordStrength = passwordStrength;
            }
            else
            {
                _log.Error($"Failed to convert current value '{opcUaServerRootComponent.PasswordStrength}' of OPC UA server password strength to '{nameof(PasswordStrength)}'.");
                PasswordStrength = PasswordStrength.Empty;
            }

            // Runs SetAll(!AllowAnonymousLogin) while isInitialized is still false, so the loaded
            // user name is kept even if it is empty.
            IsOpcUaServerEnabled = true;
            UserNameAndPasswordIsEnabled = AllowAnonymousLogin == false;
            // Assigned before isInitialized is set, so loading does not show the node-id reminder.
            PublishTagNameAsNodeId = opcUaServerRootComponent.PublishTagNameAsNodeId;
			ExposureDefaultValue = opcUaServerRootComponent.ExposureDefaultValue;
			ExposureOption = opcUaServerRootComponent.ExposureOption;
		}

		private void UpdateExposureOptionControls()
		{
			// Recomputed from the constructor and from the IsOpcUaServerEnabled and ExposureOption
			// setters. It is true only when the server is enabled and the option is
			// PublishBasedOnChild.
			IsExposureCustomizable = IsOpcUaServerEnabled && ExposureOption == OpcUaServerTagExposureOption.PublishBasedOnChild;
		}

        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(OpcUaServerSettingsPropertyPageViewModel));
        private readonly ILazy<IProjectManager> projectManager;
        private readonly IProjectItemFinder projectItemFinder;
        private readonly ILazy<IOpcUaServerServiceIde> opcUaServerService;
        private readonly ILazy<IMessageBoxServiceIde> messageBoxService;
        private readonly PasswordValidator passwordValidator;
        /// <summary>
        /// False until InitControls finishes; setters read it to tell loading apart from user
        /// edits.
        /// </summary>
        private bool isInitialized;
		/// <summary>
		/// Default user name, assigned by the constructor and by SetAll when credentials are
		/// enabled with an empty name.
		/// </summary>
		private const string user = "user";
		private bool isOpcUaServerEnabled;
		private bool isAllowAnonymousLoginEnabled;
		private bool isUserNameAndPasswordCredentialEnabled;
		private bool isExposureCommonlyCustomizable;
        private string userName;
        private string passwordContent;
		private int port;
		private bool isPublishTagNameAsNodeIdEnabled;
		private OpcUaServerTagExposureOption exposureOption; 
		private OpcUaServerTagExposureDefaultValue exposureDefaultValue; 
        private bool isPasswordSet;
        private bool isPasswordDirty;
        private bool isPasswordValid;
        /// <summary>
        /// Called when the user starts typing over a stored password: the placeholder no longer
        /// stands for it, so the password counts as changed (readable and rated from now on).
        /// </summary>
        public void OnResetPasswordIsDirty()
        {
            IsPasswordDirty = true;
        }

        private PasswordStrength passwordStrength;

        #endregion
    }
}
