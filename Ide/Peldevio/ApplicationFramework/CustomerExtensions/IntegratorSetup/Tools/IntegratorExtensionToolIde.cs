/*
 * Sets up the design environment for extension projects. Apart from one feature registration, all
 * of its work happens only when the shared setup tool reports Extension Author mode. The framework
 * calls RegisterFeatureAccess first: in that mode it swaps in replacement services, adds item
 * filters to services as they are lazily created, subscribes to project manager events, and turns
 * a fixed set of features off and another on. Init then registers three encryption strategies.
 * When a project loads, its template settings decide which designer and control types can be added
 * or shown and which features are on. The same instance also acts as a runtime tool provider and
 * supplies the registry key for the recent project list.
 */
using Core.Api.Application;
using Core.Api.DI;
using Core.Api.Feature;
using Core.Api.RuntimeControl;
using Core.Api.Tools;
using Core.Api.Utilities;
using Core.Utilities.Reflection;
using Peldevio.ApplicationFramework.CustomerExtensions.IntegratorCommon.Features;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Features;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.TemplateProtection;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Common.Features.Ribbon;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.ComponentLibrary.Features;
using Peldevio.ApplicationFramework.Controls.Features;
using Peldevio.ApplicationFramework.Controls.TagMonitor;
using Peldevio.ApplicationFramework.Resources.Themes;
using Peldevio.ApplicationFramework.Tools;
using Peldevio.ApplicationFramework.Tools.Alarm;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorServer;
using Peldevio.ApplicationFramework.Tools.Backlight;
using Peldevio.ApplicationFramework.Tools.Backlight.Features;
using Peldevio.ApplicationFramework.Tools.Brand;
using Peldevio.ApplicationFramework.Tools.ComponentLibrary;
using Peldevio.ApplicationFramework.Tools.DataLogger;
using Peldevio.ApplicationFramework.Tools.DateTimeEdit;
using Peldevio.ApplicationFramework.Tools.DateTimeEdit.Features;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Tools.Designer;
using Peldevio.ApplicationFramework.Tools.Designer.Editor.Private;
using Peldevio.ApplicationFramework.Tools.MessageLibrary;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;
using Peldevio.ApplicationFramework.Tools.MultiLanguage.Features;
using Peldevio.ApplicationFramework.Tools.Network;
using Peldevio.ApplicationFramework.Tools.Network.Features;
using Peldevio.ApplicationFramework.Tools.NavigationManager;
using Peldevio.ApplicationFramework.Tools.NavigationManager.Features;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.OpcClient.Features;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Features;
using Peldevio.ApplicationFramework.Tools.ProjectSupport;
using Peldevio.ApplicationFramework.Tools.ProjectSupport.Features;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using Peldevio.ApplicationFramework.Tools.RegistryAccess;
using Peldevio.ApplicationFramework.Tools.Ribbon;
using Peldevio.ApplicationFramework.Tools.Run;
using Peldevio.ApplicationFramework.Tools.Run.Features;
using Peldevio.ApplicationFramework.Tools.Screen;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Features;
using Peldevio.ApplicationFramework.Tools.Script;
using Peldevio.ApplicationFramework.Tools.Script.Editor.Features;
using Peldevio.ApplicationFramework.Tools.ScriptModule;
using Peldevio.ApplicationFramework.Tools.ScriptModule.Features;
using Peldevio.ApplicationFramework.Tools.Security;
using Peldevio.ApplicationFramework.Tools.Security.Feature;
using Peldevio.ApplicationFramework.Tools.Serialization;
using Peldevio.ApplicationFramework.Tools.SystemTag;
using Peldevio.ApplicationFramework.Tools.SystemTag.Features;
using Peldevio.ApplicationFramework.Tools.TypeList;
using Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSetup.Tools
{
	/// <summary>
	///   A tool that sets up the design environment for Integrator extension projects.
	/// </summary>
	[PeldevioTool]
	[Export(typeof(IRuntimeToolProvider))]
	[DependentUpon(typeof(CreateNewProjectWizardTool),
		typeof(PropertySheetTool),
		typeof(Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectManager),
		typeof(DesignerViewControlToolIde),
		typeof(DefaultEditorRegistrationTool),
		typeof(ScreenDesignerEditorRegistrationTool),
		typeof(SystemTagToolIde),
		typeof(BacklightDesignTool),
		typeof(ProjectDesignTool),
		typeof(RunDesignTool),
		typeof(DateTimeEditDesignTool),
		typeof(NetworkToolIde),
		typeof(MultiLanguageToolIde),
		typeof(TypeListTool),
		typeof(ComponentLibraryTool),
		typeof(NavigationManagerTool),
		typeof(RibbonTool),
		typeof(RegistryToolIde),
		typeof(ObjectSerializationTool),
		typeof(SecurityManagerToolIde),
		typeof(OpcClientToolIde),
		typeof(ScreenManagerIdeTool),
		typeof(ScriptTool),
		typeof(DesignerConfigurationTool),
		typeof(iXIntegratorSetupToolIde),
		typeof(InformationDesignerImportAllowedToolIde),
		typeof(TextLibraryTool),
		typeof(AlarmServerTool),
		typeof(BrandToolIde))]
	public sealed class IntegratorExtensionToolIde : ToolBaseIde, IRuntimeToolProvider, IRecentProjectListRegistryKeyProviderService
	{
		/// <summary>
		/// Dependencies are held as lazies and read through Value only inside the methods that use
		/// them.
		/// </summary>
		private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde;
		private readonly ILazy<IProjectManager> projectManager;
		private readonly ILazy<IProtectableItemServiceIde> protectableItemProtector;
		private readonly ILazy<ITypeListService> typeListService;
		private readonly ILazy<IEncryptionStrategyFactory> encryptionStrategyFactory;
		private readonly ILazy<IFileLocationService> fileLocationService;
		private readonly FileHelper fileHelper;

		/// <summary>
		/// Created on each ProjectLoaded and unhooked and cleared on ProjectClosing, so it is null
		/// when no project has loaded since the last close.
		/// </summary>
		private PollGroupIntervalValidator pollGroupIntervalValidator;

		/// <summary>
		/// Resolves each dependency through GetServiceLazy and creates a new FileHelper, then hands
		/// them to the second constructor, which callers can also use to supply their own.
		/// </summary>
		public IntegratorExtensionToolIde()
			: this(GetServiceLazy<IFeatureSecurityServiceIde>(),
				GetServiceLazy<IProjectManager>(),
				GetServiceLazy<IProtectableItemServiceIde>(),
				GetServiceLazy<ITypeListService>(),
				GetServiceLazy<IEncryptionStrategyFactory>(),
				GetServiceLazy<IFileLocationService>(),
				new FileHelper())
		{
		}

		public IntegratorExtensionToolIde(
			ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde,
			ILazy<IProjectManager> projectManager,
			ILazy<IProtectableItemServiceIde> protectableItemProtector,
			ILazy<ITypeListService> typeListService,
			ILazy<IEncryptionStrategyFactory> encryptionStrategyFactory,
			ILazy<IFileLocationService> fileLocationService,
			FileHelper fileHelper)
		{
			// Only stores the arguments; nothing is read from any service until a later method
			// calls Value.
			this.featureSecurityServiceIde = featureSecurityServiceIde;
			this.projectManager = projectManager;
			this.protectableItemProtector = protectableItemProtector;
			this.encryptionStrategyFactory = encryptionStrategyFactory;
			this.fileHelper = fileHelper;
			this.typeListService = typeListService;
			this.fileLocationService = fileLocationService;
		}

		/// <summary>
		///   Indicates whether we are in Extension Author mode.
		/// </summary>
		private bool IsInExtensionAuthorMode
		{
			get
			{
				// Read through the shared setup tool instance on every access and not cached, so
				// each check uses the mode reported at that moment.
				return iXIntegratorSetupToolIde.Instance.IsInExtensionAuthorMode;
			}
		}

		protected override void RegisterFeatureAccess()
		{
			base.RegisterFeatureAccess();
#pragma warning disable CS0618
			RegisterFeatureAccess(new ExtensionProjectRibbonBackgroundFeature(true));
#pragma warning restore CS0618

			// Outside Extension Author mode nothing is replaced, subscribed, disabled or enabled,
			// and the designer keeps its default behaviour.
			if (!IsInExtensionAuthorMode)
			{
				return;
			}

			// Services are replaced before the interceptors and event subscriptions are added, and
			// feature switching runs last.
			this.ReplaceServices();
			this.HookIntoServicesAndEvents();
			this.DisableUndesiredFeatures();
		}

		protected override void Init()
		{
			base.Init();

			// Strategy registration is skipped outside Extension Author mode, as in
			// RegisterFeatureAccess.
			if (!IsInExtensionAuthorMode)
			{
				return;
			}

			// register encryption strategies
			encryptionStrategyFactory.Value.RegisterEncryptionStrategy<IXmlEncryptionStrategyDesigntime>(new XmlEncryptionStrategyDesigntime());
			// Each call registers the strategy under the interface given as the type argument, so
			// the design-time XML, C# serialization and runtime XML strategies each sit under
			// their own key.
			encryptionStrategyFactory.Value.RegisterEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(new CSharpEncryptionStrategy());
			encryptionStrategyFactory.Value.RegisterEncryptionStrategy<IXmlEncryptionStrategyRuntime>(new XmlEncryptionStrategyRuntime());
		}

		/// <summary>
		/// Reads the template settings of the currently open project, so a project must be loaded.
		/// In Extension Author mode with AlwaysBackupProjectToMemoryCard set, it writes a small
		/// settings file into projectDirectory and adds its path to the caller's merge list.
		/// Otherwise it deletes any existing file at that path and leaves the list unchanged.
		/// </summary>
		private void GetTemplateProjectSettingsAndAddBackupFilesToBeMerged(IList<string> additionalAssembliesToMerge, string projectDirectory)
		{
			ITemplateProjectSettings templateSettings = TemplateProjectSettings.ReadSettingsSafe(this.projectManager.Value.Project.TemplateProjectSettings);

			string pathForFile = Path.Combine(projectDirectory, @"Project-Settings-Backup.txt");

			if (!IsInExtensionAuthorMode || !templateSettings.AlwaysBackupProjectToMemoryCard)
			{
				this.fileHelper.Delete(pathForFile);
				return;
			}

			int numberOfBackupsToKeep = templateSettings.NumberOfBackupsToKeep;

			StringBuilder sb = new StringBuilder();
			// Example: with NumberOfBackupsToKeep set to 3, the file holds the two lines
			// "ProjectNameAfterBackup": True and "NumberOfBackupsToKeep": 3. Boolean formatting
			// yields True with a capital T.
			sb.AppendLine(string.Format(@"""{0}"": {1}", "ProjectNameAfterBackup", true));
			sb.AppendLine(string.Format(@"""{0}"": {1}", "NumberOfBackupsToKeep", numberOfBackupsToKeep));
			// WriteAllText replaces any earlier file at this path, so the merged file always holds
			// the values of the current settings.
			File.WriteAllText(pathForFile, sb.ToString());
			additionalAssembliesToMerge.Add(pathForFile);
		}

		#region Init helper methods

		private void HookIntoServicesAndEvents()
		{
			// Each interceptor runs when its lazy service is created and adds a filter to that
			// service's filter provider. The cast requires the provider to be an
			// ItemFilterProvider of the matching item type, or it throws InvalidCastException.
			// Here resource items pass only if the protector reports them as created by the
			// current project.
			InterceptLazyServiceCreated<ITranslationService>(it =>
			{
				((ItemFilterProvider<IResourceItem>)it.ResourceItemFilter).AddFilter(new ItemFilter<IResourceItem>(item => this.protectableItemProtector.Value.IsCreatedByCurrentProject(item), true));
			});

			// Poll groups pass only when the protector reports them enabled. Each poll group is
			// cast to IProtectableItem before the check.
			InterceptLazyServiceCreated<IPollGroupServiceIde>(service =>
			{
				((ItemFilterProvider<IPollGroup>)service.PollGroupFilter).AddFilter(new ItemFilter<IPollGroup>(item => this.protectableItemProtector.Value.IsEnabled((IProtectableItem)item), true));
			});

			// Security groups and users are filtered by different rules. Groups pass when the
			// protector reports them enabled, users when it reports them visible.
			InterceptLazyServiceCreated<ISecurityFilteringServiceIde>(service =>
			{
				((ItemFilterProvider<ISecurityGroup>)service.SecurityGroupFilter).AddFilter(new ItemFilter<ISecurityGroup>(item => this.protectableItemProtector.Value.IsEnabled(item), true));
				((ItemFilterProvider<ISecurityUser>)service.SecurityUserFilter).AddFilter(new ItemFilter<ISecurityUser>(item => this.protectableItemProtector.Value.IsVisible(item), true));
			});

			// These subscriptions are made once, while features are registered. The closing
			// handler only releases the poll group interval validator.
			projectManager.Value.ProjectClosing += this.ReleaseMergeDesignerProtectionServices;
			projectManager.Value.ProjectOpened += this.ProjectManager_ProjectOpened;
			projectManager.Value.ProjectLoaded += this.ProjectManager_ProjectLoaded;

			// Registers the set-button actions for the template merge designer view control.
			new TemplateMergeDesignerViewControlActions().RegisterSetButtonActions();
		}

		private void ReplaceServices()
		{
			// Lazy replacements take factories, so each template merge service is built only when
			// first requested.
			Func<ICreateNewProjectWizardService> replacementFactory = () => new TemplateMergeCreateNewProjectWizardService();
			this.ReplaceServiceLazy(replacementFactory);

			Func<IPropertySheetService> replacementFactory1 = () => new TemplateMergePropertySheetService();
			this.ReplaceServiceLazy(replacementFactory1);

			Func<IProjectManagerOpenService> replacementFactory2 = () => new TemplateMergeProjectManagerOpenService();
			this.ReplaceServiceLazy(replacementFactory2);

			// This tool replaces the recent project list provider itself, answering with
			// RegistrySubKey. The brand service is replaced with a ready-made instance.
			this.ReplaceService<IRecentProjectListRegistryKeyProviderService>(this);

			this.ReplaceService<IBrandServiceIde>(new IntegratorBrandToolIde());
		}

		/// <summary>
		///   Disables undesired features and enables the default features.
		/// </summary>
		private void DisableUndesiredFeatures()
		{
			// Disabling runs before enabling. The two lists share no feature type.
			this.DisableUndesiredToolFeatures();

			this.EnableDefaultFeatures();
		}

		/// <summary>
		///   Disables certain tool features.
		/// </summary>
		private void DisableUndesiredToolFeatures()
		{
			// Each call turns off one feature type. The list covers running and debugging, screen
			// rename, delete and show, templates, script and XAML editors, multi-language options,
			// user account actions and device setting actions such as date, IP, backlight and
			// closing the application.
			featureSecurityServiceIde.Value.Disable<SystemTagFeature>();
			featureSecurityServiceIde.Value.Disable<AdminProjectScreenTemplateFeature>();
			featureSecurityServiceIde.Value.Disable<ImportDesignersFeature>();
			featureSecurityServiceIde.Value.Disable<SaveAsTemplateFeature>();
			featureSecurityServiceIde.Value.Disable<RenameScreenFeature>();
			featureSecurityServiceIde.Value.Disable<SaveScreenAsTemplateFeature>();
			featureSecurityServiceIde.Value.Disable<RunActionFeature>();
			featureSecurityServiceIde.Value.Disable<ExportUserAccountsActionFeature>();
			featureSecurityServiceIde.Value.Disable<DeleteScreenFeature>();
			featureSecurityServiceIde.Value.Disable<ShowScreenFeature>();
			featureSecurityServiceIde.Value.Disable<ClearNonVolatileValuesFeature>();
			featureSecurityServiceIde.Value.Disable<WebServerFeature>();
			featureSecurityServiceIde.Value.Disable<InformationDesignerImportAllowedFeature>();
			featureSecurityServiceIde.Value.Disable<MultiLanguageSystemTextsFeature>();
			featureSecurityServiceIde.Value.Disable<DebugProjectFeature>();
			featureSecurityServiceIde.Value.Disable<OpcUaFeature>();
			featureSecurityServiceIde.Value.Disable<ScriptEditorHolderFeature>();
			featureSecurityServiceIde.Value.Disable<XamlEditorHolderFeature>();
			featureSecurityServiceIde.Value.Disable<SetLanguageActionFeature>();
			featureSecurityServiceIde.Value.Disable<ChangeActiveControllersActionFeature>();
			featureSecurityServiceIde.Value.Disable<MultiLanguageLanguageFeature>();
			featureSecurityServiceIde.Value.Disable<MultiLanguageTextIdEnableCheckboxFeature>();
			featureSecurityServiceIde.Value.Disable<ExecuteScriptActionVisiblityFeature>();
			featureSecurityServiceIde.Value.Disable<NavigationManagerFeature>();
			featureSecurityServiceIde.Value.Disable<ImportUserAccountsActionFeature>();
			featureSecurityServiceIde.Value.Disable<ShowUsersDialogActionFeature>();
			featureSecurityServiceIde.Value.Disable<SetDateTimeActionFeature>();
			featureSecurityServiceIde.Value.Disable<IpSettingsActionFeature>();
			featureSecurityServiceIde.Value.Disable<ShowBacklightSettingsActionFeature>();
			featureSecurityServiceIde.Value.Disable<CloseApplicationActionFeature>();
			featureSecurityServiceIde.Value.Disable<ScriptModulePaneVisiblityFeature>();
			featureSecurityServiceIde.Value.Disable<AlarmDistributerShowConfigureDevicesFeature>();
		}

		/// <summary>
		///   Enables certain features, that are described in the extension project.
		/// </summary>
		private void EnableDefaultFeatures()
		{
			// ExtensionProjectRibbonBackgroundFeature, registered in RegisterFeatureAccess, is
			// switched on here together with the other extension project features.
			featureSecurityServiceIde.Value.Enable<PollGroupIntervalFeature>();
			featureSecurityServiceIde.Value.Enable<DisableDefaultDesignerItemsFeature>();
			featureSecurityServiceIde.Value.Enable<UseOnlyDefaultNamesForTagsFeature>();
			featureSecurityServiceIde.Value.Enable<ProjectScreenTemplateFeature>();
			featureSecurityServiceIde.Value.Enable<HidePrefixedComponentFeature>();
			featureSecurityServiceIde.Value.Enable<OpenProjectRequiresTemplateFeature>();
			featureSecurityServiceIde.Value.Enable<ExtensionProjectRibbonBackgroundFeature>();
			featureSecurityServiceIde.Value.Enable<UseForcedParentScreenFeature>();
			featureSecurityServiceIde.Value.Enable<LastPollGroupDefaultFeature>();
			featureSecurityServiceIde.Value.Enable<AlternateNameDefaultDesignerItemsFeature>();
			featureSecurityServiceIde.Value.Enable<ExportOnlyExtensionTagsFeature>();
		}
		#endregion

		#region Event handlers of ProjectManager
		private void ProjectManager_ProjectLoaded(object sender, EventArgs e)
			{
				// Each load gets a new validator that is hooked to poll group interval changes.
				// ReleaseMergeDesignerProtectionServices unhooks it when the project closes.
				this.pollGroupIntervalValidator = new PollGroupIntervalValidator();
				this.pollGroupIntervalValidator.HookUpPollGroupIntervalChanged();

				// The settings come from the project of the sender, which is cast to
				// IProjectManager, so the event must be raised by a project manager.
				ITemplateProjectSettings templateProjectSettings = TemplateProjectSettings.ReadSettingsSafe(((IProjectManager)sender).Project.TemplateProjectSettings);

				// Data loggers stay visible but cannot be added unless permitted. Alarm server and
				// script module designers are hidden entirely unless permitted.
				if (!templateProjectSettings.PermitExtensionProjectDataLoggers)
				{
					typeListService.Value.RegisterNonAddableDesignerType(typeof(DataLogger));
				}

				if (!templateProjectSettings.PermitExtensionProjectAlarmServer)
				{
					typeListService.Value.RegisterInvisibleDesignerTypes(typeof(AlarmServer));
				}

				// TagMonitorFX controls cannot be added whatever the template settings say.
				typeListService.Value.RegisterNonAddableControlType(typeof(TagMonitorFX));

				// The flag is inverted. For example, with ExtensionProjectSetsStartupScreen false,
				// DisableSetAsStartupScreenFeature is enabled and the extension cannot set its own
				// startup screen.
				featureSecurityServiceIde.Value.SetEnabled<DisableSetAsStartupScreenFeature>(!templateProjectSettings.ExtensionProjectSetsStartupScreen);
				// The screen script editor follows the permit flag directly. When scripts are not
				// permitted, the script module designer is also hidden.
				featureSecurityServiceIde.Value.SetEnabled<ScreenScriptEditorHolderFeature>(templateProjectSettings.PermitExtensionProjectScreenScripts);

				if (!templateProjectSettings.PermitExtensionProjectScreenScripts)
				{
					typeListService.Value.RegisterInvisibleDesignerTypes(typeof(ScriptModule));
				}

				featureSecurityServiceIde.Value.SetEnabled<SystemTabEnabledFeature>(templateProjectSettings.ExtensionProjectControlsSystemTab);

				// Finds the option whose OptionName equals the property name taken from the
				// lambda, so the match follows the property if it is renamed. Single throws if no
				// option, or more than one, has that name. The option is then cast to IFeature to
				// set it.
				IOption extensionProjectDownloadsSourcesFeature = featureSecurityServiceIde.Value.GetAllFeatures().OfType<IOption>()
					.Single(feature => feature.OptionName == MemberInfoSupport.ExtractPropertyName<ITemplateProjectSettings, bool>(st => st.AlwaysDownloadProjectSources));
				featureSecurityServiceIde.Value.SetEnabled((IFeature)extensionProjectDownloadsSourcesFeature, templateProjectSettings.AlwaysDownloadProjectSources);

				// Same lookup as above for the memory card backup option, enabled exactly when the
				// template setting is true.
				IOption alwaysBackupProjectToMemoryCardFeature = featureSecurityServiceIde.Value.GetAllFeatures().OfType<IOption>()
					.Single(feature => feature.OptionName == MemberInfoSupport.ExtractPropertyName<ITemplateProjectSettings, bool>(st => st.AlwaysBackupProjectToMemoryCard));
				featureSecurityServiceIde.Value.SetEnabled((IFeature)alwaysBackupProjectToMemoryCardFeature, templateProjectSettings.AlwaysBackupProjectToMemoryCard);
			}

			private void ProjectManager_ProjectOpened(object sender, ProjectOpenedEventArgs e)
			{
				// If the extension ribbon background feature is not activated, the ribbon
				// background key in the global theme is pointed at the extension resource. The
				// obsolete warning is suppressed around that assignment.
				if (featureSecurityServiceIde.Value.IsActivated<ExtensionProjectRibbonBackgroundFeature>() == false)
				{
#pragma warning disable CS0618
				ThemeIde.RibbonBackgroundKey = new ComponentResourceKey(typeof(ThemeIde), "RibbonBackgroundExtension");
#pragma warning restore CS0618
				}

				// Both pages are registered on each newly opened project. The first predicate
				// returns true for every project, so its page always applies. The second returns
				// false, so its page never matches.
				this.projectManager.Value.Project.RegisterDynamicPropertyPage(new DynamicPropertyPageInfoSource<IProject>(item => true, "Extension Settings", "TemplateMerge/ExtensionSettingDocumentationSource.html", false));
				this.projectManager.Value.Project.RegisterDynamicPropertyPage(new DynamicPropertyPageInfoSource<IProject>(item => false, "Extension Settings Info", "TemplateMerge/ExtensionSettingInformationSource.html", false));
			}

			private void ReleaseMergeDesignerProtectionServices(object sender, EventArgs e)
			{
				// A close before any load, or a second close, finds null and does nothing.
				if (this.pollGroupIntervalValidator == null)
				{
					return;
				}

				// The validator is unhooked before the reference is dropped, so it stops receiving
				// interval change events.
				this.pollGroupIntervalValidator.UnhookPollGroupIntervalChanged();
				this.pollGroupIntervalValidator = null;
			}
		#endregion

		/// <summary>
			///   Gets a list of tools, that are desired at runtime.
			/// </summary>
		public IEnumerable<Type> RuntimeTools
		{
			get
			{
				// Iterator code runs on enumeration and not when the property is read, so the mode
				// is checked then. Outside Extension Author mode the sequence is empty. In that
				// mode it holds exactly one type.
				if (!this.IsInExtensionAuthorMode)
				{
					yield break;
				}

				yield return typeof(ObjectSerializationToolCF);
			}
		}

		/// <summary>
		///   Gets the registry sub key, under which to store the recent project list, for the
		///   automation design environment.
		/// </summary>
		public string RegistrySubKey
		{
			get
			{
				// The same fixed key is returned in every mode. It matters only after
				// ReplaceServices has made this tool the recent project list provider.
				return @"Software\neologika\AutomationDesigner";
			}
		}
	}
}
