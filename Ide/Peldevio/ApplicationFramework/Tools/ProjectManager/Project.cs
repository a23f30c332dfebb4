/*
 * Holds the settings and working state of a project as instance fields, alongside a few constants
 * and static members, and declares no methods of its own. Many fields are plain backing values
 * that start at the language defaults (false, zero, null). A few are service handles or
 * collections marked readonly, so their references are fixed once construction ends. Events are
 * declared private, so only the class itself can subscribe to or raise them.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using Core.Api.Feature;
    using Core.Api.ProjectOutput;
    using Core.Api.ProjectTarget;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Storage.Common;
    using Peldevio.ApplicationFramework.Storage.Settings;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Build;
    using VNextOverwriteFiles = Peldevio.ApplicationFramework.Interfaces.OverwriteFilesEnum;
    using Peldevio.ApplicationFramework.Interfaces.NuGetPackages;
    using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
    using Peldevio.ApplicationFramework.Tools.Controls;
    using Core.Api.Extensions;
    using BindingFlags = System.Reflection.BindingFlags;
    using Control = System.Windows.Forms.Control;
    using DataFormats = System.Windows.Forms.DataFormats;
    using DataObject = System.Windows.Forms.DataObject;
    using Path = System.IO.Path;
    using PropertyChangingEventArgs = Peldevio.ApplicationFramework.Interfaces.Events.PropertyChangingEventArgs;

    [PropertyPage("Peldevio.ApplicationFramework.Controls.PropertySheet.Views.DisplayPanelPropertyPageView, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "DisplayPanelPropertyPageTitle")]
    [PropertyPage("Peldevio.ApplicationFramework.Tools.Transfer.PropertyPages.ProjectTransferPropertyPage, TransferClientToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "ProjectTransferPropertyPageTitle")]
    [PropertyPage("Peldevio.ApplicationFramework.Tools.Storage.PropertyPages.StorageProviderPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "StorageProviderPropertyPageTitle")]
    [PropertyPage("Peldevio.ApplicationFramework.Tools.Ribbon.PropertyPages.AlarmButtonPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "AlarmButtonPropertyPageTitle")]
    [PropertyPage("Peldevio.ApplicationFramework.Tools.Ribbon.PropertyPages.InputDelayPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "InputDelayPropertyPageTitle")]
    [PropertyPage("Peldevio.ApplicationFramework.Tools.Ribbon.PropertyPages.VirtualKeyboardPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "VirtualKeyboardPropertyPageTitle")]
    public partial class Project : ProjectItem, IProject, INotifyPropertyChanged, IDynamicPropertyPageSource<IProject>, IProjectTreeItem, IAdditionalStorage
    {
        /// <summary>
        /// A compile-time constant, so its text is copied into every place in this assembly that
        /// uses it.
        /// </summary>
        private const string SqliteDatabase = "SQLite Database";

        /// <summary>
        /// The verbatim string keeps the backslashes literal; without the @ each would need
        /// escaping. The path is relative to the SYSTEM hive, so a caller must open it under
        /// HKEY_LOCAL_MACHINE.
        /// </summary>
        private const string ControlSetTimeZoneInformation =
            @"SYSTEM\CurrentControlSet\Control\TimeZoneInformation";

        /// <summary>
        /// Static, so all Project instances share one logger. In a static field initializer
        /// GetCurrentMethod returns the type initializer, whose DeclaringType is Project, so log
        /// entries are named after this class.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(
            System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private string buildDirectory;

        private bool buildFirmwareImage;

        private ITargetService targetService;

        private ScreenBorderStyle screenBorder;

        private bool breadCrumbBarVisible;

        private IKeyboardLayoutInfo onScreenKeyboardLayout;

        private IOnScreenKeyboardSizeProperties onScreenKeyboardSize;

        private string captionBarText;

        private Point windowPosition;

        private IFtpServerSettings ftpServerSettings;

        private Version compilerVersion;

        private Guid id;

        private BindingList<IReferencedAssemblyInfo> referencedAssemblies;

        private DirectoryHelper directoryHelper;

        private FileHelper fileHelper;

        private ITerminal terminal;
        /// <summary>
        /// A Mutex is owned by the thread that acquires it and must be released on that same
        /// thread, or ReleaseMutex throws; it also wraps an operating-system handle.
        /// </summary>
        private Mutex buildMutex;

        private IVncServerSettings vncServerSettings;

        private IDateTimeEditService dateTimeEditService;

        /// <summary>
        /// With private events only this class can attach handlers; the backing delegate is null
        /// while nothing is subscribed, so raising code must check for null first.
        /// </summary>
        private event EventHandler<PropertyChangingEventArgs> PropertyChanging;
        private event EventHandler<ReferencedAssemblyEventArg> ReferenceAdded;
        private event EventHandler<ReferencedAssemblyEventArg> ReferenceRemoved;
        private event EventHandler ReferencedAssembliesChanged;

        private Guid targetId;
        private string compilerType;
        private string availableLanguages;
        private BindingList<IPriorityRow> systemPriorities;
        private BindingList<IPriorityRow> productionPriorities;
        /// <summary>
        /// VNextOverwriteFiles is the using alias for OverwriteFilesEnum, declared at the top of
        /// the namespace.
        /// </summary>
        private VNextOverwriteFiles overwriteFiles;
        private bool isRunTimeProtectionChanging;
        /// <summary>
        /// Starts as an empty list rather than null, so it can be read or appended to straight
        /// after construction unless it is later reassigned.
        /// </summary>
        private List<string> mobileAppsRemoved = new List<string>();
        private int caretStyle;
        private ITemplateScreen templateScreen;
        private ITemplateProjectSettings templateProjectSettings;
        /// <summary>
        /// These readonly handles have no initializer here, so they can only be set in a
        /// constructor and keep that reference for the object's lifetime; any left unset stays
        /// null.
        /// </summary>
        private readonly Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Common.Serialization.Encryption.IEncryptionStrategyFactory> encryptionStrategyFactory;
        private readonly Core.Api.Utilities.ILazy<IStorageService> storageService;
        private readonly Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.ISystemGenerationService> systemGenerationService;
        private readonly Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IBuildService> buildService;
        private readonly Core.Api.Utilities.ILazy<IFeatureSecurityServiceIde> featureSecurityService; 
        private readonly Core.Api.Utilities.ILazy<IIDEOptionsService> optionsService;
        private IStorageProviderSettings localProviderSettings;
        private bool includeUnknownUsers;
        private int sessionTimeoutInMinutes;
        private bool autoLogoutOnProjectTransfer;
        private bool useSecure32Bit;
        private bool saveSettingsToRegistry;
        private bool stopPlcAfterDeviceXferComplete;
        private int runTimeProtection;
        private bool useGeneralAuthentication;
        private bool useRuntimeAuthentication;
        private WarningsBehavior warningsBehavior;
        private bool enableWarningsAsError;
        private string additionalSafetyCompilerParameters;
        private bool allowStartWithoutSecurity;
        private string trustedAppsAddress;
        private NuGetPackageSources packageSources;
        private ObservableCollection<IPackageReference> packageReferences;
        private bool enableAppSecurity;
        private bool exportSecurity;
        /// <summary>
        /// Written with fully qualified type names, so no extra using directive is needed for the
        /// SystemRequirements and Runtime namespaces.
        /// </summary>
        private Peldevio.ApplicationFramework.Interfaces.SystemRequirements.ISystemRequirements systemRequirements;
        private Peldevio.ApplicationFramework.Interfaces.Runtime.GraphicsQualityMode graphicsQualityMode;

        private bool enableUserBasedSecurity;
        private bool singleSignOn;
        private bool createDeviceLogFile;
        private int centralManagementPort;
        private int caretBlinkRate;
        private bool isSecState;
        private string projectTimeZone;

        /// <summary>
        /// Readonly without an initializer, so it must be created in a constructor. The reference
        /// stays fixed afterwards, though items can still be added to and removed from the list.
        /// </summary>
        private readonly BindingList<FeatureDependency> featureDependencies;

        /// <summary>
        /// Created along with the object and never replaced; callers change its contents, not the
        /// reference.
        /// </summary>
        private readonly List<IExtensionSettings> extensions = new List<IExtensionSettings>();

        #region Others...
        private bool isSufExtendedFeatureSetEnabled;
        private double designCanvasSizeThreshold;
        /// <summary>
        /// Maps each serial port to a mode, so a port can appear at most once; assigning an
        /// existing key through the indexer replaces its mode.
        /// </summary>
        private IDictionary<ComPort, PortMode> portModes;

        private bool allowRuntimeLegacyCryptoEncryption;
        private bool allowAutomaticComponentMigration;
        private string defaultLogger;
        private int memoryPressureMode;
        private int taskPressureMode;
        private bool memoryManagementEnabled;
        private int handlePressureThreshold;
        /// <summary>
        /// Stored as long, unlike the int pressure settings next to it, so values above
        /// 2,147,483,647 fit without overflow.
        /// </summary>
        private long virtualMemoryPressureThreshold;
        private bool useGoogleMapRouting;
        private string applicationBundleId;

        private bool useActivationCode;

        // Backing fields the partials read under these names (no declared field of Project.cs fits).
        private string rbp; // StartupObject
        private bool rbq; // BuildError
        private Guid rci; // TemplateProjectGuid
        private string rcj; // AlarmButtonShowScreenTarget
        private string rck; // BeShellMenuPassword
        /// <summary>
        /// Fourteen bool fields declared on one line, each starting as false.
        /// </summary>
        private bool rdc, rde, rdf, rdh, rdi, rdy, rdz, rea, red, rei, rel, rem, req, ret;
        /// <summary>
        /// Five int fields, each starting at zero until assigned.
        /// </summary>
        private int rdg, reb, rec, reo, rep;
        private double rej; // BacklightTimeout
        private string ree; // CoreApiVersion
        /// <summary>
        /// Null until assigned, so readers must allow for a missing list.
        /// </summary>
        private List<string> visibleLanguageColumns;
        private int generationNumber;
        private int inputDelay;
        /// <summary>
        /// Eight flags in one declaration, each defaulting to false.
        /// </summary>
        private bool isConvertedFrom2x, isGcServerMode, isMultiLanguageTextIdsEnabled, isOnScreenKeyboardEnabled,
            isPasswordEnabledOnTarget, isRememberZipPasswordEnable, screenCacheDefault, showErrorUnsupportedAlarmDistributionSettings;
        /// <summary>
        /// Both strings start as null, not empty, until set.
        /// </summary>
        private string passwordForZip, targetPasswordForTransfer;
        /// <summary>
        /// Private, like the other events, so only this class can raise it or attach handlers.
        /// </summary>
        private event EventHandler multiLanguageTextIDsEnabledChanged;
        /// <summary>
        /// Static readonly with no initializer, so it can only be assigned in the static
        /// constructor. The one list is then shared by every Project instance.
        /// </summary>
        private static readonly List<IDynamicPropertyPageInfoSource<IProject>> projectComponentsPropertyPageInfoSources;

        #endregion
    }
}
