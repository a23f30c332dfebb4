/*
 * Holds the security settings for the designer and the running application: login, automatic
 * logout, lockout, password rules, behaviour on denied access and domain login. It keeps the
 * in-memory group and user lists and hands persistence, login and logout to a security service
 * resolved from the service container. The security data lives in an XML file named after the
 * runtime type. Construction builds its default path, EndInit loads it and raises Initialized, and
 * operations that change accounts save it again right away. Most setters ignore unchanged values
 * and raise a property change only after storing. Login, logout and dialog actions move themselves
 * onto the UI thread when called from another thread, then pass the work to the service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Security.Feature;
using Peldevio.ApplicationFramework.Tools.Services;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Component class shown in the designer. Most public members are thin wrappers: they validate
    /// or clamp input, or switch to the UI thread, and then call the security service. Group and
    /// user membership and all setting fields are kept in this class.
    /// </summary>
    [DesignerMetadata(
        typeof(Component),
        typeof(SecurityManager),
        AllowMultiple = false,
        Deletable = false,
        LoadOnStartup = true,
        Scriptable = true,
        SupportsHeadless = false)]
    [PeldevioDesigner("Peldevio.ApplicationFramework.Tools.Security.SecurityManagerRootDesigner, ToolsIde",
        "System.ComponentModel.Design.IRootDesigner")]
    [DesignerPresentation("Functions", "SecurityManagerFunctionDisplayName", "pack://application:,,,/ResourcesIde;component/Images/Designers/Light/Security_32x32.png",
        "pack://application:,,,/ResourcesIde;component/Images/Designers/SecurityNew_32x32.png",
        "\uEAD1")]
    [PropertyPage("Peldevio.ApplicationFramework.Tools.Security.PropertyPages.SecurityManagerGeneralPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
        Title = "SecurityManagerGeneralPropertyPageTitle", IsFirstPage = true)]
    [PropertyPage("Peldevio.ApplicationFramework.Tools.Security.PropertyPages.SecurityManagerPasswordRulesPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
        Title = "SecurityManagerPasswordRulesPropertyPageTitle")]

    [NotRenamable]
    [CustomTypeCodeDomSerializerOptions(true)]
    [DesignerRuntimeInstantiation(true, true, "Security")]
    public class SecurityManager :
        DesignerItemBase,
        ISecurityManager,
        ISupportInitialize
    {
        /// <summary>
        /// Kept sorted by ascending numeric Group value when groups are added through AddGroup. The
        /// list is created with this manager as its owner, and its removal notifications back the
        /// GroupRemoving event.
        /// </summary>
        readonly OwnedList<ISecurityGroup> groups;
        /// <summary>
        /// Users are kept in insertion order. The AddUser overloads filter duplicate names, but the
        /// list itself does not, so code that adds through Users directly gets no such check.
        /// </summary>
        readonly BindingList<ISecurityUser> users;

        /// <summary>
        /// Received through the overload constructor; the parameterless constructor supplies it
        /// from the service container.
        /// </summary>
        readonly ILazy<ISimulationModeSuppressionNotifyService> simulationModeSuppressionNotifyService;
        /// <summary>
        /// Resolved only when a non-positive automatic logout time is entered, to show the
        /// translated error message.
        /// </summary>
        private readonly ILazy<IMessageBoxServiceCF> _messageBoxService;
        /// <summary>
        /// Lazy service whose Export method ExportUsers calls with the chosen location.
        /// </summary>
        private readonly ILazy<IReportExporter> _exportUser;
        /// <summary>
        /// Lazy service whose Export method ImportUsers calls with the chosen location.
        /// </summary>
        private readonly ILazy<IDocumentExporter> _importUser;

        /// <summary>
        /// Backing delegate for Initialized. FireInitialized raises it after EndInit has loaded the
        /// security file.
        /// </summary>
        event EventHandler initialized;
        bool loginRequired;
        string securityFile;
        AccessDeniedActions actionOnAccessDenied;
        VisibilityModes visibilityOnAccessDenied;
        /// <summary>
        /// Cache behind the SecurityService property. It is filled on first access and cleared in
        /// Dispose, so a later access resolves the service again.
        /// </summary>
        ISecurityServiceCF securityService;
        /// <summary>
        /// Reads as zero until something assigns it, because the 8 to 16 clamp is applied only when
        /// the setter runs.
        /// </summary>
        int minimumPasswordLength;
        bool automaticLogoutEnabled;
        int automaticLogoutMinutes;
        /// <summary>
        /// Full path of the file most recently loaded or saved. It starts as the default path built
        /// by the parameterless constructor.
        /// </summary>
        string filePath;
        /// <summary>
        /// Both constructors subscribe to this object's PropertyChanged, so edits inside the
        /// configuration surface as changes of this manager.
        /// </summary>
        IDomainLoginConfiguration domainLoginConfiguration;
        bool loginAttemptLimitEnabled;
        int passwordHistoryCount;
        bool showAutomaticLogoutSucceededDialog;

        /// <summary>
        /// Custom accessors attach subscribers straight to the private delegate that
        /// FireInitialized invokes.
        /// </summary>
        public event EventHandler Initialized
        {
            add { initialized += value; }
            remove { initialized -= value; }
        }

        /// <summary>
        /// Occurs when a group is being removed.
        /// </summary>
        [PeldevioBrowsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler<ObjectEventArgs<ISecurityGroup>> GroupRemoving
        {
            // Handlers are passed straight to the group list's ItemRemoving event. The manager
            // adds no logic, so when the event fires and what it carries is decided by the list.
            add
            {
                groups.ItemRemoving += value;
            }
            remove
            {
                groups.ItemRemoving -= value;
            }
        }

        /// <summary>
        /// Instantiation path without arguments. It first obtains the simulation-mode service from
        /// the container for the chained constructor, then prepares the security file location and
        /// the services needed for messages, import, export and login.
        /// </summary>
        public SecurityManager()
            : this(ServiceContainerCF.GetServiceLazy<ISimulationModeSuppressionNotifyService>())
        {
            groups = new OwnedList<ISecurityGroup>(this);
            users = new BindingList<ISecurityUser>();
            // Any add, remove or item change in either list is reported through OnListChanged as a
            // change of the whole manager.
            groups.ListChanged += OnListChanged;
            users.ListChanged += OnListChanged;
            loginRequired = false;
            automaticLogoutEnabled = false;
            automaticLogoutMinutes = 5;
            // Written through the property, whose setter has no change check or notification, so
            // it simply stores true.
            ShowAutomaticLogoutSucceededDialog = true;
            actionOnAccessDenied = AccessDeniedActions.DoNothing;
            visibilityOnAccessDenied = VisibilityModes.Invisible;
            domainLoginConfiguration = new DomainLoginConfiguration();
            domainLoginConfiguration.PropertyChanged += OnDomainLoginConfigurationPropertyChanged;

            // Outside development mode, the shipped default security file is copied from the
            // assembly folder into application data file storage before the path below is built.
            if (!GlobalsBase.IsInDevelopmentMode)
            {
                CopyDefaultSecurityFileToAppData();
            }

            // The default location is the common application data folder plus the XML file name,
            // for example SecurityManager.XML for this exact type. Load and Save later replace it
            // with the path they actually use.
            FilePath = Path.Combine(SecurityDirectoryPath, Path.ChangeExtension(SecurityFile, "XML"));

            _messageBoxService = ServiceContainerCF.GetServiceLazy<IMessageBoxServiceCF>();
            _exportUser = ServiceContainerCF.GetServiceLazy<IReportExporter>();
            _importUser = ServiceContainerCF.GetServiceLazy<IDocumentExporter>();

            // The result is checked for null, so registration is skipped when no security service
            // can be obtained yet. The SecurityService property resolves through GetService
            // instead.
            var service = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
            if (service != null)
            {
                // Links the service back to this manager. Dispose sets the link to null again.
                service.SecurityManager = this;
            }
        }

        /// <summary>
        /// Copies the file, named from SecurityFile with an XML extension, out of the folder of the
        /// executing assembly. The storage policy argument decides where in file storage the copy
        /// lands.
        /// </summary>
        private void CopyDefaultSecurityFileToAppData()
        {
            var securityFile = Path.ChangeExtension(SecurityFile, "XML");
            GlobalsBase.CopyFileToFileStorageFolder(Path.Combine(GetToolsAssemblyPath(), securityFile), ApplicationConstantsCF.AppDataPolicy);
        }

        #region Initialize Override

        /// <summary>
        /// Lockout and password-expiry defaults: a threshold of 5 attempts, a 3-hour counting
        /// window, progressive delay on, policy enforcement off, no expiry (0 days) and a 10-day
        /// warning.
        /// </summary>
        int lockoutThreshold = 5;
        int loginAttemptWindowHours = 3;
        bool useProgressiveDelay = true;
        bool enforcePasswordPolicy;
        int passwordExpirationDays;
        int passwordExpirationWarningDays = 10;

        /// <summary>
        /// Constructor for SecurityManager.
        /// </summary>
        public SecurityManager(ILazy<ISimulationModeSuppressionNotifyService> simulationModeSuppressionNotifyService)
        {
            // Sets up the collections, the setting defaults and the domain configuration. This
            // overload does not set FilePath, resolve the message box or exporter services, or
            // register with the security service; the parameterless constructor does those steps
            // in its own body.
            groups = new OwnedList<ISecurityGroup>(this);
            users = new BindingList<ISecurityUser>();
            // Any add, remove or item change in either list is reported through OnListChanged as a
            // change of the whole manager.
            groups.ListChanged += OnListChanged;
            users.ListChanged += OnListChanged;
            loginRequired = false;
            automaticLogoutEnabled = false;
            automaticLogoutMinutes = 5;
            ShowAutomaticLogoutSucceededDialog = true;
            actionOnAccessDenied = AccessDeniedActions.DoNothing;
            visibilityOnAccessDenied = VisibilityModes.Invisible;
            domainLoginConfiguration = new DomainLoginConfiguration();
            domainLoginConfiguration.PropertyChanged += OnDomainLoginConfigurationPropertyChanged;

            // Stored for later use; the parameterless constructor passes the container's lazy
            // instance here.
            this.simulationModeSuppressionNotifyService = simulationModeSuppressionNotifyService;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the SecurityManager component.
        /// </summary>
        [PeldevioReadOnly(true)]
        [PeldevioDisplayName("Property_Name")]
        public override string Name
        {
            // Overridden only to attach read-only and display-name attributes; the value is still
            // stored by the base class.
            get { return base.Name; }
            set { base.Name = value; }
        }

        /// <summary>
        /// Specifies whether login will be required to enter the system or not.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [PeldevioCategory("PropertyCategory_Security")]
        [PeldevioDescription("Specifies whether login will be required to enter the system or not.")]
        [PeldevioBrowsable(false)]
        public bool LoginRequired
        {
            get { return loginRequired; }
            set
            {
                // An unchanged value returns early, so no property change is raised.
                if (loginRequired == value)
                {
                    return;
                }

                loginRequired = value;
                FirePropertyChanged("LoginRequired");
            }
        }

        /// <summary>
        /// Gets or sets the minimum length in a password. The value is limited to the range 8-16.
        /// </summary>
        [PeldevioCategory("PropertyCategory_PasswordRules")]
        [PeldevioDescription("Specifies the minimum number of characters in a users's password.")]
        [PeldevioDisplayName("Property_MinimumPasswordLength")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public int MinimumPasswordLength
        {
            get { return minimumPasswordLength; }
            set
            {
                // Out-of-range input is clamped rather than rejected: 5 is stored as 8 and 20 as
                // 16. The notification fires only if the clamped value differs from the stored
                // one, so setting 20 when 16 is stored raises nothing.
                if (value < 8) value = 8;
                if (value > 16) value = 16;
                if (minimumPasswordLength != value)
                {
                    minimumPasswordLength = value;
                    FirePropertyChanged("MinimumPasswordLength");
                }
            }
        }

        /// <summary>
        /// Enable password policy enforcement. When enabled, passwords must meet complexity, 
        /// length, and history requirements.
        /// </summary>
        [PeldevioCategory("PropertyCategory_PasswordRules")]
        [PeldevioDescription("Enables password complexity, length, and history enforcement for local user accounts")]
        [PeldevioDisplayName("Property_EnforcePasswordPolicy")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool EnforcePasswordPolicy
        {
            get { return enforcePasswordPolicy; }
            set
            {
                // Only a real change raises the notification. The flag is stored here but is not
                // evaluated anywhere in this class.
                if (enforcePasswordPolicy != value)
                {
                    enforcePasswordPolicy = value;
                    FirePropertyChanged("EnforcePasswordPolicy");
                }
            }
        }
        /// <summary>
        /// Specifies whether automatic log-out will be enabled or not.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioCategory("PropertyCategory_Security")]
        [PeldevioDescription("Specifies whether automatic logout is enabled or not.")]
        [PeldevioDisplayName("Property_AutomaticLogoutEnabled")]
        public bool AutomaticLogoutEnabled
        {
            get { return automaticLogoutEnabled; }
            set
            {
                if (automaticLogoutEnabled == value)
                {
                    return;
                }
                automaticLogoutEnabled = value;
                // The security service is told about activity before listeners hear of the change.
                // The call goes through SecurityService, which resolves the service from the
                // container on first use.
                SecurityService.UserActive();
                FirePropertyChanged("AutomaticLogoutEnabled");
            }
        }

        /// <summary>
        /// Sets the amount of time for automatic log-out time.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioCategory("PropertyCategory_Security")]
        [PeldevioDescription("Specifies the time for automatic logout in minutes.")]
        [PeldevioDisplayName("Property_AutomaticLogoutMinutes")]
        public int AutomaticLogoutMinutes
        {
            get { return automaticLogoutMinutes; }
            set
            {
                if (automaticLogoutMinutes == value)
                {
                    return;
                }
                // Zero or negative minutes are refused: a translated error message box is shown,
                // the old value stays and no change is raised. For example, with 5 stored,
                // entering 0 keeps 5.
                if (value <= 0)
                {
                    showWrongInputMessageBox();
                }
                else
                {
                    automaticLogoutMinutes = value;
                    // Same order as AutomaticLogoutEnabled: store the value, notify the service,
                    // then raise the property change.
                    SecurityService.UserActive();
                    FirePropertyChanged("AutomaticLogoutMinutes");
                }
            }
        }

        /// <summary>
        /// Simple flag with no change check and no notification. Both constructors set it to true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool ShowAutomaticLogoutSucceededDialog
        {
            get { return showAutomaticLogoutSucceededDialog; }
            set { showAutomaticLogoutSucceededDialog = value; }
        }

        /// <summary>
        /// Explicit interface member that only forwards to the public property.
        /// </summary>
        bool ISecurityManager.ShowAutomaticLogoutSucceededDialog
        {
            get { return ShowAutomaticLogoutSucceededDialog; }
            set { ShowAutomaticLogoutSucceededDialog = value; }
        }

        /// <summary>
        /// The default visibility mode for controls when access is denied.
        /// </summary>
        [PeldevioCategory("PropertyCategory_Security")]
        [PeldevioDescription("The default visibility mode for controls when access is denied.")]
        [PeldevioDisplayName("Property_VisibilityOnAccessDenied")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public VisibilityModes VisibilityOnAccessDenied
        {
            get { return visibilityOnAccessDenied; }
            set
            {
                if (visibilityOnAccessDenied == value)
                {
                    return;
                }

                visibilityOnAccessDenied = value;

                // Visibility is re-applied only outside design mode. At runtime the security
                // service updates all affected controls with the new mode before the change is
                // announced.
                if (!PeldevioDesignerProperties.IsInDesignMode)
                {
                    SecurityService.UpdateAllVisibility();
                }

                FirePropertyChanged("VisibilityOnAccessDenied");
            }
        }

        /// <summary>
        /// The action to perform, when access to controls are denied.
        /// </summary>
        [PeldevioCategory("PropertyCategory_Security")]
        [PeldevioDescription("The action to perform, when access to controls are denied.")]
        [PeldevioDisplayName("Property_ActionOnAccessDenied")]
        public AccessDeniedActions ActionOnAccessDenied
        {
            get { return actionOnAccessDenied; }
            set
            {
                if (actionOnAccessDenied == value)
                {
                    return;
                }

                actionOnAccessDenied = value;
                FirePropertyChanged("ActionOnAccessDenied");
            }
        }

        /// <summary>
        /// The filename for xml file to serialize to.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [PeldevioBrowsable(false)]
        public string SecurityFile
        {
            get
            {
                // The name is derived lazily from the runtime type, so a subclass gets its own
                // file; for example, SecurityManager becomes SecurityManager.XML. The property has
                // no setter, so this derived name is the only value it returns.
                if (String.IsNullOrEmpty(securityFile))
                {
                    securityFile = Path.ChangeExtension(GetType().Name, "XML");
                }

                return securityFile;

            }
        }

        /// <summary>
        /// Gets a collection of Groups.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [PeldevioBrowsable(false)]
        public virtual BindingList<ISecurityGroup> Groups
        {
            // Exposes the owned list typed as BindingList. Callers adding through it skip the rank
            // ordering and the validation that AddGroup applies.
            get { return groups; }
        }

        /// <summary>
        /// Gets a collection of Users.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [PeldevioBrowsable(false)]
        public virtual BindingList<ISecurityUser> Users
        {
            // Adding through this list skips the duplicate-name check done by the AddUser
            // overloads.
            get { return users; }
        }

        /// <summary>
        /// Gets the current user in runtime.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [PeldevioBrowsable(false)]
        public string CurrentUser
        {
            get
            {
                // Read from the security service on every access; nothing is cached here.
                return SecurityService.CurrentUser;
            }
        }

        /// <summary>
        /// Gets an access token for the current user in runtime.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [PeldevioBrowsable(false)]
        public string AccessToken
        {
            // Forwarded to the security service on every access, like CurrentUser.
            get { return SecurityService.AccessToken; }
        }

        /// <summary>
        /// Enable login attempt limits and account lockout.
        /// </summary>
        [PeldevioCategory("PropertyCategory_Security")]
        [PeldevioDescription("Enable login attempt limits and account lockout.")]
        [PeldevioDisplayName("Property_LoginAttemptLimitEnabled")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool LoginAttemptLimitEnabled
        {
            get { return loginAttemptLimitEnabled; }
            set
            {
                // An unchanged value returns early; otherwise the flag is stored and announced.
                // This class does not read it itself.
                if (loginAttemptLimitEnabled == value)
                {
                    return;
                }

                loginAttemptLimitEnabled = value;
                FirePropertyChanged("LoginAttemptLimitEnabled");
            }
        }

        /// <summary>
        /// Maximum number of failed login attempts before lockout.
        /// </summary>
        [PeldevioCategory("PropertyCategory_Security")]
        [PeldevioDescription("Maximum number of failed login attempts before lockout.")]
        [PeldevioDisplayName("Property_MaxLoginAttempts")]
        [PeldevioBrowsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int LockoutThreshold
        {
            get { return lockoutThreshold; }
            set
            {
                // Values below 5 are ignored without any message, so the threshold can never go
                // below 5. For example, setting 3 keeps the current value and raises nothing.
                if (lockoutThreshold == value || value < 5)
                {
                    return;
                }

                lockoutThreshold = value;
                FirePropertyChanged("LockoutThreshold");
            }
        }

        /// <summary>
        /// Time window (hours) for counting failed login attempts.
        /// </summary>
        [PeldevioCategory("PropertyCategory_Security")]
        [PeldevioDescription("Time window (hours) for counting failed login attempts.")]
        [PeldevioDisplayName("Property_LoginAttemptWindowHours")]
        [PeldevioBrowsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int LoginAttemptWindowHours
        {
            get { return loginAttemptWindowHours; }
            set
            {
                // Values below 1 hour are ignored silently, as is an unchanged value.
                if (loginAttemptWindowHours == value || value < 1)
                {
                    return;
                }

                loginAttemptWindowHours = value;
                FirePropertyChanged("LoginAttemptWindowHours");
            }
        }

        /// <summary>
        /// Use progressive delay per IEC 62443-4-2 (1st=immediate, 2nd=30s, 3rd=2min, 4th=5min).
        /// </summary>
        [PeldevioCategory("PropertyCategory_Security")]
        [PeldevioDescription("Use progressive delay per IEC 62443-4-2 (1st=immediate, 2nd=30s, 3rd=2min, 4th=5min).")]
        [PeldevioDisplayName("Property_UseProgressiveDelay")]
        [PeldevioBrowsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool UseProgressiveDelay
        {
            get { return useProgressiveDelay; }
            set
            {
                // An unchanged value returns early; otherwise the flag is stored and announced.
                if (useProgressiveDelay == value)
                {
                    return;
                }

                useProgressiveDelay = value;
                FirePropertyChanged("UseProgressiveDelay");
            }
        }

        /// <summary>
        /// Gets the security delay times per IEC 62443-4-2.
        /// </summary>
        public TimeSpan GetDelayForAttempt(int attemptNumber)
        {
            // Maps a 1-based failed-attempt number to a wait time: 1 gives zero, 2 gives 30
            // seconds, 3 gives 2 minutes, and 4 or more give 5 minutes. It does not read
            // UseProgressiveDelay, so callers decide whether to apply the result.
            switch (attemptNumber)
            {
                case 1: return TimeSpan.Zero; // Immediate
                case 2: return TimeSpan.FromSeconds(30);
                case 3: return TimeSpan.FromMinutes(2);
                case 4: return TimeSpan.FromMinutes(5);
                // Catches every number outside 1 to 4. For example, 7 gets 5 minutes, while 0 and
                // -2 get zero.
                default: return attemptNumber > 4 ? TimeSpan.FromMinutes(5) : TimeSpan.Zero;
            }
        }

        [PeldevioCategory("PropertyCategory_Security")]
        [PeldevioDescription("Number of previous passwords to prevent reuse (0 to disable, max 10)")]
        [PeldevioDisplayName("Property_PasswordHistoryCount")]
        [PeldevioBrowsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int PasswordHistoryCount
        {
            get { return passwordHistoryCount; }
            set
            {
                // An unchanged value returns early. Otherwise the input is clamped into 0 to 10
                // before storing and announcing, so 15 stores 10 and -3 stores 0.
                if (passwordHistoryCount == value)
                {
                    return;
                }

                if (value < 0) value = 0;
                if (value > 10) value = 10;

                passwordHistoryCount = value;
                FirePropertyChanged("PasswordHistoryCount");
            }
        }

        /// <summary>
        /// Virtual so derived managers can change where the path is kept. Load and Save assign it
        /// before calling the service.
        /// </summary>
        protected virtual string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// Gets the current domain login configuration.
        /// </summary>
        [PeldevioCategory("PropertyCategory_Security")]
        [PeldevioDescription("The current domain login configuration.")]
        [PeldevioDisplayName("Property_DomainLoginConfiguration")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [PeldevioBrowsable(false)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public IDomainLoginConfiguration DomainLoginConfiguration
        {
            get { return domainLoginConfiguration; }
            // The private setter raises the change notification after replacing the object.
            private set
            {
                domainLoginConfiguration = value;
                FirePropertyChanged("DomainLoginConfiguration");
            }
        }

        private string SecurityDirectoryPath
        {
            // This folder is used for the default path, for EndInit loading, and for the saves
            // done by UnlockUser, LockUser and the dialog actions.
            get { return GlobalsBase.Environment.Application.CommonApplicationData; }
        }

        private ISecurityServiceCF SecurityService
        {
            get
            {
                // Resolved on first access through GetService and cached. Once Dispose clears the
                // cache, the next access resolves the service again.
                if (securityService == null)
                {
                    securityService = ServiceContainerCF.GetService<ISecurityServiceCF>();
                }

                return securityService;
            }
        }

        [DefaultValue(0)]
        public int PasswordExpirationDays
        {
            // No range check is applied. The DefaultValue of 0 matches the field's initial value,
            // so the designer treats 0 as the unchanged default.
            get { return passwordExpirationDays; }
            set
            {
                if (passwordExpirationDays != value)
                {
                    passwordExpirationDays = value;
                    FirePropertyChanged("PasswordExpirationDays");
                }
            }
        }

        [DefaultValue(10)]
        public int PasswordExpirationWarningDays
        {
            // No range check is applied. The DefaultValue of 10 matches the field initializer, so
            // 10 counts as the unchanged default in the designer.
            get { return passwordExpirationWarningDays; }
            set
            {
                if (passwordExpirationWarningDays != value)
                {
                    passwordExpirationWarningDays = value;
                    FirePropertyChanged("PasswordExpirationWarningDays");
                }
            }
        }

        /// <summary>
        /// Static helper that resolves the security service on each call, so it can be used without
        /// a manager instance.
        /// </summary>
        public static void UpdateVisibility(object rootObject)
        {
            ServiceContainerCF.GetService<ISecurityServiceCF>().UpdateVisibility(rootObject);
        }


        /// <summary>
        /// Unlocks a user account by resetting failed attempts and removing lockout status.
        /// </summary>
        /// <param name="username">The username to unlock.</param>
        public void UnlockUser(string username)
        {
            // The lookup uses ordinal string equality, so the name must match exactly, including
            // case. An unknown name throws ArgumentException before anything is changed.
            var user = Users.FirstOrDefault(u => u.Username == username);
            if (user == null)
            {
                throw new ArgumentException($"User with username '{username}' not found.");
            }

            // The failed-attempt count, the last failure time and the lock flag are all reset. The
            // whole security file is then saved right away to the default folder.
            user.FailedLoginAttempts = 0;
            user.LastFailedLoginAttempt = null;
            user.IsLocked = false;

            Save(SecurityDirectoryPath, SecurityFile);
        }

        /// <summary>
        /// Manually locks a user account.
        /// </summary>
        /// <param name="username">The username to lock.</param>
        public void LockUser(string username)
        {
            var user = Users.FirstOrDefault(u => u.Username == username);
            if (user == null)
            {
                throw new ArgumentException($"User with username '{username}' not found.");
            }

            // Only the lock flag is set; the failed-attempt count and time stay as they were
            // before the file is saved.
            user.IsLocked = true;

            Save(SecurityDirectoryPath, SecurityFile);
        }

        protected override void OnListChanged(object sender, ListChangedEventArgs e)
        {
            // Passes no property name, so listeners are told about the manager as a whole rather
            // than about Groups or Users alone.
            FirePropertyChanged(null);
        }

        protected bool AddGroup(ISecurityGroup securityGroup)
        {
            // Rejects UnKnown and a rank of Int32.MaxValue with ArgumentException before any
            // membership check.
            if (securityGroup.Group == SecurityGroups.UnKnown || (int)securityGroup.Group == Int32.MaxValue)
            {
                throw new ArgumentException("SecurityGroup cant be unknown or has maximum int value");
            }

            // A group that is already contained returns false and leaves the order untouched.
            if (groups.Contains(securityGroup))
            {
                return false;
            }

            // Insertion keeps ascending rank order: with ranks 1, 3 and 7, a new 5 goes in at
            // index 2, giving 1, 3, 5, 7. A group with an equal rank lands after the existing
            // ones, because only a strictly greater rank stops the scan.
            for (int i = 0; i < groups.Count; i++)
            {
                if ((int)groups[i].Group > (int)securityGroup.Group)
                {
                    groups.Insert(i, securityGroup);
                    return true;
                }
            }

            // Reached when no larger rank exists, including when the list is empty. For example, 9
            // added after 1, 3, 7 is appended at the end.
            groups.Add(securityGroup);
            return true;
        }

        protected bool RemoveGroup(ISecurityGroup securityGroup)
        {
            // A group that is not present returns false and leaves the list untouched.
            if (groups.Contains(securityGroup))
            {
                groups.Remove(securityGroup);
                return true;
            }

            return false;
        }

        protected ISecurityUser AddUser(string name, byte[] password)
        {
            // Returns null for a name that is already taken, so callers must check the result
            // before using it.
            if (IsSecurityUserNameAlreadyUsed(name))
            {
                return null;
            }

            // Creates the user from the given name and password bytes and appends it at the end of
            // the list.
            ISecurityUser newuser = new SecurityUser(name, password);
            users.Add(newuser);
            return newuser;
        }

        protected void AddUser(ISecurityUser newUser)
        {
            // A duplicate name is dropped silently; the caller gets no indication that nothing was
            // added.
            if (IsSecurityUserNameAlreadyUsed(newUser.Username))
            {
                return;
            }

            users.Add(newUser);
        }

        protected bool RemoveUser(ISecurityUser securityUser)
        {
            // A user that is not present returns false and leaves the list untouched.
            if (users.Contains(securityUser))
            {
                users.Remove(securityUser);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Linear scan that uses string.CompareTo, a culture-sensitive and case-sensitive
        /// comparison. A null or empty name is never reported as used, because every iteration
        /// skips it, so such names pass the duplicate check.
        /// </summary>
        bool IsSecurityUserNameAlreadyUsed(string name)
        {
            bool retVal = false;

            foreach (ISecurityUser user in users)
            {
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                if (user.Username.CompareTo(name) == 0)
                {
                    retVal = true;
                    break;
                }
            }

            return retVal;
        }

        void FireInitialized()
        {
            // Nothing is raised when no handler is attached.
            if (initialized != null)
            {
                initialized(this, EventArgs.Empty);
            }
        }

        private string GetToolsAssemblyPath()
        {
            // Directory of the first module of the executing assembly. It is the source folder for
            // the default security file copied at startup.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
        }

        private void OnDomainLoginConfigurationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change to any property inside the configuration is reported as a change of
            // DomainLoginConfiguration on this manager.
            FirePropertyChanged("DomainLoginConfiguration");
        }

        private void showWrongInputMessageBox()
        {
            // The message and caption texts are translated at display time. The lazy message box
            // service is resolved here on first use.
            _messageBoxService.Value.Show(TextsCF.SecurityLogoutTimeWrongInputValue.GetTranslation(), TextsCF.Error.GetTranslation());
        }

        protected override bool IsSubItemValid(IComponent component)
        {
            // Every component is accepted as a sub-item without inspection.
            return true;
        }

        protected override void Load(string sourcePath, string fileName)
        {
            // Forces the XML extension: a folder plus SecurityManager becomes that folder's
            // SecurityManager.XML, and a name that already ends in XML keeps it.
            var filePath = Path.Combine(sourcePath, Path.ChangeExtension(fileName, "XML"));
            Load(filePath);
        }

        protected virtual void Load(string filePath)
        {
            // The path is recorded before the service loads, so FilePath names the attempted file
            // even if loading then throws.
            FilePath = filePath;
            SecurityService.Load(filePath);
        }

        protected override void Save(string destinationPath, string fileName)
        {
            // Same extension handling as Load: any existing extension is replaced with XML before
            // the path is combined.
            var filePath = Path.Combine(destinationPath, Path.ChangeExtension(fileName, "XML"));
            Save(filePath);
        }

        protected virtual void Save(string filePath)
        {
            // The path is recorded before the service writes, so ISecurityManager.FilePath always
            // names the last target.
            FilePath = filePath;
            SecurityService.Save(filePath);
        }

        protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {

            // Produces a single build file, the XML file under the source path. The build target
            // does not affect it.
            var destination = Path.Combine(sourcePath, Path.ChangeExtension(fileName, "XML"));
            return new[] { destination };
        }

        protected override void Delete(string path, string fileName)
        {
            // File.Delete does not throw when the file is already missing, but it does throw when
            // the folder does not exist.
            File.Delete(Path.Combine(path, Path.ChangeExtension(fileName, "XML")));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unlinks the service from this manager before the cached reference is dropped.
                // The access goes through SecurityService, so it resolves the service if it was
                // never used before.
                SecurityService.SecurityManager = null;
                securityService = null;
            }

            // The base class disposal runs in every case, after the service link has been cleared.
            base.Dispose(disposing);
        }

        AccessDeniedActions ISecurityManager.ActionOnAccessDenied
        {
            get { return ActionOnAccessDenied; }
            set { ActionOnAccessDenied = value; }
        }

        VisibilityModes ISecurityManager.VisibilityOnAccessDenied
        {
            get { return VisibilityOnAccessDenied; }
            set { VisibilityOnAccessDenied = value; }
        }

        BindingList<ISecurityGroup> ISecurityManager.Groups
        {
            get { return Groups; }
        }

        BindingList<ISecurityUser> ISecurityManager.Users
        {
            get { return Users; }
        }

        List<ISecurityUser> ISecurityManager.VisibleUsers
        {
            get { return VisibleUsers; }
        }

        int ISecurityManager.MinimumPasswordLength
        {
            get { return MinimumPasswordLength; }
            set { MinimumPasswordLength = value; }
        }

        bool ISecurityManager.EnforcePasswordPolicy
        {
            get { return EnforcePasswordPolicy; }
            set { EnforcePasswordPolicy = value; }
        }

        bool ISecurityManager.AutomaticLogoutEnabled
        {
            get { return AutomaticLogoutEnabled; }
            // Forwards to the public setter, which calls UserActive when the value changes, and
            // then calls UserActive once more in every case.
            set
            {
                AutomaticLogoutEnabled = value;
                SecurityService.UserActive();
            }
        }

        int ISecurityManager.AutomaticLogoutMinutes
        {
            get { return AutomaticLogoutMinutes; }
            set
            {
                // Non-positive input is rejected here with the error message and returns at once,
                // so the public setter never sees such a value.
                if (value <= 0)
                {
                    showWrongInputMessageBox();
                    return;
                }

                // An equal value returns early inside the public setter, but UserActive below
                // still runs.
                AutomaticLogoutMinutes = value;
                SecurityService.UserActive();
            }
        }

        /// <summary>
        /// Read-only view of the path most recently used to load or save.
        /// </summary>
        string ISecurityManager.FilePath
        {
            get { return FilePath; }
        }

        IDomainLoginConfiguration ISecurityManager.DomainLoginConfiguration
        {
            get { return DomainLoginConfiguration; }
        }

        ISecurityUser ISecurityManager.AddUser(string name, byte[] password)
        {
            return AddUser(name, password);
        }

        void ISecurityManager.AddUser(ISecurityUser newUser)
        {
            AddUser(newUser);
        }

        bool ISecurityManager.RemoveUser(ISecurityUser securityUser)
        {
            return RemoveUser(securityUser);
        }

        bool ISecurityManager.AddGroup(ISecurityGroup securityGroup)
        {
            return AddGroup(securityGroup);
        }

        bool ISecurityManager.RemoveGroup(ISecurityGroup securityGroup)
        {
            return RemoveGroup(securityGroup);
        }

        /// <summary>
        /// Nothing is deferred at the start of initialization; all the work happens in EndInit.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            EndInit();
        }

        /// <summary>
        /// Loads from the default folder and file, then raises Initialized, so subscribers see the
        /// loaded data. Overrides should keep this order.
        /// </summary>
        protected virtual void EndInit()
        {
            Load(SecurityDirectoryPath, SecurityFile);
            FireInitialized();
        }

        /// <summary>
        /// Builds a new list on every access and leaves out users flagged as belonging to an
        /// invisible group. Changes to the returned list do not affect Users.
        /// </summary>
        protected List<ISecurityUser> VisibleUsers => users.Where(u => !u.BelongsToAnInvisibleGroup)
            .ToList();

        /// <summary>
        /// Performs a login in runtime with null on user name and password and shows 
        /// login-succeeded and login-failed dialogs.
        /// </summary>
        [Action(true,
            IsAsync = true,
            Name = "Login",
            ActionName = "Login",
            Image = "pack://application:,,,/Tools;component/Security/Resources/security_login.png",
            GroupName = "SecurityActionGroup",
            KeyPanelIsSupported = KeyPanelSupport.NotSupported,
            HeadlessIsSupported = HeadlessSupport.NotSupported,
            VNextMemberName = "LoginAsync")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public async Task LoginAsync()
        {
            // forward to UI thread
            if (PeldevioApplication.InvokeRequired)
            {
                // Re-enters this same method on the UI thread and awaits it, so the dialog is
                // always opened from the UI thread.
                await PeldevioApplication.InvokeAsync(LoginAsync);
            }
            else
            {
                // Only the domain configuration is set; user name and password are left unset, so
                // the dialog asks for both.
                await SecurityService.ShowLoginDialogAsync(new LoginParams { DomainLoginConfiguration = DomainLoginConfiguration });
            }
        }

        [Obsolete("Use LoginAsync() instead. For information on how to code with async/await, look at the following resources: https://blog.example/2012/02/async-and-await.html and https://learn.microsoft.com/en-us/dotnet/csharp/asynchronous-programming/")]
        public void Login()
        {
            // Blocks the caller until the UI thread has run Login, then returns without doing
            // anything more here.
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeSynchronized(Login);
                return;
            }

            // The empty parameters carry no name or password, so Login(ILoginParams) opens the
            // dialog.
            Login(new LoginParams());
        }

        /// <summary>
        /// Performs a login in runtime with null on user name and password.
        /// </summary>
        /// <param name="showLoginSucceededDialog">True if we are to show a login successful dialog.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public async Task LoginAsync(bool showLoginSucceededDialog)
        {
            // forward to UI thread
            if (PeldevioApplication.InvokeRequired)
            {
                // The flag is captured in the lambda, so the UI-thread call repeats the same
                // overload with the same argument.
                await PeldevioApplication.InvokeAsync(() => LoginAsync(showLoginSucceededDialog));
            }
            else
            {
                // Carries the succeeded-dialog flag and the domain configuration; the dialog asks
                // for the credentials.
                await SecurityService.ShowLoginDialogAsync(new LoginParams { ShowLoginSucceededDialog = showLoginSucceededDialog, DomainLoginConfiguration = DomainLoginConfiguration });
            }
        }

        [Obsolete("Use LoginAsync(bool showLoginSucceededDialog) instead. For information on how to code with async/await, look at the following resources: https://blog.example/2012/02/async-and-await.html and https://learn.microsoft.com/en-us/dotnet/csharp/asynchronous-programming/")]
        public void Login(bool showLoginSucceededDialog)
        {
            // Routed through Login(ILoginParams) without a name, so the dialog is shown. This
            // overload makes no UI thread check of its own.
            Login(new LoginParams { ShowLoginSucceededDialog = showLoginSucceededDialog });
        }

        /// <summary>
        /// Performs a login in runtime with null on user name and password.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public async Task LoginAsync(bool showLoginSucceededDialog, bool showLoginFailedDialog)
        {
            // forward to UI thread
            if (PeldevioApplication.InvokeRequired)
            {
                // Both dialog flags are captured so the UI-thread call repeats this overload
                // unchanged.
                await PeldevioApplication.InvokeAsync(() => LoginAsync(showLoginSucceededDialog, showLoginFailedDialog));
            }
            else
            {
                await SecurityService.ShowLoginDialogAsync(new LoginParams { ShowLoginSucceededDialog = showLoginSucceededDialog, ShowLoginFailedDialog = showLoginFailedDialog, DomainLoginConfiguration = DomainLoginConfiguration });
            }
        }

        [Obsolete("Use LoginAsync(bool showLoginSucceededDialog, bool showLoginFailedDialog) instead. For information on how to code with async/await, look at the following resources: https://blog.example/2012/02/async-and-await.html and https://learn.microsoft.com/en-us/dotnet/csharp/asynchronous-programming/")]
        public void Login(bool showLoginSucceededDialog, bool showLoginFailedDialog)
        {
            // Calls the synchronous dialog directly, with no UI thread check and without setting
            // the domain configuration.
            SecurityService.ShowLoginDialog(new LoginParams { ShowLoginSucceededDialog = showLoginSucceededDialog, ShowLoginFailedDialog = showLoginFailedDialog });
        }

        /// <summary>
        /// Performs a login in runtime with the specified user name and null password.
        /// </summary>
        /// <param name="userName">User name for the login user.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public async Task LoginAsync(string userName)
        {
            // forward to UI thread
            if (PeldevioApplication.InvokeRequired)
            {
                // The user name is captured so the UI-thread call repeats this overload unchanged.
                await PeldevioApplication.InvokeAsync(() => LoginAsync(userName));
            }
            else
            {
                // The name is prefilled and the password-change option is turned off.
                await SecurityService.ShowLoginDialogAsync(new LoginParams { UserName = userName, ShowPasswordChangeOption = false, DomainLoginConfiguration = DomainLoginConfiguration });
            }
        }

        [Obsolete("Use LoginAsync(string userName) instead. For information on how to code with async/await, look at the following resources: https://blog.example/2012/02/async-and-await.html and https://learn.microsoft.com/en-us/dotnet/csharp/asynchronous-programming/")]
        public void Login(string userName)
        {
            // With no password set, Login(ILoginParams) opens the dialog with the name prefilled
            // and the password-change option off.
            Login(new LoginParams { UserName = userName, ShowPasswordChangeOption = false });
        }

        /// <summary>
        /// Performs a login in runtime with the specified user name and null password.
        /// </summary>
        /// <param name="userName">User name for the login user.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public async Task LoginAsync(string userName, bool showLoginSucceededDialog)
        {
            // forward to UI thread
            if (PeldevioApplication.InvokeRequired)
            {
                await PeldevioApplication.InvokeAsync(() => LoginAsync(userName, showLoginSucceededDialog));
            }
            else
            {
                // Same as the name-only overload, plus the succeeded-dialog flag.
                await SecurityService.ShowLoginDialogAsync(new LoginParams { UserName = userName, ShowLoginSucceededDialog = showLoginSucceededDialog, ShowPasswordChangeOption = false, DomainLoginConfiguration = DomainLoginConfiguration });
            }
        }

        [Obsolete("Use LoginAsync(string userName, bool showLoginSucceededDialog) instead. For information on how to code with async/await, look at the following resources: https://blog.example/2012/02/async-and-await.html and https://learn.microsoft.com/en-us/dotnet/csharp/asynchronous-programming/")]
        public void Login(string userName, bool showLoginSucceededDialog)
        {
            // With no password, this still ends at the dialog through Login(ILoginParams).
            Login(new LoginParams { UserName = userName, ShowLoginSucceededDialog = showLoginSucceededDialog, ShowPasswordChangeOption = false });
        }

        /// <summary>
        /// Performs a login in runtime with the specified user name and null password.
        /// </summary>
        /// <param name="userName">User name for the login user.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public async Task LoginAsync(string userName, bool showLoginSucceededDialog, bool showLoginFailedDialog)
        {
            // forward to UI thread
            if (PeldevioApplication.InvokeRequired)
            {
                await PeldevioApplication.InvokeAsync(() => LoginAsync(userName, showLoginSucceededDialog, showLoginFailedDialog));
            }
            else
            {
                // Carries the name and both dialog flags. ShowPasswordChangeOption is not set by
                // this overload.
                await SecurityService.ShowLoginDialogAsync(new LoginParams { UserName = userName, ShowLoginSucceededDialog = showLoginSucceededDialog, ShowLoginFailedDialog = showLoginFailedDialog, DomainLoginConfiguration = DomainLoginConfiguration });
            }
        }

        [Obsolete("Use LoginAsync(string userName, bool showLoginSucceededDialog, bool showLoginFailedDialog) instead. For information on how to code with async/await, look at the following resources: https://blog.example/2012/02/async-and-await.html and https://learn.microsoft.com/en-us/dotnet/csharp/asynchronous-programming/")]
        public void Login(string userName, bool showLoginSucceededDialog, bool showLoginFailedDialog)
        {
            // Shows the dialog directly with no UI thread check. Neither ShowPasswordChangeOption
            // nor the domain configuration is set here.
            SecurityService.ShowLoginDialog(new LoginParams { UserName = userName, ShowLoginSucceededDialog = showLoginSucceededDialog, ShowLoginFailedDialog = showLoginFailedDialog });
        }

        /// <summary>
        /// Performs a login in runtime with the specified user name and password.
        /// </summary>
        /// <param name="userName">User name for the login user.</param>
        /// <param name="password">Password for the login user.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public async Task LoginAsync(string userName, string password)
        {
            // forward to UI thread
            if (PeldevioApplication.InvokeRequired)
            {
                await PeldevioApplication.InvokeAsync(() => LoginAsync(userName, password));
            }
            else
            {
                // Even with both name and password given, the async overloads go to the dialog
                // call and pass the credentials along. Only LoginAsync(ILoginParams) logs in
                // without a dialog.
                await SecurityService.ShowLoginDialogAsync(new LoginParams { UserName = userName, Password = password, DomainLoginConfiguration = DomainLoginConfiguration });
            }
        }

        [Obsolete("Use LoginAsync(string userName, string password) instead. For information on how to code with async/await, look at the following resources: https://blog.example/2012/02/async-and-await.html and https://learn.microsoft.com/en-us/dotnet/csharp/asynchronous-programming/")]
        public void Login(string userName, string password)
        {
            // With both values non-empty, Login(ILoginParams) calls LoginUser directly instead of
            // opening the dialog.
            Login(new LoginParams { UserName = userName, Password = password });
        }

        /// <summary>
        /// Performs a login in runtime with the specified user name and password.
        /// </summary>
        /// <param name="userName">User name for the login user.</param>
        /// <param name="password">Password for the login user.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public async Task LoginAsync(string userName, string password, bool showLoginSucceededDialog)
        {
            // forward to UI thread
            if (PeldevioApplication.InvokeRequired)
            {
                await PeldevioApplication.InvokeAsync(() => LoginAsync(userName, password, showLoginSucceededDialog));
            }
            else
            {
                // Passes the name, password, succeeded-dialog flag and domain configuration on to
                // the dialog call.
                await SecurityService.ShowLoginDialogAsync(new LoginParams { UserName = userName, Password = password, ShowLoginSucceededDialog = showLoginSucceededDialog, DomainLoginConfiguration = DomainLoginConfiguration });
            }
        }

        [Obsolete("Use LoginAsync(string userName, string password, bool showLoginSucceededDialog) instead. For information on how to code with async/await, look at the following resources: https://blog.example/2012/02/async-and-await.html and https://learn.microsoft.com/en-us/dotnet/csharp/asynchronous-programming/")]
        public void Login(string userName, string password, bool showLoginSucceededDialog)
        {
            // Non-empty credentials make Login(ILoginParams) log in directly. An empty password
            // falls back to the dialog.
            Login(new LoginParams { UserName = userName, Password = password, ShowLoginSucceededDialog = showLoginSucceededDialog });
        }

        /// <summary>
        /// Performs a login in runtime with the specified user name and password.
        /// </summary>
        /// <param name="userName">User name for the login user.</param>
        /// <param name="password">Password for the login user.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public async Task LoginAsync(string userName, string password, bool showLoginSucceededDialog, bool showLoginFailedDialog)
        {
            // forward to UI thread
            if (PeldevioApplication.InvokeRequired)
            {
                await PeldevioApplication.InvokeAsync(() => LoginAsync(userName, password, showLoginSucceededDialog, showLoginFailedDialog));
            }
            else
            {
                // Passes everything, including both dialog flags, on to the dialog call.
                await SecurityService.ShowLoginDialogAsync(new LoginParams { UserName = userName, Password = password, ShowLoginSucceededDialog = showLoginSucceededDialog, ShowLoginFailedDialog = showLoginFailedDialog, DomainLoginConfiguration = DomainLoginConfiguration });
            }
        }

        [Obsolete("Use LoginAsync(string userName, string password, bool showLoginSucceededDialog, bool showLoginFailedDialog) instead. For information on how to code with async/await, look at the following resources: https://blog.example/2012/02/async-and-await.html and https://learn.microsoft.com/en-us/dotnet/csharp/asynchronous-programming/")]
        public void Login(string userName, string password, bool showLoginSucceededDialog, bool showLoginFailedDialog)
        {
            // Goes through Login(ILoginParams), which picks between a direct login and the dialog.
            Login(new LoginParams { UserName = userName, Password = password, ShowLoginSucceededDialog = showLoginSucceededDialog, ShowLoginFailedDialog = showLoginFailedDialog });
        }

        /// <summary>
        /// Performs a login in runtime with the specified login-dialog parameters.
        /// </summary>
        /// <param name="loginParams">A LoginParams object.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public async Task LoginAsync(ILoginParams loginParams)
        {
            // A null argument fails the assertion before any service call is made.
            Assert.IsNotNull(loginParams, $"Argument {nameof(loginParams)} may not be null");

            // If either value is null or empty, the dialog opens with the given parameters; a name
            // with an empty password still shows it. Otherwise LoginUser runs synchronously with
            // both dialog flags. This overload does not switch to the UI thread.
            if (string.IsNullOrEmpty(loginParams.UserName) || string.IsNullOrEmpty(loginParams.Password))
            {
                // open up dialog
                await SecurityService.ShowLoginDialogAsync(loginParams);
            }
            else
            {
                // existing login function
                SecurityService.LoginUser(loginParams.UserName, loginParams.Password, loginParams.ShowLoginSucceededDialog, loginParams.ShowLoginFailedDialog);
            }
        }

        [Obsolete("Use LoginAsync(ILoginParams loginParams) instead. For information on how to code with async/await, look at the following resources: https://blog.example/2012/02/async-and-await.html and https://learn.microsoft.com/en-us/dotnet/csharp/asynchronous-programming/")]
        public void Login(ILoginParams loginParams)
        {
            // A null argument fails the assertion before any service call is made.
            Assert.IsNotNull(loginParams, $"Argument {nameof(loginParams)} may not be null");

            // Same choice as the async version, but it uses the synchronous dialog call.
            if (string.IsNullOrEmpty(loginParams.UserName) || string.IsNullOrEmpty(loginParams.Password))
            {
                // open up dialog
                SecurityService.ShowLoginDialog(loginParams);
            }
            else
            {
                // existing login function
                SecurityService.LoginUser(loginParams.UserName, loginParams.Password, loginParams.ShowLoginSucceededDialog, loginParams.ShowLoginFailedDialog);
            }
        }

        /// <summary>
        /// Logs out a user and also fires change user event if the user is changed.
        /// </summary>
        [Action(IsAsync = true,
            Name = "Logout",
            ActionName = "Logout",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/security_logout.png",
            GroupName = "SecurityActionGroup",
            KeyPanelIsSupported = KeyPanelSupport.NotSupported,
            HeadlessIsSupported = HeadlessSupport.NotSupported,
            VNextMemberName = "LogoutAsync")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public async Task LogoutAsync()
        {
            // Shows the logout-succeeded dialog by default.
            await LogoutAsync(true);
        }

        [Obsolete("Use LogoutAsync() instead. For information on how to code with async/await, look at the following resources: https://blog.example/2012/02/async-and-await.html and https://learn.microsoft.com/en-us/dotnet/csharp/asynchronous-programming/")]
        public void Logout()
        {
            // Shows the logout-succeeded dialog by default.
            Logout(true);
        }

        /// <summary>
        /// Logs out a user and also fires change user event if the user is changed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public async Task LogoutAsync(bool showLogoutSucceededDialog)
        {
            // Threading is left to the service; there is no UI thread check here.
            await SecurityService.LogoutUserAsync(showLogoutSucceededDialog);
        }

        [Obsolete("Use LogoutAsync(bool showLogoutSucceededDialog) instead. For information on how to code with async/await, look at the following resources: https://blog.example/2012/02/async-and-await.html and https://learn.microsoft.com/en-us/dotnet/csharp/asynchronous-programming/")]
        public void Logout(bool showLogoutSucceededDialog)
        {
            // Synchronous counterpart that makes no UI thread check here either.
            SecurityService.LogoutUser(showLogoutSucceededDialog);
        }

        /// <summary>
        /// Shows the users dialog.
        /// </summary>
        [Action(Name = "ShowUsersDialog",
            ActionName = "Show Users Dialog",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/Security_options.png",
            GroupName = "SecurityActionGroup",
            FeatureType = typeof(ShowUsersDialogActionFeature),
            KeyPanelIsSupported = KeyPanelSupport.NotSupported,
            HeadlessIsSupported = HeadlessSupport.NotSupported)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ShowUsersDialog()
        {
            // forward to UI thread
            if (PeldevioApplication.InvokeRequired)
            {
                // Blocks until the UI thread has shown and closed the dialog, then returns.
                PeldevioApplication.InvokeSynchronized(ShowUsersDialog);
                return;
            }

            // The modal form is disposed as soon as it closes.
            using (UsersForm usersForm = new UsersForm())
            {
                usersForm.ShowDialog();
            }

            // Saved after every close of the dialog, however it was closed.
            Save(SecurityDirectoryPath, securityFile);
        }

        /// <summary>
        /// Shows the domain login configuration wizard dialog.
        /// </summary>
        [Action(Name = "ShowDomainLoginConfigurationWizard",
            ActionName = "Show Domain Login Configuration Wizard",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/Security_options.png",
            GroupName = "SecurityActionGroup",
            FeatureType = typeof(ShowDomainLoginConfigurationWizardActionFeature),
            KeyPanelIsSupported = KeyPanelSupport.NotSupported,
            HeadlessIsSupported = HeadlessSupport.NotSupported)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public async Task ShowDomainLoginConfigurationWizard()
        {
            // forward to UI thread
            if (PeldevioApplication.InvokeRequired)
            {
                // Awaits the same method re-run on the UI thread.
                await PeldevioApplication.InvokeAsync(() => ShowDomainLoginConfigurationWizard());
            }
            else
            {
                using (var domainLoginConfigurationWizardForm = new DomainLoginConfigurationWizardForm())
                {
                    DialogResult result = domainLoginConfigurationWizardForm.ShowDialog();

                    // Only a confirmed wizard saves. The file is written before the logout, and
                    // the logout runs without the succeeded dialog.
                    if (result == DialogResult.OK)
                    {
                        Save(SecurityDirectoryPath, securityFile);

                        await LogoutAsync(false);
                    }
                }
            }
        }

        /// <summary>
        /// Imports user account from an external location.
        /// </summary>
        [Action(Name = "ImportUserAccounts",
            ActionName = "Import user accounts",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/Security_options.png",
            GroupName = "SecurityActionGroup",
            EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels.ImportUserAccountViewModel, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
            FeatureType = typeof(ImportUserAccountsActionFeature),
            KeyPanelIsSupported = KeyPanelSupport.NotSupported,
            HeadlessIsSupported = HeadlessSupport.NotSupported)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ImportUsers(ExportLocation userAccountLocationParameter = ExportLocation.Internal)
        {
            // Hands the chosen location, Internal by default, to the lazily resolved import
            // service.
            _importUser.Value.Export(userAccountLocationParameter);
        }

        /// <summary>
        /// Exports user account to an external location.
        /// </summary>
        [Action(Name = "ExportUserAccounts",
            ActionName = "Export user accounts",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/Security_options.png",
            GroupName = "SecurityActionGroup",
            EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels.ExportUserAccountViewModel, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
            FeatureType = typeof(ExportUserAccountsActionFeature),
            KeyPanelIsSupported = KeyPanelSupport.NotSupported,
            HeadlessIsSupported = HeadlessSupport.NotSupported)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ExportUsers(ExportLocation userAccountLocationParameter = ExportLocation.Internal)
        {
            // Hands the chosen location, Internal by default, to the lazily resolved export
            // service.
            _exportUser.Value.Export(userAccountLocationParameter);
        }

        /// <summary>
        /// Shows the change password dialog.
        /// </summary>
        [Action(Name = "ChangePassword",
            ActionName = "Change Password",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/security_options.png",
            GroupName = "SecurityActionGroup",
            KeyPanelIsSupported = KeyPanelSupport.NotSupported,
            HeadlessIsSupported = HeadlessSupport.NotSupported)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ChangePassword()
        {
            // Nothing happens without a logged-in user. The check runs before the UI thread switch
            // and again when the method is re-run on the UI thread.
            if (string.IsNullOrEmpty(CurrentUser)) return;

            // forward to UI thread
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeSynchronized(ChangePassword);
                return;
            }

            DialogResult result;
            // The form is opened for the current user and disposed before its result is evaluated.
            using (var changePasswordForm = new LoginChangePasswordForm(CurrentUser, false))
            {
                result = changePasswordForm.ShowDialog();
            }

            // The security file is saved only when the dialog is confirmed.
            if (result == DialogResult.OK)
            {
                Save(SecurityDirectoryPath, securityFile);
            }
        }

        #endregion
    }
}
