/*
 * Holds the state, constructors and properties of the project manager tool: the open project, the
 * lifecycle flags, the backing delegates for its many events, and the services it relies on. The
 * parameterless constructor resolves every dependency lazily from ServiceContainerCF and chains
 * into the main constructor. The main constructor checks and stores each dependency, builds the
 * naming services and marks the activity as inactive. The widest constructor runs the main one
 * first, then stores the project factory and UI, wires them up and replaces some of the defaults
 * with injected ones. Helper and service properties fill their fields on first read, and their
 * setters let callers substitute them.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.Composition;
	using System.Diagnostics;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Windows;
	using Common.Utilities;
	using Core.Api;
	using Core.Api.Feature;
	using Core.Api.ProjectTarget;
	using Interfaces;
	using Interfaces.Events;
	using Peldevio.ApplicationFramework.Storage.Common;
	using Tools.Build.DotNetRunner;
	using Core.Api.Service;
	using Core.Api.Tools;
	using Core.Api.Utilities;
	using Interfaces.Build;
	using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
	using Common.Tools;
	using Design;
	using Services;
	using Tools.Build.BuildManager.Abstractions;
	using Tools.CliProcess;
	using AutoUpdateServer;
	using global::Core.Utilities.Assertion;
	using OPCDriverManager;
	using IWindowService = Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindowService;

	/// <summary>
	/// This class is the ProjectManager Tool.
	/// </summary>
	public partial class ProjectManager : Peldevio.ApplicationFramework.Tools.ToolBaseIde, IProjectManager, INotifyPropertyChanged, IProjectItemFinder
	{
		#region Constants
		private const string buildFiles = "BuildFiles";
		private const string generatedBuildFiles = @"Generated\BuildFiles";
		private const int registerFilesButtonIndex = 220;
		private const int publishProjectButtonIndex = 200;
		#endregion

		#region fields
		/// <summary> Current IProject instance. </summary>
		private IProject? project;

		/// <summary> IProjectFactory instance. </summary>
		private IProjectFactory projectFactory;

		/// <summary> Service to manage UI of ProjectManagerTool. </summary>
		private IProjectManagerUI? projectManagerUI;

		/// <summary> Contract to project manager. </summary>
		readonly INameService nameService;
		/// <summary>
		/// Built in the main constructor from a single IxNamingConstraints; the widest constructor
		/// replaces it with the injected instance.
		/// </summary>
		readonly INameCreationService nameCreationService;
		/// <summary>
		/// Points at this instance unless the widest constructor receives another implementation.
		/// </summary>
		readonly IProjectManager projectMgr;

		/// <summary>
		/// Subscriber lists behind the events; each stays null until something subscribes, so any
		/// code that raises an event must allow for null.
		/// </summary>
		private EventHandler? projectClosing;
		private EventHandler? projectRunning;
		private EventHandler<BuildFailedEventArgs>? buildFailed;
		private EventHandler<ProjectItemFactoryEventArgs>? projectItemAdd;
		private EventHandler<ProjectItemFactoryEventArgs>? projectItemChange;
		private EventHandler<ProjectItemFactoryEventArgs>? projectItemDelete;
		private EventHandler? projectItemDefaultsChanged;
		private EventHandler<ActivityFailedEventArgs>? projectItemAddFailed;
		private EventHandler? terminalChanged;
		private EventHandler<ProjectEventArgs>? projectItemChanged;
		private EventHandler<ProjectOpenedEventArgs>? projectOpened;
		private EventHandler<ProjectOpenedEventArgs>? projectClosed;
		private EventHandler<ActivityFailedEventArgs>? projectItemDeleteFailed;
		private EventHandler? memoryChanged;
		private EventHandler<ProjectEventArgs>? projectItemDeleted;
		private EventHandler? projectRunStarted;
		private EventHandler? projectRunFinished;
		private EventHandler? projectRenaming;
		private EventHandler? projectRenamed;
		private EventHandler? projectDirtyStateChanged;
		private EventHandler? projectBuildError;
		private EventHandler? projectElementsChanged;
		private EventHandler? projectRecentsChanged;
		private PropertyChangedEventHandler? propertyChanged;
		// Backing delegates the event accessors and Fire methods use (no declared field above fits).
		private EventHandler? m_BuildStarted, m_BuildCompleted, m_ProjectCreated, m_ProjectLoaded, m_ProjectSaved,
			m_ProjectImported, m_ProjectSavingAs, m_ProjectSavedAs, m_TargetInfoSet;
		private EventHandler<ActivityFailedEventArgs>? m_ProjectExportFailed, m_ProjectOpenFailed;
		private EventHandler<ProjectEventArgs>? m_ProjectOpening, m_ProjectClosed;
		private EventHandler<ProjectOpenedEventArgs>? m_ProjectOpenedOnCommandLine;
		private EventHandler<ProjectItemFactoryEventArgs>? rpw; // ProjectItemLoaded

		/// <summary>
		/// Starts as null with the null check suppressed, so it has to be assigned before first use
		/// or a NullReferenceException follows.
		/// </summary>
		private IRecentProjectsListService recentProjectsList = null!;

		/// <summary>
		/// Stays null until a process is started and stored here.
		/// </summary>
		private Process? openPeldevioHydroCloud;

		/// <summary>
		/// Filled by the ProjectItemFactory getter on first read when nothing has been injected.
		/// </summary>
		private IProjectItemFactory? projectItemFactory;

		/// <summary>
		/// Filled from the service container by the LoadOnDemandService getter on first read.
		/// </summary>
		private ILoadOnDemandService? loadOnDemandService;

		/// <summary>
		/// Created by the FileHelper getter on first read unless a value is set first.
		/// </summary>
		private FileHelper? fileHelper;

		private DirectoryHelper? directoryHelper;

		/// <summary>
		/// Both window service fields are resolved by their properties on first read.
		/// </summary>
		private IWindowService? windowService;

		private IWindowServiceIde? windowServiceIde;

		private IMessageRecorderService? messageRecorderService;

		private ITerminalManagerService? terminalManagerService;

		private IAutoUpdateService? autoUpdateService;
		readonly ILazy<ITargetService> targetService;
		readonly ILazy<IOpcClientServiceIde> opcClientServiceIde;
		/// <summary>
		/// Resolved in the field initializer rather than passed in, so neither constructor can
		/// replace it.
		/// </summary>
		readonly ILazy<IStorageService> storageService = ServiceContainerCF.GetServiceLazy<IStorageService>();
		readonly ILazy<ITerminalTargetChangeService> terminalTargetChangeService;
		readonly ILazy<IIDEOptionsService> ideOptionsService;
		readonly ILazy<IMessageBoxServiceIde> messageBoxService;
		readonly ILazy<IBrandService> brandService;
		readonly ILazy<IBuildService> buildService;
		readonly ILazy<IErrorListService> errorListService;
		readonly ILazy<ISystemGenerationService> systemGenerationService;
		readonly ILazy<IDotNetRunnerService> dotNetRunnerService;
		readonly ILazy<IProjectExporter> projectExporter;
		readonly ILazy<IIxEnvironmentService> ixEnvironmentService;
		readonly ILazy<IUpgradeAssistantService> upgradeAssistantService;
		readonly ILazy<ICommandLineService> commandLineService;
		readonly ICliProcessWrapper cliProcessWrapper;

		/// <summary>
		/// Exposes the stored size scaled up, while the setter keeps the raw value.
		/// </summary>
		protected virtual double TerminalMemorySize
		{
			// Multiplies the stored value by 1024, so a stored 512 reads back as 524288.
			get { return terminalMemorySize*1024; }
			set
			{
				// Stores the value unchanged and raises PropertyChanged with this property's name.
				terminalMemorySize = value;
				OnPropertyChanged(nameof(TerminalMemorySize));
			}
		}
		private const string InternalVariables = "InternalVariables";
		/// <summary>
		/// Starts from the platform factory's memory size until the setter changes it.
		/// </summary>
		private double terminalMemorySize = PlatformFactory.MemSizeInMBytes;
		readonly ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde;


		/// <summary>
		/// Reading Value on the lazy wrapper resolves the target service on first access.
		/// </summary>
		private ITargetService TargetService
		{
			get { return targetService.Value; }
		}

		private bool IsTargetPC
		{
			// Walks CurrentTargetInfo and TerminalDescription without null checks, so a target has
			// to be set before this is read.
			get { return TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().IsPC; }
		}

		private List<IProjectItem> MessageListBuilder
		{
			// Creates the list on first access through ??=, so callers never see null.
			get { return recentProjectMessages ??= new List<IProjectItem>(); }
		}

		/// <summary>
		/// The lifecycle flags are read through protected virtual properties and written only
		/// through their private setters.
		/// </summary>
		private bool isProjectLoading;

		private bool isProjectClosing;

		private bool isProjectRunning;

		private bool isProjectStarting;
		private bool rsg; // ReadOnlyNeededForAutoTransfer
		private bool _forceSaveAs;

		private ProjectActivities projectActivity;

		private Dictionary<string, List<string>> MDFolderProcessedCache =
			new Dictionary<string, List<string>>();

		private List<IProjectItem>? recentProjectMessages;
		private IProgressTask? progressTask;

		private CultureInfo terminalCulture;
		private CultureInfo originalCulture;
		private bool isIntegratorConnectRequired;
		private string lastExportFolder;
		private readonly List<IProjectItem> _itemsToDelete = new List<IProjectItem>();
		private readonly Dictionary<string, List<string>> m_createdFileNamesPerProject = new Dictionary<string, List<string>>();

		private IProgressTask? publishTask;
		
		#endregion

		/// <summary>
		/// Passes lazy lookups, so no service is resolved until its Value is read. This path leaves
		/// projectFactory and projectManagerUI unset, so the Project setter cannot be used until a
		/// UI is supplied.
		/// </summary>
		public ProjectManager()
			: this(
				ServiceContainerCF.GetServiceLazy<ITargetService>(),
				ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>(),
				ServiceContainerCF.GetServiceLazy<ITerminalTargetChangeService>(),
				ServiceContainerCF.GetServiceLazy<IIDEOptionsService>(),
				ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(),
				ServiceContainerCF.GetServiceLazy<IBrandService>(),
				ServiceContainerCF.GetServiceLazy<IBuildService>(),
				ServiceContainerCF.GetServiceLazy<IErrorListService>(),
				ServiceContainerCF.GetServiceLazy<ISystemGenerationService>(),
				ServiceContainerCF.GetServiceLazy<IDotNetRunnerService>(),
				ServiceContainerCF.GetServiceLazy<IProjectExporter>(),
				ServiceContainerCF.GetServiceLazy<IIxEnvironmentService>(),
				ServiceContainerCF.GetServiceLazy<IUpgradeAssistantService>(),
				ServiceContainerCF.GetServiceLazy<ICommandLineService>(),
				new CliProcessWrapper())
		{
		}

		public ProjectManager(
			ILazy<ITargetService> targetService,
			ILazy<IOpcClientServiceIde> opcClientServiceIde,
			ILazy<ITerminalTargetChangeService> terminalTargetChangeService,
			ILazy<IIDEOptionsService> ideOptionsService,
			ILazy<IMessageBoxServiceIde> messageBoxService,
			ILazy<IBrandService> brandService,
			ILazy<IBuildService> buildService,
			ILazy<IErrorListService> errorListService,
			ILazy<ISystemGenerationService> systemGenerationService,
			ILazy<IDotNetRunnerService> dotNetRunnerService,
			ILazy<IProjectExporter> projectExporter,
			ILazy<IIxEnvironmentService> ixEnvironmentService,
			ILazy<IUpgradeAssistantService> upgradeAssistantService,
			ILazy<ICommandLineService> commandLineService,
			ICliProcessWrapper cliProcessWrapper)
		{
			// Checks every injected dependency before any of them is stored.
			Assert.IsNotNull(targetService, "<assert message>");
			Assert.IsNotNull(opcClientServiceIde, "<assert message>");
			Assert.IsNotNull(terminalTargetChangeService, "<assert message>");
			Assert.IsNotNull(ideOptionsService, "<assert message>");
			Assert.IsNotNull(messageBoxService, "<assert message>");
			Assert.IsNotNull(brandService, "<assert message>");
			Assert.IsNotNull(buildService, "<assert message>");
			Assert.IsNotNull(errorListService, "<assert message>");
			Assert.IsNotNull(systemGenerationService, "<assert message>");
			Assert.IsNotNull(dotNetRunnerService, "<assert message>");
			Assert.IsNotNull(projectExporter, "<assert message>");
			Assert.IsNotNull(ixEnvironmentService, "<assert message>");
			Assert.IsNotNull(upgradeAssistantService, "<assert message>");
			Assert.IsNotNull(commandLineService, "<assert message>");
			Assert.IsNotNull(cliProcessWrapper, "<assert message>");

			this.targetService = targetService;
			this.opcClientServiceIde = opcClientServiceIde;
			this.terminalTargetChangeService = terminalTargetChangeService;
			this.ideOptionsService = ideOptionsService;
			this.messageBoxService = messageBoxService;
			this.brandService = brandService;
			this.buildService = buildService;
			this.errorListService = errorListService;
			this.systemGenerationService = systemGenerationService;
			this.dotNetRunnerService = dotNetRunnerService;
			this.projectExporter = projectExporter;
			this.ixEnvironmentService = ixEnvironmentService;
			this.upgradeAssistantService = upgradeAssistantService;
			this.commandLineService = commandLineService;
			this.cliProcessWrapper = cliProcessWrapper;

			base.Name = "<tool name>";

			// Calls made through projectMgr reach this instance by default.
			projectMgr = this;
			nameService = new NameService();

			ILazy<ITypeListService> typeListService = GetServiceLazy<ITypeListService>();
			// Gives the naming constraints both the target service and the type list service as
			// lazy references.
			nameCreationService = new NameCreationService(new INamingConstraints[] { new IxNamingConstraints(targetService, typeListService) });

			// Resolved from the container here; the widest constructor overwrites it with its own
			// argument.
			featureSecurityServiceIde = GetServiceLazy<IFeatureSecurityServiceIde>();
			// Every construction path starts in the Inactive activity.
			ProjectActivity = ProjectActivities.Inactive;
		}

		public ProjectManager(
			IProjectFactory projectFactory,
			IProjectManagerUI projectManagerUI,
			IProjectManager projectMgr,
			ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde,
			INameCreationService nameCreationService,
			ILazy<ITargetService> targetService,
			ILazy<IOpcClientServiceIde> opcClientServiceIde,
			ILazy<ITerminalTargetChangeService> terminalTargetChangeService,
			ILazy<IIDEOptionsService> ideOptionsService,
			ILazy<IMessageBoxServiceIde> messageBoxService,
			ILazy<IBrandService> brandService,
			ILazy<IBuildService> buildService,
			ILazy<IErrorListService> errorListService,
			ILazy<ISystemGenerationService> systemGenerationService,
			ILazy<IDotNetRunnerService> dotnetRunnerService,
			ILazy<IProjectExporter> projectExporter,
			ILazy<IIxEnvironmentService> ixEnvironmentService,
			ILazy<IUpgradeAssistantService> upgradeAssistantService,
			ILazy<ICommandLineService> commandLineService,
			ICliProcessWrapper cliProcessWrapper)
			: this(targetService, opcClientServiceIde, terminalTargetChangeService, ideOptionsService, messageBoxService,
				brandService, buildService, errorListService, systemGenerationService, dotnetRunnerService,
				projectExporter, ixEnvironmentService, upgradeAssistantService, commandLineService, cliProcessWrapper)
		{
			// Runs only after the chained constructor has set every lazy service, the naming
			// services and the Inactive state.
			this.projectFactory = projectFactory;
			this.projectManagerUI = projectManagerUI;
			this.featureSecurityServiceIde = featureSecurityServiceIde;
			// Called only after projectFactory and projectManagerUI have been stored.
			SubscribeProjectFactoryEvents();
			InitializeProjectManagerUI();

			// Falls back to this instance when no project manager is injected.
			this.projectMgr = projectMgr ?? this;
			// Creates a fresh NameService, replacing the one the chained constructor built.
			nameService = new NameService();
			// Replaces the constraint-based naming service from the chained constructor with the
			// injected one, without a null check.
			this.nameCreationService = nameCreationService;
			ProjectActivity = ProjectActivities.Inactive;
		}

		#region Properties
		protected virtual bool IsProjectLoading
		{
			get { return isProjectLoading; }
			private set { isProjectLoading = value; }
		}

		protected virtual bool IsProjectClosing
		{
			get { return isProjectClosing; }
			private set { isProjectClosing = value; }
		}

		protected virtual bool IsProjectRunning
		{
			get { return isProjectRunning; }
			private set { isProjectRunning = value; }
		}

		protected virtual bool IsProjectStarting
		{
			get { return isProjectStarting; }
			private set { isProjectStarting = value; }
		}

		/// <summary>
		/// Gets the <see cref="Interfaces.IProject"/> object.
		/// Null is returns, if there is no project open.
		/// </summary>
		private IProject? Project
		{
			get { return project; }
			set
			{
				// Stores the project first, then hands it to the UI as the root tree item. The
				// "as" cast gives null when the project is not an IProjectTreeItem, and
				// projectManagerUI has to be non-null or the assignment throws.
				project = value;
				projectManagerUI!.ProjectRootTreeItem = (project as IProjectTreeItem)!;
			}
		}

		private bool IsClosingProjecVersionBump
		{
			// Returns true only when the open project has both a non-empty Filename and a
			// non-empty FolderPath. For example, an empty Filename gives false without checking
			// the folder. Project must be non-null when this is read.
			get
			{
				// Check for ProjectFile path to make sure the IsDirty returnes true only during
				// dirty projects and not because of some invalid file path creation from DataBinding Wizard
				if (string.IsNullOrEmpty(Project!.Filename))
					return false;

				// Check for ProjectFolder path to make sure the IsDirty returnes true only during
				// dirty projects and not because of some invalid file path creation from DataBinding Wizard
				if (string.IsNullOrEmpty(Project.FolderPath))
					return false;

				return true;
			}
		}

		/// <summary>
		/// Indicates whether a project is open.
		/// </summary>
		protected virtual bool IsProjectOpen
		{
			get { return Project != null; }
		}

		/// <summary>
		/// Indicates whether a project is dirty.
		/// </summary>
		protected virtual bool IsProjectDirty
		{
			get
			{
				// The short-circuit keeps Project from being dereferenced when no project is open.
				return IsProjectOpen && Project!.IsDirty;
			}
		}

		/// <summary>
		/// Indicates whether a project needs publish or not.
		/// </summary>
		protected virtual bool IsProjectPublishNeeded
		{
			get
			{
				// With a project open, returns true if it is dirty, flagged as needing publish, or
				// has no publish output folder. For example, a clean, unflagged project whose
				// output folder is missing gives true. The directory check runs only when both
				// flags are false.
				if (!IsProjectOpen)
					return false;
				else
					return Project!.IsDirty ||
						Project.IsPublishNeeded ||
						!PublishedDirectoryAvailable();
			}
		}

		private bool PublishedDirectoryAvailable()
		{
			// Returns false when the target info, its terminal description or its CPU architecture
			// is missing. Otherwise it joins the generated path with the CLI publish output path
			// for that architecture and checks that the folder exists. Path.Combine returns the
			// second part alone if that part is rooted.
			var cpuArchitecture = targetService.Value.CurrentTargetInfo?.TerminalDescription?.CpuArchitecture;
			if (!cpuArchitecture.HasValue) return false;
			var platformDir = System.IO.Path.Combine(
				targetService.Value.CurrentTargetInfo!.GeneratedPath,
				dotNetRunnerService!.Value!.CLIConfig.GetPublishOutputPath(cpuArchitecture.Value));
			return DirectoryHelper.Exists(platformDir);
		}

		/// <summary>
		/// Indicates whether a project is required build.
		/// </summary>
		protected virtual bool ProjectRequiresBuild
		{
			get
			{
				// Short-circuits, so RequiresBuild is read only when a project exists.
				return IsProjectOpen && Project != null && project!.RequiresBuild;
			}
		}

		protected virtual bool HasProjectBuildError
		{
			// Gives false when no project is open instead of dereferencing null.
			get { return IsProjectOpen && Project!.BuildError; }
		}
		protected virtual ProjectActivities ProjectActivity
		{
			get { return projectActivity; }
			private set { projectActivity = value; }
		}
		protected virtual string GenericDriverEngineVersion
		{
			get
			{
				// Every read builds a new DriverManager with the brand's driver category and asks
				// it again; nothing is cached between reads.
				DriverManager _manager = new DriverManager
				{
					DriverCategory = brandService!.Value!.DriverCategory
				};

				return _manager.GetLatestGenericDriverEngineVersion();
			}
		}
		/// <summary>
		/// Starts as false.
		/// </summary>
		private bool isToChangeBuildConfigWhenRun = false;
		#endregion
		/// <inheritdoc/>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IProjectItemFactory ProjectItemFactory
		{
			get
			{
				// Falls back to the shared ProjectItemFactory instance when nothing has been
				// injected. Setting null makes the next read restore that instance.
				if (projectItemFactory == null)
				{
					projectItemFactory = global::Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectItemFactory.Instance;
				}
				return projectItemFactory;
			}
			set { projectItemFactory = value; }
		}

		/// <inheritdoc/>
		public ILoadOnDemandService LoadOnDemandService
		{
			get
			{
				// If the container returns null, the field stays null and the next read asks the
				// container again.
				if (loadOnDemandService == null)
				{ loadOnDemandService = ServiceContainerCF.GetService<ILoadOnDemandService>(); }

				return loadOnDemandService;
			}
			set { loadOnDemandService = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FileHelper FileHelper
		{
			get
			{
				if (fileHelper == null)
				{
					fileHelper = new FileHelper();
				}
				return fileHelper;
			}
			set
			{
				fileHelper = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DirectoryHelper DirectoryHelper
		{
			get
			{
				// Lazily creates a default DirectoryHelper; PublishedDirectoryAvailable uses this
				// property for its existence check.
				if (directoryHelper == null)
				{
					directoryHelper = new DirectoryHelper();
				}
				return directoryHelper;
			}
			set
			{
				directoryHelper = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IWindowService WindowService
		{
			get
			{
				// Resolved from the container on first read unless a value was set earlier; a null
				// result is retried on the next read.
				if (windowService == null)
				{
					windowService = ServiceContainerCF.GetService<IWindowService>();
				}

				return windowService;
			}

			set
			{
				windowService = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IWindowServiceIde WindowServiceIde
		{
			get
			{
				// Same lazy lookup as WindowService, but for the IDE-specific interface.
				if (windowServiceIde == null)
				{
					windowServiceIde = ServiceContainerCF.GetService<IWindowServiceIde>();
				}

				return windowServiceIde;
			}

			set
			{
				windowServiceIde = value;
			}
		}
		private CultureInfo CurrentTerminalCulture
		{
			get
			{
				// With no terminal culture set, returns the thread's current UI culture without
				// storing it, so reads follow the thread until a value is assigned.
				if (terminalCulture == null)
				{
					return Thread.CurrentThread.CurrentUICulture;
				}

				return terminalCulture;
			}
			set { terminalCulture = value; }
		}

		private string folderPath;
		private string FolderPath
		{
			get
			{
				// Caches Project.FolderPath on first read while the field is null or empty, which
				// needs an open project. The cached path is kept until the setter replaces it or
				// it becomes empty again.
				if (string.IsNullOrEmpty(folderPath))
				{
					folderPath = Project!.FolderPath;
				}
				return folderPath;
			}
			set
			{
				folderPath = value;
			}
		}
	}
}
