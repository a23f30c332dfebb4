/*
 * Keeps the in-memory list of alarm events for the application's alarm groups and items, and
 * handles state changes that items report through IAlarmChildCallback.NotifyStateChanged. Each
 * change is queued on a lazily created action consumer, or run inline when queuing fails. The
 * handler then clears a normal event, adds the event, or replaces a candidate from a priority
 * snapshot once the list reaches its cleanup size, writing through IAlarmServerStorage and raising
 * the server's events. IStartup.Init loads alarm item entries, and IStartup.Run loads stored
 * events, trims them and switches the server on. _lock guards _alarmEvents, lock(this) guards
 * initialization and item re-enabling, and two timers add deferred work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Core.Api.DataSource;
using Core.Api.Event;
using Core.Api.Lifecycle;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Attributes;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;
using log4net;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities.Threading;
using Peldevio.ApplicationFramework.Controls.Alarm;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.ExternalAlarm;
using Peldevio.ApplicationFramework.Tools.Actions;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorClient;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Query;
using Storage.Threading;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    /// <summary>
    /// AlarmServer
    /// </summary>
    [PeldevioDesigner("Peldevio.ApplicationFramework.Tools.Alarm.AlarmServerRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
    [DesignerMetadata(typeof(Component), typeof(AlarmServer), AllowMultiple = false, LoadOnStartup = true, Scriptable = true, Deletable = false)]
    [DependentUpon(typeof(GlobalController), typeof(MessageLibrary.MessageLibrary))]
    [DesignerPresentation("Functions",
        "AlarmServerFunctionDisplayName",
        "pack://application:,,,/ResourcesIde;component/Images/Designers/Light/Alarm_32x32.png",
        "pack://application:,,,/ResourcesIde;component/Images/Designers/AlarmNew_32x32.png",
        "\uf115",
        null,
        null,
        null,
        null)]
    [PropertyPage(
        "Peldevio.ApplicationFramework.Tools.Alarm.PropertyPages.AlarmServerGeneralPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
        Title = "AlarmServerGeneralPropertyPageTitle", IsFirstPage = true)]
    [PropertyPage(
        "Peldevio.ApplicationFramework.Tools.Actions.PropertyPages.ActionsPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
        Title = "ActionsPropertyPageTitle")]
    [PropertyPage(
        "Peldevio.ApplicationFramework.Tools.Alarm.PropertyPages.AlarmServerIndicatorPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
        Title = "AlarmServerIndicatorPropertyPageTitle", SupportsHeadless = false)]
    [PropertyPage(
        "Peldevio.ApplicationFramework.Tools.Alarm.PropertyPages.AlarmServerDistributionPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
        Title = "AlarmServerDistributionPropertyPageTitle")]
    [PropertyPage(
        "Peldevio.ApplicationFramework.Tools.Alarm.PropertyPages.RemoteAlarmServerPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
        Title = "AlarmServerModePropertyPageTitle")]
    [CustomTypeCodeDomSerializerOptions(true)]
    [DesignerRuntimeInstantiation(instantiate: true, generateAccessor: true, "AlarmServer")]
    [NotRenamable]
    public partial class AlarmServer : BindableDesignerItemBase, IAlarmServer, IAlarmBase, IAlarmServerEventState, IAlarmEvents, IStartup, IAlarmChildCallback, ISupportDataBindingSerialization, ISupportInitialize
    {
        #region Constants

        // Public name for the storage table; UpdateStorageEntries checks a table named
        // nameof(AlarmServer), which is the same text.
        public const string StorageTableName = "AlarmServer";
        // Name given to the ActionConsumer built by the parameterless constructor; work passed to
        // InvokeAction runs on that consumer when it accepts it.
        protected const string ActionConsumerName = "AlarmServerActionConsumer";
        private const string AlarmItemNotFound = "AlarmItem not found: ";
        private const string AlarmGroupNotFound = "AlarmGroup not found: ";
        private const string UnableToFindStorage = "Unable to find Storage.";
        private const string EventListPropertyName = "EventList";
        private const string MinimumItemsMultiplierPropertyName = " MinimumItemsMultiplier";
        private const string StoreTypePropertyName = "StoreType";
        private const string SummaryAlarmComponentModePropertyName = "SummaryAlarmComponentMode";
        private const string SummaryComponentPropertyName = "SummaryComponent";

        #endregion

        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(AlarmServer));

        // Storage back end, either supplied by the caller or, when the caller passes null, an
        // AlarmServerStorage built around this server in the constructor.
        private readonly IAlarmServerStorage alarmStorage;
        private readonly Guid _id;
        private readonly AlarmGroups _alarmGroups;
        // Guards _alarmEvents for every read and write. It is separate from lock(this), which Run
        // and StopLockedAlarmItems use. Monitor locks are reentrant, so helpers such as
        // RemoveAlarmEvent can lock again while their caller already holds it.
        private readonly object _lock;
        // Holds state changes captured while _offlineMode is set: ProcessChangeAlarmEventHandler
        // enqueues clones here, and ProcessAlarmChanges drains them while holding the queue's own
        // lock.
        private readonly ThreadSafeQueue<AlarmStateChange> _alarmEventsToChangeQueue;
        // One-shot timer that starts stopped. Each handled state change pushes its due time out to
        // five seconds, so RefreshAlarmEventStates runs once, about five seconds after the last
        // change in a burst.
        private readonly System.Threading.Timer _refreshTimer;
        // Consumer that InvokeAction queues work on; when its Enqueue returns false, the work runs
        // inline on the calling thread instead.
        private readonly LazyCF<IActionConsumer> _actionConsumer;
        private readonly ILazy<IRootComponentService> rootComponentService;
        private readonly NumberOfDisabledAlarmsSystemTag _numberOfDisabledAlarmsSystemTag;
        private IAlarmServerStateService _alarmServerRuntimeHandlerService;
        private bool _isEnabled;
        private EventHandler _alarmNormal;
        private EventHandler _alarmActive;
        private EventHandler _alarmInactive;
        private EventHandler _alarmAcknowledge;
        private EventHandler _alarmDeleted;
        private EventHandler _running;
        private EventHandler<AlarmEventsEventArgs> _alarmEventsChanged;
        private EventHandler<AlarmEventsEventArgs> _alarmEventsDeleted;
        private EventHandler<AlarmEventsEventArgs> _alarmEventsActiveDeleted;
        private EventHandler<AlarmEventEventArgs> _alarmEventInfoRequested;
        private EventHandler<ValueChangedEventArgs> _enabled;
        private EventHandler<ValueChangedEventArgs> _numberOfDisabledAlarmsChanged;
        private IAlarmDistributorClientService _alarmDistributorClientService;
        private IOPCClientStatusService _opcClientStatusService;
        protected bool m_Initialized;
        private ICompositeOutputDevices _outputDevices;
        private readonly AlarmEvent _storageEvent;
        private readonly WhereExpression _deleteWhereExpression;
        private AlarmEventList _alarmEvents;
        private double _minimumItemsMultiplier;
        private int _maxNumberOfAlarms;
        private StoreTypes _storeType;
        private bool _offlineMode;
        private string _alarmDistributorServerIPNumber;
        private bool _enableSendingToAlarmDistributorServer;
        private int _alarmDistributorClientQueueLength;
        private int _portNumber;
        private bool _internalAlarmDistribution;
        private bool _externalAlarmDistribution;
        private readonly ILazy<IAlarmEventFactory> alarmEventFactory;
        // One-shot timer started after the configuration has loaded. It polls the OPC client
        // status and in the end re-enables value input on every alarm item.
        private System.Threading.Timer _opcConnectionManager;
        // Counts failed error checks made by CheckOpcConnectionStatus; nothing here resets it, so
        // the retry budget is used once per server instance.
        private int _opcConnectionRetries;
        // Cached priority-ordered snapshot that GetAlarmEventToReplace walks with
        // _alarmEventToReplaceIndex, so successive replacements take the next candidate without
        // re-sorting on every call.
        private List<IAlarmEventLight> _alarmEventsSortedByPriority;
        private int _alarmEventToReplaceIndex;
        private bool _isDisposed;
        // Lazily computed cache of MaxNumberOfAlarms times MinimumItemsMultiplier; zero means it
        // has not been computed yet.
        private int _maximumNumberOfAlarmEventsAfterCleanup;
        private readonly NonReentrantActionExecutor<string> _nonReentrantActionExecutor;
        private int _numberOfDisabledAlarms;
        private IAlarmItemRepository _alarmItemRepository;
        // Subcomponents recorded by AddSubComponent; Dispose disposes each one, whether or not it
        // was added to the site container.
        private readonly List<IComponent> _componentsToDispose;

        private event EventHandler _distributionEnableChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public AlarmServer()
            : this(null, new LazyCF<IActionConsumer>(() => new ActionConsumer(AlarmServer.ActionConsumerName,
                                                                              10,
                                                                              ThreadPriority.Normal,
                                                                              false)), ServiceContainerCF.GetServiceLazy<IRootComponentService>(),
                  ServiceContainerCF.GetServiceLazy<ISystemTagServiceCF>(),
                  ServiceContainerCF.GetServiceLazy<IAlarmEventFactory>())
        {
        }

        // Takes every dependency from the caller; only alarmServerStorage may be null, and a
        // default storage bound to this server is then used. The refresh timer is created but not
        // started here.
        public AlarmServer(IAlarmServerStorage alarmServerStorage, LazyCF<IActionConsumer> actionConsumer, ILazy<IRootComponentService> rootComponentService,
            ILazy<ISystemTagServiceCF> systemTagService, ILazy<IAlarmEventFactory> alarmEventFactory)
        {
            _id = Guid.NewGuid();
            _lock = new object();
            _alarmGroups = new AlarmGroups(this);
            _alarmEvents = new AlarmEventList();
            _alarmEventsToChangeQueue = new ThreadSafeQueue<AlarmStateChange>();
            _componentsToDispose = new List<IComponent>();
            _alarmIndicator = new AlarmIndicator();
            _alarmItemRepository = new AlarmItemRepository();
            ServerMode = AlarmServerMode.LocalOnly;
            _actionConsumer = actionConsumer;
            this.rootComponentService = rootComponentService;
            this.alarmEventFactory = alarmEventFactory;
            _numberOfDisabledAlarmsSystemTag = new NumberOfDisabledAlarmsSystemTag(systemTagService);
            // Due time and period are both Infinite, so the timer stays idle until
            // StartRefreshTimer is called.
            _refreshTimer = new System.Threading.Timer(RefreshAlarmEventStates, null, Timeout.Infinite, Timeout.Infinite);
            _storageEvent = new AlarmEvent();
            // Prebuilt filter matching rows whose state column equals AlarmState.Normal;
            // RemoveNormalAlarms passes it to storage to delete all normal rows in one call.
            _deleteWhereExpression = WhereExpression.Where(AlarmEventBase.StateColumnName).IsEqualTo((int)AlarmState.Normal);
            alarmStorage = alarmServerStorage ?? new AlarmServerStorage(this);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Specifies if AlarmServer is disabled, local only, remote only or both.
        /// </summary>
        [PeldevioDefaultValue(AlarmServerMode.LocalOnly)]
        [PeldevioDisplayName("Property_ServerMode")]
        [PeldevioDescription("Specifies if AlarmServer is disabled, local only, remote only or both.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public AlarmServerMode ServerMode { get; set; }

        // Forwarded to the AlarmGroups collection, so handlers subscribe there directly and this
        // server never raises the event itself.
        public event EventHandler<AddMoreAlarmItemInfoEventArgs> AddingNewAlarmItem
        {
            add { _alarmGroups.AddingNewAlarmItem += value; }
            remove { _alarmGroups.AddingNewAlarmItem -= value; }
        }

        // Leaves _outputDevices unchanged when IDeviceManagerServiceCF is not registered.
        private void CreateCompositeOutputDevices()
        {
            var deviceManagerService = ServiceContainerCF.GetServiceSafe<IDeviceManagerServiceCF>();
            if (deviceManagerService == null)
                return;

            _outputDevices = deviceManagerService.CreateCompositeOutputDevicesObject();
        }

        /// <summary>
        /// Gets the number of alarm events present in AlarmServer.
        /// </summary>
        [PeldevioBrowsable(browsable: false)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public int NumberOfAlarms
        {
            get
            {
                // Read under _lock so the count matches the list at one moment; callers comparing
                // it with a limit, as ProcessChangeAlarmEventHandler does, may still see it change
                // right afterwards.
                lock (_lock)
                {
                    return _alarmEvents.Count;
                }
            }
        }

        // AlarmEventLight.PropertyChanged is static, so while subscribed this server stays
        // reachable from that event; EnableControl unsubscribes when the server is disabled.
        private void SubscribeToAlarmEventLightChanges()
        {
            AlarmEventLight.PropertyChanged += IAlarmBaseEnabled;
        }

        private void UnsubscribeFromAlarmEventLightChanges()
        {
            AlarmEventLight.PropertyChanged -= IAlarmBaseEnabled;
        }

        /// <summary>
        /// CompositeOutputDevices object for alarm horn, alarm sms and alarm email
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        protected virtual ICompositeOutputDevices CompositeOutputDevices
        {
            get { return _outputDevices; }
            set
            {
                if (_outputDevices == value) return;
                _outputDevices = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.DataSourceSelectorEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PeldevioDisplayName("Property_IsAcknowledged")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public bool IsAcknowledged
        {
            get
            {
                // True only when the state service is resolved and reports no inactive alarms;
                // with no service it reads false.
                return _alarmServerRuntimeHandler != null && _alarmServerRuntimeHandler.NumberOfInactive == 0;
            }
            set
            {
                // Setting false does nothing. Setting true queues an acknowledge of every alarm,
                // so a bound value of true acts as a command.
                if (value)
                {
                    Acknowledge();
                }
            }
        }

        /// <summary>
        /// Gets the number of acknowledged alarms.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioBrowsable(browsable: false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public int NumberOfAcknowledgedAlarms
        {
            // Unlike IsAnyActive, this reads the state service without a null check, so
            // IAlarmServerStateService must be registered before it is read.
            get { return _alarmServerRuntimeHandler.NumberOfAcknowledged; }
        }

        [PeldevioBrowsable(browsable: false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ActionHelpId
        {
            get { return ActionsHelpIdConstants.ActionAcknowledgeAlarmServer; }
        }

        /// <summary>
        /// Expression name used to identify PropertyContainerManager PropertyContainer receiever for
        /// Design time data binding.
        /// </summary>
        protected virtual IExpressionName IsAcknowledgedExpressionName
        {
            get { return GetExpressionName(PeldevioPropertyConstants.IsAcknowledged); }
            set { SetExpressionName(PeldevioPropertyConstants.IsAcknowledged, value); }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.DataSourceSelectorEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PeldevioDisplayName("Property_IsCleared")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public bool IsCleared
        {
            get
            {
                // Always reads false, so each write of true from a binding triggers the clear
                // without the property staying set.
                return false;
            }
            set
            {
                if (!value) return;
                ClearNormalAlarms();
            }
        }

        /// <summary>
        /// Expression name used to identify PropertyContainerManager PropertyContainer receiever for
        /// Design time data binding.
        /// </summary>
        protected virtual IExpressionName IsClearedExpressionName
        {
            get { return GetExpressionName(PeldevioPropertyConstants.IsCleared); }
            set { SetExpressionName(PeldevioPropertyConstants.IsCleared, value); }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.DataSourceSelectorEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public bool IsEnabled
        {
            get => _isEnabled;
            // Queued through InvokeAction, so when the consumer accepts the work, IsEnabled may
            // still return the old value right after the setter returns.
            set => this.InvokeAction(EnableControl, value);
        }

        private void EnableControl(object state)
        {
            var value = (bool)state;
            // Disabled mode forces the flag off and returns before Enabled is raised, even if the
            // flag was true before.
            if (ServerMode == AlarmServerMode.Disabled)
            {
                _isEnabled = false;
                return;
            }

            // Writing the current value is a no-op, so Enabled fires only on real changes.
            if ((_isEnabled == value)) return;

            _isEnabled = value;

            if (_isEnabled)
            {
                // Enabling subscribes to the static light-event notification and asks every item
                // to refresh its state, so the server starts from the current inputs.
                SubscribeToAlarmEventLightChanges();
                UpdateEventStatesTimer();
            }
            else
                UnsubscribeFromAlarmEventLightChanges();

            FireEnabledChanged();
        }

        private bool HasEnabledDataBinding
        {
            get
            {
                // Run uses this to leave IsEnabled to an existing data binding, and switches the
                // server on itself only when no binding targets IsEnabled.
                return DataBindings.Cast<Binding>().Any(db => db.PropertyName == nameof(IsEnabled));
            }
        }

        /// <summary>
        /// Expression name used to identify PropertyContainerManager PropertyContainer receiever for
        /// Design time data binding.
        /// </summary>
        protected virtual IExpressionName IsEnabledExpressionName
        {
            get { return GetExpressionName(PeldevioPropertyConstants.IsEnabled); }
            set { SetExpressionName(PeldevioPropertyConstants.IsEnabled, value); }
        }

        [IsBindable(BindableTargets.Properties)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public int NumberOfDisabledAlarms
        {
            get => _numberOfDisabledAlarms;
            // Queued like IsEnabled, so reads right after the set may still return the old count.
            set => this.InvokeAction(UpdateNumberOfDisabledAlarms, value);
        }

        private void UpdateNumberOfDisabledAlarms(object state)
        {
            int value = (int) state;
            _numberOfDisabledAlarms = value;
            // Updates the field, then the system tag, then the NumberOfDisabledAlarmsChanged
            // subscribers; there is no check that skips an unchanged value.
            _numberOfDisabledAlarmsSystemTag.UpdateCount(value);
            FireValueChanged();
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        [PeldevioBrowsable(browsable: false)]
        public AlarmEvent StorageEvent => _storageEvent;

        [PeldevioBrowsable(browsable: false)]
        public new String Name
        {
            get
            {
                return base.Name;
            }

            set
            {
                // The new name is pushed to the site and, through UpdateName, to each alarm group.
                base.Name = value;
                UpdateName();
            }
        }

        /// <summary>
        /// Defines how many times of MaximumNumberOfAlarmItems that there should be stored in alarm server and storage.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [PeldevioBrowsable(browsable: false)]
        public double MinimumItemsMultiplier
        {
            get
            {
                return _minimumItemsMultiplier;
            }
            set
            {
                // Exact double comparison, so only a different value raises PropertyChanged.
                // MaximumNumberOfAlarmEventsAfterCleanup caches its product once it has been
                // computed, and a later change here does not reach that cached limit.
                if (value == _minimumItemsMultiplier) return;
                _minimumItemsMultiplier = value;
                FirePropertyChanged(nameof(MinimumItemsMultiplier));
            }
        }

        public IAlarmItemRepository AlarmItemRepository
        {
            get => _alarmItemRepository;
            private set => _alarmItemRepository = value;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// UpdateName
        /// </summary>
        protected virtual void UpdateName()
        {
            // The site is renamed first, then each alarm group is asked through IAlarmBase to
            // update its own name.
            if (Site != null)
                Site.Name = Name;

            // alarm groups
            foreach (var group in AlarmGroups)
                ((IAlarmBase)group).UpdateName();
        }

        /// <summary>
        /// Init
        /// </summary>
        protected virtual void Init()
        {
            // Gives the summary control the same indicator instance that the server holds, so both
            // reflect one indicator.
            if (_summaryAlarmControl is SummaryAlarmControl summaryAlarmControl)
                summaryAlarmControl.AlarmIndicator = AlarmIndicator;

            ((AlarmItemRepository) AlarmItemRepository).LoadItems();
            // Runs after the repository has loaded its items, so the count reflects them; the
            // assignment is queued like any other set of NumberOfDisabledAlarms.
            NumberOfDisabledAlarms = AlarmItemRepository.NumberOfDisabledAlarms;
        }

        /// <summary>
        /// Run
        /// </summary>
        protected virtual void Run()
        {
            // Runs before the initialization guard, so a repeated Run still checks for the
            // distributor client service.
            InitializeAlarmDistributorClient();

            // Guarded by lock(this) and m_Initialized; a repeated call returns here and skips the
            // configuration subscription and the Running event below.
            lock (this)
            {
                if (m_Initialized)
                    return;

                AlarmItemSorter.Instance.Init(null, null);
                // m_Initialized becomes true only after these steps. Until then,
                // ProcessChangeAlarmEventHandler starts the refresh timer and then drops the
                // change.
                InitializeAlarmEvents();
                UpdateEventStatesTimer();

                m_Initialized = true;

                // The server switches itself on only when no binding targets IsEnabled.
                if (!HasEnabledDataBinding)
                    IsEnabled = true;
            }

            // Waits for the Loaded state before the OPC connection check is scheduled.
            rootComponentService.Value.ConfigurationLoading += OnConfigurationLoading;
            FireRunning();
        }

        // Resolved on first use and cached once found; while the service is missing, each access
        // looks it up again and returns null.
        private IOPCClientStatusService _opcService
        {
            get
            {
                if (_opcClientStatusService == null)
                    _opcClientStatusService = ServiceContainerCF.GetServiceSafe<IOPCClientStatusService>();

                return _opcClientStatusService;
            }
        }

        private void OnConfigurationLoading(object sender, EventArgs<ConfigurationLoadingState> message)
        {
            // Every loading state other than Loaded is ignored.
            if (message.Message != ConfigurationLoadingState.Loaded)
            {
                return;
            }

            // The first check runs after 3000 ms, or after 10000 ms when the OPC client already
            // reports communication errors.
            var delay = 3000;
            if (_opcService.NbrOfActiveCommErrors > 0)
            {
                delay = 10000;
            }
            // The handler unsubscribes itself, so only one connection timer is created per
            // successful Run.
            rootComponentService.Value.ConfigurationLoading -= OnConfigurationLoading;
            // Due time only, with Infinite period, so each further check must be scheduled
            // explicitly through Change.
            _opcConnectionManager = new System.Threading.Timer(this.CheckOpcConnectionStatus, null, delay, Timeout.Infinite);
        }

        private void CheckOpcConnectionStatus(object state)
        {
            // Example: if errors persist, checks run at the initial delay and then three more
            // times, ten seconds apart. On the fourth failed check _opcConnectionRetries reaches 4
            // and the items are unlocked anyway. Without errors, the first check unlocks them at
            // once.
            if (_opcService.NbrOfActiveCommErrors > 0)
            {
                _opcConnectionRetries++;

                if (_opcConnectionRetries <= 3)
                {
                    _opcConnectionManager.Change(10000, Timeout.Infinite);
                    return;
                }
            }

            StopLockedAlarmItems();
        }

        private void StopLockedAlarmItems()
        {
            // The timer is disposed first; the call marshalled below re-enters this method, finds
            // the field null and skips this step.
            if (_opcConnectionManager != null)
            {
                _opcConnectionManager.Dispose();
                _opcConnectionManager = null;
            }

            // Timer callbacks run on a thread-pool thread, so item input is re-enabled on the
            // application's synchronized thread instead.
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeSynchronized(new Action(StopLockedAlarmItems));
            }
            else
            {
                // lock(this) keeps this pass from overlapping Run's initialization block.
                lock (this)
                {
                    foreach (IAlarmGroup ag in AlarmGroups)
                    {
                        foreach (IAlarmItem item in ag.AlarmItems)
                        {
                            item.EnableValueInput = true;
                        }
                    }
                }
            }
        }

        // Asks every item of every group to refresh its state; it does not touch _refreshTimer.
        private void UpdateEventStatesTimer()
        {
            foreach (IAlarmGroup ag in AlarmGroups)
            {
                RefreshStateOnAlarmItems(ag);
            }
        }

        private void RefreshStateOnAlarmItems(IAlarmGroup ag)
        {
            foreach (IAlarmItem item in ag.AlarmItems)
            {
                item.RefreshState();
            }
        }

        /// <summary>
        /// Write alarm events to database.
        /// </summary>
        private void UpdateSyncStorage()
        {
            // After Dispose the storage has been disposed as well, so the export stops here.
            if (_isDisposed)
            {
                return;
            }

            // Works on a snapshot taken under _lock, so changes to the list during the export do
            // not affect it; an empty list skips all storage work.
            var alarmEvents = SnapshotAlarmEvents();
            if (!alarmEvents.Any()) return;

            // Stale external storage rows are removed before the dirty events are written.
            UpdateStorageEntries(alarmEvents);

            var toUpdate = new List<IAlarmEventLight>();
            foreach (var alarmEvent in alarmEvents.Cast<IAlarmEvent>())
            {
                // PrepareForDatabaseExport runs on the clone, not on the event held in the list.
                // Each event must implement ICloneable and return an IAlarmEvent from Clone.
                var clone = CloneForDatabaseExport(alarmEvent);
                clone.PrepareForDatabaseExport();
                toUpdate.Add(clone);
            }

            UpdateSyncStorageCore(toUpdate);
        }
        
        private void UpdateSyncStorageCore(IEnumerable<IAlarmEventLight> alarmEvents)
        {
            // Only events that are IPersistableAlarmEvent, report IsDirty and are IStorableItem
            // are written; an empty result skips the storage call.
            var persistableAlarmEvents = alarmEvents.OfType<IPersistableAlarmEvent>().Where(x => x.IsDirty).OfType<IStorableItem>();
            if (!persistableAlarmEvents.Any())
                return;

            alarmStorage.UpdateSync(persistableAlarmEvents.ToList());
        }

        private void UpdateStorageEntries(IAlarmEventLight[] alarmEvents)
        {
            // Checks a table named after the class, which is the same text as StorageTableName;
            // when the table is absent, nothing is deleted.
            if (!alarmStorage.TableExists(nameof(AlarmServer)))
                return;

            // Ids must be unique among the IAlarmEvent entries of the snapshot; ToDictionary
            // throws ArgumentException otherwise, and only StorageReaderException is caught below.
            var alarmEventLights = alarmEvents.OfType<IAlarmEvent>().ToDictionary(x => ((IAlarmEventLight)x).Id);

            try
            {
                var alarmEventEntries = alarmStorage.CreateAlarmEventEntries();
                var alarmEventIds = new List<Guid>();
                foreach (IAlarmEventEntry alarmEventEntry in alarmEventEntries)
                {
                    // A row is deleted only when it is an external entry flagged
                    // DeleteOnExternalDelete and no in-memory event has its Id, for example a
                    // flagged row whose event has left the list since the last export.
                    var alarmEventEntryMatch = alarmEventEntry as IExternalAlarmEventEntry;

                    if (alarmEventEntryMatch == null)
                        continue;

                    if (!alarmEventEntryMatch.DeleteOnExternalDelete)
                        continue;

                    if (alarmEventLights.ContainsKey(alarmEventEntryMatch.Id))
                        continue;

                    alarmEventIds.Add(alarmEventEntry.Id);
                }

                if (alarmEventIds.Count > 0)
                    alarmStorage.DeleteSync(alarmEventIds);

            }
            catch (StorageReaderException e)
            {
                // Read failures are logged instead of stopping the export.
                Logger.Error(e.Message, e);
            }
        }

        private void InitializeAlarmEvents()
        {
            // Events are loaded from storage, sorted by active time, initialized, and then trimmed
            // against MaxNumberOfAlarms by priority, in that order.
            InitializeObjectStorageEvents();
            SortAlarms();
            LoadAlarmsFromDatabase();
            RemoveExceedingAlarmEvents();
        }

        private void InitializeObjectStorageEvents()
        {
            // Uses a table named after the component Name; when that table does not exist, nothing
            // is loaded.
            if (!alarmStorage.TableExists(Name))
                return;

            try
            {
                IEnumerable<IAlarmEventEntry> alarmEventEntries = alarmStorage.CreateAlarmEventEntries();

                // An existing but empty table is removed.
                if (!alarmEventEntries.Any())
                {
                    alarmStorage.RemoveTable(Name);
                    return;
                }

                List<Guid> toRemove;
                loadAlarmEvents(alarmEventEntries, out toRemove);

                // Rows for events not kept at startup, or that failed to load, are deleted
                // afterwards in one call.
                if (toRemove.Count > 0)
                    alarmStorage.Delete(toRemove);
            }
            catch (StorageReaderException e)
            {
                Logger.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Convert IAlarmEventEntry to IAlarmEvent
        /// </summary>
        IAlarmEvent CreateAlarmEvent(IAlarmEventEntry alarmEventEntry)
        {
            return alarmEventFactory.Value.CreateAlarmEvent(alarmEventEntry);
        }

        // Each entry becomes an event bound to this server. Events with KeepAtStartup are appended
        // under _lock and told they were added; the others have their Id collected for deletion. A
        // failure on one entry is logged and marks only that entry for removal, so loading
        // continues with the rest.
        private void loadAlarmEvents(IEnumerable<IAlarmEventEntry> entries, out List<Guid> toRemove)
        {
            toRemove = new List<Guid>();

            foreach (IAlarmEventEntry alarmEventEntry in entries)
            {
                try
                {
                    IAlarmEvent alarmEvent = CreateAlarmEvent(alarmEventEntry);
                    alarmEvent.SetupNewAlarmEvent(this, alarmEventEntry);

                    if (alarmEvent.KeepAtStartup)
                    {
                        lock (_lock)
                        {
                            _alarmEvents.Add(alarmEvent);
                            alarmEvent.Add();
                        }
                    }
                    else
                    {
                        toRemove.Add(alarmEventEntry.Id);
                    }

                }
                catch (System.Exception e)
                {
                    Logger.Error("Failed to load AlarmEvent from AlarmEventEntry.", e);
                    toRemove.Add(alarmEventEntry.Id);
                }
            }
        }

        private int MaximumNumberOfAlarmEventsAfterCleanup
        {
            get
            {
                if (_maximumNumberOfAlarmEventsAfterCleanup == 0)
                {
                    // Example: MaxNumberOfAlarms 1000 and MinimumItemsMultiplier 1.5 give 1500.
                    // Convert.ToInt32 rounds to the nearest integer, with halves going to even. A
                    // product of zero is never cached, so it is recomputed on each read.
                    _maximumNumberOfAlarmEventsAfterCleanup = Convert.ToInt32(MaxNumberOfAlarms * MinimumItemsMultiplier);
                }

                return _maximumNumberOfAlarmEventsAfterCleanup;
            }
        }

        private void LoadAlarmsFromDatabase()
        {
            // Init is called on each event of a snapshot, outside _lock.
            foreach (IAlarmEvent alarmEvent in SnapshotAlarmEvents())
                alarmEvent.Init();
        }

        [PeldevioBrowsable(browsable: false)]
        public System.ComponentModel.IComponent SummaryComponent
        {
            get
            {
                return _summaryAlarmControl;
            }
            set
            {
                if (value == _summaryAlarmControl)
                    return;
                _summaryAlarmControl = value;

                FirePropertyChanged(nameof(SummaryComponent));
            }
        }

        [PeldevioBrowsable(browsable: false)]
        public AlarmServerAlarmEventsState SummaryAlarmComponentMode
        {
            get
            {
                // Without a SummaryAlarmControl, the mode reads as All, and setting it only raises
                // PropertyChanged.
                var summaryControl = SummaryComponent as SummaryAlarmControl;
                if (summaryControl != null)
                    return summaryControl.Mode;
                else
                    return AlarmServerAlarmEventsState.All;
            }
            set
            {
                var summaryControl = SummaryComponent as SummaryAlarmControl;
                if (summaryControl != null)
                    summaryControl.Mode = value;
                FirePropertyChanged(nameof(SummaryAlarmComponentMode));
            }
        }

        /// <summary>
        /// Gets or sets the alarm indicator component.
        /// </summary>
        [PeldevioBrowsable(browsable: false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public IAlarmIndicator AlarmIndicator
        {
            get { return _alarmIndicator;  }
            set
            {
                // There is no equality check, so every set raises PropertyChanged.
                _alarmIndicator = value;
                FirePropertyChanged(nameof(AlarmIndicator));
            }
        }

        /// <summary>
        /// Contains true if there are any alarms in a active state
        /// </summary>
        [PeldevioBrowsable(browsable: false)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual bool IsAnyActive
        {
            get
            {
                // IsAnyActive, IsAnyInactive and IsAnyAcknowledged each report false instead of
                // throwing when the state service is missing.
                if (_alarmServerRuntimeHandler == null)
                    return false;
                return _alarmServerRuntimeHandler.IsAnyActive;
            }
        }

        /// <summary>
        /// Contains true if there are any alarms in a inactive state
        /// </summary>
        [PeldevioBrowsable(browsable: false)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual bool IsAnyInactive
        {
            get
            {
                if (_alarmServerRuntimeHandler == null)
                    return false;
                return _alarmServerRuntimeHandler.IsAnyInactive;
            }
        }

        /// <summary>
        /// Contains true if there are any alarms in a acknowledged state
        /// </summary>
        [PeldevioBrowsable(browsable: false)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual bool IsAnyAcknowledged
        {
            get
            {
                if (_alarmServerRuntimeHandler == null)
                    return false;
                return _alarmServerRuntimeHandler.IsAnyAcknowledged;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of alarms that should be displayed in the alarm viewer.
        /// </summary>
        [PeldevioDisplayName("Property_MaxNumber")]
        [DefaultValue(1000)]
        public virtual int MaxNumberOfAlarms
        {
            get
            {
                return _maxNumberOfAlarms;
            }
            set
            {
                // MaximumNumberOfAlarmEventsAfterCleanup is cached on first read, so a change here
                // after that point keeps the old cleanup limit.
                if (value == _maxNumberOfAlarms) return;
                _maxNumberOfAlarms = value;
                FirePropertyChanged(nameof(MaxNumberOfAlarms));
            }
        }

        /// <summary>
        /// Gets the id of the alarm server.
        /// </summary>
        [PeldevioBrowsable(browsable: false)]
        public virtual Guid Id
        {
            get
            {
                return _id;
            }
        }
        #endregion

        #region Public Methods

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual void ClearNormalAlarms()
        {
            // Queued on the action consumer. It removes every Normal event, whatever its History
            // flag, and deletes all Normal rows in storage.
            RemoveReadyForDeletionAlarms();
        }

        /// <summary>
        /// Acknowledge
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual void Acknowledge()
        {
            // Acknowledges with an empty user name.
            Acknowledge(string.Empty);
        }

        /// <summary>
        /// Acknowledge
        /// </summary>
        /// <param name="userName"></param>
        public virtual void Acknowledge(string userName)
        {
            // Queued; each event of a snapshot is acknowledged in turn with this user name.
            this.InvokeAction(AcknowledgeAlarms, userName);
        }

        private void ProcessAlarmChanges()
        {
            using (var alarmEventsToChangeQueueLock = _alarmEventsToChangeQueue.Lock())
            {
                if (!alarmEventsToChangeQueueLock.Any())
                    return;

                IList<IAlarmEvent> changedAlarmEvents = new List<IAlarmEvent>();

                // Built from the whole queue before draining, so it maps each Id to its latest
                // change by state time.
                IDictionary<Guid, IAlarmEvent> alarmEventsDict = CreateAlarmEventDictionary(alarmEventsToChangeQueueLock);

                while (alarmEventsToChangeQueueLock.Count > 0)
                {
                    AlarmStateChange change = alarmEventsToChangeQueueLock.Dequeue();
                    IAlarmEvent alarmEvent = change.Alarm;

                    IAlarmEvent latestAlarmEvent;

                    // Every queued change has an entry, since the dictionary was built from the
                    // same locked queue; a missing Id throws.
                    if (!alarmEventsDict.TryGetValue(alarmEvent.Id, out latestAlarmEvent))
                        throw new InvalidOperationException("There is a timing issue between dequeuing and dispatching the alarm event.");

                    // Skips a queued change whose state differs from the latest one for that Id.
                    // Example: Active at t1 and then Normal at t2 for one Id leave Normal in the
                    // dictionary, so the Active change is skipped and only the Normal change is
                    // reported.
                    if (alarmEvent.State != latestAlarmEvent.State)
                        continue;

                    changedAlarmEvents.Add(alarmEvent);

                    // Events fire with the change's FromState, and the distributor send receives
                    // ToState and then FromState.
                    FireAlarmEvents(alarmEvent, change.FromState);
                    SendChangesToRemoteDatabase(alarmEvent, change.ToState, change.FromState);
                }

                // Normal, non-history events are removed and deleted before AlarmsChanged fires,
                // so listeners and storage get only the remaining events.
                changedAlarmEvents = VerifyAlarmChanges(changedAlarmEvents);

                FireAlarmsChanged(changedAlarmEvents);
                // Only the remaining events are converted to storable items and updated in
                // storage.
                IList<IStorableItem> changedStorableItems = alarmStorage.StorableItems(changedAlarmEvents);
                alarmStorage.Update(changedStorableItems);
            }
        }

        // An event may be dropped only when it is back to Normal and its History flag is false.
        private bool IsReadyForDeletion(IAlarmEvent pAlarmEvent)
        {
            return
                !pAlarmEvent.History &&
                pAlarmEvent.State == AlarmState.Normal;
        }

        private bool IsClear(IAlarmEvent pAlarmEvent)
        {
            // Returns true after removing a deletable event from memory and storage and raising
            // both delete events; otherwise it changes nothing and returns false.
            if (!IsReadyForDeletion(pAlarmEvent))
                return false;

            RemoveAlarmEvent(pAlarmEvent);

            alarmStorage.Delete(pAlarmEvent);
            FireAlarmDeleted();
            FireAlarmsDeleted(new[] { pAlarmEvent });

            return true;
        }

        // Inserts at the front, so the newest event comes first. A reference already in the list
        // is skipped, so Add is not called on it twice.
        private void AddAlarmEvent(IAlarmEvent alarmEvent)
        {
            lock (_lock)
            {
                if (_alarmEvents.Contains(alarmEvent))
                    return;
                _alarmEvents.Insert(0, alarmEvent);
                alarmEvent.Add();
            }
        }

        private void RemoveAlarmEvent(IAlarmEvent alarmEvent)
        {
            lock (_lock)
            {
                // Delete is called on the event only if it was actually in the list.
                if (!_alarmEvents.Remove(alarmEvent))
                    return;

                alarmEvent.Delete();
            }
        }

        private bool ContainsAlarmEvent(IAlarmEvent alarmEvent)
        {
            lock (_lock)
            {
                return _alarmEvents.Contains(alarmEvent);
            }
        }

        private List<IAlarmEventLight> SortedAlarmEventsByPriority
        {
            get
            {
                lock (_lock)
                {
                    // The list is built under the lock, and callers index into it later without
                    // holding _lock.
                    return _alarmEvents.GetSortedByPriority();
                }
            }
        }

        private void DeleteAlarms(IList<IAlarmEvent> alarmEvents)
        {
            // Queued on the action consumer, or run inline when the consumer refuses it.
            this.InvokeAction(DeleteAlarmsCore, alarmEvents);
        }

        private void DeleteAlarms(Guid[] alarmIds)
        {
            // Matches Ids against a snapshot; Ids that are not in memory are ignored.
            var alarmEvents = SnapshotAlarmEvents().Where(alarmEvent => alarmIds.Contains(alarmEvent.Id)).OfType<IAlarmEvent>().ToList();
            DeleteAlarms(alarmEvents);
        }

        private void DeleteAlarmsCore(object state)
        {
            // The state must be an IList<IAlarmEvent>; anything else does nothing.
            var alarmEvents = state as IList<IAlarmEvent>;
            if (alarmEvents == null)
                return;

            lock (_lock)
            {
                foreach (IAlarmEvent alarmEvent in alarmEvents)
                {
                    RemoveAlarmEventById(alarmEvent.Id);
                }
            }

            // Storage receives the whole list. The events fire when the list is non-empty, even if
            // some of its events were no longer in memory.
            alarmStorage.Delete(alarmEvents);

            if (alarmEvents.Count > 0)
            {
                FireAlarmDeleted();
                FireAlarmsDeleted(alarmEvents);
            }
        }

        private void SortAlarms()
        {
            lock (_lock)
            {
                // Replaces the list with a new AlarmEventList ordered by active time, so code
                // holding the old list object no longer sees later changes.
                _alarmEvents = new AlarmEventList(_alarmEvents.GetSortedByActiveTime().ToList());
            }
        }

        // Splits the changes into deletable and remaining. The deletable ones are removed from
        // memory, announced and deleted from storage, and only the rest are returned.
        private IList<IAlarmEvent> VerifyAlarmChanges(IList<IAlarmEvent> alarmEvents)
        {
            List<IAlarmEvent> readyForDeletion = alarmEvents.Where(IsReadyForDeletion).ToList();
            List<IAlarmEvent> remaining = alarmEvents.Except(readyForDeletion).ToList();

            foreach (IAlarmEvent alarmEvent in readyForDeletion)
            {
                RemoveAlarmEventById(alarmEvent.Id);
            }

            if (readyForDeletion.Count > 0)
            {
                FireAlarmDeleted();
                FireAlarmsDeleted(readyForDeletion);
                alarmStorage.Delete(readyForDeletion);
            }

            return remaining;
        }

        private void RemoveAlarmEventById(Guid alarmEventId)
        {
            lock (_lock)
            {
                // Returns right after the first match, so the list is not enumerated further once
                // RemoveAlarmEvent has changed it.
                foreach (IAlarmEvent alarmEvent in _alarmEvents)
                {
                    if (alarmEvent.Id != alarmEventId)
                        continue;

                    RemoveAlarmEvent(alarmEvent);
                    return;
                }
            }
        }

        private IDictionary<Guid, IAlarmEvent> CreateAlarmEventDictionary(IEnumerable<AlarmStateChange> alarmStateChanges)
        {
            var alarmEventDict = new Dictionary<Guid, IAlarmEvent>();

            // Null changes are skipped. For a repeated Id, the change with the later state time
            // wins, and on equal times the later queued one wins. When the time cannot be read,
            // the earlier entry stays.
            foreach (AlarmStateChange change in alarmStateChanges.Where(x => x != null))
            {
                IAlarmEvent alarmEvent = change.Alarm;
                Guid alarmEventId = alarmEvent.Id;
                IAlarmEvent existingAlarmEvent;

                if (alarmEventDict.TryGetValue(alarmEventId, out existingAlarmEvent))
                {
                    try
                    {
                        if (alarmEvent.GetDateTimeForAlarmState() < existingAlarmEvent.GetDateTimeForAlarmState())
                            continue;

                        alarmEventDict[alarmEventId] = alarmEvent;
                    }
                    catch (InvalidOperationException)
                    {
                    }

                    continue;
                }

                alarmEventDict.Add(alarmEventId, alarmEvent);
            }

            return alarmEventDict;
        }

        protected virtual void Acknowledge(Guid guid)
        {
            Acknowledge(guid, string.Empty);
        }

        protected virtual void Acknowledge(Guid guid, string userName)
        {
            // Carries both values through the single object state that InvokeAction accepts.
            var acknowledgeRequest = new AcknowledgeRequest { AlarmId = guid, UserName = userName };
            this.InvokeAction(AcknowledgeAlarm, acknowledgeRequest);
        }

        private void AcknowledgeAlarms(object state)
        {
            // The state is read as a string; any other type gives a null user name.
            foreach (IAlarmEvent alarmEvent in SnapshotAlarmEvents())
                alarmEvent.Acknowledge(state as string);
        }

        private void AcknowledgeAlarm(object state)
        {
            var acknowledgeRequest = state as AcknowledgeRequest;
            if (acknowledgeRequest == null)
                return;

            // Only the first event with a matching Id is acknowledged; an unknown Id does nothing.
            foreach (IAlarmEvent alarmEvent in SnapshotAlarmEvents())
            {
                if (alarmEvent.Id != acknowledgeRequest.AlarmId)
                    continue;

                alarmEvent.Acknowledge(acknowledgeRequest.UserName);
                return;
            }
        }

        [PeldevioBrowsable(browsable: false)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual StoreTypes StoreType
        {
            get { return _storeType; }
            set
            {
                _storeType = value;
                // The property names for these notifications come from StringResolver rather than
                // from nameof.
                FirePropertyChanged(StringResolver.Resolve("", 62728));
            }
        }

        [PeldevioBrowsable(browsable: false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public string AlarmDistributorServerIPNumber
        {
            get { return _alarmDistributorServerIPNumber; }
            set
            {
                if (value == _alarmDistributorServerIPNumber) return;
                _alarmDistributorServerIPNumber = value;
                FirePropertyChanged(StringResolver.Resolve("", 62586));
            }
        }

        [PeldevioBrowsable(browsable: false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public int AlarmDistributorClientQueueLength
        {
            get { return _alarmDistributorClientQueueLength; }
            set
            {
                if (_alarmDistributorClientQueueLength == value) return;
                _alarmDistributorClientQueueLength = value;
                FirePropertyChanged(StringResolver.Resolve("", 62272));
            }
        }

        [PeldevioBrowsable(browsable: false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public bool InternalAlarmDistribution
        {
            get { return _internalAlarmDistribution; }
            set
            {
                if (_internalAlarmDistribution == value) return;
                _internalAlarmDistribution = value;
                FirePropertyChanged(StringResolver.Resolve("", 63340));
            }
        }

        [PeldevioBrowsable(browsable: false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public bool ExternalAlarmDistribution
        {
            get { return _externalAlarmDistribution; }
            set
            {
                if (_externalAlarmDistribution == value) return;
                _externalAlarmDistribution = value;
                FirePropertyChanged(StringResolver.Resolve("", 57394));
            }
        }

        [PeldevioBrowsable(browsable: false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public bool EnableSendingToAlarmDistributorServer
        {
            get { return _enableSendingToAlarmDistributorServer; }
            set
            {
                if (_enableSendingToAlarmDistributorServer == value) return;
                _enableSendingToAlarmDistributorServer = value;
                FirePropertyChanged(StringResolver.Resolve("", 59211));
                // Besides PropertyChanged, this raises DistributionEnableChanged for subscribers
                // of that event.
                FireDistributionEnableChanged(EventArgs.Empty);
            }
        }

        [PeldevioBrowsable(browsable: false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public int PortNumber
        {
            get { return _portNumber; }
            set
            {
                if (_portNumber == value) return;
                _portNumber = value;
                FirePropertyChanged(StringResolver.Resolve("", 61283));
            }
        }

        // Acts only in runtime mode, and only when sending is enabled and no distributor client
        // service exists yet; it then registers one and fills its queue from the database. The
        // alarmDistributorClientService getter copies this server's settings into the service when
        // it first resolves it.
        private void InitializeAlarmDistributorClient()
        {
            var toolManager = ServiceContainerCF.GetServiceSafe<IToolManager>();
            if (toolManager == null)
                return;

            if (!toolManager.Runtime)
                return;

            if (EnableSendingToAlarmDistributorServer && ServiceContainerCF.GetServiceSafe<IAlarmDistributorClientService>() == null)
            {
                ServiceContainerCF.Instance.AddService(typeof(IAlarmDistributorClientService), new AlarmDistributorClientService());
                alarmDistributorClientService.FillQueueWithAlarmsFromDatabase();
            }
        }

        private void FireDistributionEnableChanged(EventArgs e)
        {
            if (_distributionEnableChanged != null)
                _distributionEnableChanged(this, e);
        }

        private IAlarmEventLight[] SnapshotAlarmEvents()
        {
            lock (_lock)
            {
                // The array is taken under the lock, so callers can iterate it while the list
                // keeps changing.
                return _alarmEvents.ToArray();
            }
        }

        [PeldevioBrowsable(browsable: false)]
        internal virtual IBindingList EventList
        {
            get
            {
                lock (_lock)
                {
                    // Each read builds a new list sorted by active time, so callers get the order
                    // at that moment rather than a live view.
                    return new AlarmEventList(_alarmEvents.GetSortedByActiveTime().ToList());
                }
            }
        }

        /// <summary>
        /// An AlarmServer can contain multiple alarm groups.
        /// </summary>
        [PeldevioBrowsable(browsable: false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public BindingList<IAlarmGroup> AlarmGroups
        {
            get { return _alarmGroups; }
        }

        /// <summary>
        /// Gets the number of alarm events(alarms).
        /// </summary>
        [PeldevioBrowsable(browsable: false)]
        public int EventCount
        {
            get { return NumberOfAlarms; }
        }

        #endregion

        #region Private Variables

        private IAlarmServerStateService _alarmServerRuntimeHandler
        {
            get
            {
                // Resolved on first use and cached; while the service is missing, each access
                // looks it up again and may return null.
                return _alarmServerRuntimeHandlerService ??= ServiceContainerCF.GetServiceSafe<IAlarmServerStateService>();
            }
        }

        private event EventHandler OnRunning
        {
            add { _running += value; }
            remove { _running -= value; }
        }

        private event EventHandler<ValueChangedEventArgs> OnEnabled
        {
            add { _enabled += value; }
            remove { _enabled -= value; }
        }

        /// <summary>
        /// SummaryAlarmControl component
        /// </summary>
        private IComponent _summaryAlarmControl;

        private event EventHandler<ValueChangedEventArgs> OnNumberOfDisabledAlarmsChanged
        {
            add { _numberOfDisabledAlarmsChanged += value; }
            remove { _numberOfDisabledAlarmsChanged -= value; }
        }

        /// <summary>
        /// Alarm indicator control
        /// </summary>
        private IAlarmIndicator _alarmIndicator;

        #endregion

        #region Events

        // AnyActive, AnyInactive and AnyAcknowledged forward subscriptions to the state service,
        // so IAlarmServerStateService must be registered first; with no service, add and remove
        // throw NullReferenceException.
        [PeldevioMappedCFEvent("AnyActive")]
        [SuppressAuditTraillogging]
        public virtual event EventHandler<ValueChangedEventArgs> AnyActive
        {
            add { _alarmServerRuntimeHandler.AnyActive += value; }
            remove { _alarmServerRuntimeHandler.AnyActive -= value; }
        }

        [PeldevioMappedCFEvent("AnyInactive")]
        [SuppressAuditTraillogging]
        public virtual event EventHandler<ValueChangedEventArgs> AnyInactive
        {
            add { _alarmServerRuntimeHandler.AnyInactive += value; }
            remove { _alarmServerRuntimeHandler.AnyInactive -= value; }
        }

        [PeldevioMappedCFEvent("AnyAcknowledged")]
        [SuppressAuditTraillogging]
        public virtual event EventHandler<ValueChangedEventArgs> AnyAcknowledged
        {
            add { _alarmServerRuntimeHandler.AnyAcknowledged += value; }
            remove { _alarmServerRuntimeHandler.AnyAcknowledged -= value; }
        }

        /// <summary>
        /// AlarmNormal event
        /// </summary>
        [PeldevioMappedCFEvent("AlarmNormal")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [SuppressAuditTraillogging]
        public virtual event EventHandler AlarmNormal
        {
            add { _alarmNormal += value; }
            remove { _alarmNormal -= value; }
        }

        /// <summary>
        /// AlarmActive event
        /// </summary>
        [PeldevioMappedCFEvent("AlarmActive")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [SuppressAuditTraillogging]
        public virtual event EventHandler AlarmActive
        {
            add { _alarmActive += value; }
            remove { _alarmActive -= value; }
        }

        /// <summary>
        /// AlarmInactive event
        /// </summary>
        [PeldevioMappedCFEvent("AlarmInactive")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [SuppressAuditTraillogging]
        public virtual event EventHandler AlarmInactive
        {
            add { _alarmInactive += value; }
            remove { _alarmInactive -= value; }
        }

        /// <summary>
        /// AlarmAcknowledge event
        /// </summary>
        [PeldevioMappedCFEvent("AlarmAcknowledge")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [SuppressAuditTraillogging]
        public virtual event EventHandler AlarmAcknowledge
        {
            add { _alarmAcknowledge += value; }
            remove { _alarmAcknowledge -= value; }
        }

        /// <summary>
        /// AlarmDeleted event
        /// </summary>
        [PeldevioMappedCFEvent("AlarmDeleted")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SuppressAuditTraillogging]
        public virtual event EventHandler AlarmDeleted
        {
            add { _alarmDeleted += value; }
            remove { _alarmDeleted -= value; }
        }

        [PeldevioMappedCFEvent("AlarmsChanged")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [SuppressAuditTraillogging]
        public virtual event EventHandler<AlarmEventsEventArgs> AlarmsChanged
        {
            add { _alarmEventsChanged += value; }
            remove { _alarmEventsChanged -= value; }
        }

        [PeldevioMappedCFEvent("AlarmsDeleted")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [SuppressAuditTraillogging]
        public virtual event EventHandler<AlarmEventsEventArgs> AlarmsDeleted
        {
            add { _alarmEventsDeleted += value; }
            remove { _alarmEventsDeleted -= value; }
        }

        [PeldevioMappedCFEvent("AlarmsActiveDeleted")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [SuppressAuditTraillogging]
        public virtual event EventHandler<AlarmEventsEventArgs> AlarmsActiveDeleted
        {
            add { _alarmEventsActiveDeleted += value; }
            remove { _alarmEventsActiveDeleted -= value; }
        }

        [PeldevioMappedCFEvent("AlarmEventInfoRequested")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [SuppressAuditTraillogging]
        public event EventHandler<AlarmEventEventArgs> AlarmEventInfoRequested
        {
            add { _alarmEventInfoRequested += value; }
            remove { _alarmEventInfoRequested -= value; }
        }

        public event EventHandler DistributionEnableChanged
        {
            add { _distributionEnableChanged += value; }
            remove { _distributionEnableChanged -= value; }
        }

        #endregion

        #region Client to server alarm distributer

        private IAlarmDistributorClientService alarmDistributorClientService
        {
            get
            {
                // Settings are copied into the service only when it is first resolved here; later
                // changes to these properties are not pushed by this getter.
                if (_alarmDistributorClientService == null)
                {
                    _alarmDistributorClientService = ServiceContainerCF.GetServiceSafe<IAlarmDistributorClientService>();
                    if (_alarmDistributorClientService != null )
                    {
                        //Set Initial properties here.
                        _alarmDistributorClientService.EnableSendingToAlarmDistributorServer = EnableSendingToAlarmDistributorServer;
                        _alarmDistributorClientService.AlarmDistributorClientQueueLength = AlarmDistributorClientQueueLength;
                        _alarmDistributorClientService.InternalAlarmDistribution = InternalAlarmDistribution;
                        _alarmDistributorClientService.ExternalAlarmDistribution = ExternalAlarmDistribution;
                        _alarmDistributorClientService.PortNumber = PortNumber;
                    }
                }
                return _alarmDistributorClientService;
            }
        }


        private void SendChangesToRemoteDatabase(IAlarmEvent alarmEvent, AlarmState lastState, AlarmState state)
        {
            // Resolving the service here also copies the settings on first use.
            if (alarmDistributorClientService == null)
                return;

            if(!IsEnableAlarmDistributorServer(alarmEvent))
                return;

            // Callers pass toState and then fromState; when the two are equal, nothing is sent.
            if (state == lastState)
                return; // no state change to report

            alarmDistributorClientService.SendAlarmEvent(alarmEvent, AlarmDistributorServerIPNumber);
        }

        public bool IsEnableAlarmDistributorServer(IAlarmEvent alarmEvent)
        {
            // Both the server-wide switch and the event's own EnableDistribution must be on.
            if (!EnableSendingToAlarmDistributorServer)
                return false;

            return alarmEvent.EnableDistribution;
        }

        #endregion

        #region Disposing

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Set first; UpdateSyncStorage checks it and returns once disposal has begun.
                _isDisposed = true;
                if (AlarmGroups != null)
                {
                    ((IEnumerable)AlarmGroups).DisposeDisposable();
                    AlarmGroups.Clear();
                }
                if (SummaryComponent != null)
                {
                    SummaryComponent.Dispose();
                }
                if (_opcConnectionManager != null)
                {
                    _opcConnectionManager.Dispose();
                }
                if (_refreshTimer != null)
                {
                    _refreshTimer.Dispose();
                }
                if (alarmStorage != null)
                {
                    alarmStorage.DisposeDisposable();
                }

                // Includes the alarm indicator registered by EndInit.
                foreach (var component in _componentsToDispose)
                {
                    component.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Get a IEventList specified by an AlarmItem id.
        /// </summary>
        /// <param name="alarmItemId">ID of the AlarmItem.</param>
        /// <returns>IEventList containing all AlarmEvents for a specific AlarmItem.</returns>
        public IEventList GetAlarmEvents(Guid alarmItemId)
        {
            // Filters a snapshot by AlarmItemId and keeps the snapshot's order; an unknown Id
            // gives an empty list.
            var alarmEvents = new AlarmEventList();

            var snapshot = SnapshotAlarmEvents();

            for (int i = 0; i < snapshot.Length; i++)
            {
                var alarmEvent = (IAlarmEvent)snapshot[i];

                if (alarmEvent.AlarmItemId == alarmItemId)
                    alarmEvents.Add(alarmEvent);
            }

            return alarmEvents;
        }

        /// <summary>
        /// Get a IEventList specified by an AlarmItem id.
        /// Note: with this methode only unacknowledged alarms are returned.
        /// </summary>
        /// <param name="alarmItemId">ID of the AlarmItem.</param>
        /// <returns>IEventList containing all AlarmEvents for a specific AlarmItem.</returns>
        public IEventList GetUnAcknowledgedAlarmEvents(Guid alarmItemId)
        {
            var alarmEvents = new AlarmEventList();

            var snapshot = SnapshotAlarmEvents();

            for (int i = 0; i < snapshot.Length; i++)
            {
                var alarmEvent = (IAlarmEvent)snapshot[i];

                // Normal and Acknowledged events are left out; events in other states, such as
                // Active and Inactive, are returned.
                if (alarmEvent.State == AlarmState.Normal)
                    continue;

                if (alarmEvent.State == AlarmState.Acknowledged)
                    continue;

                if (alarmEvent.AlarmItemId != alarmItemId)
                    continue;

                alarmEvents.Add(alarmEvent);
            }

            return alarmEvents;
        }

        protected override void OnListChanged(object sender, ListChangedEventArgs e)
        {
            // Any list change is also announced as a change of EventList before the base handler
            // runs.
            FirePropertyChanged(nameof(EventList));
            base.OnListChanged(sender, e);
        }

        // Handles the static AlarmEventLight notification; any property change there is reported
        // as an IsEnabled change on this server.
        private void IAlarmBaseEnabled(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChanged(nameof(IsEnabled));
        }

        #region ClearNormalAlarms private methods

        private void RemoveReadyForDeletionAlarms()
        {
            // Queued on the action consumer, or run inline when the consumer refuses it.
            this.InvokeAction(RemoveNormalAlarms);
        }

        private void RemoveNormalAlarms()
        {
            IList<IAlarmEvent> removables = new List<IAlarmEvent>();

            lock (_lock)
            {
                // Events are collected first and removed in a second loop, so _alarmEvents is not
                // changed while it is being enumerated.
                foreach (IAlarmEvent alarmEvent in _alarmEvents)
                {
                    if (alarmEvent.State == AlarmState.Normal)
                        removables.Add(alarmEvent);
                }

                foreach (var alarmEvent in removables)
                {
                    RemoveAlarmEvent(alarmEvent);
                }
            }

            // Runs even when nothing was removed from memory, deleting every Normal row matched by
            // _deleteWhereExpression.
            alarmStorage.Delete(_storageEvent, _deleteWhereExpression);

            if (removables.Count > 0)
            {
                FireAlarmDeleted();
                FireAlarmsDeleted(removables);
            }
        }

        // Works on the priority ordering under _lock and removes events from the front of that
        // ordering. Active or Acknowledged events among them are reported through
        // AlarmsActiveDeleted, and stored ones are deleted from storage after the lock is
        // released.
        private void RemoveExceedingAlarmEvents()
        {
            IList<IAlarmEvent> storedAlarmEvents = new List<IAlarmEvent>();
            IList<IAlarmEvent> activeAlarmEvents = new List<IAlarmEvent>();

            lock (_lock)
            {
                List<IAlarmEventLight> alarmEvents = SortedAlarmEventsByPriority;
                // Example: 1005 events with MaxNumberOfAlarms 1000 give 5 here; with 1000 or fewer
                // events, the method returns without change.
                int numberOfAlarmEventsToRemove = alarmEvents.Count - MaxNumberOfAlarms;
                if (numberOfAlarmEventsToRemove <= 0)
                    return;

                for (int i = 0; i <= numberOfAlarmEventsToRemove; i++)
                {
                    var alarmEvent = (IAlarmEvent)alarmEvents[i];

                    if (IsActiveOrAcknowledged(alarmEvent))
                        activeAlarmEvents.Add(alarmEvent);

                    // IsStored is asked before removal, so only rows that exist are passed to
                    // storage.
                    if (alarmStorage.IsStored(alarmEvent))
                        storedAlarmEvents.Add(alarmEvent);

                    RemoveAlarmEvent(alarmEvent);
                }
            }

            if (activeAlarmEvents.Any())
                FireActiveAlarmsDeleted(activeAlarmEvents);

            alarmStorage.Delete(storedAlarmEvents);
        }

        private bool BelongsToThisAlarmServer(IAlarmEvent alarmEvent)
        {
            // Events without an item are treated as belonging here; otherwise the item's server
            // must be this instance.
            if (alarmEvent.AlarmItem == null)
                return true;

            return ((IAlarmBase)alarmEvent.AlarmItem).AlarmServer == this;
        }

        #endregion

        #region FireAnyEvents private methods

        private void FireAlarmEvents(IAlarmEvent alarmEvent, AlarmState alarmEventState)
        {
            // Picks the event by the state passed in, which both callers supply as the previous
            // state; any other value raises nothing. The alarm event, not the server, is passed as
            // sender.
            switch (alarmEventState)
            {
                case AlarmState.Acknowledged:
                    FireAlarmAcknowledge(alarmEvent, EventArgs.Empty);
                    break;
                case AlarmState.Active:
                    FireAlarmActive(alarmEvent, EventArgs.Empty);
                    break;
                case AlarmState.Inactive:
                    FireAlarmInactive(alarmEvent, EventArgs.Empty);
                    break;
                case AlarmState.Normal:
                    FireAlarmNormal(alarmEvent, EventArgs.Empty);
                    break;
            }
        }
        #endregion

        #region Get AlarmItem from AlarmGroups by Id

        private IAlarmItem GetAlarmItemFromAlarmGroupsById(Guid id)
        {
            IAlarmItem alarmItem = null;

            // Groups are searched in order and the first match wins; a miss is logged at debug
            // level and returns null.
            foreach (var group in AlarmGroups)
            {
                var item = group.GetAlarmItem(id);

                if (item != null)
                {
                    alarmItem = item;
                    break;
                }
            }

            if (alarmItem == null)
                Logger.Debug(AlarmItemNotFound + id);

            return alarmItem;
        }

        #endregion

        #region Get AlarmItem from AlarmGroups by name

        private IAlarmItem GetAlarmItemFromAlarmGroupsByName(string name)
        {
            IAlarmItem alarmItem = null;

            // A null or empty name returns null without searching or logging.
            if (string.IsNullOrEmpty(name))
                return null;

            foreach (var group in AlarmGroups)
            {
                var item = group.GetAlarmItem(name);

                if (item != null)
                {
                    alarmItem = item;
                    break;
                }
            }

            if (alarmItem == null)
                Logger.Debug(AlarmItemNotFound + name);

            return alarmItem;
        }

        #endregion

        #region Get AlarmGroup from AlarmGroups by id

        /// <summary>
        /// Get AlarmGroup from AlarmGroups by id
        /// </summary>
        /// <param name="groupId">alarmGroup Id</param>
        public IAlarmGroup GetGroup(ref Guid groupId)
        {
            IAlarmGroup alarmGroup = null;
            // An empty Guid returns the first group; with no groups, the indexer throws
            // ArgumentOutOfRangeException.
            if (groupId == System.Guid.Empty)
                return AlarmGroups[0];
            foreach (IAlarmGroup group in AlarmGroups)
            {
                var targetGroup = group.Id == groupId ? group : null;

                if (targetGroup != null)
                {
                    alarmGroup = targetGroup;
                    break;
                }
            }

            if (alarmGroup == null)
                Logger.Debug(AlarmGroupNotFound + groupId);

            return alarmGroup;
        }

        internal string GetGroupName(Guid groupId)
        {
            var group = GetGroup(ref groupId);
            // An unknown group gives a null name.
            return group == null ? null : group.Name;
        }

        #endregion


        #region IComponent
        /// <summary>
        /// IsSubItemValid
        /// </summary>
        /// <param name="component">
        /// </param>
        /// <returns>
        /// </returns>
        protected override bool IsSubItemValid(IComponent component)
        {
            // Only alarm groups and alarm items are accepted as sub-items.
            return component is IAlarmGroup || component is IAlarmItem;
        }

        #endregion

        #region Alarm Event Changes

        private static IAlarmEvent CloneForDatabaseExport(IAlarmEvent alarmEvent)
        {
            // Requires the event to implement ICloneable; a clone that is not an IAlarmEvent gives
            // null.
            return ((ICloneable)alarmEvent).Clone() as IAlarmEvent;
        }

        private void StartRefreshTimer()
        {
            // Each call pushes the single due time out to five seconds, so a burst of changes
            // leads to one refresh after the last of them.
            _refreshTimer.Change(5000, Timeout.Infinite);
        }

        private void RefreshAlarmEventStates(object state)
        {
            // Stops the timer, then recalculates states from a snapshot on the timer thread. The
            // state service is present here because StartRefreshTimer is only called when it is
            // resolved.
            _refreshTimer.Change(Timeout.Infinite, Timeout.Infinite);
            _alarmServerRuntimeHandler.RecalculateAlarmEventStates(SnapshotAlarmEvents());
        }

        private void InvokeAction(Action action)
        {
            // When the consumer does not accept the action, it runs at once on the calling thread,
            // so the action may run on either thread.
            if (!_actionConsumer.Value.Enqueue(action, (Action)null, true))
                action();
        }

        private void InvokeAction(Action<object> action, object state)
        {
            if (!_actionConsumer.Value.Enqueue(action, state, true))
                action(state);
        }

        private void ProcessChangeAlarmEvent(AlarmState toState, AlarmState fromState, IAlarmEvent alarmEvent)
        {
            // Captures both states with the event, so the queued handler sees the values from the
            // moment of notification.
            var alarmEventChange = new AlarmStateChange(alarmEvent, toState, fromState);
            this.InvokeAction(ProcessChangeAlarmEventHandler, alarmEventChange);
        }

        private void ProcessChangeAlarmEventHandler(object wrapper)
        {
            var change = wrapper as AlarmStateChange;
            if (change == null) return;

            var toState = change.ToState;
            var fromState = change.FromState;
            var alarmEvent = change.Alarm;

            // Changes from items that belong to another server are ignored.
            if (!BelongsToThisAlarmServer(alarmEvent))
                return;

            // Outside design mode, the refresh timer is restarted even before initialization and
            // in offline mode.
            if (!PeldevioDesignerProperties.IsInDesignMode && _alarmServerRuntimeHandler != null)
                StartRefreshTimer();

            if (!m_Initialized)
                return;

            // In offline mode, a clone is queued for ProcessAlarmChanges and nothing else happens
            // for now.
            if (_offlineMode)
            {
                _alarmEventsToChangeQueue.Enqueue(new AlarmStateChange(CloneForDatabaseExport(alarmEvent), toState, fromState));
                return;
            }

            // A Normal, non-history event is removed and deleted here, and the priority ordering
            // is marked as changed.
            if (IsClear(alarmEvent))
            {
                NotifyPriorityChanged();
                return;
            }

            // Sets the storage's DelayedDelete flag when a persistable event that is already
            // stored changes.
            if (alarmEvent is IPersistableAlarmEvent && alarmStorage.IsStored(alarmEvent))
                alarmStorage.DelayedDelete = true;

            // Example: with a cleanup limit of 1500, an event already in the list is saved and
            // added, and so is a new one while 1499 or fewer are held; a new event arriving at
            // 1500 goes through replacement.
            if (ContainsAlarmEvent(alarmEvent) || NumberOfAlarms < MaximumNumberOfAlarmEventsAfterCleanup)
            {
                SaveAndAddAlarmEvent(toState, fromState, alarmEvent);
                NotifyPriorityChanged();
                return;
            }

            ReplaceOrAddAlarmEvent(toState, fromState, alarmEvent);
            NotifyPriorityChanged();
        }

        private void NotifyPriorityChanged()
        {
            lock (_lock)
            {
                // Marks the list's priority ordering as changed after each handled change.
                _alarmEvents.SetPriorityChanged();
            }
        }

        private void ReplaceOrAddAlarmEvent(AlarmState toState, AlarmState fromState, IAlarmEvent alarmEvent)
        {
            // When there is no candidate, the new event is simply saved and added.
            IAlarmEventLight alarmEventToReplace = GetAlarmEventToReplace();

            if (alarmEventToReplace == null)
            {
                SaveAndAddAlarmEvent(toState, fromState, alarmEvent);
                return;
            }

            // When one event is internal and the other persistable, no one-for-one swap is made:
            // the list is trimmed against MaxNumberOfAlarms and then the new event is added.
            if ((alarmEvent is IInternalAlarmEvent && alarmEventToReplace is IPersistableAlarmEvent) ||
                (alarmEvent is IPersistableAlarmEvent && alarmEventToReplace is IInternalAlarmEvent))
            {
                RemoveExceedingAlarmEvents();
                SaveAndAddAlarmEvent(toState, fromState, alarmEvent);
                return;
            }

            ReplaceAlarmEvent(toState, fromState, alarmEvent, alarmEventToReplace);
        }

        private void ReplaceAlarmEvent(AlarmState toState, AlarmState fromState, IAlarmEvent alarmEvent, IAlarmEventLight alarmEventToReplace)
        {
            // Storage is updated before the check below, so the stored row changes even when the
            // in-memory list does not.
            alarmStorage.Save(alarmEvent, alarmEventToReplace);

            bool isReplacedActive = IsActiveOrAcknowledged(alarmEventToReplace);
            // When the candidate is Active or Acknowledged and the change did not come from
            // Active, the method ends after the storage save and the list keeps the candidate.
            if (isReplacedActive && fromState != AlarmState.Active)
                return;

            var replacedAlarmEvent = alarmEventToReplace as IAlarmEvent;
            RemoveAlarmEvent(replacedAlarmEvent);
            AddAlarmEvent(alarmEvent);

            // AlarmsActiveDeleted listeners learn that an Active or Acknowledged event was pushed
            // out of the list.
            if (isReplacedActive)
                FireActiveAlarmsDeleted(new[] { replacedAlarmEvent });

            NotifyAlarmEventChanged(fromState, alarmEvent);
            SendChangesToRemoteDatabase(alarmEvent, toState, fromState);
        }

        private static bool IsActiveOrAcknowledged(IAlarmEventLight alarmEvent)
        {
            return alarmEvent.State == AlarmState.Active || alarmEvent.State == AlarmState.Acknowledged;
        }

        private void SaveAndAddAlarmEvent(AlarmState toState, AlarmState fromState, IAlarmEvent alarmEvent)
        {
            // Saves first, then adds, raises the events and sends to the distributor, in that
            // order.
            alarmStorage.Save(alarmEvent);
            AddAlarmEvent(alarmEvent);
            NotifyAlarmEventChanged(fromState, alarmEvent);
            SendChangesToRemoteDatabase(alarmEvent, toState, fromState);
        }

        private void NotifyAlarmEventChanged(AlarmState state, IAlarmEvent alarmEvent)
        {
            FireAlarmEvents(alarmEvent, state);
            FireAlarmsChanged(new[] { alarmEvent });
        }

        private IAlarmEventLight GetAlarmEventToReplace()
        {
            // If the cached candidate is null or no longer in the list, the snapshot is rebuilt
            // and its first entry is taken.
            IAlarmEventLight alarmEventToReplace = GetAlarmEventToReplace(false);
            if (!ContainsAlarmEvent(alarmEventToReplace as IAlarmEvent))
                alarmEventToReplace = GetAlarmEventToReplace(true);

            return alarmEventToReplace;
        }

        private IAlarmEventLight GetAlarmEventToReplace(bool refresh)
        {
            // Example: MinimumItemsMultiplier 1.5 and MaxNumberOfAlarms 1000 give maxIndex 499, so
            // up to 500 candidates come from one snapshot before it is rebuilt and the index
            // restarts at 0. A multiplier of 1 gives -1, which rebuilds the snapshot on every
            // call.
            int maxIndex = Convert.ToInt32((MinimumItemsMultiplier - 1d) * MaxNumberOfAlarms) - 1;

            _alarmEventToReplaceIndex++;

            if (refresh || _alarmEventsSortedByPriority == null || _alarmEventToReplaceIndex > maxIndex)
            {
                _alarmEventsSortedByPriority = SortedAlarmEventsByPriority;
                _alarmEventToReplaceIndex = 0;
            }

            // Past the end of the snapshot, null is returned, meaning there is nothing to replace.
            if (_alarmEventToReplaceIndex >= _alarmEventsSortedByPriority.Count)
                return null;

            return _alarmEventsSortedByPriority[_alarmEventToReplaceIndex];
        }

        #endregion

        #region Fire Events
        private void FireRunning()
        {
            if (_running != null)
                _running(this, EventArgs.Empty);
        }

        private void FireEnabledChanged()
        {
            // The current IsEnabled value is sent with the event.
            if (_enabled != null)
                _enabled(this, new ValueChangedEventArgs(IsEnabled));
        }

        private void FireValueChanged()
        {
            if (_numberOfDisabledAlarmsChanged == null)
                return;

            _numberOfDisabledAlarmsChanged(this, new ValueChangedEventArgs(NumberOfDisabledAlarms));
        }

        private void FireAlarmDeleted()
        {
            // The delegate is copied to a local, so the null check and the call use the same
            // delegate.
            var alarmEvent = _alarmDeleted;

            alarmEvent?.Invoke(this, EventArgs.Empty);
        }

        private void FireAlarmsChanged(IEnumerable<IAlarmEvent> alarmEvents)
        {
            var alarmHandler = _alarmEventsChanged;

            alarmHandler?.Invoke(this, new AlarmEventsEventArgs(alarmEvents));
        }

        private void FireAlarmsDeleted(IEnumerable<IAlarmEvent> alarmEvents)
        {
            var alarmHandler = _alarmEventsDeleted;

            alarmHandler?.Invoke(this, new AlarmEventsEventArgs(alarmEvents));
        }

        private void FireActiveAlarmsDeleted(IEnumerable<IAlarmEvent> alarmEvents)
        {
            var alarmHandler = _alarmEventsActiveDeleted;

            alarmHandler?.Invoke(this, new AlarmEventsEventArgs(alarmEvents));
        }

        private void FireAlarmNormal(object sender, EventArgs e)
        {
            var alarmEvent = _alarmNormal;

            alarmEvent?.Invoke(sender, e);
        }

        private void FireAlarmInactive(object sender, EventArgs e)
        {
            var alarmEvent = _alarmInactive;

            alarmEvent?.Invoke(sender, e);
        }

        private void FireAlarmActive(object sender, EventArgs e)
        {
            var alarmEvent = _alarmActive;

            alarmEvent?.Invoke(sender, e);
        }

        private void FireAlarmAcknowledge(object sender, EventArgs e)
        {
            var alarmEvent = _alarmAcknowledge;

            alarmEvent?.Invoke(sender, e);
        }

        protected virtual bool FireAlarmEventInfoRequestedEvent(IAlarmEventLight alarmEvent)
        {
            var alarmEventInfoRequested = _alarmEventInfoRequested;
            // Returns false when no handler is attached, so callers can tell whether the request
            // was passed on.
            if (_alarmEventInfoRequested == null)
                return false;

            alarmEventInfoRequested(this, new AlarmEventEventArgs(alarmEvent));
            return true;
        }

        #endregion

        #region ICustomSerialize Members

        protected virtual bool SerializeDataBindings
        {
            // Data bindings are serialized unless the server is in Disabled mode.
            get { return ServerMode != AlarmServerMode.Disabled; }
        }

        #endregion

        #region Explicit interface members

        IAlarmItem IAlarmServer.GetAlarmItem(Guid id)
        {
            return GetAlarmItemFromAlarmGroupsById(id);
        }

        IAlarmItem IAlarmServer.GetAlarmItem(string name)
        {
            return GetAlarmItemFromAlarmGroupsByName(name);
        }

        string IAlarmServer.GetAlarmGroupName(Guid groupId)
        {
            return GetGroupName(groupId);
        }

        ICompositeOutputDevices IAlarmBase.CompositeOutputDevices
        {
            get { return CompositeOutputDevices; }
            set { CompositeOutputDevices = value; }
        }

        IExpressionName IAlarmServer.IsAcknowledgedExpressionName
        {
            get { return IsAcknowledgedExpressionName; }
            set { IsAcknowledgedExpressionName = value; }
        }

        IExpressionName IAlarmServer.IsClearedExpressionName
        {
            get { return IsClearedExpressionName; }
            set { IsClearedExpressionName = value; }
        }

        IExpressionName IAlarmServer.IsEnabledExpressionName
        {
            get { return IsEnabledExpressionName; }
            set { IsEnabledExpressionName = value; }
        }

        void IAlarmServer.Acknowledge(Guid alarmId)
        {
            Acknowledge(alarmId);
        }

        void IAlarmServer.Acknowledge(Guid alarmId, string userName)
        {
            Acknowledge(alarmId, userName);
        }

        void IAlarmServer.SortAlarms()
        {
            SortAlarms();
        }

        // Only sets the storage's DelayedDelete flag; this call itself removes no rows.
        void IAlarmServer.DeleteOldestAlarmsInDatabase()
        {
            alarmStorage.DelayedDelete = true;
        }

        void IAlarmServer.DeleteAlarms(IList<IAlarmEvent> alarmEvents)
        {
            DeleteAlarms(alarmEvents);
        }

        void IAlarmServer.DeleteAlarms(Guid[] alarmIds)
        {
            DeleteAlarms(alarmIds);
        }

        void IAlarmServer.InvokeAction(Action action)
        {
            InvokeAction(action);
        }

        void IAlarmServer.InvokeAction(Action<object> action, object state)
        {
            InvokeAction(action, state);
        }

        event EventHandler IAlarmServer.Running
        {
            add { OnRunning += value; }
            remove { OnRunning -= value; }
        }

        event EventHandler<ValueChangedEventArgs> IAlarmServer.Enabled
        {
            add { OnEnabled += value; }
            remove { OnEnabled -= value; }
        }

        event EventHandler<ValueChangedEventArgs> IAlarmServer.NumberOfDisabledAlarmsChanged
        {
            add { OnNumberOfDisabledAlarmsChanged += value; }
            remove { OnNumberOfDisabledAlarmsChanged -= value; }
        }

        IBindingList IAlarmServer.EventList
        {
            get { return EventList; }
        }

        void IAlarmServer.PrepareDatabaseForExport()
        {
            // Runs the synchronous export of dirty events and stale external rows.
            UpdateSyncStorage();
        }

        void IAlarmServer.SaveAlarmEventToDatabase(IAlarmEvent alarmEvent)
        {
            alarmStorage.Save(alarmEvent);
        }

        void IAlarmServer.PersistAlarmItemEntriesToStorage()
        {
            AlarmItemRepository.PersistToStorage();
        }

        IAlarmEvent IAlarmServer.CreateAlarmEvent(IAlarmEventEntry alarmEventEntry)
        {
            return CreateAlarmEvent(alarmEventEntry);
        }

        string IAlarmServer.DataBaseTableName
        {
            // The table name comes from StringResolver, not from StorageTableName.
            get { return StringResolver.Resolve("", 62459); }
        }

        int IAlarmServer.DeleteAlarmsInDatabaseThreshold
        {
            // Exposes the same cached cleanup limit that decides when new events replace old ones.
            get { return MaximumNumberOfAlarmEventsAfterCleanup; }
        }

        IAlarmEventFactory IAlarmServer.AlarmEventFactory
        {
            get { return alarmEventFactory.Value; }
        }

        void IStartup.Init()
        {
            Init();
        }

        void IStartup.Run()
        {
            Run();
        }

        IAlarmServer IAlarmBase.AlarmServer
        {
            get { return this; }
            // The server is its own AlarmServer, and assigned values are ignored.
            set { }
        }

        void IAlarmBase.UpdateName()
        {
            UpdateName();
        }

        bool IAlarmBase.FireAlarmEventInfoRequestedEvent(IAlarmEventLight alarmEvent)
        {
            return FireAlarmEventInfoRequestedEvent(alarmEvent);
        }

        void IAlarmChildCallback.NotifyStateChanged(AlarmState toState, AlarmState fromState, IAlarmEvent alarmEvent)
        {
            // Entry point for items that report a state change; the work is queued on the action
            // consumer.
            ProcessChangeAlarmEvent(toState, fromState, alarmEvent);
        }

        void IAlarmServerEventState.RegisterAlarmEventState(AlarmState alarmState)
        {
        }

        void IAlarmServerEventState.UnRegisterAlarmEventState(AlarmState alarmState)
        {
        }

        bool ISupportDataBindingSerialization.SerializeDataBindings
        {
            get { return SerializeDataBindings; }
        }

        #endregion

        #region ISupportInitialize Members

        private bool _dataBindingLoading;
        public void BeginInit()
        {
            // While this is true, AddSubComponent records components for disposal but does not add
            // them to the site container.
            _dataBindingLoading = true;
        }

        public void EndInit()
        {
            // Cleared before the indicator is added, so the indicator can be placed in the site
            // container.
            _dataBindingLoading = false;

            //Add the AlarmIndicator as a Site so that its correctly Serialized, just as aggregated components are supposed to be.
            AddSubComponent((IComponent)AlarmIndicator);

            AlarmIndicator.UpdateName();
        }
        #endregion

        protected override void ApplyLanguage()
        {
            // Raises AlarmsChanged with no events, letting its listeners react to a language
            // change without any alarm having changed.
            FireAlarmsChanged(Enumerable.Empty<IAlarmEvent>());
        }

        /// <summary>
        ///
        /// </summary>
        /// <param name="component">
        /// </param>
        private void AddSubComponent(IComponent component)
        {
            // The component is recorded for disposal first. It joins the site container only when
            // loading is over, the server's site has a container and the component is not sited
            // yet.
            _componentsToDispose.Add(component);
            if (_dataBindingLoading)
            {
                return;
            }

            var tmp = Site?.Container;

            if (tmp == null)
            {
                return;
            }

            if (component.Site != null)
            {
                return;
            }

            tmp.Add(component);
        }

        // Immutable record of one reported change; its constructor takes toState before fromState.
        private class AlarmStateChange
        {
            private readonly IAlarmEvent alarm;
            private readonly AlarmState fromState;
            private readonly AlarmState toState;

            #region Constructor
            public AlarmStateChange(IAlarmEvent alarm, AlarmState toState, AlarmState fromState)
            {
                this.alarm = alarm;
                this.fromState = fromState;
                this.toState = toState;
            }

            #endregion

            public IAlarmEvent Alarm => alarm;

            public AlarmState FromState => fromState;

            public AlarmState ToState => toState;
        }

        // Mutable pair passed as the InvokeAction state to AcknowledgeAlarm.
        private class AcknowledgeRequest
        {
            private Guid _alarmId;
            private string _userName;

            public Guid AlarmId
            {
                get { return _alarmId; }
                set { _alarmId = value; }
            }

            public string UserName
            {
                get { return _userName; }
                set { _userName = value; }
            }
        }
    }
}
