/*
 * Replaces standard IDE services with IXSATO versions and turns off standard project features, but
 * only when the IXSATO brand feature is activated. Work is split over two phases.
 * RegisterFeatureAccess registers the brand feature, checks activation, builds the shared
 * command-line parser, replaces the default-settings, zip-extension and welcome-screen services,
 * and disables features. Init later replaces the dialog-settings and wizard-settings services. The
 * parser field links the two phases, so Init depends on RegisterFeatureAccess having already run
 * with the feature activated.
 */
using Peldevio.ApplicationFramework.CustomerExtensions.IXSATO.CommandLine;
using Peldevio.ApplicationFramework.CustomerExtensions.IXSATO.DefaultProjectSettings;
using Peldevio.ApplicationFramework.CustomerExtensions.IXSATO.DialogSettings;
using Peldevio.ApplicationFramework.CustomerExtensions.IXSATO.WelcomeScreen;
using Peldevio.ApplicationFramework.CustomerExtensions.IXSATO.ZipFileExtension;
using Peldevio.ApplicationFramework.Common.Features.IdeOptions;
using Peldevio.ApplicationFramework.Common.Features.Ribbon;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CommandLine;
using Peldevio.ApplicationFramework.Tools.ControllerManager;
using Peldevio.ApplicationFramework.Tools.Ribbon;
using Peldevio.ApplicationFramework.Tools.Terminal;
using Peldevio.ApplicationFramework.Tools.WelcomeScreen;
using Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard;
using Peldevio.ApplicationFramework.Tools.ZipFileExtension;
using Peldevio.ApplicationFramework.Transfer.Transfer;
using Core.Api.DI;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.Options;
using Peldevio.ApplicationFramework.Tools.Commands;

namespace Peldevio.ApplicationFramework.CustomerExtensions.IXSATO
{
	[PeldevioTool]
	[DependentUpon
		(typeof(ZipFileExtensionTool),
		typeof(WelcomeScreenTool),
		typeof(CommandLineTool),
		typeof(ProjectManager),
		typeof(OptionsTool),
		typeof(RibbonTool),
		typeof(CreateNewProjectWizardTool),
		typeof(TransferClientTool),
		typeof(ControllerManagerTool),
		typeof(TerminalManagerTool),
		typeof(CommandTool))]
	public class IXSATOBrandToolIde : ToolBaseIde
	{
		/// <summary>
		/// Stays null until the featureSecurityServiceIde property first fetches it from the
		/// service container; other code reads it through that property.
		/// </summary>
		private IFeatureSecurityServiceIde featureSecurityService;
		/// <summary>
		/// Assigned only in RegisterFeatureAccess after the activation check. It is handed to the
		/// welcome-screen service and read again by ModifyCommandLineService during Init.
		/// </summary>
		private IXSATOCommandLineParser ixsatoCommandLineParser;

		protected override void RegisterFeatureAccess()
		{
			// The brand feature must be registered before the IsActivated check below, because
			// that check queries this feature; its enabled flag is the IsDevelopment result.
			RegisterFeatureAccess(new IXSATOBrandFeature((CustomerExtensingCompilationSymbols.IsDevelopment())));
			base.RegisterFeatureAccess();

			// When the brand is not activated, the method returns here, leaving every standard
			// service and feature as registered.
			if (!featureSecurityServiceIde.IsActivated<IXSATOBrandFeature>())
				return;

			// The controller manager is obtained lazily, while the command-line and terminal
			// services are resolved now. The resulting parser is reused by the welcome screen and
			// by ModifyCommandLineService.
			ixsatoCommandLineParser = new IXSATOCommandLineParser
									(
										ServiceContainerCF.GetService<ICommandLineService>(),
										ServiceContainerCF.GetServiceLazy<IControllerManagerService>(),
										ServiceContainerCF.GetService<ITerminalManagerService>()
									);

			ReplaceProjectDefaultSettingsService();
			ReplaceZipExtensionService();
			DisableFeatures();
			RegisterWelcomeScreenService();
		}

