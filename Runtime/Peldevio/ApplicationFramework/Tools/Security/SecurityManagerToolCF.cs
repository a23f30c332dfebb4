using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using log4net;
using Microsoft.Identity.Client;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Security.Audit;
using Peldevio.ApplicationFramework.Tools.Security.AdminUnlock;
using Peldevio.ApplicationFramework.Tools.Security.LoginAttempts;
using Core.Api.Service;
using Core.Api.GlobalReference;
using Core.Api.Utilities;
using Core.Controls.Api.Designer;

namespace Peldevio.ApplicationFramework.Tools.Security
{
	public class SecurityManagerToolCF : ToolBase, ISecurityServiceCF
	{

		#region Private constants

		private const int LogoutTimerIntervalMinute = 60000; //60s
		private const int SaveTimerIntervalMilliseconds = 5000; //5s

		#endregion

		#region Protected fields

		protected readonly Dictionary<System.ComponentModel.Component, ISecurityExtenderCF> m_SecurityExtenders;
		protected PasswordHasherCF m_PasswordHasher;
		protected readonly ILazy<IGlobalReferenceService> m_GlobalReferenceService;
		protected ISecurityManager m_SecurityManager;

		#endregion

		#region Private fields

		private readonly Dictionary<string, object> m_MessageBoxTable;
		private readonly ILazy<IVisibilityUpdater> m_VisibilityUpdater;
		private readonly Timer m_SaveWithDelayTimer;
		private readonly ILazy<IMessageBoxServiceCF> m_MessageBoxService;
		private readonly ILazy<IPasswordHashingService> m_PasswordHashingService;
		protected SecuritySystemTagService m_SecuritySystemTagService;
		private readonly ILazy<IAuditTrailService> m_AuditTrailService;
		private readonly string m_PasswordHasherParams = StringResolver.Resolve("", 58195);

		/// <summary>
		/// The OIDC login provider (MSAL in CF implementation).
		/// </summary>
		protected readonly IOidcLogin m_OidcLogin;

		/// <summary>
		/// Active Directory login service (resolved from DI).
		/// </summary>
		protected readonly ILazy<IActiveDirectoryLoginService> m_ActiveDirectoryLogin;

		private FileHelperCF m_FileHelperCF;
		private SecuritySerializer m_SecuritySerializer;
		private Timer m_AutomaticLogoutTimer;
		private ISecurityUser m_CurrentUser;
		private AuthenticationResult m_CurrentLoginResult;
		private PrincipalContext m_CurrentDomainPrincipalContext;
		private readonly static log4net.ILog m_loggerCF = LogManager.GetLogger(typeof(SecurityManagerToolCF));
		private Timer m_TokenRefreshTimer;
		private PasswordComplexity m_PasswordComplexity;
		private EventHandler<CurrentUserChangedEventArgs> m_CurrentUserChanged;
		private EventHandler<LogoutTimerExpiredEventArgs> m_LogoutTimerExpired;
		private ISecurityAuditLogger _auditLogger;
		private ILoginAttemptTracker _loginAttemptTracker;
		private IAdminUnlockService _adminUnlockService;
		private IPasswordHashingService CreatePasswordHashingService()
		{
			var hasher = new PasswordHasherCF();
			return new PasswordHashingService(hasher, m_PasswordHasherParams);
		}

		#endregion

		#region Constructors

		public SecurityManagerToolCF()
			: this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(),
				   new LazyWrapper<IVisibilityUpdater>(() => new VisibilityUpdaterCF(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>())),
				   ServiceContainerCF.GetServiceLazy<IActiveDirectoryLoginService>(),
				   ServiceContainerCF.GetServiceLazy<IMessageBoxServiceCF>(),
				   ServiceContainerCF.GetServiceLazy<IPasswordHashingService>())
		{
		}

		public SecurityManagerToolCF(ILazy<IGlobalReferenceService> globalReferenceService,
									 ILazy<IVisibilityUpdater> visibilityUpdater,
									 ILazy<IActiveDirectoryLoginService> activeDirectoryLogin,
									 ILazy<IMessageBoxServiceCF> messageBoxService,
									 ILazy<IPasswordHashingService> passwordHashingService)
		{
			m_SecurityExtenders = new Dictionary<System.ComponentModel.Component, ISecurityExtenderCF>();
			m_MessageBoxTable = new Dictionary<string, object>();
			m_GlobalReferenceService = globalReferenceService;
			m_VisibilityUpdater = visibilityUpdater;
			m_ActiveDirectoryLogin = activeDirectoryLogin;
			m_OidcLogin = new MsalLogin(messageBoxService);
			m_AuditTrailService = ServiceContainerCF.GetServiceLazy<IAuditTrailService>();
			m_SaveWithDelayTimer = new Timer();
			m_SaveWithDelayTimer.Interval = SaveTimerIntervalMilliseconds;
			m_SaveWithDelayTimer.Tick += SaveVault;
			_auditLogger = new SecurityAuditLogger();
			m_PasswordHashingService = passwordHashingService;
			m_MessageBoxService = messageBoxService;
		}

		#endregion

		#region Private/public properties

		/// <summary>
		/// Gets the file path of the currently loaded security database.
		/// </summary>
		public string FilePath
		{
			get
			{
				return m_SecurityManager.FilePath;
			}
		}

		/// <summary>
		/// Gets or sets the password complexity.
		/// </summary>
		public PasswordComplexity PasswordComplexity
		{
			get
			{
				if (m_PasswordComplexity == null 
					&& m_SecurityManager != null)
				{
					m_PasswordComplexity = new PasswordComplexity(m_SecurityManager, m_PasswordHashingService);
				}

				return m_PasswordComplexity;
			}
			set { m_PasswordComplexity = value; }
		}

		/// <summary>
		/// Gets or sets the file helper this tool uses.
		/// </summary>
		public FileHelperCF FileHelper
		{
			get
			{
				return m_FileHelperCF ?? (m_FileHelperCF = new FileHelperCF());
			}
			set
			{
				m_FileHelperCF = value;
			}
		}

		/// <summary>
		/// Gets or sets the security serializer.
		/// </summary>
		/// <value>The security serializer.</value>
		public SecuritySerializer SecuritySerializer
		{
			get { return m_SecuritySerializer ?? (m_SecuritySerializer = new SecuritySerializer()); }
			set { m_SecuritySerializer = value; }
		}

		/// <summary>
		/// Gets the visibility mode when access denied.
		/// </summary>
		public VisibilityModes VisibilityOnAccessDenied
		{
			get { return SecurityManager.VisibilityOnAccessDenied; }
		}

		/// <summary>
		/// Error Reporter Service.
		/// </summary>
		public IErrorReporterService ErrorReporterService
		{
			get
			{
				return m_ErrorReporterService ?? (m_ErrorReporterService = ServiceContainerCF.GetService<IErrorReporterService>());
			}
			set
			{
				m_ErrorReporterService = value;
			}
		}
		private IErrorReporterService m_ErrorReporterService;

		/// <summary>
		/// Gets or sets the security manager.
		/// </summary>
		protected internal virtual ISecurityManager SecurityManager
		{
			get
			{
				return m_SecurityManager;
			}
			set
			{
				if (m_SecurityManager == value)
				{
					return;
				}
				m_SecurityManager = value;
				InitializeLoginAttemptTracker();
			}
		}

		/// <summary>
		/// Gets the security groups.
		/// </summary>
		protected BindingList<ISecurityGroup> Groups
		{
			get
			{
				return SecurityManager == null ? new BindingList<ISecurityGroup>() : SecurityManager.Groups;
			}
		}

		/// <summary>
		/// Gets the security users.
		/// </summary>
		protected BindingList<ISecurityUser> Users
		{
			get
			{
				return SecurityManager == null ? new BindingList<ISecurityUser>() : SecurityManager.Users;
			}
		}

		/// <summary>
		/// Gets the visible security users.
		/// </summary>
		protected List<ISecurityUser> VisibleUsers
		{
			get
			{
				return SecurityManager == null ? new List<ISecurityUser>() : SecurityManager.VisibleUsers;
			}
		}

		/// <summary>
		/// Gets the current username.
		/// </summary>
		/// <value>The current username.</value>
		protected virtual string CurrentUsername
		{
			get
			{
				return m_CurrentUser == null ? 
					string.Empty :
					m_CurrentUser.Username;
			}
		}

		/// <summary>
		/// Gets the domain login configuration.
		/// </summary>
		/// <value>
		/// The domain login configuration.
		/// </value>
		public IDomainLoginConfiguration DomainLoginConfiguration
		{
			get
			{
				return SecurityManager == null ? 
					new DomainLoginConfiguration() : 
					SecurityManager.DomainLoginConfiguration;
			}
		}

		/// <summary>
		/// Occurs when CurrentUser has changed.
		/// </summary>
		protected virtual event EventHandler<CurrentUserChangedEventArgs> CurrentUserChangedEvent
		{
			add { m_CurrentUserChanged += value; }
			remove { m_CurrentUserChanged -= value; }
		}

