/*
 * Changes a project's target panel. It first checks controller drivers against the new panel. It
 * then rescales every screen from the old screen size to the new one and strips objects,
 * properties, dynamics and actions the new panel does not support. It also adjusts storage, OPC
 * controllers, tags, keyboards, poll groups, data loggers and server settings, and finally saves,
 * cleans and optionally reopens the project. The interface entry points lead into ChangeTerminal,
 * which stores the old and new terminals, both screen sizes and the scale factors in instance
 * fields that every later step reads, so those fields must be set before any screen is touched.
 * Each removal or adjustment is written to the static importLogger, whose entries are shown or
 * logged at the end before it is cleared; a separate entry point rescales a single screen with
 * given factors and offset, reusing the same per-element steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Core.Api.CrossReference;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Actions;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.Graphics.Controls;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Blink;
using Peldevio.ApplicationFramework.Controls.Dialogs.BackupProject;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Controls.Dynamics;
using Peldevio.ApplicationFramework.Controls.FunctionKey;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Controls.NavigationControls.NavigationListBox;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Action;
using Peldevio.ApplicationFramework.Tools.Alarm;
using Peldevio.ApplicationFramework.Tools.FunctionKey;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.OpcUaServer;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.Scheduler;
using Peldevio.ApplicationFramework.Tools.Storage;
using Core.Api.Actions.Interfaces;
using CoreCommands = Peldevio.ApplicationFramework.Controls.Commands.CommandFacade;
using IAction = Core.Api.Actions.Interfaces.IAction;

namespace Peldevio.ApplicationFramework.Tools.Terminal.TerminalChange
{
	/// <summary>
	/// Per-run state lives in instance fields that each entry point overwrites, so every run on one
	/// instance reuses and replaces the values left by the previous run.
	/// </summary>
	public class TerminalTargetChangeService : ITerminalTargetChangeService
	{
		private const double MillimeterCompareTolerance = 4;

		/// <summary>
		/// importLogger is static, so it is shared by all instances and set only while a change or
		/// import runs.
		/// </summary>
		private static IImportLogger importLogger;
		/// <summary>
		/// Receives the change log and driver errors when dialogs are suppressed, instead of a
		/// modal window.
		/// </summary>
		private readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof (TerminalTargetChangeService));

		/// <summary>
		/// Lazy&lt;T&gt; dependencies are created on first access to Value, not in the constructor.
		/// </summary>
		private readonly Lazy<IDynamicsSupportHelperIde> dynamicsSupportHelperIde;
		private readonly Lazy<IDynamicsBinderFactory> dynamicsBinderFactory;

		/// <summary>
		/// Core lazy wrappers; each service is reached through Value only when a step needs it.
		/// </summary>
		private readonly Core.Api.Utilities.ILazy<IPropertyBinderFactory> propertyBinderFactory;
		private readonly Core.Api.Utilities.ILazy<IEventMapperService> eventMapperService;
		private readonly Core.Api.Utilities.ILazy<global::Peldevio.ApplicationFramework.Storage.Common.IStorageService> storageService;
		private readonly Core.Api.Utilities.ILazy<IProjectManager> projectManager;
		private readonly Core.Api.Utilities.ILazy<IMessageBoxServiceIde> messageBoxService;
		private readonly Core.Api.Utilities.ILazy<IProjectItemFinder> projectItemFinder;
		private readonly Core.Api.Utilities.ILazy<IFastLoggingFeatureLogicService> fastLoggingFeatureLogicService;
		private readonly Core.Api.Utilities.ILazy<ISystemGenerationService> systemGenerationService;
		private readonly Core.Api.Utilities.ILazy<ILegacyActionService> legacyActionService;

		/// <summary>
		/// Set at the start of ChangeTerminal and cleared just before reopening;
		/// NotifyControlDesignerTargetChanged skips its work while this is null.
		/// </summary>
		private IProject currentProject;
		private ITypeListService typeListService;
		/// <summary>
		/// The new panel; after SetScreenSize it is also the project's Terminal, and log messages
		/// use its Name.
		/// </summary>
		private ITerminal templateTerminal;
		/// <summary>
		/// The old panel, read from the project before it is replaced, so comparisons between old
		/// and new stay possible after the switch.
		/// </summary>
		private ITerminal currentTerminal;
		/// <summary>
		/// True only when a PC project moves to a CE panel, or on the single-screen path when the
		/// project platform is CE; it turns on the CE appearance cleanup per element.
		/// </summary>
		private bool transformToCE;
		/// <summary>
		/// Multiplies x positions and widths; verticalFactor below does the same for y and heights.
		/// </summary>
		private double horizontalFactor;
		private double verticalFactor;
		/// <summary>
		/// Centring offsets, non-zero only when the aspect ratio is locked; they are added to
		/// positions but never to sizes.
		/// </summary>
		private double topOffset;
		private double leftOffset;
		/// <summary>
		/// When false, TranslateElement and ScaleFont return at once, while popup screens are still
		/// resized with the factors.
		/// </summary>
		private bool translateContent;
		/// <summary>
		/// Service caches filled on first use by the properties below.
		/// </summary>
		private IReflectionOnlyService reflectionOnlyService;
		private IActionService actionService;
		private TerminalChangeLogForm logForm;
		/// <summary>
		/// Sizes in screen units; the source comes from the old terminal, the target from the
		/// caller.
		/// </summary>
		private Size sourceScreenSize;
		private Size targetScreenSize;
		private IUndoService undoService;

		/// <summary>
		/// Only stores the lazy references; no service is resolved here.
		/// </summary>
		public TerminalTargetChangeService(Core.Api.Utilities.ILazy<IPropertyBinderFactory> propertyBinderFactory, Core.Api.Utilities.ILazy<IEventMapperService> eventMapperService, Lazy<IDynamicsSupportHelperIde> dynamicsSupportHelperIde, Lazy<IDynamicsBinderFactory> dynamicsBinderFactory, Core.Api.Utilities.ILazy<global::Peldevio.ApplicationFramework.Storage.Common.IStorageService> storageService, Core.Api.Utilities.ILazy<IProjectManager> projectManager, Core.Api.Utilities.ILazy<IMessageBoxServiceIde> messageBoxService, Core.Api.Utilities.ILazy<IProjectItemFinder> projectItemFinder, Core.Api.Utilities.ILazy<IFastLoggingFeatureLogicService> fastLoggingFeatureLogicService, Core.Api.Utilities.ILazy<ISystemGenerationService> systemGenerationService, Core.Api.Utilities.ILazy<ILegacyActionService> legacyActionService)
		{
			this.propertyBinderFactory = propertyBinderFactory;
			this.eventMapperService = eventMapperService;
			this.dynamicsSupportHelperIde = dynamicsSupportHelperIde;
			this.dynamicsBinderFactory = dynamicsBinderFactory;
			this.storageService = storageService;
			this.projectManager = projectManager;
			this.messageBoxService = messageBoxService;
			this.projectItemFinder = projectItemFinder;
			this.fastLoggingFeatureLogicService = fastLoggingFeatureLogicService;
			this.systemGenerationService = systemGenerationService;
			this.legacyActionService = legacyActionService;
		}

		/// <summary>
		/// Queried from the global reference service on every read; ChangeDataLoggerSupport reads
		/// it once into a local array.
		/// </summary>
		private Peldevio.ApplicationFramework.Tools.DataLogger.DataLogger[] DataLoggers
		{
			get
			{
				return
					ServiceContainerCF.GetService<IGlobalReferenceService>().
						GetObjects<Peldevio.ApplicationFramework.Tools.DataLogger.DataLogger>(false);
			}
		}

		/// <summary>
		/// Maps the root data source of each controller project item to its driver name; items of
		/// other types are skipped, and a null root is left out.
		/// </summary>
		private IDictionary<IDataSourceContainer, string> ControllerDrivers
		{
			get
			{
				var driver = new Dictionary<IDataSourceContainer, string>();

				foreach
					(
					IDesignerProjectItem projectItem in currentProject.GetDesignerProjectItems())
				{
					if (!(projectItem is ControllerProjectItem)) continue;
					// The root component is cast directly to DataSourceContainer, so each
					// controller item is expected to have that root type.
					var dataSource = (DataSourceContainer)((IDesignerHost)projectItem.DesignerHostInternal).RootComponent;
					if (dataSource != null)
						driver.Add(dataSource, dataSource.Driver);
				}

				return driver;
			}
		}

		private IReflectionOnlyService ReflectionOnlyService
		{
			// Each of these cached properties uses ??= style assignment: a null lookup result is
			// not cached and is retried on the next read.
			get { return reflectionOnlyService = reflectionOnlyService ?? ServiceContainerCF.GetService<IReflectionOnlyService>(); }
		}

		private ITypeListService TypeListService
		{
			get { return typeListService = typeListService ?? ServiceContainerCF.GetService<ITypeListService>(); }
		}

		private IActionService ActionService
		{
			get { return actionService = actionService ?? ServiceContainerCF.GetService<IActionService>(); }
		}

		private IUndoService UndoService
		{
			// Looked up as IUndoManager and cast, so the result is null when the registered
			// manager does not also implement IUndoService.
			get { return undoService = undoService ?? ServiceContainerCF.GetServiceSafe<IUndoManager>() as IUndoService; }
		}

		/// <summary>
		/// The user is asked only when screenSizeDiffer is true. Otherwise content is not
		/// translated.
		/// </summary>
		protected bool UserVerificationForObjectTranslation(bool screenSizeDiffer, string messageHeader)
		{
			var ret = false;

			if (screenSizeDiffer)
			{
				string messageText = TextsIde.ChangePanelNewSizeDiffer + Environment.NewLine + TextsIde.ChangePanelTransformationVerification;
				// Only a Yes answer enables translation; the dialog defaults to Yes.
				if (messageBoxService.Value.Show(messageText, messageHeader, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Question, PeldevioMessageBoxDefaultButton.Button1, PeldevioDialogResult.Yes) == PeldevioDialogResult.Yes)
					ret = true;
			}
			return ret;
		}

		/// <summary>
		/// Runs every CE cleanup step on one element; each step changes and logs only what differs
		/// from the supported default, using screenName in the log text.
		/// </summary>
		protected virtual void TransformUnsupportedAppearancePropertiesInCE(FrameworkElement screenObject, string screenName)
		{
			RemoveEffect(screenObject);
			RemoveEffects(screenObject);
			ResetElementOpacity(screenObject, screenName);
			RemoveCornerProportions(screenObject, screenName);
			RemoveUnsupportedDynamics(screenObject, screenName);
			RemoveGradientEffect(screenObject);
			RemoveOutlineFromRoundObjects(screenObject);
			RemovePanelPageTransformProperties(screenObject, screenName);
		}

		/// <summary>
		/// Interactive path: shows a backup dialog with the no-undo warning, then asks about
		/// translating content only when limitAspectRatio is true, since it is passed as
		/// screenSizeDiffer. Declining the backup dialog returns false and leaves the project
		/// unchanged.
		/// </summary>
		private bool ChangeTerminal(IProject project, ITerminal terminal, Size screenSize, string messageHeader, bool limitAspectRatio, System.Action onBeforeTransformElements, FrameworkElement uiElement, bool saveProjectAfterTransform, bool showTransformNoUndoMessage)
		{
			// The no-undo notice is always shown; the "cannot change back" paragraph is added only
			// when requested; the closing sentence differs depending on whether the project is
			// closed and reopened afterwards.
			string message = Environment.NewLine + TextsIde.ChangePanelTypeNoUndo + Environment.NewLine +
			                 Environment.NewLine +
			                 (showTransformNoUndoMessage ? $"{Environment.NewLine}{TextsIde.TerminalTargetChangeService_NotPossibleToChangeBackToTheCurrentTarget}{Environment.NewLine}{Environment.NewLine}" : string.Empty) +
			                 Environment.NewLine + (saveProjectAfterTransform ? TextsIde.TerminalTargetChangeService_SavedClosedAndReopened : TextsIde.ChangePanelTypeAutomaticallySave) + Environment.NewLine + Environment.NewLine +
			                 TextsIde.DoYouWantToContinue;
			var dlg = new BackupProjectDialogView(new BackupProjectDialogViewModel
			                                      {
			                              InformationDescription = message,
			                              ProjectBackupRecommendedDescription = TextsIde.ProjectBackupRecommended,
			                              DialogTitle = messageHeader
			                              }
			                              );

			// Only a true result from the backup dialog continues to the change itself.
			if (messageBoxService.Value.ShowWpfDialog(dlg, false, true))
			{
				var ret2 = UserVerificationForObjectTranslation(limitAspectRatio, messageHeader);
				// This path passes false for forceDriverChange, so the aspect ratio question
				// defaults to No.
				return ChangeTerminal(project, terminal, screenSize, ret2, false, false, onBeforeTransformElements, uiElement, saveProjectAfterTransform);
			}

			return false;
		}

		/// <summary>
		/// Main change sequence. It returns false only when CheckIfProjectChangeAllowed refuses;
		/// otherwise it returns true after saving. An exception from any step propagates to the
		/// caller after the progress task is disposed. The steps run in a fixed order: panel and
		/// platform switch first, then per-feature adjustments that read the new terminal, then
		/// screen processing through ChangeCssStyles, then storage and controllers, which need the
		/// new target.
		/// </summary>
		private bool ChangeTerminal(IProject project, ITerminal terminal, Size screenSize, bool trans, bool forceDriverChange, bool allowClosingSolutionLoadingViewBySetup, System.Action onBeforeTransformElements, FrameworkElement uiElement, bool saveProjectAfterTransform)
		{
			// The source screen size is read from the project terminal here, before SetScreenSize
			// replaces that terminal with the template.
			translateContent = trans;
			currentProject = project;
			currentTerminal = project.Terminal;
			templateTerminal = terminal;
			targetScreenSize = screenSize;
			sourceScreenSize = currentTerminal.ScreenSize;

			// All driver checks and dialogs happen before anything is changed, so declining leaves
			// the project untouched.
			if (!CheckIfProjectChangeAllowed(allowClosingSolutionLoadingViewBySetup))
				return false;

			// Created before any step so importLogger is set for all logging calls that follow.
			InitBackgroundWorkerDialog();
			// Open designer windows are closed before screens are loaded and rescaled.
			CloseProjectItemsAfterChange();
			// Runs before SetScreenSize because it reads sourceScreenSize and targetScreenSize
			// directly; forceDriverChange only chooses the default answer of the aspect-ratio
			// question there.
			SetCanvasSizes(forceDriverChange);

			Core.Api.ProjectTarget.ITarget newTarget = null;
			// Progress indication covers only the change steps, not saving or reopening.
			IProgressTask progressTask = ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(TextsIde.TerminalChangeProgressBarText, false, uiElement, true);
			try
			{
				// Switches the project terminal and platform; most steps after this read
				// templateTerminal or the project's new platform.
				SetScreenSize();
				ChangeEventExtenderSupport();
				ChangeFunctionKeysSupport();
				ChangeSchedulerFunctionSupport();
				ChangeAlarmServerFunctionSupport();
				ChangeGlobalControllerFunctionSupport();
				// Poll groups and data loggers are checked against limits of the new terminal
				// passed in.
				ChangePollGroupSupport(terminal);
				ChangeDataLoggerSupport(terminal);
				ChangeTerminalCE(terminal);
				RefreshOpcClientTargetInfo();
				ChangeDeviceConnections();
				ChangeTerminalGroupDependencies();
				// Besides switching the style group, this loads, rescales, cleans and unloads
				// every screen through RefreshLoadCssStyles.
				ChangeCssStyles();
				ChangeVncFtpServerState();
				// The target is built after SetScreenSize has switched the platform, so it
				// describes the new panel.
				newTarget = new Core.Api.ProjectTarget.Target(currentProject.CurrentTargetPlatform,
				                                              currentProject.CurrentTargetPlatformVersion,
				                                              currentProject.Terminal.Name,
				                                              currentProject.Filename);
				// Storage and controller checks take the new target because they need its id and
				// platform version.
				ChangeStorageProvider(newTarget);
				ChangeControllerSupport(newTarget);
				ChangeTagSupport(terminal);
				ChangeKeyboardSupport();
				UpdateFtpServerSdCardAccess(terminal);
			}
			finally
			{
				// The progress task is disposed even when a step throws. The exception then skips
				// publishing, saving and reopening.
				if (progressTask != null)
					((IDisposable)progressTask).Dispose();
			}

			// Published only when every step above finished, since an exception leaves before this
			// line.
			PublishTargetChangedEvent(newTarget);

			// The caller's callback runs after the event and before the first save.
			if (onBeforeTransformElements != null)
				onBeforeTransformElements();

			// The project is saved before designer items are unloaded and build files are cleaned.
			projectManager.Value.SaveProject(uiElement);

			// Loaded designer items that support unloading are released after the save, then build
			// output and all undo history are cleared.
			UnloadProjectItems();
			currentProject.CleanBuildFiles();
			UndoService.ClearAllUndoUnits();
			// allowClosingSolutionLoadingViewBySetup doubles as the flag that sends the log to
			// log4net instead of a dialog.
			ShowLogResults(allowClosingSolutionLoadingViewBySetup);
			// The project field is cleared before reopening, so reopening uses the path taken from
			// the parameter.
			currentProject = null;
			OpenProjectAfterChange(project.FilePath, saveProjectAfterTransform, uiElement);
			return true;
		}

		/// <summary>
		/// SD card access for the FTP server is turned off when the new terminal reports no
		/// external memory card (ExternalMemCardSupport of 0); otherwise the setting is left as it
		/// was.
		/// </summary>
		private void UpdateFtpServerSdCardAccess(ITerminal terminal)
		{
			if (currentProject.FtpServerSettings.FtpServerSdCardAccess && terminal.ExternalMemCardSupport == 0)
				currentProject.FtpServerSettings.FtpServerSdCardAccess = false;
		}

		/// <summary>
		/// reopenProject carries saveProjectAfterTransform; when false the project stays open as
		/// saved by ChangeTerminal.
		/// </summary>
		private void OpenProjectAfterChange(string projectFilePath, bool reopenProject, FrameworkElement caller)
		{
			if (!reopenProject)
				return;

			// The project is saved again before it is reopened from the same path.
			projectManager.Value.SaveProject(caller);
			projectManager.Value.OpenProject(projectFilePath);
		}

		/// <summary>
		/// Only locally hosted storage settings have an SD card location; other provider settings
		/// are left alone.
		/// </summary>
		private void ChangeTerminalCE(ITerminal terminal)
		{
			var storageProviderSettings = currentProject.StorageProviderSettings as LocallyHostedProjectStorageProviderSettings;

			if (storageProviderSettings == null)
				return; 

			// SD card storage stays only when fast logging is available, or when the target is CE8
			// with external memory card support.
			if (!fastLoggingFeatureLogicService.Value.IsFeatureAvailable(terminal.Name, true) &&
			    (!terminal.PlatformVersion.Equals(Core.Api.Platform.TargetPlatformVersion.CE8) || terminal.ExternalMemCardSupport == 0))
			{
				storageProviderSettings.StorageLocationIsSdCard = false;
			}
		}

		/// <summary>
		/// A fresh log form is created for each run, and the static importLogger is pointed at its
		/// log control.
		/// </summary>
		private void InitBackgroundWorkerDialog()
		{
			logForm = new TerminalChangeLogForm();
			importLogger = logForm.ImportLogControl;
		}

		/// <summary>
		/// The modal window appears only when there are entries; the form is disposed in every
		/// case.
		/// </summary>
		private void ShowLogResults(bool suppressDialogs)
		{
			// With dialogs suppressed, the log goes to log4net instead of a modal window.
			if (importLogger.LogList.Any())
			{
				if (suppressDialogs)
				{
					logger.Info(TextsIde.LogHeaderInformation);

					foreach (var s in importLogger.LogList)
						logger.Info(s);
				}
				else
				{
					logForm.MakeMainWindowOwner();
					logForm.ShowDialog();
				}
			}
			logForm.Dispose();
			logForm = null;
			// The log form is disposed after use. Log helpers that check importLogger for null
			// then do nothing.
			importLogger = null;
		}

		private void SetCanvasSizes(bool defaultToYes)
		{
			// Width-to-height ratios of both sizes, used only for the aspect-ratio comparison
			// below.
			double scaleSourceWH = (sourceScreenSize.Width/sourceScreenSize.Height);
			double scaleTargetWH = (targetScreenSize.Width/targetScreenSize.Height);

			// The factors are set before the translateContent check because popup screens are
			// rescaled with them even when content is not translated. When translation is
			// declined, they stay as the plain per-axis ratios.
			horizontalFactor = targetScreenSize.Width / sourceScreenSize.Width;
			verticalFactor = targetScreenSize.Height / sourceScreenSize.Height;
			topOffset = 0;
			leftOffset = 0;

			if (!translateContent)
				return;

			// Aspect ratios are compared after rounding to two decimals, so near-equal sizes count
			// as equal. For example, 800x480 gives 1.67 and 1024x600 gives 1.71, so the user is
			// asked; 800x480 against 1280x768 gives 1.67 both times, so nothing is asked.
			if (Math.Round(scaleSourceWH, 2) != Math.Round(scaleTargetWH, 2))
			{
				string message = TextsIde.LockAspectRatioOnTerminalChangeQuery;
				// The default answer follows defaultToYes.
				PeldevioDialogResult defaultButton = defaultToYes ? PeldevioDialogResult.Yes : PeldevioDialogResult.No;
				var result = messageBoxService.Value.Show(message, TextsIde.AspectRatioDiffersHeader, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Question, PeldevioMessageBoxDefaultButton.Button1,
				                                          defaultButton);
				// Any answer other than Yes keeps the unequal per-axis factors and zero offsets,
				// so content is stretched to fill the new size.
				if (result != PeldevioDialogResult.Yes)
					return;

				// Locking the aspect ratio uses the smaller factor on both axes and centres the
				// content on the other axis. For example, going from 800x480 to 1024x768 gives
				// horizontal 1.28 and vertical 1.6, so vertical becomes 1.28 and topOffset is (768
				// - 480 * 1.28) / 2 = 76.8.
				if (horizontalFactor < verticalFactor)
				{
					topOffset = (targetScreenSize.Height - sourceScreenSize.Height * horizontalFactor) * 0.5;
					verticalFactor = horizontalFactor;
				}
				else
				{
					// Example for this branch: 800x480 to 1280x600 gives horizontal 1.6 and
					// vertical 1.25, so horizontal becomes 1.25 and leftOffset is (1280 - 800 *
					// 1.25) / 2 = 140.
					leftOffset = (targetScreenSize.Width - sourceScreenSize.Width * verticalFactor) * 0.5;
					horizontalFactor = verticalFactor;
				}
			}
		}

		/// <summary>
		/// Collects controllers whose driver has no protocol on the new panel but does have one on
		/// the old panel. With none, the change is allowed at once. With suppressDialogs true it
		/// logs an error and refuses; otherwise the user must confirm and then complete the driver
		/// dialog, whose Valid result decides.
		/// </summary>
		private bool CheckIfProjectChangeAllowed(bool suppressDialogs)
		{
			IDictionary<IDataSourceContainer, IControllerProtocol> protocolsToChange = new Dictionary<IDataSourceContainer, IControllerProtocol>();
			IControllerManagerService controllerManagerService = ServiceContainerCF.GetServiceSafe<IControllerManagerService>();

			foreach (var controllerDriver in ControllerDrivers)
			{
				// A driver that the target panel supports needs no change.
				if (controllerManagerService.GetControllersProtocol(controllerDriver.Value, templateTerminal) != null)
					continue;

				IControllerProtocol protocol = controllerManagerService.GetControllersProtocol(controllerDriver.Value, currentTerminal);
				// Only drivers with a protocol on the current panel are offered for change.
				if (protocol != null)
					protocolsToChange.Add(controllerDriver.Key, protocol);
			}

			// No driver needs changing, so the change goes ahead without asking.
			if (protocolsToChange.Count == 0)
				return true;

			if (suppressDialogs)
			{
				logger.Error(TextsIde.TerminalChangeForceDriverChange);
				return false;
			}

			string message = TextsIde.TerminalChangeForceDriverChange + Environment.NewLine + Environment.NewLine + TextsIde.DoYouWantToContinue;
			if (messageBoxService.Value.Show(message, TextsIde.TerminalChangeForceDriverChangeHeader, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Exclamation, PeldevioMessageBoxDefaultButton.Button1, PeldevioDialogResult.Yes) != PeldevioDialogResult.Yes)
				return false;

			// The dialog receives the old panel name, the new terminal and the map of affected
			// data sources to their current protocols.
			var dialog = new ChangeDriversDialog(currentTerminal.Name, templateTerminal, protocolsToChange);
			dialog.ShowDialog();
			// DialogResult is a nullable bool, so a closed dialog counts as cancelled.
			if (dialog.DialogResult == true)
				return dialog.Valid();

			return false;
		}

		private void PublishTargetChangedEvent(Core.Api.ProjectTarget.ITarget target)
		{
			// Subscribers receive the target built from the new platform, version, terminal name
			// and project file.
			ServiceContainerCF.GetService<IEventBrokerService>().Publish<TargetChangedEvent, TargetChangedEventArgs>(new TargetChangedEventArgs(target));
		}

		private bool IsTargetPlatformDifferent()
		{
			// Platforms count as different when the PC flag or the platform version differs
			// between the old and new terminals.
			return currentTerminal.IsPC != templateTerminal.IsPC || currentTerminal.PlatformVersion != templateTerminal.PlatformVersion;
		}

		/// <summary>
		/// Switches the project to the new terminal and its target screen size, then resets the
		/// platform and action types only when the platform changes.
		/// </summary>
		private void SetScreenSize()
		{
			// From here on currentProject.Terminal is the template, while currentTerminal still
			// holds the old panel.
			currentProject.Terminal = templateTerminal;
			currentProject.Terminal.ScreenSize = targetScreenSize;
			// Reset on every run, so a value left from an earlier run never carries over.
			transformToCE = false;

			if (IsTargetPlatformDifferent())
			{
				ResetSystemInfoService();
				// Action types and recent actions are reloaded here, before any of the later steps
				// check action lists.
				ActionService.InitDefaultActionTypes();
				ActionService.LoadRecentActions();
			}
		}

		/// <summary>
		/// A PC target sets the PC platform with no version and leaves transformToCE false.
		/// </summary>
		private void ResetSystemInfoService()
		{
			if (templateTerminal.IsPC)
			{
				currentProject.SetCurrentTargetPlatform(Core.Api.Platform.TargetPlatform.PC, Core.Api.Platform.TargetPlatformVersion.NotApplicable);
				return;
			}

			// transformToCE is set only when going from a PC to a CE panel. Any CE version other
			// than CE6 is treated as CE8.
			transformToCE = currentTerminal.IsPC;
			if (templateTerminal.PlatformVersion == Core.Api.Platform.TargetPlatformVersion.CE6)
				currentProject.SetCurrentTargetPlatform(Core.Api.Platform.TargetPlatform.CE, Core.Api.Platform.TargetPlatformVersion.CE6);
			else
				currentProject.SetCurrentTargetPlatform(Core.Api.Platform.TargetPlatform.CE, Core.Api.Platform.TargetPlatformVersion.CE8);
		}

		/// <summary>
		/// Compares the current provider's display name with the names the target supports; a
		/// supported provider is kept unchanged.
		/// </summary>
		private void ChangeStorageProvider(Core.Api.ProjectTarget.ITarget target)
		{
			string message;
			string[] supportedProviders = storageService.Value.ProvidersSupportedByTarget(target.Id, target.PlatformVersion);
			var isStorageProviderSupported = supportedProviders.Contains(currentProject.StorageProviderSettings.DisplayName);

			if (!isStorageProviderSupported)
			{
				// When the target supports no storage provider, the error is logged and the old
				// settings are kept.
				if (!supportedProviders.Any())
				{
					importLogger.LogError(TextsIde.StorageProviderNotSupported);
					return;
				}

				// The first supported provider is used as the default replacement.
				string defaultStorageProvider = supportedProviders.First();
				message = string.Format(TextsIde.TerminalChangeStorageChanged, currentProject.StorageProviderSettings.DisplayName, defaultStorageProvider);
				// The old settings are replaced by new ones created for the first supported
				// provider, then the change is logged and shown in a warning box.
				currentProject.StorageProviderSettings = storageService.Value.CreateProviderSettings(defaultStorageProvider, target.Id, target.PlatformVersion);
				importLogger.LogInformation(message);
				messageBoxService.Value.Show(message, TextsIde.StorageProviderChange, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK);
			}
		}

		/// <summary>
		/// Removes every external OPC Classic controller when the new target is CE8; for other
		/// versions nothing is touched.
		/// </summary>
		private void ChangeControllerSupport(Core.Api.ProjectTarget.ITarget target)
		{
			// OPC Classic controllers are removed only when the target is CE8.
			if (target.PlatformVersion == Core.Api.Platform.TargetPlatformVersion.CE8)
			{
				string message;
				List<IDataSourceContainer> controllersNotSupported = new List<IDataSourceContainer>();

				IOpcClientServiceIde opcClientService = ServiceContainerCF.GetService<IOpcClientServiceIde>();
				foreach (IDataSourceContainer container in opcClientService.Controllers)
				{
					// Only OPC Classic external containers are collected; all other controller
					// types are skipped.
					if (container.DataSourceType != DataSourceType.DataSourceOpcClassicExternal)
						continue;

					// Tags are exported before the controller is deleted, so they are not lost.
					if (container.DataItemBases.Any())
					{
						message = string.Format(TextsIde.TerminalChangeOpcClassicExportControllerNotSupported, container.Name, templateTerminal.Name) + Environment.NewLine + TextsIde.TerminalChangeOpcClassicExportTags;
						string header = string.Format(TextsIde.TerminalChangeNotSupportedObject, container.Name, templateTerminal.Name);
						messageBoxService.Value.Show(message, header, PeldevioMessageBoxButtons.OK,
						                             PeldevioMessageBoxIcon.Error, PeldevioMessageBoxDefaultButton.Button1, PeldevioDialogResult.OK);
						opcClientService.ExportTags(container, true);
					}
					// Every matching controller is collected for removal, including those without
					// tags, which skip the export.
					controllersNotSupported.Add(container);
				}

				// Removal happens in a second loop because Controllers is being enumerated in the
				// first.
				foreach (IDataSourceContainer container in controllersNotSupported)
				{
					// The project item is deleted only when one is found; the container is removed
					// from the controller list in every case.
					IProjectItem controllerProjectItem = projectItemFinder.Value.GetProjectItem(container);
					if (controllerProjectItem != null)
						currentProject.DeleteChildItem(controllerProjectItem);
					opcClientService.Controllers.Remove(container);

					message = string.Format(TextsIde.TerminalChangeOpcClassicNotSupported, container.Name, templateTerminal.Name);
					importLogger.LogWarning(message);
				}
			}
		}

		private void ChangeTagSupport(ITerminal terminal)
		{
			IOpcClientServiceIde opcClientService = ServiceContainerCF.GetService<IOpcClientServiceIde>();
			// The OPC client service removes the tags it finds unsupported and returns their
			// names; each name is logged as a warning.
			IEnumerable<string> unsupportedTagNames = opcClientService.RemoveUnsupportedTags(terminal);

			foreach (string tagName in unsupportedTagNames)
			{
				string message = string.Format(TextsIde.TerminalChangeNotSupportedTag, tagName, templateTerminal.Name);
				importLogger.LogWarning(message);
			}
		}

		private void ChangeKeyboardSupport()
		{
			// Unsupported keyboards are switched to the default by the language service, which
			// returns their names for logging.
			IEnumerable<string> unsupportedKeyboardNames = ServiceContainerCF.GetService<IMultiLanguageServiceIde>().ChangeNotSupportedKeyboardsToDefault();

			foreach (string keyboardName in unsupportedKeyboardNames)
			{
				string message = string.Format(TextsIde.TerminalChangeNotSupportedKeyboard, keyboardName, templateTerminal.Name,
				                               string.Format("{1}{1}{0}", TextsIde.TerminalChangeOpcClassicDefaultValueWarning, Environment.NewLine));
				importLogger.LogWarning(message);
			}
		}

		/// <summary>
		/// Lets the function key designer report its own changes, then filters the actions of every
		/// global key and of every key in each local context. The action extender is found by exact
		/// type, so nothing is filtered when that extender is absent.
		/// </summary>
		private void ChangeFunctionKeysSupport()
		{
			IFunctionKeyRootDesigner root = FindRootDesigner<FunctionKeyManager>() as IFunctionKeyRootDesigner;
			if (root == null) return;
			string message = root.TerminalChanged(currentTerminal, templateTerminal);
			if (!string.IsNullOrEmpty(message))
				importLogger.LogWarning(message);

			IExtenderProvider[] providers = ((IExtenderListService) root.DesignerHost).GetExtenderProviders();
			// GetType() equality matches ActionLinkExtender exactly, not types derived from it.
			IExtenderProvider provider = (providers.FirstOrDefault(a => a.GetType() == typeof (ActionLinkExtender)));
			if (provider == null) return;
			var extender = provider as IActionLinkExtender;
			if (extender == null) return;
			var designer = (FunctionKeyRootDesigner) root;
			foreach (IFunctionKey component in designer.FunctionKeyConfiguration.GlobalFunctionKeys)
			{
				UpdateActionParameterBySearch(component, component.Name, TextsCF.FunctionKeyManagerFunctionDisplayName, extender);
			}
			foreach (FunctionKeyContext context in designer.FunctionKeyConfiguration.LocalFunctionKeys)
			{
				foreach (IFunctionKey component in context.FunctionKeys)
				{
					UpdateActionParameterBySearch(component, component.Name, TextsCF.FunctionKeyManagerFunctionDisplayName, extender);
				}
			}
		}

		/// <summary>
		/// Filters actions in the alarm server: each alarm item first, then its group, then the
		/// server itself, which uses the display name as its own name.
		/// </summary>
		private void ChangeAlarmServerFunctionSupport()
		{
			IDesignerBase root = FindRootDesigner<AlarmServer>();
			if (root == null) return;

			IExtenderProvider[] providers = ((IExtenderListService) root.DesignerHost).GetExtenderProviders();
			IExtenderProvider provider = (providers.FirstOrDefault(a => a.GetType() == typeof (ActionLinkExtender)));
			if (provider == null) return;
			var extender = provider as IActionLinkExtender;
			if (extender == null) return;
			var designer = (AlarmServerRootDesigner) root;
			foreach (IAlarmGroup component in designer.AlarmServer.AlarmGroups)
			{
				foreach (IAlarmItem c in component.AlarmItems)
				{
					UpdateActionParameterBySearch(c, c.Name, TextsCF.AlarmServerFunctionDisplayName, extender);
				}
				UpdateActionParameterBySearch(component, component.Name, TextsCF.AlarmServerFunctionDisplayName, extender);
			}
			UpdateActionParameterBySearch(designer.AlarmServer, TextsCF.AlarmServerFunctionDisplayName,
			                              TextsCF.AlarmServerFunctionDisplayName, extender);
		}

		/// <summary>
		/// Filters the actions attached to each global data item, with the tags text as display
		/// name in log messages.
		/// </summary>
		private void ChangeGlobalControllerFunctionSupport()
		{
			IDesignerBase root = FindRootDesigner<GlobalController>();
			if (root == null) return;

			IExtenderProvider[] providers = ((IExtenderListService) root.DesignerHost).GetExtenderProviders();
			IExtenderProvider provider = (providers.FirstOrDefault(a => a.GetType() == typeof (ActionLinkExtender)));
			if (provider == null) return;
			var extender = provider as IActionLinkExtender;
			if (extender == null) return;
			var designer = (GlobalControllerRootDesigner) root;
			foreach (IGlobalDataItem component in designer.GlobalController.GlobalDataItems)
			{
				UpdateActionParameterBySearch(component, component.Name, TextsIde.Tags, extender);
			}
		}

		/// <summary>
		/// Checks the interval of every poll group in the global controller against the new
		/// terminal's minimum.
		/// </summary>
		private void ChangePollGroupSupport(ITerminal terminal)
		{
			IDesignerBase root = FindRootDesigner<GlobalController>();
			if (root == null) return;
			foreach (IPollGroup pollGroup in ((GlobalControllerRootDesigner) root).GlobalController.PollGroups)
			{
				CheckMinPollGroupInterval(pollGroup, terminal);
			}
		}

		/// <summary>
		/// Example: with a minimum of 100, an interval of 50 becomes 100 and is logged, while 200
		/// is left unchanged.
		/// </summary>
		private void CheckMinPollGroupInterval(IPollGroup item, ITerminal terminal)
		{
			int minPollGroupInterval = fastLoggingFeatureLogicService.Value.GetPollGroupMinInterval(terminal.Name);
			// Intervals below the target minimum are raised to the minimum. Higher intervals are
			// left as they are.
			if (item.Interval < minPollGroupInterval)
			{
				item.Interval = minPollGroupInterval;
				importLogger.LogWarning(string.Format(TextsIde.TerminalChangePollGroupInterval, item.Name, minPollGroupInterval));
			}
		}

		/// <summary>
		/// Runs before the screen steps that call GetMappedEvent for each action's trigger event.
		/// </summary>
		private void ChangeEventExtenderSupport()
		{
			eventMapperService.Value.ClearMappedEventCache();
		}

		private void ChangeSchedulerFunctionSupport()
		{
			IDesignerBase root = FindRootDesigner<Peldevio.ApplicationFramework.Tools.Scheduler.Scheduler>();
			if (root == null) return;

			IExtenderProvider[] providers = ((IExtenderListService) root.DesignerHost).GetExtenderProviders();
			IExtenderProvider provider = (providers.FirstOrDefault(a => a.GetType() == typeof (ActionLinkExtender)));
			if (provider == null) return;
			var extender = provider as IActionLinkExtender;
			if (extender == null) return;
			var designer = (SchedulerRootDesigner) root;
			foreach (ISchedulerJob component in designer.Scheduler.SchedulerJobs)
			{
				UpdateActionParameterBySearch(component, component.Name, TextsCF.SchedulerFunctionDisplayName, extender);
			}
		}

		/// <summary>
		/// For each data logger, finds its designer by name, filters its actions when the action
		/// extender is present, and raises its log interval to the terminal minimum.
		/// </summary>
		private void ChangeDataLoggerSupport(ITerminal terminal)
		{
			Peldevio.ApplicationFramework.Tools.DataLogger.DataLogger[] dataLoggers = DataLoggers;
			for (int i = 0; i < dataLoggers.Length; i++)
			{
				Peldevio.ApplicationFramework.Tools.DataLogger.DataLogger dataLogger = dataLoggers[i];
				IDesignerBase root = FindRootDesigner<Peldevio.ApplicationFramework.Tools.DataLogger.DataLogger>(dataLogger.Name);
				if (root == null) return;
				IExtenderProvider[] providers = ((IExtenderListService) root.DesignerHost).GetExtenderProviders();
				IExtenderProvider provider = (providers.FirstOrDefault(a => a.GetType() == typeof (ActionLinkExtender)));

				if (provider != null)
				{
					var extender = provider as IActionLinkExtender;
					if (extender != null)
						UpdateActionParameterBySearch(dataLogger, dataLogger.Name, TextsCF.DataLoggerGroupDisplayName, extender);
				}
				CheckMinLoggerInterval(dataLogger, terminal);
			}
		}

		private void CheckMinLoggerInterval(Peldevio.ApplicationFramework.Tools.DataLogger.DataLogger item, ITerminal terminal)
		{
			// The minimum is in seconds and is compared with the interval's TotalSeconds.
			double minLogInterval = fastLoggingFeatureLogicService.Value.GetMinLogInterval(terminal.Name);
			// For example, a minimum of 0.5 s raises a 0.1 s interval to 500 ms.
			if (item.LogInterval.TotalSeconds < minLogInterval)
			{
				item.LogInterval = TimeSpan.FromSeconds(minLogInterval);
				importLogger.LogWarning(string.Format(TextsIde.TerminalChangeLogInterval, item.Name, minLogInterval));
			}
		}

		private void RefreshOpcClientTargetInfo()
		{
			var opcClientService = ServiceContainerCF.GetService<IOpcClientServiceIde>();
			// Rebuilds the OPC client's target description after the platform has been switched.
			opcClientService.RefreshTargetInfoString();
		}

		/// <summary>
		/// When the port mode lists differ, every configured com port mode in the system settings
		/// is cleared; a null mode collection is left alone.
		/// </summary>
		private void ChangeDeviceConnections()
		{
			// Com port modes are cleared only when the port mode lists differ between the two
			// panels.
			if (AreSupportedModeListsEqual(currentTerminal, templateTerminal))
				return;

			if (CoreCommands.Instance.SystemSettings.ComPortModes != null)
			{
				CoreCommands.Instance.SystemSettings.ComPortModes.Clear();
			}
		}

		/// <summary>
		/// Lists match only if they have the same ports, the same Configurable flag, and the same
		/// mode names in the same order.
		/// </summary>
		private bool AreSupportedModeListsEqual(ITerminal terminalSource, ITerminal terminalTarget)
		{
			if (terminalSource.ComPortModes.Count != terminalTarget.ComPortModes.Count)
			{
				return false;
			}

			foreach (var kvp in terminalSource.ComPortModes)
			{
				IComPortSettings targetSettings;
				// The lookup is by port key; since counts are equal and every source port must
				// exist in the target, both sides hold the same set of ports.
				var searchBySerialPort = terminalTarget.ComPortModes.TryGetValue(kvp.Key, out targetSettings);

				if (!searchBySerialPort)
				{
					return false;
				}
				if (kvp.Value.Configurable != targetSettings.Configurable)
				{
					return false;
				}
				if (kvp.Value.PortModes.Count != targetSettings.PortModes.Count)
				{
					return false;
				}
				// Mode names are compared in order, so the same names in another order count as
				// different lists.
				if (!kvp.Value.PortModes.Select(x => x.Name).SequenceEqual(targetSettings.PortModes.Select(x => x.Name)))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Wide scrollbars are turned off whenever the new panel's group is anything other than
		/// Others; for Others the setting is kept.
		/// </summary>
		private void ChangeTerminalGroupDependencies()
		{
			if (templateTerminal.TerminalGroup != TerminalGroup.Others)
				currentProject.UseWideScrollbars = false;
		}

		/// <summary>
		/// Finds the first project item whose designer type is exactly TDesigner, also matching the
		/// item name when one is given. It returns null when no item matches, the item has no
		/// designer host, or the root designer is not an IDesignerBase.
		/// </summary>
		private IDesignerBase FindRootDesigner<TDesigner>(string dataItemName = null) where TDesigner : class
		{
			IProjectItemFinder finder = ServiceContainerCF.GetService<IProjectItemFinder>();

			IDesignerProjectItem designerProjectItem;
			if (dataItemName != null)
				designerProjectItem = finder.GetProjectItem(item => (item is IDesignerProjectItem) && ((IDesignerProjectItem) item).DesignerType == typeof(TDesigner) && item.Name == dataItemName) as IDesignerProjectItem;
			else
				designerProjectItem = finder.GetProjectItem(item => (item is IDesignerProjectItem) && ((IDesignerProjectItem) item).DesignerType == typeof(TDesigner)) as IDesignerProjectItem;

			if (designerProjectItem == null)
				return null;
            
			var designerHost = designerProjectItem.DesignerHost;
			if (designerHost == null)
				return null;

			return designerHost.RootDesigner as IDesignerBase;
		}

		private void ChangeCssStyles()
		{
			// The style group is switched before screens are processed so every style lookup
			// during element processing uses the new group.
			StyleHelper.CurrentTerminalGroup = templateTerminal.TerminalGroup;
			RefreshLoadCssStyles();
		}

		private void ChangeVncFtpServerState()
		{
			// For HMI_Basic targets, the OPC UA server item is deleted and FTP and VNC are
			// disabled.
			if (templateTerminal.TerminalGroup != TerminalGroup.HMI_Basic)
				return;

			// Only the first OPC UA server item found is deleted, through the project held by the
			// project manager.
			IProjectItem projectItemOpcUaServer =
				ServiceContainerCF.GetService<IProjectItemFinder>().GetProjectItems(typeof (OpcUaServerRootComponent)).FirstOrDefault();
			if (projectItemOpcUaServer != null)
				projectManager.Value.Project.DeleteChildItem(projectItemOpcUaServer);

			currentProject.FtpServerSettings.FtpServerEnabled = false;
			currentProject.VncServerSettings.VncServerEnabled = false;
		}

		/// <summary>
		/// Processes every UI designer item in the order from FindDesignerProjectItems. Per screen
		/// it refreshes cross references, logs unsupported content, sets the screen or popup size,
		/// processes every element, refreshes the thumbnail and unloads the item.
		/// </summary>
		private void RefreshLoadCssStyles()
		{
			foreach (var designerProjectItem in FindDesignerProjectItems()) 
			{
				var screenDesignerProjectItem = (IScreenDesignerProjectItem)designerProjectItem;
				// Unloaded screens are initialised so their designer and elements exist. They are
				// unloaded again once processed.
				if (!screenDesignerProjectItem.IsLoaded)
				{
					screenDesignerProjectItem.Init();
				}
				UpdateScreenDependentUpon(screenDesignerProjectItem);

				// Items without a screen root designer skip the remaining steps, including the
				// unload below.
				var screenDesigner = screenDesignerProjectItem.DesignerHost.RootDesigner as IScreenRootDesigner;
				if (screenDesigner == null)
					continue;
				LogIfUnsupportedObjects(screenDesigner);

				UpdateScreenSize(screenDesigner);
				ResetScreenFromPopupSize(screenDesigner, ((IScreen) screenDesigner.ScreenWindow).PopupScreen);

				screenDesignerProjectItem.RefreshThumbnail();
				// Every processed screen is unloaded here, including screens that were already
				// loaded before the change.
				screenDesignerProjectItem.Unload();

				// Pumps the dispatcher at Normal priority between screens so pending UI work can
				// run while many screens are processed.
				Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() => { }));
			}
		}

		private void LogIfUnsupportedObjects(IScreenRootDesigner designer)
		{
			// The designer compares old and new terminals and returns a message only when it found
			// something; an empty result logs nothing.
			string message = designer.TerminalChanged(currentTerminal, templateTerminal);
			if (string.IsNullOrEmpty(message))
				return;

			importLogger.LogWarning(message);
		}

		/// <summary>
		/// Full screens take the exact target size; popups are scaled instead, because they are
		/// smaller than the panel.
		/// </summary>
		private void UpdateScreenSize(IScreenRootDesigner screenDesigner)
		{
			var screen = (IScreen) screenDesigner.ScreenWindow;
			if (screen.PopupScreen)
			{
				ScalePopupScreen(screenDesigner.ScreenWindow);
				return;
			}

			// The size cast truncates fractional pixels.
			screen.ScreenSize = new System.Drawing.Size((int) targetScreenSize.Width, (int) targetScreenSize.Height);
		}

		private void ScalePopupScreen(IScreenWindow screenWindow)
		{
			var screen = (IScreen) screenWindow;
			System.Drawing.Size size = screen.ScreenSize;
			// A popup keeps its proportions on screen, and its size and position are scaled and
			// truncated. For example, a width of 300 at 1.28 becomes 384.
			screen.ScreenSize = new System.Drawing.Size((int) (size.Width * horizontalFactor), (int) (size.Height * verticalFactor));

			System.Drawing.Point position = screen.ScreenPosition;
			// Popup positions are scaled without the centring offsets; for example, x = 100 at
			// factor 1.28 becomes 128.
			int x = (int) (position.X * horizontalFactor);
			int y = (int) (position.Y * verticalFactor);
			screen.ScreenPosition = new System.Drawing.Point(x, y);
		}

		/// <summary>
		/// Processes each element of a screen, then the screen window's own actions and key panel
		/// properties. For each element that is kept, actions are filtered, the element is scaled,
		/// CE and key panel cleanup run when they apply, styles are reloaded and the control
		/// designer is told of the target change.
		/// </summary>
		private void ResetScreenFromPopupSize(IScreenRootDesigner sourceScreen, bool isPopupScreen)
		{
			foreach (FrameworkElement element in sourceScreen.Elements)
			{
				// Removed elements get no further processing.
				if (RemoveElementIfNotSupported(element, sourceScreen))
					continue;

				// Actions are filtered with the screen name as display name for log messages.
				ResetActions(element, sourceScreen.ScreenWindow.Name);

				InitializeSubitemLayoutHandler(element);
				// Popup screens never get the centring offset. Elements inside a subitem layout
				// handler also get none, because the offsets belong to the outer layout only.
				bool ignoreOffset = IgnoreOffset(isPopupScreen, element);
				bool isInInitializedSubitemLayout = IsInInitializedSubitemLayout(element);
				TranslateElement(element, isInInitializedSubitemLayout, ignoreOffset);

				if (transformToCE)
					TransformUnsupportedAppearancePropertiesInCE(element, sourceScreen.ScreenWindow.Name);

				if (templateTerminal.IsKeyPanel)
					ReloadResetKeyPanelSupportProperties(element, sourceScreen.ScreenWindow.Name);

				ReloadCssStyles(element);
				NotifyControlDesignerTargetChanged(sourceScreen, element);
				element.InvalidateArrange();
			}

			ResetActions((sourceScreen.ScreenWindow as FrameworkElement), sourceScreen.ScreenWindow.Name);

			if (templateTerminal.IsKeyPanel)
				ReloadResetKeyPanelSupportProperties((sourceScreen.ScreenWindow) as FrameworkElement, (sourceScreen.ScreenWindow).Name);
		}

		/// <summary>
		/// Initialising here means checks made afterwards for any element below this handler see
		/// IsInitialized as true.
		/// </summary>
		private static void InitializeSubitemLayoutHandler(FrameworkElement element)
		{
			var subitemLayoutHandler = element as ISubitemLayoutHandler;
			if (subitemLayoutHandler == null)
				return;

			if (!subitemLayoutHandler.IsInitialized)
				subitemLayoutHandler.Initialize();
		}

		/// <summary>
		/// Popups always ignore the offset; full screens ignore it only for elements that sit below
		/// a subitem layout handler.
		/// </summary>
		private bool IgnoreOffset(bool isPopupScreen, FrameworkElement element)
		{
			ISubitemLayoutHandler subitemLayoutHandler = element.FindVisualAncestor<ISubitemLayoutHandler>();
			if (!isPopupScreen)
				return subitemLayoutHandler != null;

			return true;
		}

		/// <summary>
		/// True only when a subitem layout handler ancestor exists and is initialised; such
		/// elements keep their layout and dynamics unchanged, though their font is still scaled.
		/// </summary>
		private bool IsInInitializedSubitemLayout(FrameworkElement element)
		{
			ISubitemLayoutHandler subitemLayoutHandler = element.FindVisualAncestor<ISubitemLayoutHandler>();
			if (subitemLayoutHandler != null)
				return subitemLayoutHandler.IsInitialized;

			return false;
		}

		/// <summary>
		/// Returns true only when an element is unsupported on the target and has a layout adapter;
		/// such an element is logged with the panel and screen names and removed from the screen's
		/// default view.
		/// </summary>
		private bool RemoveElementIfNotSupported(FrameworkElement element, IScreenRootDesigner screenRootDesigner)
		{
			// Without a type list service, nothing is removed.
			if (TypeListService == null)
				return false;

			IList<Type> unsupportedTypes = new List<Type>();
			// IsControlSupported fills unsupportedTypes through the ref argument; a supported
			// element is kept at once.
			if (ReflectionOnlyService.IsControlSupported(element, ref unsupportedTypes))
				return false;

			// Elements without a layout adapter are kept even when unsupported.
			if (LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(element) == null)
				return false;

			string notSupportedMessage = string.Format(TextsIde.TerminalChangeNotSupportedObject, element.GetType().Name, templateTerminal.Name);
			string removedMessage = string.Format(TextsIde.TerminalChangeObjectRemoved, element.Name, screenRootDesigner.ScreenWindow.Name);
			string message = notSupportedMessage + removedMessage;

			importLogger.LogWarning(message);
			screenRootDesigner.DefaultView.RemoveElement(element);
			return true;
		}

		/// <summary>
		/// Cross references are reinitialised only for items that provide them; the item-changed
		/// notification fires for every item.
		/// </summary>
		private void UpdateScreenDependentUpon(IScreenDesignerProjectItem screenDesignerProjectItem)
		{
			ICrossReferenceItemSource crossReferenceScreen = screenDesignerProjectItem as ICrossReferenceItemSource;
			if (crossReferenceScreen != null)
			{
				crossReferenceScreen.Reinitialize();
			}
			screenDesignerProjectItem.FireItemChanged();
		}

		/// <summary>
		/// Scales one element by the current factors. Its size is read before anything changes,
		/// from the layout adapter if there is one, otherwise from the rendered size. Elements
		/// without an adapter only get font scaling.
		/// </summary>
		private void TranslateElement(FrameworkElement element, bool isInInitializedSubitemLayout, bool ignoreOffset)
		{
			if (!translateContent)
				return;

			ILayoutObjectAdapter layoutObjectAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(element);
			double height = layoutObjectAdapter != null ? layoutObjectAdapter.Height : element.ActualHeight;
			double width = layoutObjectAdapter != null ? layoutObjectAdapter.Width : element.ActualWidth;

			// Auto size is turned off while scaling so the new size is not recomputed.
			// RestoreTextSettings turns it back on afterwards.
			bool isAutoSize = TextHelper.IsAutoSize(element);
			if (isAutoSize)
				TextHelper.SetAutoSize(element, false);

			// Font scaling runs even for elements in an initialised subitem layout, which skip the
			// layout step below.
			bool isAutoStretchFont = ScaleFont(element);

			if (layoutObjectAdapter == null)
			{
				RestoreTextSettings(element, isAutoSize, isAutoStretchFont);
				return;
			}

			if (!isInInitializedSubitemLayout)
			{
				try
				{
					// Dynamics are translated before the layout, and only for elements not already
					// laid out by an initialised subitem layout.
					if (layoutObjectAdapter.HasDynamics)
						TranslateDynamics(element);

					TranslateLayout(element, layoutObjectAdapter, ignoreOffset, width, height);
				}
				catch (Exception)
				{
				}
			}

			RestoreTextSettings(element, isAutoSize, isAutoStretchFont);
		}

		/// <summary>
		/// Left and Top bindings are scaled and shifted by the offsets, while Width and Height
		/// bindings are only scaled.
		/// </summary>
		private void TranslateDynamics(FrameworkElement element)
		{
			IPropertyBinderWpf propertyBinder = propertyBinderFactory.Value.GetPropertyBinder(element) as IPropertyBinderWpf;
			if (propertyBinder == null)
				return;

			TranslateBinding(element, propertyBinder, System.Windows.Controls.Canvas.LeftProperty, horizontalFactor, leftOffset);
			TranslateBinding(element, propertyBinder, System.Windows.Controls.Canvas.TopProperty, verticalFactor, topOffset);
			TranslateBinding(element, propertyBinder, FrameworkElement.WidthProperty, horizontalFactor);
			TranslateBinding(element, propertyBinder, FrameworkElement.HeightProperty, verticalFactor);
		}

		private void TranslateBinding(FrameworkElement element, IPropertyBinderWpf propertyBinder, DependencyProperty dependencyProperty, double factor)
		{
			TranslateBinding(element, propertyBinder, dependencyProperty, factor, 0);
		}

		private void TranslateBinding(FrameworkElement element, IPropertyBinderWpf propertyBinder, DependencyProperty dependencyProperty, double factor, double offset)
		{
			// Only bindings whose converter is an ILinearConverter are changed; UpdateTarget then
			// reapplies the binding with the new range.
			var bindingExpression = propertyBinder.GetBinding(element, dependencyProperty) as BindingExpression;
			if (bindingExpression == null)
				return;

			var converter = bindingExpression.ParentBinding.Converter as ILinearConverter;
			if (converter == null)
				return;

			double startValue = converter.StartPropertyValue;
			double endValue = converter.EndPropertyValue;
			// Linear dynamics map values onto positions and sizes, so both ends are scaled and
			// shifted like the element itself. For example, a start value of 100 with factor 1.28
			// and offset 76.8 becomes 204.8. Width and height bindings pass an offset of 0.
			converter.StartPropertyValue = startValue * factor + offset;
			converter.EndPropertyValue = endValue * factor + offset;
			bindingExpression.UpdateTarget();
		}

		private void TranslateLayout(FrameworkElement element, ILayoutObjectAdapter layoutObjectAdapter, bool ignoreOffset, double width, double height)
		{
			// Ignoring the offset drops only the centring shift; the factors still apply.
			double left = ignoreOffset ? 0 : leftOffset;
			double top = ignoreOffset ? 0 : topOffset;

			// The adapter receives the size read before font scaling, so auto-size changes cannot
			// affect the scale.
			layoutObjectAdapter.Translate(horizontalFactor, verticalFactor, left, top, width, height);

			var navigationListBox = element as NavigationListBox;
			if (navigationListBox != null)
				ScaleNavigationListBox(navigationListBox);
		}

		private void ScaleNavigationListBox(NavigationListBox navigationListBox)
		{
			// Example: items of 100 by 40 with factors 1.28 and 1.6 become 128 by 64.
			double itemWidth = navigationListBox.ItemWidth;
			double itemHeight = navigationListBox.ItemHeight;
			navigationListBox.ItemWidth = itemWidth * horizontalFactor;
			navigationListBox.ItemHeight = itemHeight * verticalFactor;
		}

		private void RestoreTextSettings(FrameworkElement element, bool isAutoSize, bool isAutoStretchFont)
		{
			// Auto size is restored only if it was on before TranslateElement turned it off.
			if (isAutoSize)
				TextHelper.SetAutoSize(element, true);

			// For word-wrapped multiline text, auto-stretch font is left off after scaling.
			if (TextHelper.IsWordWrap(element) && TextHelper.IsMultiline(element))
				return;

			if (isAutoStretchFont)
				TextHelper.SetAutoStretchFont(element, true);
		}

		/// <summary>
		/// Tells the element's control designer about the old and new terminals. currentProject is
		/// cleared at the end of each ChangeTerminal run and is not set on the single-screen path,
		/// so there this normally does nothing.
		/// </summary>
		private void NotifyControlDesignerTargetChanged(IScreenRootDesigner screenRootDesigner, FrameworkElement element)
		{
			if (currentTerminal == null)
				return;
			if (currentProject == null)
				return;

			IControlsDesignerHelper controlsDesignerHelper = ControlDesignerFactory.GetControlDesignerHelper(element, screenRootDesigner.DesignerHost);
			if (controlsDesignerHelper == null)
				return;

			// The old terminal and the project's current terminal, which by now is the new one,
			// are passed.
			controlsDesignerHelper.TargetChanged(element, currentTerminal, currentProject.Terminal);
		}

		/// <summary>
		/// Walks the public properties of the element and resets each one whose first
		/// KeyPanelIsSupported attribute marks it as unsupported on key panels to the attribute's
		/// fallback value, logging it as set to default.
		/// </summary>
		private void ReloadResetKeyPanelSupportProperties(FrameworkElement designerSite, string screenName)
		{
			Type designerSiteType = designerSite.GetType();
			PropertyInfo[] propertyInfo = designerSiteType.GetProperties();

			for (int j = 0; j < propertyInfo.Length; j++)
			{
				PropertyInfo property = propertyInfo[j];
				object[] unsupportedAttributes = property.GetCustomAttributes(typeof (KeyPanelIsSupportedAttribute), true);

				if (unsupportedAttributes.Length == 0) continue;

				var attr = unsupportedAttributes[0] as KeyPanelIsSupportedAttribute;
				if (attr == null)
					continue;

				if (attr.KeyPanelIsSupported) continue;
				// Properties already at their not-supported value are left as they are and not
				// logged.
				if (property.GetValue(designerSite, null).Equals(attr.ValueWhenNotSupported)) continue;
				property.SetValue(designerSite, attr.ValueWhenNotSupported, null);
				LogUnsupportedPropertyChanges(property.Name, designerSite, screenName, false);
			}
		}

		/// <summary>
		/// Reads the style currently applied, loads the style of the same name for the new terminal
		/// group and applies it; nothing changes if no such style is found.
		/// </summary>
		private void ReloadCssStyles(FrameworkElement designerSite)
		{
			if (templateTerminal == null || currentTerminal == null)
				return;

			// Styles are reloaded only when the terminal group changes and the element has a
			// style.
			if (templateTerminal.TerminalGroup == currentTerminal.TerminalGroup)
				return;

			if (designerSite.Style == null)
				return;

			string currentStyle = StyleHelper.GetCurrentStyleOnElement(designerSite);
			StyleHelper.CurrentTerminalGroup = templateTerminal.TerminalGroup;
			Style style = StyleHelper.LoadStyleFromResourceBasedOnTerminalGroup(designerSite, currentStyle);
			if (style == null)
				return;

			StyleHelper.SetStyleOnElement(designerSite, style);
		}

		/// <summary>
		/// Returns whether auto-stretch font was on, so RestoreTextSettings can turn it back on
		/// after scaling.
		/// </summary>
		private bool ScaleFont(FrameworkElement element)
		{
			bool isAutoStretchFont = false;
			if (!translateContent)
				return isAutoStretchFont;

			// Circular meters and subitem layout handlers keep their font size.
			if (element is CircularMeter || element is ISubitemLayoutHandler)
				return isAutoStretchFont;

			// Only elements with an appearance adapter that exposes font info are scaled.
			IAppearanceAdapter appearanceAdapter = GetAppearanceAdapter(element);
			if (appearanceAdapter == null)
				return isAutoStretchFont;

			IFontInfo fontInfo = appearanceAdapter.GetFontInfo();
			if (fontInfo != null)
			{
				isAutoStretchFont = TextHelper.IsAutoStretchFont(element);
				if (isAutoStretchFont)
					TextHelper.SetAutoStretchFont(element, false);

				// Font size follows the smaller of the two factors so text does not outgrow its
				// scaled box. It is floored and kept at 1 or more; for example, 12 * 0.6 = 7.2
				// gives 7, and 1 * 0.4 gives 1 rather than 0.
				double factor = verticalFactor < horizontalFactor ? verticalFactor : horizontalFactor;
				double fontSize = Math.Floor(fontInfo.FontSize * factor);
				fontInfo.FontSize = Math.Max(fontSize, 1);
				appearanceAdapter.ApplyFontInfo(fontInfo);
			}
			return isAutoStretchFont;
		}

		/// <summary>
		/// Clears the default effects property when the adapter has effects info; RemoveEffect
		/// below does the same for the single effect property.
		/// </summary>
		private void RemoveEffects(FrameworkElement element)
		{
			IAppearanceAdapter appearanceAdapter = GetAppearanceAdapter(element);
			if (appearanceAdapter == null)
				return;
			if (appearanceAdapter.DefaultEffectsInfo == null)
				return;

			appearanceAdapter.ClearAppearance(element, appearanceAdapter.DefaultEffectsPropertyName);
		}

		private void RemoveEffect(FrameworkElement element)
		{
			IAppearanceAdapter appearanceAdapter = GetAppearanceAdapter(element);
			if (appearanceAdapter == null)
				return;
			if (appearanceAdapter.DefaultEffectInfo == null)
				return;

			appearanceAdapter.ClearAppearance(element, appearanceAdapter.DefaultEffectPropertyName);
		}

		private void ResetElementOpacity(FrameworkElement designerSite, string screenName)
		{
			// Any opacity binding is removed first and logged as removed; a non-default value is
			// then reset and logged as set to default.
			RemoveOpacityBinding(designerSite, screenName);

			// Opacity is logged only when it actually changes.
			if (designerSite.Opacity == 1)
				return;
			
			designerSite.Opacity = 1;
			LogUnsupportedPropertyChanges(TextsIde.Property_Opacity, designerSite, screenName, false);
		}

		private void RemoveOpacityBinding(FrameworkElement designerSite, string screenName)
		{
			IPropertyBinderWpf propertyBinder = propertyBinderFactory.Value.GetPropertyBinder(designerSite) as IPropertyBinderWpf;
			if (propertyBinder == null)
				return;

			if (propertyBinder.GetBinding(designerSite, TextsIde.Property_Opacity) == null)
				return;

			propertyBinder.ClearBinding(designerSite, TextsIde.Property_Opacity, false);
			LogUnsupportedPropertyChanges(TextsIde.Opacity, designerSite, screenName, true);
		}

		/// <summary>
		/// Only this framework's Rectangle has corner radii; for example, RadiusX 5 and RadiusY 0
		/// both become 0 and one warning is logged.
		/// </summary>
		private void RemoveCornerProportions(FrameworkElement uIElement, string screenName)
		{
			var rectangle = uIElement as Peldevio.ApplicationFramework.Controls.Controls.Rectangle;

			if (rectangle == null)
				return;

			if (rectangle.RadiusX == 0 && rectangle.RadiusY == 0)
				return;

			rectangle.RadiusX = 0;
			rectangle.RadiusY = 0;
			LogUnsupportedPropertyChanges(TextsIde.OutlineProportion, rectangle, screenName, false);
		}

		/// <summary>
		/// Clears unsupported dynamics on one element: fill and outline brush dynamics through its
		/// appearance adapter, then width, height, blink and scale colour bindings.
		/// </summary>
		private void RemoveUnsupportedDynamics(FrameworkElement window, string screenName)
		{
			IAppearanceAdapter appearanceAdapter = GetAppearanceAdapter(window);
			if (appearanceAdapter != null)
			{
				ClearFillPropertyDynamicsBinding<IFillInfo>(TextsIde.Property_Fill, window, screenName, appearanceAdapter);
				ClearFillPropertyDynamicsBinding<IStrokeInfo>(TextsIde.Property_Outline, window, screenName, appearanceAdapter);
			}

			ClearUnsupportedDynamicsBinding(TextsIde.Property_Width, window, screenName, LinearDynamicsBinderFactory.GetDynamicsBinder(window, FrameworkElement.WidthProperty), FrameworkElement.WidthProperty.Name, true);
			ClearUnsupportedDynamicsBinding(TextsIde.Property_Height, window, screenName, LinearDynamicsBinderFactory.GetDynamicsBinder(window, FrameworkElement.HeightProperty), FrameworkElement.HeightProperty.Name, true);
			// Blink and scale colour bindings are cleared without resetting the bound value. Width
			// and height bindings also reset their value.
			ClearUnsupportedDynamicsBinding(TextsIde.Property_BlinkDynamics, window, screenName, dynamicsBinderFactory.Value.GetDynamicsBinder<BlinkDynamicsBinder>(window, BlinkProperties.IsBlinkEnabledProperty), BlinkProperties.IsBlinkEnabledPropertyFullName);
			ClearUnsupportedDynamicsBinding(TextsIde.Property_BlinkInterval, window, screenName, dynamicsBinderFactory.Value.GetDynamicsBinder<BlinkDynamicsBinder>(window, BlinkProperties.BlinkIntervalProperty), BlinkProperties.BlinkIntervalPropertyFullName);
			ClearUnsupportedDynamicsBinding(TextsIde.Property_ScaleColor, window, screenName, dynamicsBinderFactory.Value.GetDynamicsBinder<BrushDynamicsBinder>(window, global::Peldevio.ApplicationFramework.Controls.Controls.RenderableControl.ScaleColorProperty), global::Peldevio.ApplicationFramework.Controls.Controls.RenderableControl.ScaleColorProperty.Name);
		}

		private void ClearFillPropertyDynamicsBinding<T>(string propertyDescription, FrameworkElement uIElement, string screenName, IAppearanceAdapter appearanceAdapter) where T : IAppearanceInfo
		{
			// Reads the appearance info stored under the default property name for T; an element
			// without such info is skipped.
			var appearanceInfo = (IAppearanceInfo) appearanceAdapter.GetInfo<T>(appearanceAdapter.GetDefaultPropertyName<T>());

			if (appearanceInfo == null)
				return;
			if (dynamicsSupportHelperIde.Value.IsBrushDynamicsSupported(appearanceInfo))
				return;

			// The brush binder is taken for the dependency property named by the appearance info.
			IDynamicsBinder dynamicsBinder = dynamicsBinderFactory.Value.GetDynamicsBinder<BrushDynamicsBinder>(uIElement, appearanceInfo.DependencyProperty);
			// Only brush dynamics that are unsupported and present are cleared and logged.
			if (!dynamicsBinder.HasDynamics)
				return;

			dynamicsBinder.Clear(false);
			LogUnsupportedPropertyDynamics(propertyDescription, uIElement, screenName);
		}

		/// <summary>
		/// Clears a dynamics binding only when one exists and the helper says the property does not
		/// support dynamics on this element; clearValue decides whether the bound value is reset
		/// too.
		/// </summary>
		private void ClearUnsupportedDynamicsBinding(string propertyDescription, FrameworkElement element, string screenName, IDynamicsBinder dynamicsBinder, string propertyName, bool clearValue = false)
		{
			if (!dynamicsBinder.HasDynamics)
				return;
			if (dynamicsSupportHelperIde.Value.IsDynamicsSupported(element, propertyName))
				return;

			dynamicsBinder.Clear(clearValue);
			LogUnsupportedPropertyDynamics(propertyDescription, element, screenName);
		}

		/// <summary>
		/// Clears the default fill when the adapter has fill info; any exception from clearing is
		/// ignored and the element is left as it is.
		/// </summary>
		private void RemoveGradientEffect(FrameworkElement window)
		{
			IAppearanceAdapter appearanceAdapter = GetAppearanceAdapter(window);

			if (appearanceAdapter == null)
				return;
			if (appearanceAdapter.DefaultFillInfo == null)
				return;

			try
			{
				appearanceAdapter.ClearAppearance(window, appearanceAdapter.DefaultFillPropertyName);
			}
			catch (Exception)
			{

			}
		}

		/// <summary>
		/// Clears the default button background when present, ignoring any exception from clearing
		/// in the same way.
		/// </summary>
		private void RemoveOutlineFromRoundObjects(FrameworkElement screenObject)
		{
			IAppearanceAdapter appearanceAdapter = GetAppearanceAdapter(screenObject);

			if (appearanceAdapter == null)
				return;
			if (appearanceAdapter.DefaultButtonBackgroundFillInfo == null)
				return;

			try
			{
				appearanceAdapter.ClearAppearance(screenObject, appearanceAdapter.DefaultButtonBackgroundPropertyName);
			}
			catch (Exception)
			{

			}
		}

		private void RemovePanelPageTransformProperties(FrameworkElement e, string screenName)
		{
			ILayoutObjectAdapter layoutObjectAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(e);

			if (layoutObjectAdapter == null)
				return;
			// A rotated element is set back to an angle of 0 and logged; unrotated elements are
			// not logged.
			if (layoutObjectAdapter.RotationAngle != 0)
			{
				layoutObjectAdapter.RotationAngle = 0;
				LogUnsupportedPropertyChanges(TextsIde.Property_Rotation, e, screenName, false);
			}
		}

		/// <summary>
		/// Filters the actions attached to a non-visual component through the action extender.
		/// Components with no entry are left untouched. Afterwards the filtered, flattened list is
		/// stored back, the action description is refreshed and an action-changed notification is
		/// raised.
		/// </summary>
		private void UpdateActionParameterBySearch(IComponent component, string name, string controlDisplayName, IActionLinkExtender extender)
		{
			ActionList actionList;
			var actionsFound = extender.Actions.TryGetValue(component, out actionList);
			if (!actionsFound)
				return;

			var actionListToAssign = new ActionList();
			// Removal works on a copy, so the list being enumerated is never changed during the
			// loop. Actions that pass the checks are kept in the copy.
			foreach (IAction action in actionList)
			{
				actionListToAssign.Add(action);
			}
			foreach (IAction action in actionList)
			{
				var actionGroup = action as IMultiAction;
				if (actionGroup != null)
				{
					var childActionList = new ActionList();
					foreach (IAction childAction in actionGroup.Actions)
					{
						// Each child is added first and then checked, so RemoveActionIfUnsupported
						// can take it out of this child list again. The group then receives only
						// the survivors.
						childActionList.Add(childAction);
						RemoveActionIfUnsupported(name, controlDisplayName, childAction, childActionList);
					}
					actionGroup.Actions = childActionList;
				}
				else
				{
					RemoveActionIfUnsupported(name, controlDisplayName, action, actionListToAssign);
				}
			}
			// Nested groups are flattened before being stored back on the component.
			extender.SetAction(component, actionListToAssign.Flatten());

			var componentWithProperty = component as DesignerItemBase;
			if (componentWithProperty != null)
			{
				// Only DesignerItemBase components carry an ActionName to refresh.
				componentWithProperty.ActionName = ActionService.GetActionsDescription(component);
			}
			ActionService.FireActionChanged(component);
		}

		/// <summary>
		/// Filters the actions of a screen element or window. Actions whose trigger event is
		/// invalid or has no mapping are handled first and skip the support check; the others go
		/// through RemoveActionIfUnsupported, with groups filtered child by child.
		/// </summary>
		private void ResetActions(FrameworkElement element, string controlDisplayName)
		{
			ActionList actionList = ActionProperties.GetActions(element);

			// A null or empty action list leaves the element untouched.
			if (actionList == null || !actionList.Any())
				return;

			var actionListToAssign = new ActionList();
			foreach (IAction action in ActionProperties.GetActions(element))
			{
				actionListToAssign.Add(action);
			}
			foreach (IAction action in ActionProperties.GetActions(element))
			{
				// A true result skips this action, whether it was removed or only logged as an
				// invalid trigger.
				if (RemoveActionIfCtrlEventNotExist(element.Name, controlDisplayName, element, action, actionListToAssign))
					continue;

				var actionGroup = action as IMultiAction;
				if (actionGroup != null)
				{
					var childActionList = new ActionList();
					foreach (IAction childAction in actionGroup.Actions)
					{
						childActionList.Add(childAction);
						RemoveActionIfUnsupported(element.Name, controlDisplayName, childAction, childActionList);
					}
					actionGroup.Actions = childActionList;
				}
				else
				{
					RemoveActionIfUnsupported(element.Name, controlDisplayName, action, actionListToAssign);
				}
			}
			ActionProperties.SetActions(element, actionListToAssign);
		}

		private bool RemoveActionIfCtrlEventNotExist(string sName, string sControlDisplayName, object actionObject, IAction action, ActionList actionList)
		{
			// When the trigger event is not valid for the object, a warning is logged and the
			// action is skipped from further checks. It is not taken out of the list here.
			if (!ActionEventsHelper.IsValidActionEvent(actionObject, action.ActionMethodInfo.EventName))
			{
				LogInvalidActionTriggerAndProperty(sName, sControlDisplayName);
				return true;
			}

			// The event is looked up by name on the object's component events and then mapped
			// through the event mapper service for the object's type.
			EventDescriptor eventDescriptorForAction = TypeDescriptor.GetEvents(actionObject)[action.ActionMethodInfo.EventName];
			var mappedEvent = eventMapperService.Value.GetMappedEvent(actionObject.GetType(), eventDescriptorForAction);
			// An action stays only when its event maps to an event on the current target.
			// Otherwise it is removed and logged.
			if (!String.IsNullOrEmpty(mappedEvent))
				return false;

			actionList.Remove(action);
			LogActionRemoved(eventDescriptorForAction.DisplayName, action.Name, sName, sControlDisplayName);
			return true;
		}

		private void LogInvalidActionTriggerAndProperty(string screenObjectName, string screenName)
		{
			importLogger.LogWarning(String.Format(TextsIde.InvalidActionTrigger_Message, String.Format(TextsIde.ActionPropertyWarningFormat, screenName, screenObjectName), TextsIde.PropertyGridTool_PropertyGrid));
		}

		/// <summary>
		/// Decides whether one action stays. Actions matched to supported action info stay when
		/// allowed on the target or listed below. Condition actions only recurse into their
		/// children. Legacy actions stay. Everything else is removed from actionList and logged,
		/// with the as-configured text only when info was found.
		/// </summary>
		private void RemoveActionIfUnsupported(string sName, string sControlDisplayName, IAction action, ActionList actionList)
		{
			string message = null;
			// The match ignores case and symbols, so action names that differ only in spacing or
			// punctuation still find their info.
			var actionInfo = ActionService.GetAllSupportedActions().FirstOrDefault(x => string.Compare(x.ActionName, action.Name, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase | CompareOptions.IgnoreSymbols) == 0);

			if (actionInfo != null)
			{
				// These named actions are always kept, whatever
				// CanActionExistAsConfiguredOnTerminal returns for the target.
				if (actionInfo.CanActionExistAsConfiguredOnTerminal(action, templateTerminal) ||
				    action.ActionMethodInfo.Name.Equals("SetCurrentLanguageByCultureName") ||
				    action.ActionMethodInfo.Name.Equals("Translate") ||
				    action.ActionMethodInfo.Name.Equals("ChangeOpacity") ||
				    action.Name.Equals("StartupScreen"))
					return;

				message = TextsIde.TerminalChangeNotSupportedAsConfiguredObject;
			}

			// A condition action is never removed itself. Only its children are checked, and
			// removals go to the list that was passed in.
			var conditionAction = action as IConditionAction;
			if (conditionAction != null)
			{
				foreach (IAction childAction in ((IMultiAction) conditionAction).Actions)
				{
					RemoveActionIfUnsupported(sName, sControlDisplayName, childAction, actionList);
				}
				return;
			}

			// Legacy actions are kept even when no supported action info matched them.
			if (legacyActionService.Value.IsLegacyAction(action))
				return;

			actionList.Remove(action);
			LogActionRemoved(action.Name, action.Name, sName, sControlDisplayName, message);
		}

		private void LogActionRemoved(string eventName, string actionName, string sName, string sControlDisplayName, string message = null)
		{
			// When no message text is given, the generic not-supported text is used, with
			// eventName as its first argument.
			string messageWarning = string.Format(message ?? TextsIde.TerminalChangeNotSupportedObject, eventName, templateTerminal.Name);
			string messageInformation = string.Format(TextsIde.TerminalChangeActionRemoved, actionName, sName, sControlDisplayName);
			importLogger.LogWarning(messageWarning);
			importLogger.LogInformation(messageInformation);
		}

		/// <summary>
		/// Returns every UI designer project item, or an empty list when no project item finder is
		/// registered.
		/// </summary>
		private IList<IDesignerProjectItem> FindDesignerProjectItems()
		{
			var finder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
			if (finder == null)
				return new List<IDesignerProjectItem>();

			// The item type is resolved by its full name through Type.GetType.
			var typeOf = Type.GetType("Peldevio.ApplicationFramework.Common.Designer.UiDesignerProjectItemCF");
			var elements = finder.GetProjectItems(typeOf);
			// Loaded items come first, then items are ordered by their DependentUpon value.
			var querySortedElements = elements
				.OrderByDescending(a => a.IsLoaded)
				.ThenBy(a => a.DependentUpon);

			return querySortedElements.ToList();
		}

		/// <summary>
		/// Both log helpers return when importLogger is null, as when the CE transform is called
		/// through the interface outside a change run.
		/// </summary>
		private void LogUnsupportedPropertyDynamics(string propertyDescription, FrameworkElement element, string screenName)
		{
			if (importLogger == null)
				return;

			string message = string.Format(TextsIde.TerminalChangeNotSupportedPropertyDynamics, propertyDescription, templateTerminal.Name, element.Name, screenName);
			importLogger.LogWarning(message);
		}

		private void LogUnsupportedPropertyChanges(string propertyDescription, FrameworkElement element, string screenName, bool propertyRemoved)
		{
			if (importLogger == null)
				return;

			string notSupportedMessage = string.Format(TextsIde.TerminalChangeNotSupportedProperty, propertyDescription, templateTerminal.Name);
			string changeMessage;
			// A removed binding and a value reset to default get different follow-up text after
			// the common not-supported part.
			if (propertyRemoved)
				changeMessage = string.Format(TextsIde.TerminalChangePropertyRemoved, propertyDescription, element.Name, screenName);
			else
				changeMessage = string.Format(TextsIde.TerminalChangePropertySetToDefault, propertyDescription, element.Name, screenName);

			importLogger.LogWarning(notSupportedMessage + changeMessage);
		}

		/// <summary>
		/// The adapter comes from the element's own service lookup; a null element or a missing
		/// service gives null.
		/// </summary>
		private IAppearanceAdapter GetAppearanceAdapter(FrameworkElement element)
		{
			UIElement uiElement = element;
			if (uiElement == null)
				return null;

			IAppearanceAdapterService appearanceAdapterService = uiElement.GetServiceSafe<IAppearanceAdapterService>();
			if (appearanceAdapterService == null)
				return null;

			return appearanceAdapterService.GetAppearanceAdapter(uiElement);
		}

		/// <summary>
		/// Unloads every loaded designer item that supports unloading; null entries and unloaded
		/// items are skipped.
		/// </summary>
		private void UnloadProjectItems()
		{
			IDesignerProjectItem[] designerProjectItems = currentProject.GetDesignerProjectItems();
			for (int c = 0; c < designerProjectItems.Length; c += 1)
			{
				IDesignerProjectItem designerProjectItem = designerProjectItems[c];
				if (designerProjectItem == null)
					continue;
				if (!designerProjectItem.IsLoaded)
					continue;
				if (!designerProjectItem.SupportsUnloading)
					continue;
				designerProjectItem.Unload();
			}
		}

		/// <summary>
		/// Forwards to the protected virtual method, which derived classes can override.
		/// </summary>
		void ITerminalTargetChangeService.TranslateScaleRotateAndRemoveObjectsInScreen(IScreenRootDesigner screenRootDesigner, double scaleFactorX, double scaleFactorY, bool translateContent, System.Windows.Point offset)
		{
			TranslateScaleRotateAndRemoveObjectsInScreen(screenRootDesigner, scaleFactorX, scaleFactorY, translateContent, offset);
		}

		/// <summary>
		/// This path is used for a single screen with given factors and offset. Its log form is
		/// shown without blocking.
		/// </summary>
		protected virtual void TranslateScaleRotateAndRemoveObjectsInScreen(IScreenRootDesigner screenRootDesigner, double scaleFactorX, double scaleFactorY, bool translateContent, System.Windows.Point offset)
		{
			// Sets the factors, offset and log form first, because the element steps read them
			// from fields.
			SetCurrentProjectInformation(scaleFactorX, scaleFactorY, translateContent, offset);
			// False for the popup flag, so offsets apply except to elements below a subitem layout
			// handler.
			ResetScreenFromPopupSize(screenRootDesigner, false);
			ShowLogResults();
		}

		void ITerminalTargetChangeService.TransformUnsupportedAppearancePropertiesInCE(FrameworkElement designerSite)
		{
			// An empty screen name is passed, so log messages from this call name no screen.
			TransformUnsupportedAppearancePropertiesInCE(designerSite, string.Empty);
		}

		private void SetCurrentProjectInformation(double scaleFactorX, double scaleFactorY, bool translateContent, Point offset)
		{
			// transformToCE follows the current project platform here, not a panel change.
			transformToCE = projectManager.Value.Project.CurrentTargetPlatform == Core.Api.Platform.TargetPlatform.CE;
			horizontalFactor = scaleFactorX;
			verticalFactor = scaleFactorY;
			topOffset = offset.Y;
			leftOffset = offset.X;
			this.translateContent = translateContent;
			// The project's own terminal acts as the target, so support checks and log messages
			// refer to the panel already in use.
			templateTerminal = projectManager.Value.Project.Terminal;
			// A new log form owned by the main window is created for each call and later shown
			// without blocking.
			logForm = new TerminalChangeLogForm();
			logForm.MakeMainWindowOwner();
			importLogger = logForm.ImportLogControl;
		}

		private void ShowLogResults()
		{
			// The form is shown only when something was logged, with the screen import title and
			// success text.
			if (importLogger.LogList.Count != 0)
			{
				logForm.Text = TextsIde.ImportScreen;
				logForm.TextLabel.Text = TextsIde.ImportScreenSuccessMessage;
				logForm.Show();
			}
		}

		/// <summary>
		/// Closes every open designer window; items without a window are skipped.
		/// </summary>
		private void CloseProjectItemsAfterChange()
		{
			IDesignerProjectItem[] designerProjectItems = currentProject.GetDesignerProjectItems();
			for (int c = 0; c < designerProjectItems.Length; c += 1)
			{
				IDesignerProjectItem designerProjectItem = designerProjectItems[c];
				if (designerProjectItem == null)
					continue;
				if (designerProjectItem.DesignerWindow == null)
					continue;
				designerProjectItem.DesignerWindow.Close();
			}
		}

		/// <summary>
		/// Non-interactive path: no backup dialog and no translation question, with trans and
		/// forceDriverChange passed straight through and no callback.
		/// </summary>
		bool ITerminalTargetChangeService.TransformProject(IProject project, ITerminal terminal, System.Windows.Size screenSize, bool trans, bool forceDriverChange, bool allowClosingSolutionLoadingViewBySetup, System.Windows.FrameworkElement uiElement, bool saveProjectAfterTransform)
		{
			return ChangeTerminal(project, terminal, screenSize, trans, forceDriverChange, allowClosingSolutionLoadingViewBySetup, null, uiElement, saveProjectAfterTransform);
		}

		/// <summary>
		/// Interactive path that shows the backup dialog and translation question before changing
		/// anything.
		/// </summary>
		bool ITerminalTargetChangeService.QueryTransformProject(IProject project, ITerminal terminal, System.Windows.Size screenSize, string messageHeader, bool limitAspectRatio, System.Action onBeforeTransformElements, FrameworkElement uiElement, bool saveProjectAfterTransform, bool showTransformNoUndoMessage)
		{
			return ChangeTerminal(project, terminal, screenSize, messageHeader, limitAspectRatio, onBeforeTransformElements, uiElement, saveProjectAfterTransform, showTransformNoUndoMessage);
		}
	}
}