		protected override void Init()
		{
			base.Init();

			// Same guard as in RegisterFeatureAccess. When it passes, ixsatoCommandLineParser was
			// assigned there, so ModifyCommandLineService can read it.
			if (!featureSecurityServiceIde.IsActivated<IXSATOBrandFeature>())
				return;

			ModifyIdeOptionsService();
			ModifyCommandLineService();
		}

		/// <summary>
		/// Resolves the feature security service on first access and caches it in
		/// featureSecurityService for later calls.
		/// </summary>
		private IFeatureSecurityServiceIde featureSecurityServiceIde
		{
			get
			{
				if (featureSecurityService == null)
					featureSecurityService = ServiceContainerCF.GetService<IFeatureSecurityServiceIde>();

				return featureSecurityService;
			}
		}

		private void ReplaceZipExtensionService()
		{
			ReplaceService<IZipFileExtensionService>(new IXSATOZipFileExtensionService());
		}

		private void RegisterWelcomeScreenService()
		{
			// The existing registration is removed first, then the IXSATO service is registered
			// under the same interface; the other replacement methods follow the same order.
			ServiceContainerCF.Instance.RemoveService(typeof(IWelcomeScreenService));
			RegisterService<IWelcomeScreenService>(  new IXSATOWelcomeScreenService
													(
														ServiceContainerCF.GetService<ICommandLineService>(),
														ServiceContainerCF.GetService<IProjectManager>(),
														ServiceContainerCF.GetService<IMessageBoxServiceIde>(),
														ServiceContainerCF.GetService<ITransferClientViewService>(),
														ServiceContainerCF.GetServiceLazy<IGlobalCommandService>(),
														ixsatoCommandLineParser
													)
												);
		}

		private void ModifyCommandLineService()
		{
			// The wizard settings service is swapped only for the CreateNewProject and Off start
			// modes; any other mode keeps the service already registered.
			if (ixsatoCommandLineParser.ProjectStartMode == ProjectStartModes.CreateNewProject
				|| ixsatoCommandLineParser.ProjectStartMode == ProjectStartModes.Off)
			{
				ServiceContainerCF.Instance.RemoveService(typeof(ICreateNewProjectWizardSettingsService));
				RegisterService<ICreateNewProjectWizardSettingsService>(ixsatoCommandLineParser.GetCreateNewProjectWizardSettingsService());
			}
		}

		// Can not be done in our own commandline parser. The commandline parser is instantiated after
		// the services in antecedent projects have been initialized.
		private void ModifyIdeOptionsService()
		{
			ServiceContainerCF.Instance.RemoveService(typeof(IExpandCompressedProjectDialogSettingsService));
			RegisterService<IExpandCompressedProjectDialogSettingsService>(new IXSATOExpandCompressedProjectDialogSettingsService(ServiceContainerCF.GetService<ICommandLineService>()));
		}

		private void ReplaceProjectDefaultSettingsService()
		{
			ServiceContainerCF.Instance.RemoveService(typeof(IProjectDefaultSettingsService));
			RegisterService<IProjectDefaultSettingsService>(new IXSATOProjectDefaultSettingsService());
		}

		private void DisableFeatures()
		{
			featureSecurityServiceIde.Disable<OpenProjectFeature>();
			featureSecurityServiceIde.Disable<NewProjectFeature>();
			featureSecurityServiceIde.Disable<UpdateSoftwareFeature>();
			featureSecurityServiceIde.Disable<CloseProjectFeature>();
			featureSecurityServiceIde.Disable<UploadFromTargetFeature>();
			featureSecurityServiceIde.Disable<ShowRecentProjectsFeature>();
			featureSecurityServiceIde.Disable<LocalizationOptionsFeature>();
		}
	}
}