		#endregion

		#region Private/Public methods

		/// <summary>
		/// Gets the visibility mode of the given component.
		/// </summary>
		/// <param name="component">The component for which to return the security visibility mode.</param>
		/// <param name="securityExtender">The related security extender for the component.</param>
		/// <returns>The visibility mode of the given component.</returns>
		public VisibilityModes GetVisibilityMode(System.ComponentModel.IComponent component, ISecurityExtenderCF securityExtender)
		{
			SecurityGroups securityGroups = securityExtender.GetSecurityGroups(component);

			if (IsAccessGranted(securityGroups))
			{
				return VisibilityModes.SecurityAccessGranted;
			}

			var mode = securityExtender.GetVisibilityMode(component);
			if (mode == VisibilityModes.Unspecified)
			{
				mode = m_SecurityManager.VisibilityOnAccessDenied;
			}

			return mode;
		}

		/// <summary>
		/// Determines whether the specified user can attempt to login.
		/// </summary>
		/// <param name="user">The user.</param>
		/// <param name="showDialog">Indicates whether a dialog should be shown when user cannot attempt login.</param>
		/// <returns><c>true</c> if user can attempt to login; otherwise, <c>false</c>.</returns>
		public bool CanAttemptLogin(ISecurityUser user, bool showDialog)
		{
			return _loginAttemptTracker.CanAttemptLogin(user, showDialog);
		}

		/// <summary>
		/// Logs the security event.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="description">The description.</param>
		/// <param name="username">The username.</param>
		public virtual void LogSecurityEvent(string message, string description, string username)
		{
			_auditLogger.LogSecurityEvent(message, description, username);
		}

		/// <summary>
		/// Records a failed login attempt for a user.
		/// </summary>
		/// <param name="user">The user.</param>
		/// <param name="showDialog">Whether to show a dialog when the account is locked.</param>
		public void RecordFailedLoginAttempt(ISecurityUser user, bool showDialog)
		{
			_loginAttemptTracker.RecordFailedLoginAttempt(user, showDialog);
		}

		/// <summary>
		/// Register services in this method.
		/// </summary>
		protected override void RegisterServices()
		{
			base.RegisterServices();

			RegisterService(typeof(ISecurityServiceCF));
			RegisterServiceLazy<IActiveDirectoryLoginService>(() => new ActiveDirectoryLoginService());
			RegisterService<IReportExporter>(new UserExportController());
			RegisterService<IDocumentExporter>(new UserImportController());
			RegisterServiceLazy(CreatePasswordHashingService);
		}

		/// <summary>
		/// Initializes this tool.
		/// </summary>
		protected override void Init()
		{
			base.Init();

			Name = StringResolver.Resolve("", 62478);
			m_SecuritySystemTagService = new SecuritySystemTagService(
				new LazyWrapper<ISecurityManager>(() => SecurityManager),
				ServiceContainerCF.GetServiceLazy<ISecurityServiceCF>(),
				ServiceContainerCF.GetServiceLazy<ISystemTagServiceCF>());
			m_SecuritySystemTagService.InitializeSystemTags();
		}

		/// <summary>
		/// Runs this tool.
		/// </summary>
		protected override void Run()
		{
			base.Run();

			m_SecuritySystemTagService.HookUpEvents();
		}

		/// <summary>
		/// Adds a new security user.
		/// </summary>
		/// <param name="name">The user name.</param>
		/// <param name="password">The cleartext password.</param>
		/// <returns>The new security user.</returns>
		protected ISecurityUser AddUser(string name, string password)
		{
			return AddUser(name, password, true);
		}

		/// <summary>
		/// Adds a new security user.
		/// </summary>
		/// <param name="name">The user name.</param>
		/// <param name="password">The cleartext password.</param>
		/// <param name="respectPasswordRules">Checks if password respects password rules.</param>
		/// <returns>The new security user.</returns>
		protected virtual ISecurityUser AddUser(string name, string password, bool respectPasswordRules)
		{	
            if (respectPasswordRules)
                PasswordComplexity.AssertPasswordCriteria(password);
			byte[] hashed = m_PasswordHashingService.Value.HashPassword(password);
			return SecurityManager?.AddUser(name, hashed);
		}

		/// <summary>
		/// Removes the specified security user.
		/// </summary>
		/// <param name="securityUser">The security user.</param>
		/// <returns><see langword="true"/> if the user was removed, otherwise <see langword="false"/>.</returns>
		protected bool RemoveUser(ISecurityUser securityUser)
		{
			return SecurityManager != null && SecurityManager.RemoveUser(securityUser);
		}

		/// <summary>
		/// Loads the security database from the given file name.
		/// </summary>
		/// <param name="fileName">The filename of the security database.</param>
		/// <returns><see langword="true"/> if the file could be loaded, otherwise <see langword="false"/>.</returns>
		protected bool Load(string fileName)
		{
			if (!FileHelper.Exists(fileName))
			{
				m_loggerCF.ErrorFormat(StringResolver.Resolve("", 58268), fileName);

				return false;
			}

			SecurityLoadResult loadResult;
			try
			{
                loadResult = SecuritySerializer.Load(fileName, SecurityManager.DomainLoginConfiguration, m_SecurityManager);
			}
			catch (InvalidDataException ex)
			{
				m_loggerCF.Error(StringResolver.Resolve("", 60832), ex);

                ErrorReporterService.ReportAndShow(ex, string.Format(TextsCF.UnableToLoadUsers.GetTranslation(), fileName));

				return false;
			}

			Groups.Clear();
			Users.Clear();
			foreach (var group in loadResult.Groups)
				SecurityManager.AddGroup(group);
			foreach (var user in loadResult.Users)
				SecurityManager.AddUser(user);


			if (UpgradePlaintextPasswords(Users))
			{
				// Write the vault and saved hashed passwords
				Save(fileName, false);
			}

			if (!PeldevioDesignerProperties.IsInDesignMode)
			{
				Save(fileName.Replace(StringResolver.Resolve("", 58994), StringResolver.Resolve("", 62819)), false);
			}

			return true;
		}

		/// <summary>
		/// Saves the current security administration.
		/// </summary>
		/// <param name="fileName">The filename to save the security administration in.</param>
		/// <param name="isBackup">True if saving a backup, false otherwise.</param>
		protected void Save(string fileName, bool isBackup = false)
		{
			try
			{
				UpgradePlaintextPasswords(Users);

                SecuritySerializer.Save(fileName, this.Users, this.Groups, m_SecurityManager.DomainLoginConfiguration, m_SecurityManager);

                if (!PeldevioDesignerProperties.IsInDesignMode &&
                    !isBackup &&
                    m_SaveWithDelayTimer != null &&
                    !m_SaveWithDelayTimer.Enabled)
                {
                    m_SaveWithDelayTimer.Enabled = true;
                }
			}
			catch (Exception ex)
			{
				m_loggerCF.Error(StringResolver.Resolve("", 63494), ex);
				throw;
			}
		}

		/// <summary>
		/// Performs the actual logout of the current user asynchronously.
		/// </summary>
		/// <param name="showLogoutSucceededDialog">True if a logout succeeded dialog should be shown.</param>
		protected async Task LogoutUserAsync(bool showLogoutSucceededDialog)
		{
            if (m_CurrentUser == null)
            {
                return;
            }

            var username = CurrentUsername;

            StopAutomaticLogoutTimer();
            StopTokenRefreshTimer();

            if (showLogoutSucceededDialog)
            {
                ShowMessageBoxWithTimeout(
                    string.Format(TextsCF.SecurityUserIsLoggedOut.GetTranslation(), username),
                    TextsCF.SecurityLogoutSuccess.GetTranslation());
            }

            m_CurrentUser = null;

            if (DomainLoginConfiguration.DomainLoginType != DomainLoginType.Forbidden)
            {
                m_CurrentLoginResult = null;
                m_CurrentDomainPrincipalContext?.Dispose();
                m_CurrentDomainPrincipalContext = null;

                await m_OidcLogin.RemoveAllAccountsInCacheAsync(DomainLoginConfiguration);
            }

            UpdateVisibilityWithInvoke();
            FireCurrentUserChangedEvent(username, CurrentUserChangedEventArgs.UserChangedTypes.LoggedOut);
		}

