/*
 * A logger component gathers the current values of its log items into timestamped log entries and
 * queues them in one list shared by every instance, from which they are periodically handed to
 * storage. Each instance registers itself in a static list at construction, and once configuration
 * loading completes, the first runtime instance to see it starts a single background thread for
 * all instances. That thread sleeps until the earliest due time among enabled timed loggers, a
 * power-off marker schedule and a flush schedule, or until logEvent is signalled by Log, Start or
 * a trigger value change. Each pass collects an entry from every logger that is due and appends
 * them to the shared queue unless storage or queue load is critical, and passes that slept the
 * whole interval may also queue a power-off marker and start a save. Reads merge stored data with
 * entries still waiting in the queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using Core.Component.Api.ComponentModel;
using log4net;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.TypeConverters;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Common.Utilities.Threading;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.DataLogger.Features;
using Peldevio.ApplicationFramework.Tools.Storage;
using Storage;
using Peldevio.ApplicationFramework.Storage.Common;
using IDataSourceValue = Core.Api.DataSource.IDataSourceValue;
using INotification = Core.Api.Notification.INotification;
using INotifierService = Core.Api.Notification.INotifierService;
using LogTriggerType = Peldevio.ApplicationFramework.Interfaces.LogTriggerType;

namespace Peldevio.ApplicationFramework.Tools.DataLogger
{
	/// <summary>
	/// Represents a Datalogger Object.
	/// </summary>
	[DesignerMetadata(typeof(System.ComponentModel.Component), typeof(DataLogger), AllowMultiple = true, Deletable = true, LoadOnStartup = false, Scriptable = true)]
	[PeldevioDesigner("Peldevio.ApplicationFramework.Tools.DataLogger.DataLoggerRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
	[DesignerPresentation("DataLoggerGroupDisplayName", "DataLoggerFunctionDisplayName", "pack://application:,,,/ResourcesIde;component/Images/Designers/Light/DataLogger_32x32.png", "pack://application:,,,/ResourcesIde;component/Images/Designers/DataLoggerNew_32x32.png", "\uE49E")]
	[PropertyPage("Peldevio.ApplicationFramework.Tools.DataLogger.PropertyPages.DataLoggerGeneralPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "DataLoggerGeneralPropertyPageTitle", IsFirstPage = true)]
	[PropertyPage("Peldevio.ApplicationFramework.Tools.Actions.PropertyPages.ActionsPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "ActionsPropertyPageTitle")]
	[SuppressAuditTraillogging]
	[Core.Component.Api.CodeGeneration.CustomTypeCodeDomSerializerOptionsAttribute(true)]
	[Core.Component.Api.Instantiation.DesignerRuntimeInstantiation(true, true, "DataLogger", null)]
	public partial class DataLogger : Peldevio.ApplicationFramework.Common.Designer.BindableDesignerItemBase, IDataLogger, INotifyPropertyChanged, IProtectableItem, IPublic, IProjectGuid, IImportDesignerTags, IExpressionConverter, IExpressionName
	{
		public const double NormalMinLogInterval = 1d;
		/// <summary>
		/// Matches the name of the showNotification parameter of Clear.
		/// </summary>
		public const string ShowNotificationParameterName = "showNotification";
		/// <summary>
		/// Milliseconds between real disk-space queries in IsStorageCriticallyLow; between queries
		/// the last reported state is reused.
		/// </summary>
		private const int PhysicalMemoryAlarmCheckPeriod = 20000;
		private const int DefaultMaxNumberOfLogItems = 500;
		/// <summary>
		/// TimeSpan text of ten seconds, used only by the default-value attribute on LogInterval.
		/// </summary>
		private const string DefaultLogInterval = "00:00:10";
		private static readonly ILog LogTagLogger;
		/// <summary>
		/// Starts signalled; the checker loop waits on it every pass, so resetting it during a
		/// tools file upload scope pauses collection and saving until it is set again.
		/// </summary>
		private static readonly ManualResetEvent asyncSaveEvent;
		/// <summary>
		/// Every constructed and not yet disposed instance; the checker loop runs only while this
		/// list is non-empty.
		/// </summary>
		private static readonly List<DataLogger> dataloggers;
		/// <summary>
		/// Shared queue of entries from all loggers, locked on the list itself; its first
		/// lastSaveCount items are the batch last handed to storage, kept so reads still see them
		/// until the next save removes them.
		/// </summary>
		private static readonly List<ILogEntry> newLogEntries;
		/// <summary>
		/// Auto-reset, so one Set wakes the checker thread for exactly one early pass.
		/// </summary>
		private static readonly AutoResetEvent logEvent;
		/// <summary>
		/// A pass starting more than 300 ms after its due time counts as late in HandleMinDelay.
		/// </summary>
		private static readonly TimeSpan FastLogWatchInterval;
		/// <summary>
		/// Step by which the power-off marker schedule advances, ten seconds.
		/// </summary>
		private static readonly TimeSpan LoggerInterval;
		/// <summary>
		/// Guards subscription to LogValuesUpdated and LogItemValueChanged.
		/// </summary>
		private readonly object eventLock = new object();
		/// <summary>
		/// Guards isRunning, which Start, Stop and IsEnabled read or write from different threads.
		/// </summary>
		private readonly object isEnabledPadlock = new object();
		private readonly Core.Api.Utilities.ILazy<global::Storage.Threading.IScopeService> scopeService;
		private readonly Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.ISystemInformationService> systemInformationService;
		private readonly Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IFastLoggingFeatureLogicService> fastLoggingFeatureLogicService;
		private readonly Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IDateTimeEditService> dateTimeEditService;
		private readonly Core.Api.Utilities.ILazy<Core.Component.Api.Instantiation.IRootComponentService> rootComponentService;
		private readonly Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.Storage.IDatabaseImportExportService> exportService;
		private readonly Core.Api.Utilities.ILazy<Core.Api.DataLog.IDataLogQueueService> dataLogEventSerivce;
		/// <summary>
		/// Next due time of this logger, measured on the checker thread's stopwatch; starts at
		/// MinLogInterval seconds and moves forward by LogInterval each time a timed log is due.
		/// </summary>
		private readonly IntervalSetting intervalSetting;
		/// <summary>
		/// One thread for all instances; stays non-null once started, which stops later instances
		/// from starting another.
		/// </summary>
		private static Thread asyncNotificationCheckerThread;
		/// <summary>
		/// Load level derived from the queue length by IsQueueOverloaded.
		/// </summary>
		private static StorageLoad currentStorageLoad;
		/// <summary>
		/// Last disk-space state reported by IsStorageCriticallyLow.
		/// </summary>
		private static StorageLoad lastReportedStorageLoad;
		private static INotification loadNotification;
		private static INotification storageNotification;
		private static INotification reservedNamesNotification;
		/// <summary>
		/// Created on first use without being started, so the first disk check always happens.
		/// </summary>
		private static Stopwatch lastPhysicalMemoryCheck;
		/// <summary>
		/// Size of the batch currently being saved; removed from the head of the queue by the next
		/// SaveNewLogEntries.
		/// </summary>
		private static volatile int lastSaveCount;
		/// <summary>
		/// False while an asynchronous save is running; the save's completion callback sets it back
		/// to true.
		/// </summary>
		private static volatile bool doSave;
		private double? minLogInterval;
		private int? minLogIntervalMilliSeconds;
		private int maxNumberOfLogItems;
		private bool logChangesOnly;
		/// <summary>
		/// Set when a logged value changes; cleared once an entry has been produced.
		/// </summary>
		private bool hasChangedValues;
		/// <summary>
		/// A forced log request; it makes ShouldLog true regardless of trigger type and stays set
		/// until an entry is actually produced.
		/// </summary>
		private bool logNow;
		private bool invalidTableDropped;
		private bool isRunning;
		/// <summary>
		/// Last value received from the bound trigger tag.
		/// </summary>
		private object triggerValue;
		private bool isDisposed;
		private IDataLoggerStorage dataLoggerStorage;
		private Peldevio.ApplicationFramework.Common.Utilities.NotificationLogic notificationLogic;
		private TimeSpan logInterval;
		private LogTriggerType logTrigger;
		private EventHandler logValuesUpdated;
		private EventHandler logItemValueChanged;
		private EventHandler cleared;
		private readonly LogItems logItems;
		private Guid guid;
		private System.ComponentModel.IContainer components;

		#region Constructors
		/// <summary>
		/// Resolves every dependency lazily from the service container, so no service is created
		/// until it is first used.
		/// </summary>
		public DataLogger()
			: this(
				Core.Api.Service.ServiceContainerCF.GetServiceLazy<global::Storage.Threading.IScopeService>(),
				Core.Api.Service.ServiceContainerCF.GetServiceLazy<ISystemInformationService>(),
				Core.Api.Service.ServiceContainerCF.GetServiceLazy<Peldevio.ApplicationFramework.Interfaces.IFastLoggingFeatureLogicService>(),
				Core.Api.Service.ServiceContainerCF.GetServiceLazy<Peldevio.ApplicationFramework.Interfaces.IDateTimeEditService>(),
				Core.Api.Service.ServiceContainerCF.GetServiceLazy<Core.Component.Api.Instantiation.IRootComponentService>(),
				Core.Api.Service.ServiceContainerCF.GetServiceLazy<Peldevio.ApplicationFramework.Interfaces.Storage.IDatabaseImportExportService>(),
				Core.Api.Service.ServiceContainerCF.GetServiceLazy<Core.Api.DataLog.IDataLogQueueService>())
		{
		}

		public DataLogger(
			Core.Api.Utilities.ILazy<global::Storage.Threading.IScopeService> scopeService,
			Core.Api.Utilities.ILazy<ISystemInformationService> systemInformationService,
			Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IFastLoggingFeatureLogicService> fastLoggingFeatureLogicService,
			Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IDateTimeEditService> dateTimeEditService,
			Core.Api.Utilities.ILazy<Core.Component.Api.Instantiation.IRootComponentService> rootComponentService,
			Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.Storage.IDatabaseImportExportService> exportService,
			Core.Api.Utilities.ILazy<Core.Api.DataLog.IDataLogQueueService> dataLogEventSerivce)
		{
			SchemaVersion = 1;
			this.scopeService = scopeService;
			this.systemInformationService = systemInformationService;
			this.fastLoggingFeatureLogicService = fastLoggingFeatureLogicService;
			this.dateTimeEditService = dateTimeEditService;
			this.rootComponentService = rootComponentService;
			this.exportService = exportService;
			this.dataLogEventSerivce = dataLogEventSerivce;
			// Registered first so the shared checker thread and the power-down gap handling
			// include this instance.
			AddDataLogger(this);
			InitializeComponent();
			logItems = new LogItems(this);
			// Binds the trigger tag to Value and lets its changes flow in from the start.
			AttachValueBinding();
			LogTrigger = LogTriggerType.Triggered;
			// The initial interval comes from a resolved resource string; TimeSpan.Parse throws if
			// that text is not a valid TimeSpan.
			LogInterval = TimeSpan.Parse(StringResolver.Resolve("", 57515));
			maxNumberOfLogItems = DefaultMaxNumberOfLogItems;
			isRunning = true;
			triggerValue = null;
			logChangesOnly = true;
			// The first timed log is due MinLogInterval seconds after the checker thread starts,
			// for example about 1 s if the feature service returns 1.
			intervalSetting = new IntervalSetting { Interval = TimeSpan.FromSeconds(MinLogInterval) };

			var toolManager = Core.Api.Service.ServiceContainerCF.GetServiceSafe<Core.Api.Tools.IToolManager>();
			// At runtime the component name is reset to the type name.
			if (toolManager != null && toolManager.Runtime)
			{
				Name = GetType().Name;
			}
			// Outside design mode the checker thread is started only after configuration loading
			// completes, so all loggers are registered by then.
			if (!Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode)
			{
				this.rootComponentService.Value.ConfigurationLoading += ComponentManagerOnConfigurationLoading;
			}
		}

		/// <summary>
		/// Ignores every state except Complete and unsubscribes so it runs once per instance;
		/// StartAsyncNotificationCheckerThread itself starts the thread only once across all
		/// instances.
		/// </summary>
		private void ComponentManagerOnConfigurationLoading(object sender, Core.Api.Event.EventArgs<Core.Component.Api.Instantiation.ConfigurationLoadingState> e)
		{
			if (e.Message != Core.Component.Api.Instantiation.ConfigurationLoadingState.Complete)
				return;
			this.rootComponentService.Value.ConfigurationLoading -= ComponentManagerOnConfigurationLoading;
			StartAsyncNotificationCheckerThread();
		}
		#endregion Constructors
		#region Static Helpers

		static DataLogger()
		{
			LogTagLogger = LogManager.GetLogger(typeof(DataLogger));
			FastLogWatchInterval = TimeSpan.FromMilliseconds(300);
			LoggerInterval = TimeSpan.FromSeconds(10);
			// Signalled initially so the checker loop is not blocked until an upload scope resets
			// it.
			asyncSaveEvent = new ManualResetEvent(true);
			dataloggers = new List<DataLogger>();
			newLogEntries = new List<ILogEntry>();
			doSave = true;
			asyncNotificationCheckerThread = null;
			logEvent = new AutoResetEvent(false);
		}

		private static void AddDataLogger(DataLogger dataLogger)
		{
			lock (dataloggers)
				dataloggers.Add(dataLogger);
		}

		private static void RemoveDataLogger(DataLogger dataLogger)
		{
			lock (dataloggers)
				if (dataloggers.Contains(dataLogger))
					dataloggers.Remove(dataLogger);
		}

		/// <summary>
		/// Flattens the queued entries into one item per value, named as table name and column name
		/// joined by a dot, with the time in UTC; the list is built under the queue lock and
		/// returned as a copy.
		/// </summary>
		internal static IReadOnlyList<Core.Api.DataLog.DataLogItem> GetPendingDataLogItems()
		{
			lock (newLogEntries)
				return newLogEntries.SelectMany(logEntry => logEntry.LogData.Select(logValue => new Core.Api.DataLog.DataLogItem($"{((IStorableItem)logEntry).TableName}.{((IStorableItem)logValue).TableName}", logValue.Value, logEntry.Time.ToUniversalTime()))).ToList();
		}
		#endregion Static Helpers
		#region Properties

		private Peldevio.ApplicationFramework.Common.Utilities.NotificationLogic NotificationLogic
		{
			// Created on first use with a null argument.
			get { return notificationLogic ?? (notificationLogic = new Peldevio.ApplicationFramework.Common.Utilities.NotificationLogic(null)); }
		}

		/// <summary>
		/// Returns the persistent columns of LogEntry followed by one column per log item; items
		/// whose design-time type is null add no column.
		/// </summary>
		private IEnumerable<IStorageColumnType> CfStorageColumnTypes
		{
			get
			{
				var storageColumnTypes = PersistentPropertyInfoHelper.GetStorageColumnTypes(typeof(LogEntry)).ToList();

				storageColumnTypes.AddRange(
					LogItems.Select(GetStorageColumnType)
						.Where(iStorageColumnType => (iStorageColumnType != null)));

				return storageColumnTypes;
			}
		}

		private static IStorageColumnType GetStorageColumnType(ILogItem logItem)
		{
			Type dataType = logItem.DesignModeDataType;
			if (dataType == null)
			{
				return null;
			}

			return new StorageColumnType(logItem.Name, dataType, false, false, Peldevio.ApplicationFramework.Storage.Common.IndexDirection.Ascending);
		}
		#endregion // Properties
		#region Public Members
		/// <summary>
		/// Provides access to the datalogger storage.
		/// </summary>
		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility.Hidden)]
		public IDataLoggerStorage DataLoggerStorage
		{
			// Created on first access and kept for the life of the logger; Dispose releases it
			// only if it was created.
			get
			{
				if (this.dataLoggerStorage == null)
				{
					this.dataLoggerStorage = new DataLoggerStorage(this);
				}

				return this.dataLoggerStorage;
			}
		}

		long schemaVersion;
		[PeldevioBrowsable(false)]
		public long SchemaVersion
		{
			get { return this.schemaVersion; }
			// Raises the change notification only when the value actually changes;
			// LogItems_SchemaChanged increments it each time the item schema changes.
			set
			{
				if (this.schemaVersion == value)
				{
					return;
				}

				this.schemaVersion = value;
				FirePropertyChanged("SchemaVersion");
			}
		}

		/// <summary>
		/// Indicates whether or not this logger is enabled.
		/// </summary>
		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public bool IsEnabled
		{
			get
			{
				lock (isEnabledPadlock)
				{
					return isRunning;
				}
			}
		}

		//generic function used on Actions tab
		/// <summary>
		/// Writes one log entry.
		/// </summary>
		[PeldevioBrowsable(false)]
		[Peldevio.ApplicationFramework.Interfaces.Action(Name = "LogOnce",
							ActionName = "Log once",
							Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/DataLogger.png",
							EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.DataLoggerActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
							GroupName = "DataloggerActionGroup",
							FeatureType = typeof(DataLoggerActionsFeature),
							KeyPanelIsSupported = Peldevio.ApplicationFramework.Interfaces.KeyPanelSupport.Supported,
							HeadlessIsSupported = Peldevio.ApplicationFramework.Interfaces.HeadlessSupport.Supported)]
		public void Log()
		{
			// Logging happens on the checker thread's next pass, not here; with LogChangesOnly and
			// a triggered logger whose values are all unchanged, or while stopped, no entry is
			// written and the request stays pending.
			logNow = true;
			logEvent.Set();
		}

		//generic function used on Actions tab
		/// <summary>
		/// Starts the logging
		/// </summary>
		[PeldevioBrowsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Peldevio.ApplicationFramework.Interfaces.Action(Name = "StartLogging",
		ActionName = "Start Logging.",
		Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/DataLogger.png",
		EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.DataLoggerActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
		GroupName = "DataloggerActionGroup",
		FeatureType = typeof(DataLoggerActionsFeature),
		KeyPanelIsSupported = Peldevio.ApplicationFramework.Interfaces.KeyPanelSupport.Supported,
		HeadlessIsSupported = Peldevio.ApplicationFramework.Interfaces.HeadlessSupport.Supported)]
		public void Start()
		{
			// A repeated Start returns here, so the binding and data sources are not attached
			// twice.
			lock (isEnabledPadlock)
			{
				if (isRunning)
				{
					return;
				}
				isRunning = true;
			}

			// The binding is reattached and data sources reconnected outside the lock; the final
			// Set wakes the checker thread so timed logging resumes without waiting out the old
			// sleep.
			AttachValueBinding();
			LogItems.ConnectDataSource();

			logEvent.Set();
		}

		//generic function used on Actions tab
		/// <summary>
		/// Stops the logging
		/// </summary>
		[PeldevioBrowsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Peldevio.ApplicationFramework.Interfaces.Action(Name = "StopLogging",
		ActionName = "Stop Logging.",
		Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/DataLogger.png",
		EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.DataLoggerActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
		GroupName = "DataloggerActionGroup",
		FeatureType = typeof(DataLoggerActionsFeature),
		KeyPanelIsSupported = Peldevio.ApplicationFramework.Interfaces.KeyPanelSupport.Supported,
		HeadlessIsSupported = Peldevio.ApplicationFramework.Interfaces.HeadlessSupport.Supported)]
		public void Stop()
		{
			// The flag is cleared first so passes running meanwhile stop producing entries; then
			// the trigger binding and data sources are detached and StopWork records the break.
			lock (isEnabledPadlock)
			{
				isRunning = false;
			}

			DetachValueBinding();
			LogItems.DisconnectDataSource();
			StopWork();
		}

		/// <summary>
		/// The trigger's tag is bound to <see cref="Value"/>; while logging is stopped its changes
		/// are not taken in.
		/// </summary>
		private void AttachValueBinding()
		{
			m_BindableValuePropertyName = "Value";
			SetValueBindingUpdateMode(System.Windows.Forms.ControlUpdateMode.OnPropertyChanged);
		}

		private void DetachValueBinding()
		{
			SetValueBindingUpdateMode(System.Windows.Forms.ControlUpdateMode.Never);
		}

		/// <summary>
		/// Only bindings on the bindable value property are changed; other bindings keep their
		/// mode.
		/// </summary>
		private void SetValueBindingUpdateMode(System.Windows.Forms.ControlUpdateMode updateMode)
		{
			foreach (System.Windows.Forms.Binding binding in DataBindings)
			{
				if (binding.PropertyName == BindableValuePropertyName)
				{
					binding.ControlUpdateMode = updateMode;
				}
			}
		}

		/// <summary>
		/// Saves all entries to a .csv file.
		/// </summary>
		/// <param name="csvFileDirectory">Name of directory.</param>
		/// <param name="groupName">Name of the file group.</param>
		/// <param name="fileName">Name of file to export.</param>
		/// <param name="csvPath">Path to the csv file.</param>
		/// <param name="delimitedWithComma">Select a comma or semicolon as the CSV delimiter</param>
		/// <param name="showMilliseconds">Select whether to add milliseconds to time of the recording</param>
		/// <param name="sortedColumns">List of columns sorted in order</param>
		/// <param name="encoding">The encoding to use to export the Data</param>
		[PeldevioBrowsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		#region method
		public void Export(FileDirectory csvFileDirectory, string groupName, string fileName, string csvPath, bool overwrite, bool delimitedWithComma, bool showMilliseconds, IEnumerable<string> sortedColumns, bool overwriteOlderFiles, bool groupByDate, Encoding encoding)
		{
			// Delegates to the import/export service with a resolved string and the type name;
			// encoding must not be null, since its CodePage is read.
			exportService.Value.Export(StringResolver.Resolve("", 58489), GetType().Name, csvFileDirectory, groupName, fileName, csvPath, overwrite, delimitedWithComma, showMilliseconds, sortedColumns, overwriteOlderFiles, groupByDate, encoding.CodePage, null);
		}
		#endregion method

		/// <summary>
		/// Writes a gap entry at the current local time, then clears every item value so stale
		/// values are not logged after a restart.
		/// </summary>
		private void StopWork()
		{
			LogGapEntry(dateTimeEditService.Value.LocalTime);
			foreach (ILogItem logItem in LogItems)
			{
				((IValue)logItem).Value = null;
			}
		}

		/// <summary>
		/// Clears Datalogger 
		/// </summary>
		/// <param name="showNotification">Clear Datalogger with or without notification</param>
		[PeldevioBrowsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Peldevio.ApplicationFramework.Interfaces.Action(Name = "ClearDatalogger",
		ActionName = "Clear Datalogger",
		Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/DataLogger.png",
		EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ClearDataLoggerActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
		GroupName = "DataloggerActionGroup",
		FeatureType = typeof(DataLoggerActionsFeature),
		KeyPanelIsSupported = Peldevio.ApplicationFramework.Interfaces.KeyPanelSupport.Supported,
		HeadlessIsSupported = Peldevio.ApplicationFramework.Interfaces.HeadlessSupport.Supported)]
		public void Clear(bool showNotification)
		{
			// The message is shown with the logger name and the notification hidden again before
			// the table is cleared.
			if (showNotification)
			{
				NotificationLogic.UpdateNotificationMessage(string.Format(TextsCF.DataLoggerClearedMessage, Name), 3, true);
				NotificationLogic.HideNotification();
			}

			// Clears the stored table, then raises Cleared, marshalled to the UI thread if needed.
			DataLoggerStorage.ClearTable();
			OnCleared();
		}
		#endregion Public Members

		private void StartAsyncNotificationCheckerThread()
		{
			var toolManager = Core.Api.Service.ServiceContainerCF.GetServiceSafe<Core.Api.Tools.IToolManager>();

			// Without a tool manager the code assumes runtime mode.
			bool isRuntimeMode = true;
			if (toolManager != null)
			{
				isRuntimeMode = toolManager.Runtime;
			}
			if (asyncNotificationCheckerThread == null && isRuntimeMode)
			{
				// Check for and log data which should've been logged since power-down.
				var timeOfPowerDown = DataLoggerStorage.ReadPowerOffTime();
				foreach (var dataLogger in dataloggers)
				{
					// Each table is checked and recreated if its shape no longer matches the log
					// items before the gap entry is written.
					dataLogger.PrepareTable();
					dataLogger.LogGapEntry(timeOfPowerDown);
				}

				// While a tools file upload scope is active the save event is reset, which blocks
				// the checker loop at its WaitOne.
				scopeService.Value.RegisterObserver(new ScopeObserverActions("SuspendLoggingDuringToolsFileUpload", "ToolsFileUpload", () => asyncSaveEvent.Reset(), () => asyncSaveEvent.Set()));

				asyncNotificationCheckerThread = new Thread(NotificationCheckerImpl);
				asyncNotificationCheckerThread.Name = string.Format("DataLoggerThread - {0}", Name);
				// A background thread, so it does not keep the process alive; its name uses the
				// instance that happened to start it.
				asyncNotificationCheckerThread.IsBackground = true;
				asyncNotificationCheckerThread.Start();
			}
		}
	    
	    #region Private Members
		private void NotificationCheckerImpl()
		{
			// Flushes every second when storage asks for a flush interval, otherwise every ten
			// seconds.
			var flushInterval = this.DataLoggerStorage.UseFlushInterval ? TimeSpan.FromSeconds(1) : TimeSpan.FromSeconds(10);
			// Both schedules start at zero, so the first whole-interval pass queues a power-off
			// marker and starts a save.
			var powerOffIntervalSetting = new IntervalSetting();
			var flushIntervalSetting = new IntervalSetting();
			// The sequence is deferred, so each Min call re-evaluates which loggers are timed and
			// enabled; loggers started or switched to timed later are picked up.
			var intervalSettings = GetIntervalSettings().Union(new[] { powerOffIntervalSetting, flushIntervalSetting });
			var stopwatch = Stopwatch.StartNew();

			while (dataloggers.Count > 0)
			{
				TimeSpan nextTime;
				lock (dataloggers)
					nextTime = intervalSettings.Min(setting => setting.Interval);
				// True when the full wait elapsed or nothing was left to wait for, false when
				// logEvent woke the thread early.
				bool sleptWholeInterval = HasWaited(nextTime - stopwatch.Elapsed);
				var loopBegin = stopwatch.Elapsed;
				lock (dataloggers)
					HandleMinDelay(intervalSettings, nextTime, loopBegin, sleptWholeInterval);
				// Blocks here while an upload scope has reset the save event.
				asyncSaveEvent.WaitOne();

				lock (newLogEntries)
				{
					// When storage is critically low or the queue is critical, this pass's entries
					// are dropped, not kept for later; the queue check is skipped when storage is
					// already critical.
					if (!IsStorageCriticallyLow() && !IsQueueOverloaded())
					{
						// On an early wake no minimum is passed, and each logger compares its own
						// due time with loopBegin instead.
						TimeSpan? minimumSpan = sleptWholeInterval ? nextTime : null;
						ILogEntry[] newLoggerEntries = GetLoggerEntries(minimumSpan, loopBegin, dateTimeEditService.Value.LocalTime);
						newLogEntries.AddRange(newLoggerEntries);
						ReportLoggerEntryEvent(newLoggerEntries);
					}
				}

				// Power-off markers and saves are handled only on passes that slept their whole
				// interval, not on early wakes.
				if (sleptWholeInterval)
				{
					AddPowerOffEntryIfDue(powerOffIntervalSetting, nextTime);
					SaveIfDue(flushIntervalSetting, nextTime, flushInterval);
				}
			}
		}

		/// <summary>
		/// Returns at once when nobody subscribes; otherwise publishes one event per logged value,
		/// named as table name and column name joined by an underscore, with the time in UTC.
		/// </summary>
		private void ReportLoggerEntryEvent(ILogEntry[] newLoggerEntries)
		{
			if (!this.dataLogEventSerivce.Value.DataLogItemQueuedHasSubscribers) return;
			var entry = newLoggerEntries;
			for (var k = 0; k < entry.Length; k++)
			{
				var j = entry[k];
				foreach (var i in j.LogData)
				{
					this.dataLogEventSerivce.Value.PublishDataLogItemQueued(this, new Core.Api.DataLog.DataLogEventArgs(new Core.Api.DataLog.DataLogItem($"{((IStorableItem)j).TableName}_{((IStorableItem)i).TableName}", i.Value, j.Time.ToUniversalTime())));
				}
			}
		}

		/// <summary>
		/// When a pass starts more than 300 ms after its due time, every schedule behind loopBegin
		/// is moved up to it so missed intervals do not fire one after another. Example: due at 10
		/// s, begun at 10.5 s, a schedule at 10 s moves to 10.5 s; none then equals 10 s, so that
		/// pass logs nothing and the next pass runs at once for 10.5 s.
		/// </summary>
		private static void HandleMinDelay(IEnumerable<IntervalSetting> intervalSettings, TimeSpan nextTime, TimeSpan loopBegin, bool sleptWholeInterval)
		{
			bool isLate = loopBegin - nextTime > FastLogWatchInterval;
			if (sleptWholeInterval && isLate)
			{
				foreach (var setting in intervalSettings)
				{
					if (setting.Interval < loopBegin)
					{
						setting.Interval = loopBegin;
					}
				}
			}
		}

		private static ILogEntry[] GetLoggerEntries(TimeSpan? minimumSpan, TimeSpan loopBegin, DateTime now)
		{
			DataLogger[] loggers;
			// A snapshot under the lock, so loggers can be added or removed while entries are
			// built.
			lock (dataloggers)
				loggers = dataloggers.ToArray();
			// Loggers that have nothing to log return null and are left out.
			return loggers
				.Select(dataLogger => dataLogger.GetLogEntry(minimumSpan, loopBegin, now))
				.Where(logEntry => logEntry != null)
				.ToArray();
		}

		/// <summary>
		/// Acts only when this schedule is the one due, then moves it ten seconds on; the marker
		/// comes from storage with the current local time and is skipped under the same load
		/// conditions as normal entries.
		/// </summary>
		private void AddPowerOffEntryIfDue(IntervalSetting setting, TimeSpan nextTime)
		{
			if (nextTime != setting.Interval) return;
			setting.Interval += LoggerInterval;

			lock (newLogEntries)
			{
				if (!this.IsStorageCriticallyLow() && !this.IsQueueOverloaded())
					newLogEntries.Add(DataLoggerStorage.GetPowerOffLogEntry(dateTimeEditService.Value.LocalTime));
			}
		}

		/// <summary>
		/// Acts only when the flush schedule is the one due, moves it on by the flush interval and
		/// starts a save.
		/// </summary>
		private void SaveIfDue(IntervalSetting setting, TimeSpan nextTime, TimeSpan flushInterval)
		{
			if (nextTime != setting.Interval) return;
			setting.Interval += flushInterval;
			SaveNewLogEntries();
		}

		/// <summary>
		/// Only enabled timed loggers take part in the sleep calculation; triggered loggers log
		/// only on wakes.
		/// </summary>
		private static IEnumerable<IntervalSetting> GetIntervalSettings()
		{
			return dataloggers.Where(dataLogger => (dataLogger.LogTrigger == LogTriggerType.Timed) && (dataLogger.IsEnabled)).Select(dataLogger => dataLogger.intervalSetting);
		}

		/// <summary>
		/// Queries disk space at most every 20 s. While storage is critically low the storage
		/// notification is shown on each query, but the system tag and the log4net error are
		/// written only when the state changes to Critical; on recovery the notification is hidden
		/// once. Between queries the last reported state is returned.
		/// </summary>
		private bool IsStorageCriticallyLow()
		{
			if (!ShouldCheckPhysicalAlarmState())
			{
				return lastReportedStorageLoad == StorageLoad.Critical;
			}

			if (this.systemInformationService != null)
			{
				if (this.systemInformationService.Value.StorageIsCriticallyLow)
				{
					int storageMemoryLoad = this.systemInformationService.Value.StorageMemoryLoad;

					var errorText = new StringBuilder();
					errorText.AppendFormat(TextsCF.PercentOfDiskUsedFormat, storageMemoryLoad).AppendLine();
					errorText.AppendLine(TextsCF.AlarmLoggingDisabled).AppendLine(TextsCF.DataLoggingDisabled);
					ShowStorageNotification(errorText.ToString());

					if (lastReportedStorageLoad != StorageLoad.Critical)
					{
						ReportStorageErrorSystemTag(errorText.ToString());
						LogTagLogger.Error(errorText);
						lastReportedStorageLoad = StorageLoad.Critical;
					}

					return lastReportedStorageLoad == StorageLoad.Critical;
				}
			}

			if (lastReportedStorageLoad != StorageLoad.Normal)
			{
				HideStorageNotification();
				LogTagLogger.Info("SecurityLogger entries are back to normal.");

				lastReportedStorageLoad = StorageLoad.Normal;
			}

			return lastReportedStorageLoad == StorageLoad.Critical;
		}

		/// <summary>
		/// True on the first call and then once at least 20000 ms have passed since the last true
		/// result, restarting the stopwatch each time.
		/// </summary>
		private static bool ShouldCheckPhysicalAlarmState()
		{
			if (lastPhysicalMemoryCheck == null)
			{
				lastPhysicalMemoryCheck = new Stopwatch();
			}
			else if (lastPhysicalMemoryCheck.ElapsedMilliseconds < PhysicalMemoryAlarmCheckPeriod)
			{
				return false;
			}

			lastPhysicalMemoryCheck.Reset();
			lastPhysicalMemoryCheck.Start();
			return true;
		}

		/// <summary>
		/// Classifies the queue length against the platform limit. With the 50000 limit: below
		/// 25000 is Normal, 25000 to 50000 AboveNormal, above 50000 High, or Critical when physical
		/// memory load is at least 90 percent. Messages and notifications fire only on a change of
		/// level, and only Critical makes the caller drop entries.
		/// </summary>
		private bool IsQueueOverloaded()
		{
			StorageLoad newLoad;
			if (newLogEntries.Count < this.NumberOfLogEntriesAt100Percent / 2)
			{
				newLoad = StorageLoad.Normal;
			}
			else if (newLogEntries.Count > this.NumberOfLogEntriesAt100Percent)
			{
				newLoad = (this.systemInformationService.Value.PhysicalMemoryLoad >= 90) ? StorageLoad.Critical : StorageLoad.High;
			}
			else
			{
				newLoad = StorageLoad.AboveNormal;
			}

			if (currentStorageLoad != StorageLoad.Critical && newLoad == StorageLoad.Critical)
			{
				string msg = TextsCF.DataLoggerOverloaded;
				ReportStorageErrorSystemTag(msg);
				this.ShowLoadNotification(msg);
				LogTagLogger.ErrorFormat("Datalogger queue length greater than maximum allowed quantity! SafetyQueue.Count={0}", newLogEntries.Count);
			}
			else if (currentStorageLoad != StorageLoad.High && newLoad == StorageLoad.High)
			{
				string msg = TextsCF.DataLoggerHighLoad;
				this.ShowLoadNotification(msg);
				LogTagLogger.ErrorFormat("Datalogger queue length membership to {0} percent! SafetyQueue.Count={0}", newLogEntries.Count);
			}
			else if (currentStorageLoad != StorageLoad.AboveNormal && newLoad == StorageLoad.AboveNormal)
			{
				LogTagLogger.WarnFormat("Datalogger queue length membership of 50 percent! SafetyQueue.Count={0}", newLogEntries.Count);
			}
			else if (currentStorageLoad != StorageLoad.Normal && newLoad == StorageLoad.Normal)
			{
				this.HideLoadNotification();
				LogTagLogger.InfoFormat("Datalogger queue has reduced to null levels! SafetyQueue.Count={0}", newLogEntries.Count);
			}

			currentStorageLoad = newLoad;

			return (currentStorageLoad == StorageLoad.Critical);
		}

		int NumberOfLogEntriesAt100Percent
		{
			get
			{
				// The queue limit is 5000 entries on Windows CE and 50000 otherwise.
				if (PeldevioApplication.IsWinCEPlatform)
				{
					return 5000;
				}
				return 50000;
			}
		}

		private void SaveNewLogEntries()
		{
			// A save still running skips this flush; its entries go out with the next one.
			if (!doSave)
			{
				return;
			}

			lock (newLogEntries)
			{
				doSave = false;
				// Drops the batch the previous save handed over, which relies on new entries only
				// ever being appended. Example: 12 queued with lastSaveCount 5 leaves 7, all of
				// which are handed to storage, and lastSaveCount becomes 7.
				newLogEntries.RemoveRange(0, lastSaveCount);

				// Storage gets a copy of the array, and the entries stay queued so GetLogData
				// still sees them while the save runs.
				this.DataLoggerStorage.SaveLogEntriesAsync(newLogEntries.ToArray(), () => { doSave = true; });
				lastSaveCount = newLogEntries.Count;

				if (!newLogEntries.Any())
				{
					// Frees the list's spare capacity once the queue is empty.
					newLogEntries.TrimExcess();
				}
			}
		}

		private void ShowLoadNotification(string alarmmsg)
		{
			loadNotification = PrepareNotification(loadNotification, alarmmsg);
		}

		private void HideLoadNotification()
		{
			ReleaseNotification(loadNotification);
			loadNotification = null;
		}

		private void ShowStorageNotification(string alarmmsg)
		{
			storageNotification = PrepareNotification(storageNotification, alarmmsg);
		}

		private void HideStorageNotification()
		{
			ReleaseNotification(storageNotification);
			storageNotification = null;
		}

		/// <summary>
		/// Returns the notification unchanged when no notifier service exists. A notification is
		/// created only once, with the first message; later calls keep that message and add the
		/// same notification again.
		/// </summary>
		private INotification PrepareNotification(INotification notification, string alarmmsg)
		{
			var notificationservice = Core.Api.Service.ServiceContainerCF.GetServiceSafe<INotifierService>();
			if (notificationservice == null)
			{
				return notification;
			}

			if (notification == null)
			{
				notification = notificationservice.CreateNotification();
				notification.Bitmap = notificationBitmap;
				notification.Message = alarmmsg;
			}

			notificationservice.Add(notification);
			return notification;
		}

		/// <summary>
		/// Does nothing for a null notification or when no notifier service is registered.
		/// </summary>
		private void ReleaseNotification(INotification notification)
		{
			if (notification == null)
			{
				return;
			}

			var notificationservice = Core.Api.Service.ServiceContainerCF.GetServiceSafe<Core.Api.Notification.INotifierService>();
			if (notificationservice == null)
			{
				return;
			}

			notificationservice.Remove(notification);
		}

		private void ReportStorageErrorSystemTag(string message)
		{
			var storageClient = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IStorageClientService>();
			storageClient.SetStorageErrorSystemTag(message);
		}

		private Bitmap notificationBitmap
		{
			get
			{
				var storageClientService = Core.Api.Service.ServiceContainerCF.GetService<Peldevio.ApplicationFramework.Interfaces.Storage.IStorageClientService>();
				return storageClientService.StorageBitmap;
			}
		}

		/// <summary>
		/// Zero or negative spans return true at once. Otherwise the wait lasts up to the span in
		/// whole milliseconds, fractions dropped, and returns true when it times out. Example: due
		/// at 10 s with 9.4 s elapsed waits 600 ms.
		/// </summary>
		private static bool HasWaited(TimeSpan waitSpan)
		{
			if (waitSpan <= TimeSpan.Zero)
			{
				return true;
			}

			return logEvent.WaitOne((int)waitSpan.TotalMilliseconds, exitContext: false) == false;
		}

		/// <summary>
		/// ShouldLog advances the schedule even when LogEntriesAreChanged then finds nothing to
		/// log. Each item is saved before the entry is built, with InvalidOperationException from
		/// one item ignored so the others still save. The flags are cleared only when the entry was
		/// built, and LogValuesUpdated is queued on the thread pool even when building failed.
		/// </summary>
		private ILogEntry GetLogEntry(TimeSpan? minimumSpan, TimeSpan now, DateTime time)
		{
			ILogEntry logEntries = null;

			if (ShouldLog(minimumSpan, now))
			{
				if (LogEntriesAreChanged())
				{
					try
					{
						foreach (var logItem in LogItems.Cast<LogItem>())
						{
							try
							{
								logItem.Save();
							}
							catch (InvalidOperationException)
							{
								// Intentionally supress exception
							}
						}

						logEntries = ProcessLogEntry(time);
						hasChangedValues = false;
						logNow = false;
					}
					catch (Exception exception)
					{
						// Any other failure is logged with a resolved format string and the logger
						// name, and null is returned for this pass.
						LogTagLogger.Error(string.Format(StringResolver.Resolve("", 59090), Name), exception);
					}

					ThreadPool.QueueUserWorkItem(OnLogValuesUpdated);
				}
			}

			return logEntries;
		}

		/// <summary>
		/// A VariantValue is unwrapped to its inner value; anything else is stored as it is.
		/// </summary>
		private static void AddLogValueDataSourceValue(ILogValue log, object dataSource)
		{
			var variantValue = dataSource as VariantValue;
			if (variantValue != null)
			{
				log.Value = variantValue.Value;
				return;
			}

			log.Value = dataSource;
		}

		/// <summary>
		/// Builds one value per log item, in item order, for the table named after the logger. With
		/// useDataSourceValue the raw data source value is taken, which table preparation uses;
		/// otherwise an item value is kept only when its quality is Good and stored as null
		/// otherwise. An item value that is not a VariantValue makes the cast throw
		/// InvalidCastException.
		/// </summary>
		private void CreateLogEntry(out ILogEntry log, bool useDataSourceValue, DateTime time)
		{
			log = new LogEntry(DatabaseTableName);
			log.Time = time;

			foreach (var logItem in LogItems.Cast<LogItem>())
			{
				ILogValue logValue = new LogValue(logItem.Name);

				if (useDataSourceValue)
				{
					AddLogValueDataSourceValue(logValue, logItem.DataSourceValue);
				}
				else if (logItem.Value != null
					&& ((VariantValue)(object)logItem.Value).Quality == Core.Api.DataSource.DataQuality.Good)
				{
					AddLogValueDataSourceValue(logValue, logItem.Value);
				}
				else
				{
					logValue.Value = null;
				}

				log.LogData.Add(logValue);
			}
		}

		/// <summary>
		/// The storage assigns the entry id before the entry is queued.
		/// </summary>
		private ILogEntry ProcessLogEntry(DateTime time)
		{
			this.CreateLogEntry(out ILogEntry log, false, time);
			if (log != null)
			{
				this.DataLoggerStorage.SetLogEntryId(new ILogEntry[] { log });
			}
			return log;
		}

		/// <summary>
		/// Builds a sample entry from the data source values so storage can compare it with the
		/// existing table. The flag is set only when storage reports a table was dropped, and only
		/// then do later calls return early.
		/// </summary>
		private void PrepareTable()
		{
			if (invalidTableDropped)
			{
				return;
			}

			CreateLogEntry(out ILogEntry logEntry, true, dateTimeEditService.Value.LocalTime);
			invalidTableDropped = this.DataLoggerStorage.DropInvalidLoggerTable(logEntry);
			this.EnsureTableExists(logEntry);
		}

		private void EnsureTableExists(ILogEntry log)
		{
			this.DataLoggerStorage.EnsureTableExists(log);

			// Item names that clash with reserved storage names are listed in a notification;
			// logging still goes on.
			var existingColumns = DataLoggerStorageReservedNameHelper.GetReservedNames(LogItems.Select(x => x.Name)).ToArray();

			if (existingColumns.Any())
			{
				reservedNamesNotification = PrepareNotification(reservedNamesNotification, string.Format(TextsCF.DataLoggerReservedNamesError, Name, string.Join(", ", existingColumns)));
			}
		}

		/// <summary>
		/// Saves a value-less entry directly to storage, bypassing the queue, to mark a break in
		/// logging. It does nothing when the table does not exist or no last sample can be found,
		/// either stored or queued for this logger.
		/// </summary>
		private void LogGapEntry(DateTime time)
		{
			ILogEntry gapEntry = new LogEntry(DatabaseTableName);
			if (!this.DataLoggerStorage.TableExist(gapEntry))
			{
				return;
			}

			var lastStoredTime = DataLoggerStorage.TimeOnLastStoredSample();

			if (lastStoredTime == DateTime.MaxValue)
			{
				lock (newLogEntries)
				{
					var lastQueuedEntry = newLogEntries.LastOrDefault(entry => ((IStorableItem)entry).TableName == Name);
					if (lastQueuedEntry != null)
					{
						lastStoredTime = lastQueuedEntry.Time;
					}
				}
			}

			if (lastStoredTime == DateTime.MaxValue)
			{
				return;
			}

			var logInterval = LogInterval;
			// Example with a 10 s interval and the last sample at 12:00:00: stopping at 12:00:30
			// stamps the gap 12:00:30, stopping at 12:00:05 stamps it 12:00:00.
			if (time.Ticks > lastStoredTime.Ticks + logInterval.Ticks)
			{
				gapEntry.Time = time;
			}
			else
			{
				gapEntry.Time = lastStoredTime;
			}

			var columnIndex = 0;
			foreach (var columnName in this.DataLoggerStorage.GetColumnNames(gapEntry))
			{
				// The first two column names get no value; every later column gets an empty
				// LogValue.
				if (columnIndex > 1)
				{
					gapEntry.LogData.Add(new LogValue(columnName));
				}
				columnIndex++;
			}

			this.DataLoggerStorage.SaveLogEntryAsync(gapEntry);
		}

		/// <summary>
		/// A pending forced log always passes. Otherwise only an enabled timed logger can be due,
		/// and when it is due its schedule moves on by LogInterval, so the next due time is set
		/// only when this pass will log.
		/// </summary>
		private bool ShouldLog(TimeSpan? minimumSpan, TimeSpan now)
		{
			if (this.logNow)
			{
				return true;
			}
			if (!(LogTrigger == LogTriggerType.Timed && IsEnabled))
			{
				return false;
			}
			var nextSaveNow = DetermineNextSaveState(minimumSpan, now);

			// Only set the next interval if we are actually going to save.
			if (nextSaveNow)
			{
				this.intervalSetting.Interval += LogInterval;
			}

			return nextSaveNow;

		}

		/// <summary>
		/// On a whole-interval pass, a schedule behind the pass minimum is reset to loopBegin and
		/// is due, and one equal to it is due as it stands; on an early wake, a schedule behind
		/// loopBegin is reset and due. Example: minimum 10 s, schedule 10 s and LogInterval 5 s
		/// give due with the next at 15 s; an early wake at 12 s with the schedule at 10 s gives
		/// due with the next at 17 s.
		/// </summary>
		private bool DetermineNextSaveState(TimeSpan? minimumSpan, TimeSpan now)
		{
			var loggerIntervalNow = !minimumSpan.HasValue && this.intervalSetting.Interval < now;
			var minimumSpanReached = minimumSpan.HasValue && this.intervalSetting.Interval < minimumSpan.Value;

			if (loggerIntervalNow || minimumSpanReached)
			{
				this.intervalSetting.Interval = now;
				return true;
			}

			if (!minimumSpan.HasValue)
			{
				return false;
			}

			// Otherwise the schedule cannot be earlier than the minimum, since the minimum was
			// taken over all schedules.
			Assert.IsTrue(minimumSpan.Value <= this.intervalSetting.Interval, $"Logger interval {minimumSpan} should be less than total minutes {this.intervalSetting.Interval}");

			return minimumSpan.Value == this.intervalSetting.Interval;
		}

		/// <summary>
		/// Collects each distinct non-empty item connection in order, then adds the trigger tag if
		/// it is set and not already listed.
		/// </summary>
		private IList<string> GetUnfilteredConnections()
		{
			IList<string> propertyNames = new List<string>();
			foreach (ILogItem logItem in LogItems)
			{
				string propertyName = logItem.DataConnection;
				if ((!propertyNames.Contains(propertyName))
					&& (!String.IsNullOrEmpty(propertyName)))
				{
					propertyNames.Add(propertyName);
				}
			}

			if ((!String.IsNullOrEmpty(TriggerObject))
				&& (false == propertyNames.Contains(TriggerObject)))
			{
				propertyNames.Add(TriggerObject);
			}

			return propertyNames;
		}

		protected override void OnListChanged(object sender, ListChangedEventArgs e)
		{
			// The LogItems change notification is raised before the base handling.
			FirePropertyChanged("LogItems");
			base.OnListChanged(sender, e);
		}

		private void LogItems_SchemaChanged(object sender, EventArgs e)
		{
			SchemaVersion++;
		}

		void FastLog_ValueChanged(object sender, Core.Api.DataSource.ValueChangedEventArgs valueChangedEventArgs)
		{
			// Lets a logger with LogChangesOnly produce an entry on its next due pass.
			hasChangedValues = true;
		}

		private void FastLogTrigger_ValueChanged(object sender, Core.Api.DataSource.ValueChangedEventArgs valueChangedEventArgs)
		{
			OnLogItemValueChanged();
		}

		protected override void Dispose(bool disposing)
		{
			// Deregistration runs on every call, even after disposal, so the instance leaves the
			// shared list; the checker loop ends when it next finds the list empty.
			RemoveDataLogger(this);

			if (isDisposed)
			{
				return;
			}

			if (disposing)
			{
				DetachValueBinding();

				if (components != null)
					components.Dispose();

				if (dataLoggerStorage != null)
					dataLoggerStorage.DisposeDisposable();
			}
			base.Dispose(disposing);
			isDisposed = true;
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// True only with LogChangesOnly and a non-null value that matches the data source value
		/// when both are compared as objects.
		/// </summary>
		private bool IsValueUnchanged(LogItem logItem)
		{
			return LogChangesOnly && logItem.Value != null && logItem.DataSourceValue == (object)logItem.Value;
		}

		private bool AreAllValuesUnchanged()
		{
			return LogItems.Cast<LogItem>().All(IsValueUnchanged);
		}

		private bool LogEntriesAreChanged()
		{
			// With LogChangesOnly and no change or forced request nothing is logged.
			if (LogChangesOnly && !hasChangedValues && !logNow)
			{
				return false;
			}
			// A triggered logger with LogChangesOnly also skips when every item is unchanged, even
			// for a forced request.
			if (LogChangesOnly && LogTrigger == LogTriggerType.Triggered && AreAllValuesUnchanged())
			{
				return false;
			}
			// A stopped logger never produces an entry.
			return IsEnabled;
		}

		#endregion // Private Members
		#region Logger Properties

		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility.Content)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public LogItems LogItems
		{
			get { return logItems; }
		}

		[PeldevioBrowsable(false)]
		public virtual LogTriggerType LogTrigger
		{
			get { return logTrigger; }
			set
			{
				if (logTrigger == value)
				{
					return;
				}

				logTrigger = value;
				// The property name comes from a resolved string; no event is raised when the
				// value is unchanged.
				FirePropertyChanged(StringResolver.Resolve("", 58681));
			}
		}

		[PeldevioDisplayName("Property_LogInterval")]
		[PeldevioTypeConverter("Peldevio.ApplicationFramework.Common.TypeConverters.IntSecondsTimeSpanTypeConverter, CommonIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[PeldevioDefaultValue(typeof(TimeSpan), DefaultLogInterval)]
		public virtual TimeSpan LogInterval
		{
			get { return logInterval; }
			set
			{
				if (logInterval == value)
				{
					return;
				}

				// The schedule is not recomputed here; the new interval applies from the next time
				// a timed log is due.
				logInterval = value;
				FirePropertyChanged(StringResolver.Resolve("", 59823));
			}
		}

		[PeldevioDisplayName("Property_LogChangesOnly")]
		public virtual bool LogChangesOnly
		{
			get { return logChangesOnly; }
			set
			{
				if (logChangesOnly == value)
				{
					return;
				}

				logChangesOnly = value;
				FirePropertyChanged(StringResolver.Resolve("", 60904));
			}
		}

		[ReplaceGuidOnImport]
		public Guid Guid
		{
			get { return guid; }
			set { guid = value; }
		}

		[PeldevioBrowsable(false)]
		protected string DatabaseTableName
		{
			get { return Name; }
		}

		[PeldevioBrowsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public object Value
		{
			get { return triggerValue; }
			// Equal values, DBNull and strings are ignored. The first value after null is stored
			// without logging, so the initial binding value does not create an entry; each later
			// change requests a forced log and wakes the checker thread.
			set
			{
				if (triggerValue != null && triggerValue.Equals(value))
				{
					return;
				}

				if (value is DBNull || value is string)
				{
					return;
				}

				try
				{
					object previousValue = triggerValue;
					triggerValue = value;
					if (previousValue != null)
					{
						logNow = true;
						logEvent.Set();
					}
				}
				catch (ArgumentException)
				{
				}
			}
		}

		private double MinLogInterval
		{
			get
			{
				// Seconds, fetched from the fast-logging feature service on first read and cached.
				if (!minLogInterval.HasValue)
				{
					minLogInterval = fastLoggingFeatureLogicService.Value.GetMinLogInterval(null);
				}
				return minLogInterval.Value;
			}
		}

		private int MinLogIntervalMilliSeconds
		{
			get
			{
				if (!minLogIntervalMilliSeconds.HasValue)
				{
					// Converted once to milliseconds with Convert.ToInt32 rounding, for example
					// 0.5 s becomes 500.
					minLogIntervalMilliSeconds = Convert.ToInt32(MinLogInterval * 1000d);
				}
				return minLogIntervalMilliSeconds.Value;
			}
		}

		[PeldevioBrowsable(false)]
		[PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.DataSourceSelectorEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[PeldevioDesignerSerializationVisibility(Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility.Hidden)]
		public string TriggerObject
		{
			// Reads or writes the binding source of the bindable value property, which feeds
			// Value.
			get { return GetBinding(BindableValuePropertyName); }
			set
			{
				SetBinding(value, BindableValuePropertyName);
				FirePropertyChanged(StringResolver.Resolve("", 61161));
			}
		}

		[PeldevioDisplayName("Property_MaxNumber")]
		[DefaultValue(DefaultMaxNumberOfLogItems)]
		public virtual int MaxNumberOfLogItems
		{
			get { return maxNumberOfLogItems; }
			set
			{
				if (maxNumberOfLogItems == value)
				{
					return;
				}

				maxNumberOfLogItems = value;
				FirePropertyChanged(StringResolver.Resolve("", 58282));
			}
		}

		[Core.Controls.Api.Mappings.PeldevioMappedCFEvent("LogValuesUpdated")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler LogValuesUpdated
		{
			// Subscriptions are locked so the thread pool and UI threads can add or remove
			// handlers safely against each other.
			add
			{
				lock (eventLock)
				{
					logValuesUpdated += value;
				}
			}
			remove
			{
				lock (eventLock)
				{
					logValuesUpdated -= value;
				}
			}
		}

		[Core.Controls.Api.Mappings.PeldevioMappedCFEvent("LogItemValueChanged")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler LogItemValueChanged
		{
			add
			{
				lock (eventLock)
				{
					logItemValueChanged += value;
				}
			}
			remove
			{
				lock (eventLock)
				{
					logItemValueChanged -= value;
				}
			}
		}

		protected virtual event EventHandler Cleared
		{
			// Unlike the public events, subscription to Cleared is not locked.
			add { cleared += value; }
			remove { cleared -= value; }
		}

		/// <summary>
		/// Returns an empty dictionary when no items are asked for or the table does not exist.
		/// Otherwise stored data comes first, then queued entries of this logger between the
		/// filter's From and To inclusive, in reverse queue order, which are appended per item.
		/// </summary>
		protected virtual IDictionary<ILogItem, IList<ILogData>> GetLogData(IEnumerable<ILogItem> logItems, ILogFilter logFilter)
		{
			if (!logItems.Any())
			{
				return new Dictionary<ILogItem, IList<ILogData>>();
			}

			if (!this.DataLoggerStorage.TableExist(DatabaseTableName))
			{
				return new Dictionary<ILogItem, IList<ILogData>>();
			}

			IDictionary<ILogItem, IList<ILogData>> logData = this.DataLoggerStorage.GetLogData(logItems, logFilter);
			IDictionary<ILogItem, IList<ILogData>> pendingLogData;
			lock (newLogEntries)
			{
				pendingLogData = LogEntryFactory.BuildLogDataByItem(
					newLogEntries.Where(entry => ((IStorableItem)entry).TableName == Name && entry.Time >= logFilter.From && entry.Time <= logFilter.To).Reverse(),
					logItems);
			}

			LogEntryFactory.AppendNewValues(logData, pendingLogData);
			return logData;
		}

		/// <summary>
		/// Reads storage only; entries still waiting in the queue are not included.
		/// </summary>
		private IDictionary<ILogItem, IList<ILogData>> GetLogDataBeforeTime(IEnumerable<ILogItem> logItems, DateTime endTime, int numberOfValues)
		{
			if (!logItems.Any())
			{
				return new Dictionary<ILogItem, IList<ILogData>>();
			}

			if (!this.DataLoggerStorage.TableExist(DatabaseTableName))
			{
				return new Dictionary<ILogItem, IList<ILogData>>();
			}

			return this.DataLoggerStorage.GetLogDataBeforeTime(logItems, endTime, numberOfValues);
		}

		private void OnLogValuesUpdated(object state)
		{
			if (logValuesUpdated == null)
			{
				return;
			}

			// Off the UI thread the call reposts itself asynchronously with the same state and
			// returns.
			if (PeldevioApplication.InvokeRequired)
			{
				PeldevioApplication.InvokeAsynchronous<object>(OnLogValuesUpdated, state);
				return;
			}

			logValuesUpdated.Invoke(this, EventArgs.Empty);
		}

		private void OnLogItemValueChanged()
		{
			if (logItemValueChanged == null)
			{
				return;
			}

			// Off the UI thread the call reposts itself asynchronously and returns.
			if (PeldevioApplication.InvokeRequired)
			{
				PeldevioApplication.InvokeAsynchronous(new Action(OnLogItemValueChanged));
				return;
			}

			logItemValueChanged.Invoke(this, EventArgs.Empty);
		}

		private void OnCleared()
		{
			if (cleared == null)
			{
				return;
			}

			if (PeldevioApplication.InvokeRequired)
			{
				PeldevioApplication.InvokeAsynchronous(new Action(OnCleared));
				return;
			}

			cleared.Invoke(this, EventArgs.Empty);
		}
		#endregion Logger Properties
		#region Interface IDataLogger

		/// <summary>
		/// Explicit interface members forward to the public ones, so setters keep their change
		/// checks and notifications.
		/// </summary>
		Peldevio.ApplicationFramework.Interfaces.LogTriggerType IDataLogger.LogTrigger { get { return LogTrigger; } set { LogTrigger = value; } }
		TimeSpan IDataLogger.LogInterval { get { return LogInterval; } set { LogInterval = value; } }
		bool IDataLogger.LogChangesOnly { get { return LogChangesOnly; } set { LogChangesOnly = value; } }
		Guid IDataLogger.Guid { get { return Guid; } set { Guid = value; } }

		string IDataLogger.Name { get { return Name; } set { Name = value; } }
		string IDataLogger.DatabaseTableName { get { return DatabaseTableName; } }
		long IDataLogger.SchemaVersion { get { return SchemaVersion; } set { SchemaVersion = value; } }

		IEnumerable<global::Peldevio.ApplicationFramework.Storage.Common.IStorageColumnType> IDataLogger.StorageColumnTypes
		{
			get { return CfStorageColumnTypes; }
		}

		string IDataLogger.TriggerObject { get { return TriggerObject; } set { TriggerObject = value; } }

		BindingList<ILogItem> IDataLogger.LogItems { get { return LogItems; } }
		int IDataLogger.MaxNumberOfLogItems { get { return MaxNumberOfLogItems; } set { MaxNumberOfLogItems = value; } }

		/// <summary>
		/// Queries the datalogger for it's log data in the specified <see cref="ILogItem"/>s,
		/// using the specified <see cref="ILogFilter"/>.
		/// </summary>
		/// <param name="logItems">The <see cref="ILogItem"/>s whose data is to be returned</param>
		/// <param name="logFilter">The filter that dictates the time interval from which the data is to be retrieved.</param>
		/// <returns>Returns the log data contained in the <paramref name="logItems"/> within the time interval of the <paramref name="logFilter"/></returns>
		IDictionary<ILogItem, IList<ILogData>> IDataLogger.GetLogData(IEnumerable<ILogItem> logItems, ILogFilter logFilter)
		{
			return GetLogData(logItems, logFilter);
		}

		IDictionary<ILogItem, IList<ILogData>> IDataLogger.GetLogDataBeforeTime(IEnumerable<ILogItem> logItems, DateTime endTime, int numberOfValues)
		{
			return GetLogDataBeforeTime(logItems, endTime, numberOfValues);
		}

		event EventHandler IDataLogger.LogValuesUpdated { add { LogValuesUpdated += value; } remove { LogValuesUpdated -= value; } }

		event EventHandler IDataLogger.Cleared { add { Cleared += value; } remove { Cleared -= value; } }

		Peldevio.ApplicationFramework.Interfaces.IExpressionName IDataLogger.TriggerExpressionName
		{
			get { return ValueExpression; }
			set { ValueExpression = value; }
		}
		void IDataLogger.Start() { Start(); }
		void IDataLogger.Stop() { Stop(); }
		#endregion Interface IDataLogger
		#region Interface IProtectableItem

		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged { add { PropertyChanged += value; } remove { PropertyChanged -= value; } }
		#endregion Interface IProtectableItem
		#region Interface IImportDesignerTags
		/// <summary>
		/// Tags for import are the distinct item connections plus the trigger tag.
		/// </summary>
		IList<string> IImportDesignerTags.GetTags() { return GetUnfilteredConnections(); }
		#endregion Interface IImportDesignerTags
		#region Interface IExpressionConverter

		string IExpressionName.ExpressionName { get { return ValueExpressionName; } set { ValueExpressionName = value; } }

		Core.Controls.Api.Bindings.PropertyBinders.IValueConverterCF Peldevio.ApplicationFramework.Interfaces.IExpressionConverter.Converter
		{
			get { return ValueExpressionConverter as Core.Controls.Api.Bindings.PropertyBinders.IValueConverterCF; }
		}

		#endregion Interface IExpressionConverter
	}
}
