/*
 * Holds a project's editable settings. The static constructor registers property-page entries with
 * visibility predicates, and the constructors resolve services from ServiceContainerCF and assign
 * defaults. Most setters compare the new value with the stored one and call FireItemChanged only
 * when it differs; some fire on every assignment. Helper objects, lists and the target service are
 * created or fetched the first time they are read and then cached. The platform and platform
 * version are not stored here: they are read from the target service's current target and written
 * by asking that service for a matching target.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using log4net;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Keyboard;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.NuGetPackages;
using Peldevio.ApplicationFramework.Interfaces.Runtime;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using Core.Api.Feature;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Settings;
using Core.Api.Extensions;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Represents project settings.
    /// </summary>
    public partial class Project : ProjectItem, IProject, INotifyPropertyChanged
    {
        static Project()
        {
            projectComponentsPropertyPageInfoSources = new List<IDynamicPropertyPageInfoSource<IProject>>();
            // This predicate returns false for every project, whatever its platform.
            Func<IProject, bool> hiddenPage = delegate { return false; };
            // True only when the project's current target platform is Handheld, so these entries
            // depend on CurrentTargetPlatform, which the target service resolves.
            Func<IProject, bool> handheldPage = p => p.CurrentTargetPlatform == TargetPlatform.Handheld;
            ProjectInfoSources.Add(new DynamicPropertyPageInfoSource<IProject>(handheldPage, string.Empty, "DisplayPanelPropertyPageTitle", true));
            ProjectInfoSources.Add(new DynamicPropertyPageInfoSource<IProject>(handheldPage, string.Empty, "KeyboardPageTitle", false));
            ProjectInfoSources.Add(new DynamicPropertyPageInfoSource<IProject>(hiddenPage, string.Empty, "ProjectTransferPropertyPageTitle", false));
            ProjectInfoSources.Add(new DynamicPropertyPageInfoSource<IProject>(p => p.CurrentTargetPlatform == TargetPlatform.Handheld, string.Empty, "TouchBeepAndKeyBeepPropertyPageTitle", false));
            ProjectInfoSources.Add(new DynamicPropertyPageInfoSource<IProject>(p => false, string.Empty, "StorageProviderPropertyPageTitle", false));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Project"/> class.
        /// </summary>
        public Project()
            : this(
                ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>(),
                ServiceContainerCF.GetService<IProjectDefaultSettingsService>(),
                ServiceContainerCF.GetServiceLazy<IStorageService>(),
                ServiceContainerCF.GetServiceLazy<ISystemGenerationService>(),
                ServiceContainerCF.GetServiceLazy<IBuildService>(),
                ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>(),
                ServiceContainerCF.GetServiceLazy<IIDEOptionsService>(),
                ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Project"/> class.
        /// </summary>
        public Project(ILazy<IEncryptionStrategyFactory> encryptionStrategyFactoryIde,
            IProjectDefaultSettingsService projectDefaultSettingsService,
            ILazy<IStorageService> storageService,
            ILazy<ISystemGenerationService> systemGenerationService,
            ILazy<IBuildService> buildService,
            ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde,
            ILazy<IIDEOptionsService> ideOptionsService,
            ILazy<IProjectManager> projectManager) : base(string.Empty, projectManager)
        {
            // Only these dependencies are asserted; the encryption strategy factory and the
            // project manager go to their destinations without a check.
            Assert.IsNotNull(projectDefaultSettingsService);
            Assert.IsNotNull(storageService);
            Assert.IsNotNull(systemGenerationService);
            Assert.IsNotNull(buildService);
            Assert.IsNotNull(featureSecurityServiceIde);
            Assert.IsNotNull(ideOptionsService);

            this.encryptionStrategyFactory = encryptionStrategyFactoryIde;
            this.storageService = storageService;
            this.systemGenerationService = systemGenerationService;
            this.buildService = buildService;
            this.featureSecurityService = featureSecurityServiceIde;
            this.optionsService = ideOptionsService;
            // Subscriptions are made before the defaults below are assigned, and after the service
            // fields are set.
            this.SubscribeToEvents();

            // Default Automatic Screen Off Settings
            AutomaticallyTurnOfBacklight = projectDefaultSettingsService.AutomaticallyTurnOfBacklight;
            // Default backlight timeout for a new project.
            BacklightTimeout = 30;

            KeyBeep = true;
            TouchBeep = true;

            // Time-related settings start from the values set by ResetTimeSettings.
            this.ResetTimeSettings();

            // InputDelay
            this.inputDelay = 100;

            // An all-zero version until a real compiler version is assigned.
            this.compilerVersion = new Version(0, 0, 0, 0);
            // Assigned to the field, not the property, so no FireItemChanged is raised while the
            // object is still being built.
            this.generationNumber = 8;

            ExpirationWarningDays = 90;
            AssemblyVersion = string.Empty;

            IsLoaded = false;
            // A new project shows only the BasicLanguage column in the variables table.
            this.visibleLanguageColumns = new List<string> { "BasicLanguage" };
            TemplateProjectFileTicks = 0;

            // FeatureDependencies has no setter, so this constructor is the only place the list is
            // created; later code can only change its contents.
            FeatureDependencies = new BindingList<FeatureDependency>();
            this.onScreenKeyboardSize = new OnScreenKeyboardSizeProperties();

            // Warning behavior default setting
            this.warningsBehavior = WarningsBehavior.ShowNotificationsForNewWarningsOnly;
            this.packageSources = NuGetPackageSources.MicrosoftAndPeldevioSoftwareInOneFeed;

            // Goes through SetStorageProviderSettings directly rather than the
            // StorageProviderSettings setter, so building the default raises no FireItemChanged.
            this.SetStorageProviderSettings(this.CreateDefaultStorageProviderSettings());
        }

        /// <summary>
        /// Gets or sets the target service.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITargetService TargetService
        {
            // Fetched on first read and cached; if GetServiceSafe returns null, the lookup is
            // tried again on the next read. The setter ignores any value it is given.
            get => this.targetService ?? (this.targetService = ProjectItem.GetServiceSafe<ITargetService>());
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the DirectoryHelper.
        /// Can be changed from outside for testing.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DirectoryHelper DirectoryHelper
        {
            // Created on first read. A test can inject its own helper, and assigning null makes
            // the next read create a fresh one.
            get => this.directoryHelper ?? (this.directoryHelper = new DirectoryHelper());
            set => this.directoryHelper = value;
        }

        /// <summary>
        /// Gets or sets the FileHelper.
        /// Can be changed from outside for testing.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FileHelper FileHelper
        {
            // Same lazy pattern as DirectoryHelper: created on first read, replaceable, and
            // recreated after a null is assigned.
            get => this.fileHelper ?? (this.fileHelper = new FileHelper());
            set => this.fileHelper = value;
        }

        /// <summary>
        /// Gets or sets the generation number.
        /// </summary>
        public int GenerationNumber
        {
            get => this.generationNumber;
            set
            {
                // Returning early on an equal value keeps FireItemChanged from firing when nothing
                // changed.
                if (this.generationNumber == value)
                {
                    return;
                }

                this.generationNumber = value;
                this.FireItemChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the project was converted from  2.x.
        /// </summary>
        public bool IsConvertedFrom2x
        {
            get => this.isConvertedFrom2x;
            set
            {
                if (this.isConvertedFrom2x == value)
                {
                    return;
                }

                this.isConvertedFrom2x = value;
                this.FireItemChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether an error will be displayed if unsupported alarm distribution settings are set.
        /// </summary>
        public bool ShowErrorUnsupportedAlarmDistributionSettings
        {
            get => this.showErrorUnsupportedAlarmDistributionSettings;
            set
            {
                if (this.showErrorUnsupportedAlarmDistributionSettings == value)
                {
                    return;
                }

                this.showErrorUnsupportedAlarmDistributionSettings = value;
                this.FireItemChanged();
            }
        }

        public ISystemRequirements SystemRequirements
        {
            // Returns a default SystemRequirements object created on first read.
            get => this.systemRequirements ?? (this.systemRequirements = new ProjectConfiguration.PropertyPages.SystemRequirements.SystemRequirements());
            set
            {
                // The handler is removed from the previous object so that it no longer reports
                // changes to this project.
                if (systemRequirements != null)
                {
                    this.systemRequirements.PropertyChanged -= this.OnProjectSettingsChanged;
                }

                this.systemRequirements = value;
                // The value must not be null, because the handler is attached to it without a
                // check; after this, every PropertyChanged on the new object reaches
                // OnProjectSettingsChanged.
                this.systemRequirements.PropertyChanged += this.OnProjectSettingsChanged;
            }
        }

        public GraphicsQualityMode GraphicsQualityMode
        {
            get => this.graphicsQualityMode;

            set
            {
                if (this.graphicsQualityMode == value)
                {
                    return;
                }

                this.graphicsQualityMode = value;
                this.FireItemChanged();
            }
        }

        public bool IsOnScreenKeyboardEnabled
        {
            get => this.isOnScreenKeyboardEnabled;

            set
            {
                // There is no equality check, so every assignment fires FireItemChanged, even one
                // that repeats the current value.
                this.isOnScreenKeyboardEnabled = value;
                this.FireItemChanged();
            }
        }

        public IOnScreenKeyboardSizeProperties OnScreenKeyboardSizeProperties
        {
            get => this.onScreenKeyboardSize;

            set
            {
                this.onScreenKeyboardSize = value;
                this.FireItemChanged();
            }
        }

        public bool IsMultiLanguageTextIdsEnabled
        {
            get => this.isMultiLanguageTextIdsEnabled;
            set
            {
                this.isMultiLanguageTextIdsEnabled = value;
                this.FireItemChanged();
                // Runs after the change notification on every assignment, whether the flag is
                // turned on or off.
                this.AddTextCategory();
            }
        }

        public string KeyboardLayoutName
        {
            // The name is taken from the current KeyboardLayout; setting it resolves a layout by
            // name through the keyboard helper and replaces KeyboardLayout.
            get => this.KeyboardLayout.Name;
            set => this.KeyboardLayout = KeyboardHelperFactory.KeyboardHelper.GetKeyboardLayout(value);
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public IStorageProviderSettings StorageProviderSettings
        {
            get => this.localProviderSettings;
            set
            {
                // SetStorageProviderSettings stores the value; this setter only adds the change
                // notification, which the constructor path leaves out.
                this.SetStorageProviderSettings(value);
                this.FireItemChanged();
            }
        }

        /// <summary>
        /// Gets or sets the referenced assemblies.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual BindingList<IReferencedAssemblyInfo> ReferencedAssemblies
        {
            // An empty list is created on first read; assigning null makes the next read create a
            // new empty list. Replacing the list raises no change notification.
            get => this.referencedAssemblies ?? (this.referencedAssemblies = new BindingList<IReferencedAssemblyInfo>());
            set => this.referencedAssemblies = value;
        }

        /// <summary>
        /// Gets or sets the file transfer commands.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual BindingList<IPriorityRow> PreTransferCommands
        {
            get
            {
                // This backing field is shared with the setter below; whatever list it holds has
                // OnCommandsListChanged attached.
                if (this.systemPriorities != null)
                {
                    return this.systemPriorities;
                }

                this.systemPriorities = new BindingList<IPriorityRow>();
                // Attaching the handler when the list is created means every row added, removed or
                // edited reports through OnCommandsListChanged.
                this.systemPriorities.ListChanged += this.OnCommandsListChanged;
                return this.systemPriorities;
            }

            set
            {
                // Assigning the same list again returns here, which keeps the handler from being
                // attached twice.
                if (this.systemPriorities == value)
                {
                    return;
                }

                if (this.systemPriorities != null)
                {
                    this.systemPriorities.ListChanged -= this.OnCommandsListChanged;
                }

                this.systemPriorities = value;
                // A null value would throw here, since the handler is attached without a check.
                this.systemPriorities.ListChanged += this.OnCommandsListChanged;
            }
        }

        /// <summary>
        /// Follows the same rules as PreTransferCommands, using its own backing list: created
        /// lazily with OnCommandsListChanged attached, detached from the old list on replacement,
        /// and no second subscription for the same list.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual BindingList<IPriorityRow> PostTransferCommands
        {
            get
            {
                if (this.productionPriorities != null)
                {
                    return this.productionPriorities;
                }

                this.productionPriorities = new BindingList<IPriorityRow>();
                this.productionPriorities.ListChanged += this.OnCommandsListChanged;
                return this.productionPriorities;
            }

            set
            {
                if (this.productionPriorities == value)
                {
                    return;
                }

                if (this.productionPriorities != null)
                {
                    this.productionPriorities.ListChanged -= this.OnCommandsListChanged;
                }

                this.productionPriorities = value;
                this.productionPriorities.ListChanged += this.OnCommandsListChanged;
            }
        }

        /// <summary>
        /// Content visibility lets a serializer fill the existing list's items, since the property
        /// has no setter.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BindingList<FeatureDependency> FeatureDependencies { get; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ScreenCacheDefault
        {
            get => this.screenCacheDefault;
            set
            {
                // There is no equality check, so FireItemChanged fires on every assignment.
                this.screenCacheDefault = value;
                this.FireItemChanged();
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether the GC server mode is enabled.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool IsGcServerMode
        {
            get => this.isGcServerMode;
            set
            {
                // Only a real change of value marks the project as changed.
                if (value == this.isGcServerMode)
                {
                    return;
                }

                this.isGcServerMode = value;
                this.FireItemChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the encryption of the target password for transfer is enabled.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool IsPasswordEnabledOnTarget
        {
            get => this.isPasswordEnabledOnTarget;
            set
            {
                if (value == this.isPasswordEnabledOnTarget)
                {
                    return;
                }

                this.isPasswordEnabledOnTarget = value;
                this.FireItemChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value for the target password for transfer.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string TargetPasswordForTransfer
        {
            get => this.targetPasswordForTransfer;
            set
            {
                // Strings are compared by value, so assigning an equal string raises no change.
                if (value == this.targetPasswordForTransfer)
                {
                    return;
                }

                this.targetPasswordForTransfer = value;
                this.FireItemChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the password for the zip files is to be remembered.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool IsRememberZipPasswordEnable
        {
            get => this.isRememberZipPasswordEnable;
            set
            {
                if (value == this.isRememberZipPasswordEnable)
                {
                    return;
                }

                this.isRememberZipPasswordEnable = value;
                this.FireItemChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value for the password for the zip files.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string PasswordForZip
        {
            get => this.passwordForZip;
            set
            {
                if (value == this.passwordForZip)
                {
                    return;
                }

                this.passwordForZip = value;
                this.FireItemChanged();
            }
        }

        /// <summary>
        /// Returns the stored list itself, so callers change it in place without raising
        /// FireItemChanged.
        /// </summary>
        public List<IExtensionSettings> ExtensionSettings => this.extensions;

        /// <summary>
        /// Gets or sets language columns which should be visible in variables table.
        /// </summary>
        public IEnumerable<string> VisibleLanguageColumns
        {
            get => this.visibleLanguageColumns;
            set
            {
                // The comparison is by reference. A different sequence with the same items, for
                // example a new array holding only BasicLanguage, still counts as a change and
                // fires.
                if (this.visibleLanguageColumns == value)
                {
                    return;
                }

                // Copied with ToList, so later changes to the caller's sequence do not affect the
                // project. A null value throws here.
                this.visibleLanguageColumns = value.ToList();
                this.FireItemChanged();
            }
        }

        /// <summary>
        /// Gets or sets the input delay.
        /// </summary>
        public int InputDelay
        {
            get => this.inputDelay;
            set
            {
                // There is no range check or equality check; every value is stored and raises a
                // change.
                this.inputDelay = value;
                this.FireItemChanged();
            }
        }

        /// <summary>
        /// Gets or sets the target platform.
        /// </summary>
        public TargetPlatform CurrentTargetPlatform
        {
            // Falls back to Control when there is no target service or it has no current target,
            // so a project without a service reports Control.
            get => this.TargetService?.CurrentTarget?.Id ?? TargetPlatform.Control;
            set
            {
                // Reading TargetService here also fills the cached field, which is why the next
                // line can use the field directly.
                if (this.TargetService == null)
                {
                    return;
                }

                // The new platform is paired with the current version to pick a target. If there
                // was no current target, that version is default(TargetPlatformVersion).
                this.targetService.CurrentTarget = this.targetService.GetTarget(value, this.CurrentTargetPlatformVersion);
                this.FireItemChanged();
            }
        }

        /// <summary>
        /// Gets or sets the target platform version.
        /// </summary>
        public TargetPlatformVersion CurrentTargetPlatformVersion
        {
            // Returns default(TargetPlatformVersion) when no service or no current target is
            // available.
            get => this.TargetService?.CurrentTarget?.PlatformVersion ?? default;
            set
            {
                if (this.TargetService == null)
                {
                    return;
                }

                // The new version is paired with the current platform, which is Control when no
                // target was set, to pick the target.
                this.targetService.CurrentTarget = this.targetService.GetTarget(this.CurrentTargetPlatform, value);
                this.FireItemChanged();
            }
        }

        /// <summary>
        /// Gets or sets border decoration style of the screens in the designer.
        /// </summary>
        public virtual ScreenBorderStyle DesignerScreenBorderStyle
        {
            get => this.screenBorder;
            set
            {
                // There is no equality check, so assigning the same border style still raises
                // FireItemChanged.
                this.screenBorder = value;
                this.FireItemChanged();
            }
        }
    }
}