		/// <summary>
		/// Changes the password of the specified user.
		/// </summary>
		/// <param name="userName">The username.</param>
		/// <param name="oldPassword">The old password.</param>
		/// <param name="newPassword">The new password.</param>
		/// <param name="confirmPassword">The confirm password, may equal newPassword.</param>
		protected virtual void ChangePassword(string userName, string oldPassword, string newPassword, string confirmPassword)
		{
			var user = FindUser(userName);
			if (user == null)
				throw new InvalidUsernameOrPasswordException();

			if (!m_PasswordHashingService.Value.ValidatePassword(oldPassword, user.PasswordHash))
			{
				throw new InvalidUsernameOrPasswordException();
			}

			if (newPassword != confirmPassword)
			{
				throw new InvalidConfirmingPasswordException();
			}

			PasswordComplexity.AssertPasswordCriteria(newPassword);
			this.PasswordComplexity.AssertPasswordHistory(newPassword, user);

			//Store the current hash to save in history
			StorePasswordHashInHistory(user);

			//Regenerate hash
			user.PasswordHash = m_PasswordHashingService.Value.HashPassword(newPassword);

			//Update last changed to NOW
			user.PasswordLastChanged = DateTime.UtcNow;
                Save(FilePath, false);

            LogSecurityEvent(StringResolver.Resolve("", 62108) + userName,
                           StringResolver.Resolve("", 63245) + userName + StringResolver.Resolve("", 58689),
                           userName);
		}

		/// <summary>
		/// Changes the password for the given user.
		/// </summary>
		/// <param name="userName">The user name.</param>
		/// <param name="newPassword">The new password.</param>
		protected virtual void ChangePassword(string userName, string newPassword)
		{
			var user = FindUser(userName);
            if (user == null)
				throw new InvalidUsernameOrPasswordException();

            PasswordComplexity.AssertPasswordCriteria(newPassword);
            PasswordComplexity.AssertPasswordHistory(newPassword, user);

			//Store the current hash to save in history
			StorePasswordHashInHistory(user);
			//Change the password hash
			user.PasswordHash = m_PasswordHashingService.Value.HashPassword(newPassword);

			//Update last changed to NOW
			user.PasswordLastChanged = DateTime.UtcNow;
			Save(FilePath, false);

            LogSecurityEvent(StringResolver.Resolve("", 61508) + userName,
                           StringResolver.Resolve("", 62997) + userName + StringResolver.Resolve("", 60413) + CurrentUsername,
                           CurrentUsername);
		}

		/// <summary>
		/// Displays the login dialog.
		/// </summary>
		/// <param name="showLoginSucceededDialog">Show information dialog after successful login.</param>
		/// <param name="showLoginFailedDialog">Show error dialog after failed login.</param>
		/// <returns>The login dialog's result.</returns>
		protected virtual bool ShowLoginDialog(bool showLoginSucceededDialog, bool showLoginFailedDialog)
		{
			return ShowLoginDialog(new LoginParams
			{
				ShowLoginSucceededDialog = showLoginSucceededDialog,
				ShowLoginFailedDialog = showLoginFailedDialog
			});
		}

		/// <summary>
		/// Displays the login dialog with a preselected username.
		/// </summary>
		/// <param name="userName">The username to preselect.</param>
		/// <param name="showLoginSucceededDialog">Show information dialog after successfull login.</param>
		/// <returns>The login dialog's result.</returns>
		protected virtual bool ShowLoginDialog(string userName, bool showLoginSucceededDialog)
		{
			return ShowLoginDialog(new LoginParams
			{
				UserName = userName,
				ShowLoginSucceededDialog = showLoginSucceededDialog
			});
		}

		/// <summary>
		/// Displays the login dialog.
		/// </summary>
		/// <param name="loginParams">The login parameters.</param>
		/// <returns>The login dialog's result.</returns>
		protected virtual bool ShowLoginDialog(ILoginParams loginParams)
		{
			using (var loginForm = new LoginForm(loginParams))
			{
				return loginForm.ShowDialog() == DialogResult.OK;
			}
		}

        /// <summary>
        /// Determines whether the given login type is an OIDC login.
        /// </summary>
        /// <param name="loginType">The domain login type.</param>
        /// <returns><c>true</c> for an OIDC login type; otherwise <c>false</c>.</returns>
        protected static bool IsOidcLogin(DomainLoginType loginType)
        {
            return loginType == DomainLoginType.OidcEntraId ||
                   loginType == DomainLoginType.OidcOkta;
        }

        /// <summary>
        /// Determines whether the given login type is an Active Directory login.
        /// </summary>
        /// <param name="loginType">The domain login type.</param>
        /// <returns><c>true</c> for an Active Directory login type; otherwise <c>false</c>.</returns>
        protected static bool IsActiveDirectoryLogin(DomainLoginType loginType)
        {
            return loginType == DomainLoginType.ActiveDirectory;
        }

        /// <summary>
        /// Displays the login dialog asynchronously.
        /// </summary>
        /// <param name="loginParams">Login parameters.</param>
        /// <returns><c>true</c> if login was successful; otherwise <c>false</c>.</returns>
        protected virtual async System.Threading.Tasks.Task<bool> ShowLoginDialogAsync(ILoginParams loginParams)
        {
            if (IsOidcLogin(loginParams.DomainLoginConfiguration.DomainLoginType))
            {
                var result = await m_OidcLogin.LoginAsync(
                    loginParams.DomainLoginConfiguration,
                    new CustomMsalWebUiCF(loginParams));

                return await HandleDomainLoginResult(loginParams, result, delegate
                {
                    CreateOidcDomainUser(result.AuthenticationResult, false);
                });
            }

            if (IsActiveDirectoryLogin(loginParams.DomainLoginConfiguration.DomainLoginType))
            {
                var result = m_ActiveDirectoryLogin.Value.ShowLogin(
                    loginParams.DomainLoginConfiguration.ActiveDirectoryConfiguration,
                    showLogin => new ActiveDirectoryLoginForm(loginParams, showLogin));

                return await HandleDomainLoginResult(loginParams, result, delegate
                {
                    CreateActiveDirectoryDomainUser(result.PrincipalContext, result.Groups, false);
                });
            }

            // fallback to regular login
            return ShowLoginDialog(loginParams);
        }

        /// <summary>
        /// Handles the result of a domain login.
        /// </summary>
        /// <typeparam name="T">The type of the domain login result.</typeparam>
        /// <param name="loginParams">Login parameters.</param>
        /// <param name="result">The domain login result.</param>
        /// <param name="createDomainUser">Creates the domain user after a successful login.</param>
        /// <returns><c>true</c> if login was successful; otherwise <c>false</c>.</returns>
        protected async Task<bool> HandleDomainLoginResult<T>(ILoginParams loginParams, T result, Action createDomainUser) where T : DomainLoginResult
        {
            if (result.ShowLocalUserLogin)
            {
                if (ShowLoginDialog(loginParams)) return true;

                return await ShowLoginDialogAsync(loginParams);
            }

            if (!result.LoginSuccesful)
                return false;

            createDomainUser();

            if (loginParams.ShowLoginSucceededDialog)
            {
                ShowMessageBoxWithTimeout(
                    string.Format(TextsCF.SecurityUserIsLoggedIn.GetTranslation(), m_CurrentUser.Username),
                    TextsCF.SecurityLoginSuccess.GetTranslation());
            }

            return true;
        }

        /// <summary>
        /// Creates an oidc domain user based on the given AuthenticationResult.
        /// </summary>
        /// <param name="result">Result of oidc authentication.</param>
        /// <param name="isRefresh">Sets if it's called because of a refresh or not.</param>
        protected void CreateOidcDomainUser(AuthenticationResult result, bool isRefresh = false)
        {
            var groups = GetNamesOfFlaggedGroups(result);

            var user = new SecurityUser()
            {
                Username = result.Account.Username,
                Groups = groups
            };

            m_CurrentLoginResult = result;
            SetDomainUser(user, isRefresh);
        }

        /// <summary>
        /// Creates an AD domain user based on the given PrincipalContext and userGroups.
        /// </summary>
        /// <param name="user">AD domain user principal context.</param>
        /// <param name="userGroups">The AD user groups.</param>
        /// <param name="isRefresh">Sets if it's called because of a refresh or not. Will not create login event in that case.</param>
        protected void CreateActiveDirectoryDomainUser(PrincipalContext user, IReadOnlyList<string> userGroups, bool isRefresh = false)
        {
            var groups = GetMatchingGroups(userGroups);

            var securityUser = new SecurityUser()
            {
                Username = user.UserName,
                Groups = groups
            };

            m_CurrentDomainPrincipalContext = user;
            SetDomainUser(securityUser, isRefresh);
        }

        /// <summary>
        /// Sets the logged in domain user.
        /// </summary>
        /// <param name="user">Security user.</param>
        /// <param name="isRefresh">Sets if it's called because of a refresh or not. Will not create login events in that case.</param>
        protected void SetDomainUser(ISecurityUser user, bool isRefresh)
        {
            var previousGroups = m_CurrentUser == null ?
                new HashSet<string>() :
                m_CurrentUser.SecurityGroups.Select(group => group.GroupName).ToHashSet();
            IReadOnlyList<string> currentGroups = user.SecurityGroups.Select(group => group.GroupName).ToList();

            var isGroupEqual = previousGroups.SetEquals(currentGroups);

            var previousUsername = CurrentUsername;

            m_CurrentUser = user;
            StartTokenRefreshTimer();
            UpdateVisibilityWithInvoke();

            if (isRefresh && isGroupEqual)
            {
                FireCurrentUserChangedEvent(previousUsername, CurrentUserChangedEventArgs.UserChangedTypes.Refreshed);
                return;
            }

            if (isRefresh)
            {
                FireCurrentUserChangedEvent(previousUsername, CurrentUserChangedEventArgs.UserChangedTypes.GroupsChanged, currentGroups, previousGroups.ToList());
                return;
            }

            StartAutomaticLogoutTimer();
            FireCurrentUserChangedEvent(previousUsername, CurrentUserChangedEventArgs.UserChangedTypes.LoggedIn);
        }

		/// <summary>
		/// Reset the user's login attempt statistics.
		/// </summary>
		/// <param name="user">The user.</param>
		protected internal void ResetLoginAttempts(ISecurityUser user)
		{
			_loginAttemptTracker.ResetLoginAttempts(user);
		}

		/// <summary>
		/// Displays the dialog used to indicate to a user that their account has been locked.
		/// </summary>
		/// <param name="lockedUser">The user whose account has been locked.</param>
		/// <returns>A boolean value indicating whether the user can attempt to log in again.</returns>
		protected virtual bool ShowAccountLockedDialog(ISecurityUser lockedUser)
		{
			return _adminUnlockService.ShowAccountLockedDialog(lockedUser);
		}

		/// <summary>
		/// Unlocks a user account, given appropriate administrator credentials.
		/// </summary>
		/// <param name="lockedUsername">The name of the user whose account should be unlocked.</param>
		/// <param name="adminUsername">The name of the administrator performing the unlock operation.</param>
		/// <param name="adminPassword">The administrator's password.</param>
		/// <param name="newPassword">For a user account that is currently locked or has expired, this
		/// parameter should represent the user's new password. For a user account that is locked for
		/// another reason (such as too many failed login attempts), this parameter is not applicable,
		/// and should be specified as <c>null</c>.</param>
		/// <returns>A boolean value indicating whether the operation completed successfully.</returns>
		protected virtual bool AdminUnlockUser(string lockedUsername,
											   string adminUsername,
											   string adminPassword,
											   string newPassword)
		{
			return _adminUnlockService.AdminUnlockUser(lockedUsername, adminUsername, adminPassword, newPassword);
		}

		/// <summary>
		/// Locks a user account, given appropriate administrator credentials.
		/// </summary>
		/// <param name="lockedUsername">The name of the user whose account should be unlocked.</param>
		/// <param name="adminUsername">The name of the administrator performing the unlock operation.</param>
		/// <param name="adminPassword">The administrator's password.</param>
		/// <returns>A boolean value indicating whether the operation completed successfully.</returns>
		protected virtual bool AdminLockUser(string lockedUsername,
											   string adminUsername,
											   string adminPassword)
		{
			return _adminUnlockService.AdminLockUser(lockedUsername, adminUsername, adminPassword);
		}

		/// <summary>
		/// Performs the actual login of a specified user.
		/// </summary>
		/// <param name="username">The user name.</param>
		/// <param name="password">The password.</param>
		/// <param name="showLoginSucceededDialog">True if a login succeeded dialog should be shown.</param>
		/// <param name="showLoginFailedDialog">True if a login failed dialog should be shown.</param>
		/// <returns>True if the login was successful.</returns>
		protected internal bool LoginUser(string username, string password, bool showLoginSucceededDialog, bool showLoginFailedDialog)
		{
			_ = password ?? throw new ArgumentNullException(StringResolver.Resolve("", 61350));
			_ = username ?? throw new ArgumentNullException(StringResolver.Resolve("", 58378));

            var oldUsername = CurrentUsername;

            ISecurityUser user = FindUser(username);

			if (user == null)
			{
				if (showLoginFailedDialog)
				{
					ShowMessageBoxWithTimeout(TextsCF.InvalidUsernameOrPassword.GetTranslation(),
						TextsCF.LoginFailure.GetTranslation());
				}
				return false;
			}

			if (!_loginAttemptTracker.ValidateNotEmergencyUser(user, showLoginFailedDialog))
				return false;

			if (!_loginAttemptTracker.CanAttemptLogin(user, showLoginFailedDialog))
				return false;

			if (!_loginAttemptTracker.ValidatePasswordAndHandleFailure(user, password, showLoginFailedDialog))
			{
				UpdateVisibilityWithInvoke();
				return false;
			}

			if (m_PasswordHashingService.Value.NeedsMigration(user.PasswordHash))
			{
				m_loggerCF.InfoFormat("Migrating password hash for user {0} to current algorithm (stored as {1})",
					user.Username, m_PasswordHashingService.Value.GetHashFormat(user.PasswordHash));

				//Regenerate hash
				user.PasswordHash = m_PasswordHashingService.Value.HashPassword(password);
				Save(FilePath, false);
			}

			if (m_SecuritySystemTagService != null && m_SecuritySystemTagService.IsUserPasswordExpired(user) && !user.IsEmergencyUser)
			{
				//Show password expired dialog
				var loginChangePasswordForm = new LoginChangePasswordForm(username, showLoginSucceededDialog);
				var passwordChangedResult = loginChangePasswordForm.ShowDialog();
				loginChangePasswordForm.DisposeDisposable();

				if (passwordChangedResult != DialogResult.OK)
				{
					//Password was not saved
					return false;
				}

				//Password is new and saved
				Save(FilePath, false);
			}

			_loginAttemptTracker.ResetLoginAttempts(user);

			m_CurrentUser = user;

			if (showLoginSucceededDialog)
			{
				ShowMessageBoxWithTimeout(
					string.Format(TextsCF.SecurityUserIsLoggedIn.GetTranslation(), m_CurrentUser.Username),
					TextsCF.SecurityLoginSuccess.GetTranslation());
			}

            StartAutomaticLogoutTimer();

            UpdateVisibilityWithInvoke();

            FireCurrentUserChangedEvent(oldUsername, CurrentUserChangedEventArgs.UserChangedTypes.LoggedIn);

            LogSecurityEvent(StringResolver.Resolve("", 60750) + username,
                             StringResolver.Resolve("", 57417) + username + StringResolver.Resolve("", 60694),
                             username);

            return true;
        }

		/// <summary>
		/// Find the user with the given username.
		/// </summary>
		/// <param name="username">The username to find.</param>
		/// <returns>The user with the given username, or <c>null</c> if no user has that username.</returns>
		protected ISecurityUser FindUser(string username)
		{
			return Users.FirstOrDefault(x => x.Username == username);
		}

		/// <summary>
		/// Performs the actual logout of the current user.
		/// </summary>
		/// <param name="showLogoutSucceededDialog">True if a logout succeeded dialog should be shown.</param>
		protected void LogoutUser(bool showLogoutSucceededDialog)
		{
			if (m_CurrentUser == null)
			{
				return;
			}

			var username = CurrentUsername;

			StopAutomaticLogoutTimer();
			StopTokenRefreshTimer();

            if (showLogoutSucceededDialog)
            {
                ShowMessageBoxWithTimeout(
                    string.Format(TextsCF.SecurityUserIsLoggedOut.GetTranslation(), username),
                    TextsCF.SecurityLogoutSuccess.GetTranslation());
            }

            m_CurrentUser = null;

            if (DomainLoginConfiguration.DomainLoginType != DomainLoginType.Forbidden)
            {
                m_OidcLogin.RemoveAllAccountsInCacheAsync(DomainLoginConfiguration);
                m_CurrentLoginResult = null;

                m_CurrentDomainPrincipalContext?.Dispose();
                m_CurrentDomainPrincipalContext = null;
            }

            LogSecurityEvent(StringResolver.Resolve("", 59508) + username,
                             StringResolver.Resolve("", 61954) + username + StringResolver.Resolve("", 58061),
                             username);

            UpdateVisibilityWithInvoke();
            FireCurrentUserChangedEvent(username, CurrentUserChangedEventArgs.UserChangedTypes.LoggedOut);
        }

		/// <summary>
		/// Displays a message box with an automatic timeout.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="caption">The caption.</param>
		/// <param name="messageBoxClosedAction">The messageBoxClosedAction.</param>
		protected virtual void ShowMessageBoxWithTimeout(string text, string caption, Action messageBoxClosedAction = null)
		{
			var service = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>();

			if (service != null)
			{
				if (messageBoxClosedAction != null)
				{
					if (m_MessageBoxTable.ContainsKey(caption)) return;
					m_MessageBoxTable.Add(caption, null);
				}
				service.Show(text, caption, true, true, messageBoxClosedAction);
			}
			else
			{
				MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Determines whether access is granted of the given object.
		/// </summary>
		/// <param name="secureObject">The object which should be checked for security access.</param>
		/// <param name="rootObject">The root object of the screen on which the object resides.</param>
		/// <param name="performSecurityAction">Specifies whether the SecurityAction should be performed.</param>
		/// <returns><see langword="true"/> when the access is granted, otherwise <see langword="false"/>.</returns>
		protected virtual bool IsAccessGranted(object secureObject, object rootObject, bool performSecurityAction)
		{  
			if (performSecurityAction)
				return PerformSecurityAction(secureObject, rootObject);
			else
				return IsAccessGranted(secureObject, rootObject);
		}

		/// <summary>
		/// Determines whether access is granted of the given object.
		/// </summary>
		/// <param name="secureObject">The object which should be checked for security access.</param>
		/// <param name="rootObject">The root object of the screen on which the object resides.</param>
		/// <returns><see langword="true"/> when the access is granted, otherwise <see langword="false"/>.</returns>
		protected virtual bool IsAccessGranted(object secureObject, object rootObject)
		{
			var screen = secureObject as IScreen;

			if (screen != null)
			{
				return IsAccessGranted(screen.SecurityGroups);
			}

			var securedComponent = secureObject as System.ComponentModel.IComponent;
			if (securedComponent == null)
			{
				return true;
			}
			if (rootObject == null)
			{
				throw new NotSupportedException(StringResolver.Resolve("", 61116));
			}

			var securityGroups = GetComponentSecurityGroups(rootObject as System.ComponentModel.Component, securedComponent);
			return IsAccessGranted(securityGroups);
		}

		/// <summary>
		/// Determines whether access is granted for the given <paramref name="securityGroups"/>.
		/// </summary>
		/// <param name="securityGroups">The groups which should be checked for security access.</param>
		/// <returns><see langword="true"/> when the access is granted, otherwise <see langword="false"/>.</returns>
		protected virtual bool IsAccessGranted(SecurityGroups securityGroups)
		{
			return securityGroups == SecurityGroups.None || (m_CurrentUser != null && m_CurrentUser.BelongsToGroup(securityGroups));
		}

		/// <summary>
		/// Gets the users of the specified <paramref name="securityGroup"/>.
		/// </summary>
		/// <param name="securityGroup">The security group of which to return all the users.</param>
		/// <returns>All users of the group.</returns>
		protected virtual List<ISecurityUser> GetUsers(ISecurityGroup securityGroup)
		{
			return Users.Where(user => user.BelongsToGroup(securityGroup.Group)).ToList();
		}

		/// <summary>
		/// Sets the users of the specified <paramref name="securityGroup"/>.
		/// </summary>
		/// <param name="securityGroup">The security group of which to set the users.</param>
		/// <param name="securityUsers">A collection of users which must assigned to the group.</param>
		protected virtual void SetUsers(ISecurityGroup securityGroup, IList<ISecurityUser> securityUsers)
		{
			foreach (var user in Users)
			{
				if (securityUsers.Contains(user))
				{
					user.AddToGroup(securityGroup.Group);
				}
				else
				{
					user.RemoveFromGroup(securityGroup.Group);
				}
			}
		}

		/// <summary>
		/// Gets all the security groups filtered by the <see cref="SecurityGroups"/>.
		/// </summary>
		/// <param name="securityGroupEnum">A filter for the security groups.</param>
		/// <returns>All the security groups which match the filter.</returns>
		protected virtual List<ISecurityGroup> GetSecurityGroups(SecurityGroups securityGroupEnum)
		{
			return Groups.Where(group => (group.Group & securityGroupEnum) != 0).ToList();
		}

		/// <summary>
		/// Gets the security group enum based on a string containing .
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		protected SecurityGroups GetSecurityGroups(string value)
		{
			SecurityGroups securityGroupReq = SecurityGroups.None;

			string[] intermediaries = value.Split(',');
			if ((intermediaries.Length == 1) && (intermediaries[0] == SecurityGroups.None.ToString()))
			{
				return securityGroupReq;
			}

			foreach (string securityGroup in intermediaries)
			{
				string groupName = securityGroup.Trim();

				foreach (ISecurityGroup group in Groups)
				{
					if (group.GroupName.CompareTo(groupName) == 0)
					{
						securityGroupReq = SecurityGroup.FlagGroup(securityGroupReq, group.Group);
						break;
					}
				}
			}

			return securityGroupReq;
		}

		/// <summary>
		/// A hook method to start additional actions when creating non existing groups.
		/// </summary>
		/// <param name="groupName">The group name to create.</param>
		/// <param name="groups">All the groups from the user access rights.</param>
		/// <returns>The groups which a group must have access to.</returns>
		protected virtual SecurityGroups CreateNonExistingGroups(string groupName, SecurityGroups groups)
		{
			return groups;
		}

		/// <summary>
		/// Gets the required security groups from the specified <paramref name="groups"/>.
		/// </summary>
		/// <param name="groups">The security groups.</param>
		/// <returns>The format should be: Group1, Group2, Group3</returns>
		protected string GetSecurityGroupsRequired(SecurityGroups groups)
		{
			System.Text.StringBuilder securityGroupString = new System.Text.StringBuilder();
			var tempSortList = new SortedList<string, ISecurityGroup>(Groups.Count);
            foreach (ISecurityGroup group in Groups)
            {
                tempSortList.Add(group.GroupName, group);
            }
            foreach (ISecurityGroup group in tempSortList.Values)
			{
				if (!SecurityGroup.IsAnyGroupFlagged(groups, group.Group))
				{
					continue;
				}

				if (securityGroupString.Length != 0)
					securityGroupString.AppendFormat(StringResolver.Resolve("", 62346), group.GroupName);
				else
					securityGroupString.Append(group.GroupName);
			}
			return securityGroupString.Length > 0 ? securityGroupString.ToString() : SecurityGroups.None.ToString();
		}

		/// <summary>
		/// Media/Keyboard events and mouse clicks count towards the logout timer.
		/// </summary>
		protected virtual void UserActive()
		{
			StartAutomaticLogoutTimer();
		}

		/// <summary>
		/// Gets the visibility mode for the specified object.
		/// </summary>
		/// <param name="currentObject">The object for which to return the visibility mode.</param>
		/// <returns>The visibility mode for the specified object.</returns>
		protected virtual VisibilityModes GetVisibilityMode(object currentObject)
		{
			var screen = currentObject as System.ComponentModel.IComponent;
			var parentAsControl = currentObject as Control;
			ISecurityExtenderCF securityExtender;

			if (parentAsControl == null || parentAsControl is IOwnedControl)
			{
				parentAsControl = (currentObject as IOwnedControl)?.OwnerForm;

				if (parentAsControl == null)
				{
					return VisibilityModes.SecurityAccessGranted;
				}
			}

			m_SecurityExtenders.TryGetValue(parentAsControl, out securityExtender);

			if (securityExtender == null)
			{
				return VisibilityModes.SecurityAccessGranted;
			}

			return GetVisibilityMode(screen, securityExtender);
		}

		/// <summary>
		/// Initializes the login attempt tracker with the current security manager.
		/// </summary>
		private void InitializeLoginAttemptTracker()
		{
			if (m_SecurityManager == null) return;

			_loginAttemptTracker = new LoginAttemptTracker(
				m_SecurityManager,
				_auditLogger,
				m_MessageBoxService,
				FilePath,
				filePath => Save(filePath, false),
				ShowAccountLockedDialog,
				m_PasswordHashingService);

			_adminUnlockService = new AdminUnlockService(
				m_SecurityManager,
				_auditLogger,
				FindUser,
				ChangePassword,
				_loginAttemptTracker,
				m_PasswordHashingService);
		}

		/// <summary>
		/// Stores the current password hash in the user's password history.
		/// </summary>
		/// <param name="user">The user whose password hash should be stored.</param>
		private void StorePasswordHashInHistory(ISecurityUser user)
		{
			if (user.PasswordHash == null)
			{
				return;
			}

			(user.PasswordHistory ?? (user.PasswordHistory = new List<byte[]>()))
				.Insert(0, user.PasswordHash);

			while (user.PasswordHistory.Count > m_SecurityManager.PasswordHistoryCount)
			{
				user.PasswordHistory.RemoveAt(user.PasswordHistory.Count - 1);
			}
		}

        /// <summary>
        /// Determines whether any of the <paramref name="groupNames"/> are in the given <paramref name="securityGroup"/>.
        /// </summary>
        /// <param name="groupNames">The group names the user belongs to.</param>
        /// <param name="securityGroup">The app security group.</param>
        /// <returns>True if the user belongs to the <paramref name="securityGroup"/>.</returns>
        private static bool GroupAppliesToUser(IEnumerable<string> groupNames, ISecurityGroup securityGroup)
        {
            return groupNames.Contains(securityGroup.GroupName)
                   || groupNames.Intersect(securityGroup.DomainGroups).Any();
        }

        /// <summary>
        /// Gets a list of groups matching with the user groups.
        /// </summary>
        /// <param name="userGroups">The users assigned groups.</param>
        /// <returns>The matching group names.</returns>
        private SecurityGroups GetMatchingGroups(IReadOnlyList<string> userGroups)
        {
            var groupsForCurrentUser = this.SecurityManager.Groups.Where(secGroup => GroupAppliesToUser(userGroups, secGroup));

            var groups = SecurityGroups.None;
            foreach (var secGroup in groupsForCurrentUser)
            {
                groups |= secGroup.Group;
            }

            return groups;
        }

        /// <summary>
        /// Gets a list of groups matching with the user groups.
        /// </summary>
        /// <param name="result">Result of oidc authentication.</param>
        /// <returns>The matching groups.</returns>
        private SecurityGroups GetNamesOfFlaggedGroups(AuthenticationResult result)
        {
            var groupClaims = result.ClaimsPrincipal.FindAll(DomainLoginConfiguration.GetActiveOidcConfiguration().GroupClaim).Select(claim => claim.Value);

            var groupsForCurrentUser = this.SecurityManager.Groups.Where(secGroup => GroupAppliesToUser(groupClaims, secGroup));

            var groups = SecurityGroups.None;
            foreach (var secGroup in groupsForCurrentUser)
            {
                groups |= secGroup.Group;
            }

            return groups;
        }

		#endregion

		#region Automatic Logout Timer

		/// <summary>
		/// Starts or restarts the automatic logout timer.
		/// </summary>
		private void StartAutomaticLogoutTimer()
		{
			if (EligableForLogout())
				return;

			StopAutomaticLogoutTimer();

            if (this.SecurityManager.AutomaticLogoutEnabled)
            {
                m_AutomaticLogoutTimer = new Timer();
                m_AutomaticLogoutTimer.Interval = this.SecurityManager.AutomaticLogoutMinutes * LogoutTimerIntervalMinute;
                m_AutomaticLogoutTimer.Tick += AutomaticLogoutTimerTick;
                m_AutomaticLogoutTimer.Enabled = true;
            }
        }

        private async Task RefreshOidcTokensAsync()
        {
            var (success, result) = await m_OidcLogin.TryRefreshTokenAsync(this.DomainLoginConfiguration, m_CurrentLoginResult.Account);
            
            if (success && result != null)
            {
                CreateOidcDomainUser(result, isRefresh: true);
                return;
            }

            StopTokenRefreshTimer();
            await LogoutUserAsync(m_SecurityManager.ShowAutomaticLogoutSucceededDialog);
        }

        private async Task RefreshActiveDirectoryTokenAsync()
        {
            var result = m_ActiveDirectoryLogin.Value.RefreshUser(m_CurrentDomainPrincipalContext, CurrentUsername);
            if (result.LoginSuccesful)
            {
                CreateActiveDirectoryDomainUser(result.PrincipalContext, result.Groups, isRefresh: true);
            }
            else
            {
                await LogoutUserAsync(m_SecurityManager.ShowAutomaticLogoutSucceededDialog);
            }
        }

        /// <summary>
        /// Starts the refresh timer to refresh access token.
        /// </summary>
        private void StartTokenRefreshTimer()
		{
			if (NotEligibleForTokenRefresh())
				return;

			StopTokenRefreshTimer();

			m_TokenRefreshTimer = new Timer();
			if (m_CurrentLoginResult != null)
			{
				m_TokenRefreshTimer.Interval = (int)((m_CurrentLoginResult.ExpiresOn - DateTime.UtcNow).TotalMilliseconds * 0.8);
			}
			else
			{
				m_TokenRefreshTimer.Interval = (int)TimeSpan.FromMinutes(60).TotalMilliseconds;
			}
			m_TokenRefreshTimer.Tick += TokenRefreshTimerTick;
			m_TokenRefreshTimer.Enabled = true;
		}

        /// <summary>
        /// Determines whether no access token refresh can be done.
        /// </summary>
        /// <returns><see langword="true"/> if no token refresh applies, <see langword="false"/> otherwise.</returns>
        private bool NotEligibleForTokenRefresh()
        {
            return EligableForLogout() || (m_CurrentLoginResult == null && m_CurrentDomainPrincipalContext == null);
        }

        /// <summary>
        /// Stops the token refresh timer.
        /// </summary>
        private void StopTokenRefreshTimer()
		{
			if (m_TokenRefreshTimer != null)
			{
				m_TokenRefreshTimer.Enabled = false;
				m_TokenRefreshTimer.Tick -= TokenRefreshTimerTick;

				m_TokenRefreshTimer.Dispose();
				m_TokenRefreshTimer = null;
			}
		}

        /// <summary>
        /// Fires when the token refresh timer ticks.
        /// </summary>
        /// <param name="sender">The object that fired the event.</param>
        /// <param name="e">The event arguments.</param>
        private async void TokenRefreshTimerTick(object sender, EventArgs e)
        {
            if (m_CurrentUser == null)
            {
                return;
            }

            var loginType = DomainLoginConfiguration.DomainLoginType;
            if (loginType == DomainLoginType.ActiveDirectory)
            {
                await RefreshActiveDirectoryTokenAsync();
            }
            else if (loginType == DomainLoginType.OidcEntraId ||
                     loginType == DomainLoginType.OidcOkta)
            {
                await RefreshOidcTokensAsync();
            }
        }

        /// <summary>
        /// Stops the automatic logout timer.
        /// </summary>
        private void StopAutomaticLogoutTimer()
		{
			if (m_AutomaticLogoutTimer != null)
			{
				m_AutomaticLogoutTimer.Enabled = false;
				m_AutomaticLogoutTimer.Tick -= AutomaticLogoutTimerTick;

				m_AutomaticLogoutTimer.Dispose();
				m_AutomaticLogoutTimer = null;
			}
		}

		/// <summary>
		/// Fires when the automatic logout timer ticks.
		/// </summary>
		/// <param name="sender">The object that fired the event.</param>
		/// <param name="e">The event arguments.</param>
		private async void AutomaticLogoutTimerTick(object sender, EventArgs e)
		{
            if (m_CurrentUser == null)
            {
                return;
            }

            var eventArgs = new LogoutTimerExpiredEventArgs();

            m_LogoutTimerExpired?.Invoke(this, eventArgs);

            if (!eventArgs.Cancel)
            {
                StopAutomaticLogoutTimer();
                await LogoutUserAsync(m_SecurityManager.ShowAutomaticLogoutSucceededDialog);
            }

            StartAutomaticLogoutTimer();
        }

        #endregion


        /// <summary>
        /// Eligables for access groups logout.
        /// </summary>
        /// <returns><see langword="true"/> if is not eligable for logout, <see langword="false"/> otherwise.</returns>
        private bool EligableForLogout()
        {
            return SecurityManager == null || m_CurrentUser == null || PeldevioDesignerProperties.IsInDesignMode;
        }

        /// <summary>
        /// Fills the password hash for users who still have a password in plaintext.
        /// </summary>
        /// <param name="users">The list of users to update.</param>
        /// <returns><c>true</c> if there is at least one user whose password was changed.</returns>
        private bool UpgradePlaintextPasswords(BindingList<ISecurityUser> users)
        {
            bool haveUsersChanged = false;

            foreach (var user in users)
            {
                if (user.Password == null)
                {
                    if (user.PasswordHash != null)
                    {
                        continue;
                    }
                    throw new ArgumentNullException(StringResolver.Resolve("", 58974));
                }

                if (user.PasswordHash == null)
                {
                    user.PasswordHash = m_PasswordHashingService.Value.HashPassword(user.Password);
                    haveUsersChanged = true;
                }
                user.Password = null;
            }

            return haveUsersChanged;
        }

        /// <summary>
        /// Performs security action (showing login dialog, locking the screen, ...)
        /// </summary>
        /// <param name="secureObject">Secure object.</param>
        /// <param name="rootObject">Root object</param>
        /// <returns></returns>
        private bool PerformSecurityAction(object secureObject, object rootObject)
        {
            if (IsAccessGranted(secureObject, rootObject))
            {
                return true;
            }

            var messageType = Priority2.Default;
            if (secureObject is IScreen)
                messageType = Priority2.Screen;
            else if (secureObject is IFunctionKey)
                messageType = Priority2.FunctionKey;

            PerformAccessDeniedAction(messageType);

            return false;
        }

        /// <summary>
        /// Performs the configured action when access is denied.
        /// </summary>
        /// <param name="messageType">The kind of object to which access was denied.</param>
        private void PerformAccessDeniedAction(Priority2 messageType)
        {
            var action = SecurityManager.ActionOnAccessDenied;
            if (action == AccessDeniedActions.ShowMessageBox)
            {
                string message = string.Empty;
                switch (messageType)
                {
                    case Priority2.Screen:
                        message = TextsCF.SecurityAccessDeniedScreen.GetTranslation();
                        break;
                    case Priority2.Default:
                        message = TextsCF.SecurityAccessDenied.GetTranslation();
                        break;
                    case Priority2.FunctionKey:
                        message = TextsCF.SecurityAccessDeniedFunctionKey.GetTranslation();
                        break;
                }

                var caption = TextsCF.SecurityAccessDeniedHeader.GetTranslation();
                
                ShowMessageBoxWithTimeout(message, caption, () => m_MessageBoxTable.Remove(caption));
                return;
            }

            if (action == AccessDeniedActions.ShowLoginDialog)
            {
                var task = new Task(ShowLoginDialogOnAccessDenied);
                task.RunSynchronously();
            }
        }

        /// <summary>
        /// Shows the login dialog for the current domain login configuration.
        /// </summary>
        private async void ShowLoginDialogOnAccessDenied()
        {
            await ShowLoginDialogAsync(new LoginParams { DomainLoginConfiguration = DomainLoginConfiguration });
        }

        /// <summary>
        /// Gets the security groups for the component.
        /// </summary>
        /// <param name="rootObject">The root object of the screen on which the component resides.</param>
        /// <param name="component">Component.</param>
        /// <returns>The security groups.</returns>
        private SecurityGroups GetComponentSecurityGroups(Component rootObject, System.ComponentModel.IComponent component)
        {
            ISecurityExtenderCF securityExtender;
            bool hasSecurityExtender = m_SecurityExtenders.TryGetValue(rootObject, out securityExtender);
            if (!hasSecurityExtender)
                return SecurityGroups.None;
            var control = component as Control;
            if (control == null)
                return securityExtender.GetSecurityGroups(component);

            return GetControlSecurityGroups(control, securityExtender);
        }

        /// <summary>
        /// Gets the security groups for the specified control by first checking the control itself and 
        /// then walking up the parents tree if the control has no explicit security groups set.
        /// </summary>
        /// <param name="control">Control to get the security groups for.</param>
        /// <param name="securityExtender">Security extender which belongs to the control's root object.</param>
        /// <returns></returns>
        private SecurityGroups GetControlSecurityGroups(Control control, ISecurityExtenderCF securityExtender)
        {
            var groups = securityExtender.GetSecurityGroups(control);
            if (groups != SecurityGroups.None)
                return groups;  //Don't let child control inherit screen security groups

            if (control.Parent == null)
                return SecurityGroups.None;

            return GetControlSecurityGroups(control.Parent, securityExtender);
        }

        /// <summary>
        /// Fires the current user changed event.
        /// </summary>
        /// <param name="previousUserName">The user name of chanched user compared to the current one.</param>
        /// <param name="userChangedType">Type of the user change.</param>
        private void FireCurrentUserChangedEvent(string previousUserName, CurrentUserChangedEventArgs.UserChangedTypes userChangedType)
        {
            FireCurrentUserChangedEvent(new CurrentUserChangedEventArgs(CurrentUsername,
                                                                        previousUserName,
                                                                        userChangedType));
        }

        /// <summary>
        /// Fires the current user changed event.
        /// </summary>
        /// <param name="previousUserName">The user name of chanched user compared to the current one.</param>
        /// <param name="userChangedType">Type of the user change.</param>
        /// <param name="currentGroups">The group names of the current user.</param>
        /// <param name="previousGroups">The group names of the previous user.</param>
        private void FireCurrentUserChangedEvent(string previousUserName, CurrentUserChangedEventArgs.UserChangedTypes userChangedType, IReadOnlyList<string> currentGroups, IReadOnlyList<string> previousGroups)
        {
            FireCurrentUserChangedEvent(new CurrentUserChangedEventArgs(CurrentUsername,
                                                                        previousUserName,
                                                                        userChangedType,
                                                                        currentGroups,
                                                                        previousGroups));
        }

        /// <summary>
        /// Fires the current user changed event.
        /// </summary>
        /// <param name="eventArgs">The event arguments.</param>
        private void FireCurrentUserChangedEvent(CurrentUserChangedEventArgs eventArgs)
        {
            if (m_CurrentUserChanged == null)
                return;

            m_CurrentUserChanged(null, eventArgs);
        }

        private void SaveVault(object sender, EventArgs e)
        {
            m_SaveWithDelayTimer.Enabled = false;
            Save(FilePath.Replace(StringResolver.Resolve("", 59248), StringResolver.Resolve("", 59685)), true);
        }

        #region ISecurityServiceCF implementation

        ISecurityUser ISecurityServiceCF.AddUser(string name, string password)
        {
            return AddUser(name, password);
        }

        ISecurityUser ISecurityServiceCF.AddUser(string name, string password, bool respectPasswordRules)
        {
            return AddUser(name, password, respectPasswordRules);
        }

        bool ISecurityServiceCF.RemoveUser(ISecurityUser securityUser)
        {
            return RemoveUser(securityUser);
        }

        BindingList<ISecurityGroup> ISecurityServiceCF.Groups
        {
            get { return Groups; }
        }

        BindingList<ISecurityUser> ISecurityServiceCF.Users
        {
            get { return Users; }
        }

        List<ISecurityUser> ISecurityServiceCF.VisibleUsers
        {
            get { return VisibleUsers; }
        }

        ISecurityManager ISecurityServiceCF.SecurityManager
        {
            set { this.SecurityManager = value; }
        }

        IDomainLoginConfiguration ISecurityServiceCF.DomainLoginConfiguration
        {
            get { return DomainLoginConfiguration; }
        }

        string ISecurityServiceCF.CurrentUser
        {
            get
            {
                return CurrentUsername;
            }
        }

        string ISecurityServiceCF.AccessToken
        {
            get
            {
                if (DomainLoginConfiguration.DomainLoginType == DomainLoginType.Forbidden ||
                    DomainLoginConfiguration.DomainLoginType == DomainLoginType.ActiveDirectory)
                {
                    throw new NotSupportedException(StringResolver.Resolve("", 58768));
                }

                return m_CurrentLoginResult?.AccessToken;
            }
        }

        bool ISecurityServiceCF.Load(string fileName)
        {
            return Load(fileName);
        }

        void ISecurityServiceCF.Save(string fileName)
        {
            Save(fileName);
        }

        /// <summary>
        /// Determines whether access is granted of the given object.
        /// </summary>
        /// <param name="securedObject">The object which should be secured.</param>
        /// <returns>
        /// <see langword="true"/> if access is granted, otherwise <see langword="false"/>.
        /// </returns>
        bool ISecurityServiceCF.IsAccessGranted(object securedObject)
        {
            return IsAccessGranted(securedObject, null, true);
        }

        /// <summary>
        /// Determines whether access is granted of the given object.
        /// </summary>
        /// <param name="securedObject">The object which should be secured.</param>
        /// <param name="rootObject">The root object of the screen on which the object resides.</param>
        /// <returns>
        /// <see langword="true"/> if access is granted, otherwise <see langword="false"/>.
        /// </returns>
        bool ISecurityServiceCF.IsAccessGranted(object securedObject, object rootObject)
        {
            return IsAccessGranted(securedObject, rootObject, true);
        }

        /// <summary>
        /// Determines whether access is granted of the given object.
        /// </summary>
        /// <param name="securedObject">The object which should be secured.</param>
        /// <param name="rootObject">The root object of the screen on which the object resides.</param>
        /// <param name="performSecurityAction">If true relevant action will be performed.</param>
        /// <returns>
        /// <see langword="true"/> if access is granted, otherwise <see langword="false"/>.
        /// </returns>
        bool ISecurityServiceCF.IsAccessGranted(object securedObject, object rootObject, bool performSecurityAction)
        {
            return IsAccessGranted(securedObject, rootObject, performSecurityAction);

        }

        /// <summary>
        /// Adds the security extender of the given object.
        /// </summary>
        /// <param name="component">The object which will have a security extender which will be added.</param>
        /// <param name="securityExtender">The secure extender which will be added to the given object.</param>
        void ISecurityServiceCF.AddSecurityExtender(System.ComponentModel.Component component, ISecurityExtenderCF securityExtender)
        {
            m_SecurityExtenders.Add(component, securityExtender);
        }

        /// <summary>
        /// Removes the security extender of the given object.
        /// </summary>
        /// <param name="component">The object which will have the security extender removed.</param>
        void ISecurityServiceCF.RemoveSecurityExtender(System.ComponentModel.Component component)
        {
            m_SecurityExtenders.Remove(component);
        }

        /// <summary>
        /// Gets the visibility mode for the specified object.
        /// </summary>
        /// <param name="currentObject">The object for which to return the visibility mode.</param>
        /// <returns>The visibility mode for the specified object.</returns>
        VisibilityModes ISecurityServiceCF.GetVisibilityMode(object currentObject)
        {
            return GetVisibilityMode(currentObject);
        }

        /// <summary>
        /// Performs the actual login of a specified user.
        /// </summary>
        /// <param name="username">The user name.</param>
        /// <param name="password">The password.</param>
        /// <returns>
        /// True if the login was successful.
        /// </returns>
        bool ISecurityServiceCF.LoginUser(string username, string password)
        {
            return LoginUser(username, password, true, true);
        }

        /// <summary>
        /// Performs the actual login of a specified user.
        /// </summary>
        /// <param name="username">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="showLoginSucceededDialog">True if a login succeeded dialog should be shown.</param>
        /// <returns>
        /// True if the login was successful.
        /// </returns>
        bool ISecurityServiceCF.LoginUser(string username, string password, bool showLoginSucceededDialog)
        {
            return LoginUser(username, password, showLoginSucceededDialog, true);
        }

        /// <summary>
        /// Performs the actual login of a specified user.
        /// </summary>
        /// <param name="username">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="showLoginSucceededDialog">True if a login succeeded dialog should be shown.</param>
        /// <param name="showLoginFailedDialog">True if a login failed dialog should be shown.</param>
        /// <returns>
        /// True if the login was successful.
        /// </returns>
        bool ISecurityServiceCF.LoginUser(string username, string password, bool showLoginSucceededDialog, bool showLoginFailedDialog)
        {
            return LoginUser(username, password, showLoginSucceededDialog, showLoginFailedDialog);
        }

        void ISecurityServiceCF.LogoutUser()
        {
            LogoutUser(true);
        }

        void ISecurityServiceCF.LogoutUser(bool showLogoutSucceededDialog)
        {
            LogoutUser(showLogoutSucceededDialog);
        }

        async Task ISecurityServiceCF.LogoutUserAsync()
        {
            await LogoutUserAsync(true);
        }

        async Task ISecurityServiceCF.LogoutUserAsync(bool showLogoutSucceededDialog)
        {
            await LogoutUserAsync(showLogoutSucceededDialog);
        }

        void ISecurityServiceCF.ChangePassword(string userName, string oldPassword, string newPassword, string confirmPassword)
        {
            ChangePassword(userName, oldPassword, newPassword, confirmPassword);
        }

        void ISecurityServiceCF.ChangePassword(string userName, string newPassword)
        {
            ChangePassword(userName, newPassword);
        }

        bool ISecurityServiceCF.ShowLoginDialog()
        {
            return ShowLoginDialog(new LoginParams());
        }

        bool ISecurityServiceCF.ShowLoginDialog(bool showLoginSucceededDialog)
        {
            return ShowLoginDialog(new LoginParams { ShowLoginSucceededDialog = showLoginSucceededDialog });
        }

        bool ISecurityServiceCF.ShowLoginDialog(string userName)
        {
            return ShowLoginDialog(new LoginParams { UserName = userName });
        }

        bool ISecurityServiceCF.ShowLoginDialog(string userName, bool showLoginSucceededDialog)
        {
            return ShowLoginDialog(new LoginParams { UserName = userName, ShowLoginSucceededDialog = showLoginSucceededDialog });
        }

        bool ISecurityServiceCF.ShowLoginDialog(ILoginParams loginParams)
        {
            return ShowLoginDialog(loginParams);
        }

        Task<bool> ISecurityServiceCF.ShowLoginDialogAsync(ILoginParams loginParams)
        {
            return ShowLoginDialogAsync(loginParams);
        }

        void ISecurityServiceCF.ShowMessageBoxWithTimeout(string text, string caption)
        {
            ShowMessageBoxWithTimeout(text, caption, null);
        }

        void ISecurityServiceCF.UpdateVisibility(object currentObject)
        {
            m_VisibilityUpdater.Value.Update(currentObject, m_CurrentUser, m_SecurityExtenders, this.SecurityManager?.VisibilityOnAccessDenied ?? VisibilityModes.Unspecified);
        }

        void ISecurityServiceCF.UpdateAllVisibility()
        {
            m_VisibilityUpdater.Value.UpdateWithInvoke(m_CurrentUser, m_SecurityExtenders, this.SecurityManager?.VisibilityOnAccessDenied ?? VisibilityModes.Unspecified);
        }

        event EventHandler<CurrentUserChangedEventArgs> ISecurityServiceCF.CurrentUserChanged
        {
            add { CurrentUserChangedEvent += value; }
            remove { CurrentUserChangedEvent -= value; }
        }

        event EventHandler<LogoutTimerExpiredEventArgs> ISecurityServiceCF.LogoutTimerExpired
        {
            add { m_LogoutTimerExpired += value; }
            remove { m_LogoutTimerExpired -= value; }
        }

        List<ISecurityUser> ISecurityServiceCF.GetUsers(ISecurityGroup securityGroup)
        {
            return GetUsers(securityGroup);
        }

        void ISecurityServiceCF.SetUsers(ISecurityGroup securityGroup, IList<ISecurityUser> securityUsers)
        {
            SetUsers(securityGroup, securityUsers);
        }

        List<ISecurityGroup> ISecurityServiceCF.GetSecurityGroups(SecurityGroups securityGroupEnum)
        {
            return GetSecurityGroups(securityGroupEnum);
        }

        SecurityGroups ISecurityServiceCF.GetSecurityGroups(string value)
        {
            return GetSecurityGroups(value);
        }

        string ISecurityServiceCF.GetSecurityGroupsRequired(SecurityGroups groups)
        {
            return GetSecurityGroupsRequired(groups);
        }

        void ISecurityServiceCF.UserActive()
        {
            UserActive();
        }

        /// <summary>
        /// Unlocks a user account, given appropriate administrator credentials.
        /// </summary>
        /// <param name="lockedUsername">The name of the user whose account should be unlocked.</param>
        /// <param name="adminUsername">The name of the administrator performing the unlock operation.</param>
        /// <param name="adminPassword">The administrator's password.</param>
        /// <param name="newPassword">For a user account that is currently locked or has expired, this
        /// parameter should represent the user's new password. For a user account that is locked for
        /// another reason (such as too many failed login attempts), this parameter is not applicable,
        /// and should be specified as <c>null</c>.</param>
        /// <returns>A boolean value indicating whether the operation completed successfully.</returns>
        bool ISecurityServiceCF.AdminUnlockUser(string lockedUsername, string adminUsername, string adminPassword, string newPassword)
        {
            return AdminUnlockUser(lockedUsername, adminUsername, adminPassword, newPassword);
        }

        /// <summary>
        /// Locks a user account, given appropriate administrator credentials.
        /// </summary>
        /// <param name="lockedUsername">The name of the user whose account should be locked.</param>
        /// <param name="adminUsername">The name of the administrator performing the lock operation.</param>
        /// <param name="adminPassword">The administrator's password.</param>
        /// <returns>A boolean value indicating whether the operation completed successfully.</returns>
        bool ISecurityServiceCF.AdminLockUser(string lockedUsername, string adminUsername, string adminPassword)
        {
            return AdminLockUser(lockedUsername, adminUsername, adminPassword);
        }

        /// <summary>
        /// Displays the dialog used to indicate to a user that their account has been locked.
        /// </summary>
        /// <param name="user">The user whose account is locked.</param>
        /// <returns>A boolean value indicating whether the user can attempt to log in again.</returns>
        bool ISecurityServiceCF.ShowAccountLockedDialog(ISecurityUser user)
        {
            return ShowAccountLockedDialog(user);
        }

        /// <summary>
        /// Locks the specified user account.
        /// </summary>
        /// <param name="username">The user name of the user to lock.</param>
        void ISecurityServiceCF.LockUser(string username)
        {
            m_SecurityManager.LockUser(username);

            LogSecurityEvent(StringResolver.Resolve("", 57985) + username,
                             StringResolver.Resolve("", 62910) + CurrentUsername + StringResolver.Resolve("", 62531),
                             CurrentUsername);
        }

        /// <summary>
        /// Unlocks the specified user account.
        /// </summary>
        /// <param name="username">The user name of the user to unlock.</param>
        void ISecurityServiceCF.UnlockUser(string username)
        {
            m_SecurityManager.UnlockUser(username);

            LogSecurityEvent(StringResolver.Resolve("", 61661) + username,
                             StringResolver.Resolve("", 57879) + CurrentUsername + StringResolver.Resolve("", 57513),
                             CurrentUsername);
        }

        void ISecurityServiceCF.ValidatePassword(string newPassword)
        {
            this.PasswordComplexity.AssertPasswordCriteria(newPassword);
        }
        #endregion

        protected delegate void ShowStartupScreen(Type screenType);
        // The desktop tool (the IDE's SecurityManagerTool) overrides these to walk its WPF screens; the base hands the update to the visibility updater.
        protected virtual void UpdateVisibilityWithInvoke()
        {
            m_VisibilityUpdater.Value.UpdateWithInvoke(m_CurrentUser, m_SecurityExtenders, SecurityManager.VisibilityOnAccessDenied);
        }

        protected virtual void UpdateVisibility()
        {
            m_VisibilityUpdater.Value.Update(m_CurrentUser, m_SecurityExtenders, SecurityManager.VisibilityOnAccessDenied);
        }

        protected virtual void UpdateVisibility(object rootObject)
        {
            m_VisibilityUpdater.Value.Update(rootObject, m_CurrentUser, m_SecurityExtenders, SecurityManager.VisibilityOnAccessDenied);
        }

        protected delegate void UpdateVisibilityDelegate();
    }
}
