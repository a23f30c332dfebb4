/*
 * Keeps an alarm viewer's grid in step with one alarm client. The client's events are copied,
 * sorted and passed through an alarm event filter into one bound list. A status line reports the
 * filter's counts, the number of disabled alarms and the shown/total rows. Changes reported by the
 * client do not refilter at once: they arm the nested one-shot timer, whose callback posts a full
 * refresh to the GUI thread and which lengthens its interval when refreshes run late or CPU load
 * is high. Pausing freezes the shown rows and starts a five-minute Windows Forms timer that lifts
 * the pause again. The GUI must be assigned before the timer fires or any date, sorting or grid
 * member is used.
 */
using log4net;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Alarm;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using Core.Api.DataSource;
using Core.Api.Platform;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Logic
{
  public partial class AlarmViewerViewModel : INotifyPropertyChanged, Core.Controls.Api.Lifecycle.IHibernation
  {
    /// <summary>
    /// Default sort column; combined with descending order it selects the comparer-based sort
    /// instead of the property sort.
    /// </summary>
    private const string SortColumnActiveTime = "ActiveTime";
    private static readonly ILog log = LogManager.GetLogger(typeof(AlarmViewerViewModel));
    /// <summary>
    /// Looked up once in the constructor by its global reference name and may be null, in which
    /// case the disabled count stays zero.
    /// </summary>
    private readonly IAlarmServer alarmServer;
    private readonly AlarmViewerUpdateTimer timer;
    private readonly Core.Api.GlobalReference.IGlobalReferenceService globalReferenceService;
    private readonly Core.Api.Utilities.ILazy<IMessageBoxServiceCF> messageboxService;
    /// <summary>
    /// The single list handed to the grid; sorting and filtering refill this same instance, so
    /// bindings to it stay attached.
    /// </summary>
    private readonly SortableBindingList<IAlarmEventLight> filteredAlarmEvents;
    private string sortColumn;
    /// <summary>
    /// Built lazily by Comparer and then kept, so the milliseconds choice made on first use holds
    /// for the object's lifetime.
    /// </summary>
    private IComparer<IAlarmEventLight> comparer;
    private ListSortDirection sortDirection;
    private IAlarmEventFilter alarmEventFilter;
    private IAlarmClientService alarmClientService;
    private IAlarmClient alarmClient;
    private string clientId;
    private string dateTimePattern;
    /// <summary>
    /// Whether the refresh timer was counting down at deactivation; OnActivated restarts it only in
    /// that case.
    /// </summary>
    private bool disableTimerOnDeactivatedAutomatically;
    /// <summary>
    /// Enabled state of the pause timer at deactivation, restored on activation.
    /// </summary>
    private bool isTimerEnabledOnDeactivated;
    private IAlarmViewerGUI alarmViewerGui;
    private bool pauseRefreshInternal;
    /// <summary>
    /// Windows Forms timer that ends a pause; null until a pause has been started.
    /// </summary>
    private Timer updateTimer;
    private bool isPausedForVisualization;
    private int maximumAlarmViewerRows;
    /// <summary>
    /// Local copy of the server's disabled count shown in the status text, reread on activation and
    /// on the server's change event.
    /// </summary>
    private int numberOfDisabledAlarms;

    public AlarmViewerViewModel(int updateInterval)
      : this(updateInterval, Core.Api.Service.ServiceContainerCF.GetService<Core.Api.GlobalReference.IGlobalReferenceService>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<IMessageBoxServiceCF>())
    {
    }

    public AlarmViewerViewModel(
      int updateInterval,
      Core.Api.GlobalReference.IGlobalReferenceService globalReferenceService,
      Core.Api.Utilities.ILazy<IMessageBoxServiceCF> messageboxService)
    {
      Assert.IsNotNull<Core.Api.GlobalReference.IGlobalReferenceService>(globalReferenceService, "globalReferenceService");
      this.clientId = string.Empty;
      this.globalReferenceService = globalReferenceService;
      this.sortColumn = SortColumnActiveTime;
      this.filteredAlarmEvents = new SortableBindingList<IAlarmEventLight>();
      this.sortDirection = ListSortDirection.Descending;
      this.alarmServer = globalReferenceService.GetObject<IAlarmServer>("Peldevio.AlarmServer");
      this.messageboxService = messageboxService;
      this.alarmEventFilter = (IAlarmEventFilter) new AlarmEventFilter();
      this.timer = new AlarmViewerUpdateTimer(updateInterval, new System.Threading.TimerCallback(this.OnUpdateActiveTime));
      // Set only after the filter exists, because the setter writes the row limit into the filter.
      this.MaximumAlarmViewerRows = 100;
      if (this.alarmServer == null)
        return;
      this.numberOfDisabledAlarms = this.alarmServer.NumberOfDisabledAlarms;
    }

    public IAlarmViewerGUI AlarmViewerGui
    {
      set
      {
        this.alarmViewerGui = value;
      }
    }

    public IAlarmClientService AlarmClientService
    {
      get
      {
        // Queried from the container on every read until one is returned, then cached.
        var serviceSafe = this.alarmClientService;
        if (serviceSafe == null)
          this.alarmClientService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IAlarmClientService>();
        return this.alarmClientService;
      }
      set
      {
        this.alarmClientService = value;
      }
    }

    public IAlarmEventFilter AlarmEventFilter
    {
      get
      {
        // Each read first syncs the filter's groups with the currently available ones, so even
        // status-text reads add and remove groups.
        this.InitializeAlarmEventFilterGroupsFromAlarmServer();
        return this.alarmEventFilter;
      }
      set
      {
        this.alarmEventFilter = value;
        this.alarmEventFilter.MaximumAlarmRows = this.maximumAlarmViewerRows;
        // Filters the client's unsorted AlarmEvents. The result is sorted below only on non-CE
        // platforms, and only when some event's Count exceeds one.
        this.alarmEventFilter.Filter(this.AlarmEvents, (IBindingList) this.filteredAlarmEvents);
        if (!PeldevioApplication.IsWinCEPlatform && this.filteredAlarmEvents.Any<IAlarmEventLight>(logic => logic.Count > 1))
          this.SetListSorting();
        // Afterwards the grid is either refreshed (when paused) or the refresh timer is armed, so
        // a sorted, refiltered list follows on the next tick.
        this.UpdateFilteredAlarmEventsList();
        this.RaisePropertyChanged("CombinedAlarmStatusText");
      }
    }

    public string ClientId
    {
      get
      {
        return this.clientId;
      }
      set
      {
        // The same id is applied again while no client has been obtained, so setting it once more
        // retries the lookup.
        if (this.clientId == value && this.alarmClient != null)
          return;
        this.clientId = value;
        if (this.AlarmClientService != null)
        {
          this.alarmClient = this.AlarmClientService.GetClient(this.clientId);
          // Subscribes to the server's disabled-count event and to the new client's event and
          // group changes.
          this.HandleAlarmServerChanges();
        }
        this.InitializeAlarmEventFilterGroupsFromAlarmServer();
        // Full refilter with a binding reset, then AlarmServerChanged and the status text
        // notification.
        this.updateData(true);
      }
    }

    public int MaximumAlarmViewerRows
    {
      get
      {
        return this.maximumAlarmViewerRows;
      }
      set
      {
        // Zero or negative values are ignored, and the previous limit (100 after construction)
        // stays.
        if (value <= 0)
          return;
        this.maximumAlarmViewerRows = value;
        this.alarmEventFilter.MaximumAlarmRows = this.maximumAlarmViewerRows;
      }
    }

    public IBindingList AlarmEvents
    {
      get
      {
        // Null until ClientId has produced a client; the status text treats null as having no
        // client.
        if (this.alarmClient == null)
          return (IBindingList) null;
        return this.alarmClient.AlarmEvents;
      }
    }

    public IBindingList FilteredAlarmEvents
    {
      get
      {
        return (IBindingList) this.filteredAlarmEvents;
      }
    }

    public bool PauseRefresh
    {
      get
      {
        return this.pauseRefreshInternal;
      }
      set
      {
        // Setting true, even while already paused, discards and recreates the pause timer, so the
        // five-minute countdown starts over.
        if (value)
          this.RefreshIsPauseRefreshEnabled();
        this.pauseRefreshInternal = value;
        this.RaiseRefreshStatusChanged();
        // On resume the pause timer is stopped and the list is rebuilt and reset at once, without
        // waiting for the refresh timer.
        if (!this.pauseRefreshInternal)
        {
          if (this.updateTimer != null)
            this.updateTimer.Enabled = false;
          this.updateData(true);
        }
        this.RaisePropertyChanged(nameof (PauseRefresh));
      }
    }

    public string DateTimePattern
    {
      get
      {
        // Built once and cached, so later culture changes are not picked up; it joins the
        // culture's short date and long time patterns, e.g. "M/d/yyyy h:mm:ss tt".
        if (string.IsNullOrEmpty(this.dateTimePattern))
        {
          DateTimeFormatInfo currentInfo = DateTimeFormatInfo.CurrentInfo;
          this.dateTimePattern = string.Format("{0} {1}", currentInfo.ShortDatePattern, currentInfo.LongTimePattern);
          // Removes the seconds part, so "M/d/yyyy h:mm:ss tt" becomes "M/d/yyyy h:mm tt"; the
          // alternation tries ":ss" first, so both digits go together.
          if (this.alarmViewerGui.ShowMilliseconds)
            this.dateTimePattern = Regex.Replace(this.dateTimePattern, "(:ss|:s)", "");
        }
        return this.dateTimePattern;
      }
    }

    public bool HasAccessToShowMillisecondsFeature
    {
      get
      {
        // False when no feature security service is registered.
        Core.Api.Feature.IFeatureSecurityService serviceSafe = Core.Api.Service.ServiceContainerCF.GetServiceSafe<Core.Api.Feature.IFeatureSecurityService>();
        if (serviceSafe == null)
          return false;
        return serviceSafe.IsActivated<ShowMillisecondsInAlarmViewerFeature>();
      }
    }

    public IColumnInfo[] AvailableColumns { get; set; }

    [Core.Component.Api.ComponentModel.PeldevioDefaultValueAttribute("ActiveTime")]
    public string SortColumn
    {
      get
      {
        return this.sortColumn;
      }
      set
      {
        // Re-sorts only on a real change and only while rows are shown; later refreshes sort
        // through GetSortedAlarmEvents anyway.
        if (this.sortColumn == value)
          return;
        this.sortColumn = value;
        if (!this.filteredAlarmEvents.Any<IAlarmEventLight>())
          return;
        this.SetListSorting();
      }
    }

    [Core.Component.Api.ComponentModel.PeldevioDefaultValueAttribute(ListSortDirection.Descending)]
    public ListSortDirection SortDirection
    {
      get
      {
        return this.sortDirection;
      }
      set
      {
        if (this.sortDirection == value)
          return;
        this.sortDirection = value;
        if (!this.filteredAlarmEvents.Any<IAlarmEventLight>())
          return;
        this.SetListSorting();
      }
    }

    public int NumberOfActive
    {
      get
      {
        return this.alarmEventFilter.NumberOfActive;
      }
    }

    public int NumberOfInactive
    {
      get
      {
        return this.alarmEventFilter.NumberOfInactive;
      }
    }

    public int NumberOfAcknowledged
    {
      get
      {
        return this.alarmEventFilter.NumberOfAcknowledged;
      }
    }

    public int NumberOfNormal
    {
      get
      {
        return this.alarmEventFilter.NumberOfNormal;
      }
    }

    public string CombinedAlarmStatusText
    {
      get
      {
        // While paused the text is only the translated paused status.
        if (this.PauseRefresh)
          return TextsCF.PausedStatus.GetTranslation();
        if (this.AlarmEvents == null || this.FilteredAlarmEvents == null)
        {
          // Without a client only the disabled count is shown, and nothing at all when that count
          // is zero.
          if (this.numberOfDisabledAlarms != 0)
            return string.Format("{0}: {1}", TextsCF.NumberOfDisabledAlarms.GetTranslation(), this.numberOfDisabledAlarms);
          return string.Empty;
        }
        // With labels A, I, K, N, D and counts 3, 1, 2, 0, 1, with 6 rows shown of 10 events, this
        // gives "A: 3 | I: 1 | K: 2 | N: 0 | D: 1 | 6/10"; the last pair is the filtered row count
        // over the client's full event count.
        string statusText = string.Format("{0}: {1} | {2}: {3} | {4}: {5} | {6}: {7} | {8}: {9} | {10}/{11}", new object[]{
          TextsCF.ActiveStatus.GetTranslation(),
          this.NumberOfActive,
          TextsCF.InActiveStatus.GetTranslation(),
          this.NumberOfInactive,
          TextsCF.AcknowledgeStatus.GetTranslation(),
          this.NumberOfAcknowledged,
          TextsCF.NormalStatus.GetTranslation(),
          this.NumberOfNormal,
          TextsCF.NumberOfDisabledAlarms.GetTranslation(),
          this.numberOfDisabledAlarms,
          this.FilteredAlarmEvents.Count,
          this.alarmClient.AlarmEventsCount
        });
        // Reading AlarmEventFilter here also resyncs its groups.
        if (this.AlarmEventFilter.FilterIsActive)
          statusText = statusText + " | " + TextsCF.FilterEnabledStatus.GetTranslation();
        return statusText;
      }
    }

    private bool IsSortedByActiveTime
    {
      get
      {
        // Only ActiveTime in descending order uses the comparer; ActiveTime ascending and every
        // other column go through the property sort.
        return this.SortColumnBeforeDot == "ActiveTime" && this.SortDirection == ListSortDirection.Descending;
      }
    }

    private IComparer<IAlarmEventLight> Comparer
    {
      get
      {
        return this.comparer ?? (this.comparer = (IComparer<IAlarmEventLight>) new AlarmViewerSorter(this.isShowMillisecondsEnable));
      }
    }

    private bool isShowMillisecondsEnable
    {
      get
      {
        // Checked in order: the GUI's ShowMilliseconds flag gives false, a remote client gives
        // true, and otherwise the platform decides.
        if (this.alarmViewerGui.ShowMilliseconds)
          return false;
        if (this.alarmClient is IRemoteAlarmClient)
          return true;
        return this.IsShowMillisecondsEnableForLocalAlarmServerEvenIfNotRemote;
      }
    }

    private bool IsShowMillisecondsEnableForLocalAlarmServerEvenIfNotRemote
    {
      get
      {
        // True on every non-CE platform and on CE versions other than CE6.
        return !PeldevioApplication.IsWinCEPlatform || RunTimeTargetHelper.Version != TargetPlatformVersion.CE6;
      }
    }

    private string SortColumnBeforeDot
    {
      get
      {
        // Removes the prefix wherever it occurs, e.g. "AlarmViewerViewModel.ActiveTime" becomes
        // "ActiveTime", so both spellings map to the same property.
        return this.sortColumn.Replace("AlarmViewerViewModel.", "");
      }
    }

    public event EventHandler AlarmServerChanged;

    public event EventHandler RefreshStatusChanged;

    /// <summary>
    /// Private backing event, reachable only through the explicit INotifyPropertyChanged
    /// implementation at the end of the class.
    /// </summary>
    private event PropertyChangedEventHandler PropertyChanged;

    public void Dispose()
    {
      if (this.updateTimer != null)
      {
        // Unhooked before being dropped, so the pause timer can no longer call back into this
        // object.
        this.updateTimer.Tick -= new System.EventHandler(this.OnAutomaticRefreshTimerAllowed);
        this.updateTimer.Enabled = false;
        this.updateTimer = (Timer) null;
      }
      ((IDisposable) this.timer).Dispose();
      this.RemoveEventHandlers();
    }

    public List<IAlarmEventLight> GetAlarms(int startIndex, int count)
    {
      // Copies the filtered rows and returns one page. A start past the end gives an empty list, a
      // negative start counts as zero, and a non-positive count yields nothing; e.g. 25 rows with
      // start 20 and count 10 return rows 20 to 24.
      return this.FilteredAlarmEvents.OfType<IAlarmEventLight>().ToList<IAlarmEventLight>().Skip<IAlarmEventLight>(startIndex).Take<IAlarmEventLight>(count).ToList<IAlarmEventLight>();
    }

    public void TogglePauseRefresh()
    {
      this.PauseRefresh = !this.PauseRefresh;
    }

    public void ApplyResources()
    {
      // Raised so that bound texts read their translations again after a language change.
      this.RaisePropertyChanged("PauseRefreshStatusText");
      this.RaisePropertyChanged("CombinedAlarmStatusText");
    }

    public void UpdateFilteredAlarmEventsList()
    {
      // While paused only the grid is redrawn. Otherwise list events are switched off and the
      // refresh is left to the timer: Unfreeze starts it, or, if it is already counting, makes it
      // fire once more after the pending tick, so bursts of changes collapse into timer-driven
      // refreshes.
      if (this.RefreshFilteredAlarmEventsListAndEnableRaiseListEvents())
        return;
      this.filteredAlarmEvents.RaiseListChangedEvents = false;
      this.timer.Unfreeze();
    }

    /// <summary>
    /// Filters the client's alarm events, sorted as the viewer sorts, into the shown list again
    /// (while refreshing is paused only the grid is refreshed, as in the overload without a flag).
    /// With <paramref name="raiseListChangedEvents"/> the shown list tells its grid at once; else the
    /// grid takes the new rows the next time it draws.
    /// </summary>
    public void UpdateFilteredAlarmEventsList(bool raiseListChangedEvents)
    {
      if (this.RefreshFilteredAlarmEventsListAndEnableRaiseListEvents())
        return;
      if (this.alarmClient != null)
      {
        // Off during filtering, so the filter's changes raise no ListChanged events before the
        // single reset below; without a client nothing is filtered, but events are still switched
        // back on.
        this.filteredAlarmEvents.RaiseListChangedEvents = false;
        this.AlarmEventFilter.Filter((IBindingList) this.GetSortedAlarmEvents(), (IBindingList) this.filteredAlarmEvents);
      }
      this.filteredAlarmEvents.RaiseListChangedEvents = true;
      if (raiseListChangedEvents)
        this.filteredAlarmEvents.ResetBindings();
    }

    public bool ShowErrorIfAlarmServerIsRemote(string serverAddress, string errorMessage)
    {
      // Returns false only for a null or empty address; any other address counts as remote and
      // returns true even when no message box service is available.
      if (string.IsNullOrEmpty(serverAddress))
        return false;
      Core.Api.Utilities.ILazy<IMessageBoxServiceCF> lazy = this.messageboxService;
      IMessageBoxServiceCF messageBoxService = lazy != null ? lazy.Value : null;
      if (messageBoxService != null)
        messageBoxService.Show(errorMessage.GetTranslation(), TextsCF.ErrorCaption.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioDialogResult.OK);
      return true;
    }

    public void AcknowledgeAll()
    {
      if (this.alarmClient == null)
        return;
      // The acknowledge and clear actions share this pattern: list events are off during the
      // client call, then the finally block either redraws the paused grid or refilters with a
      // reset, even when the client call throws.
      this.DisableRaiseListEvents();
      try
      {
        this.alarmClient.Acknowledge();
      }
      finally
      {
        this.SetRaiseListEventsTrueAndUpdate();
      }
      this.RaisePropertyChanged("CombinedAlarmStatusText");
    }

    public void Acknowledge(IList alarmEventList)
    {
      if (alarmEventList == null || this.alarmClient == null)
        return;
      this.DisableRaiseListEvents();
      try
      {
        for (int index = 0; index < alarmEventList.Count; ++index)
        {
          // Entries that are not IAlarmEventLight are skipped; each remaining event is
          // acknowledged by its Id, one at a time.
          if (alarmEventList[index] is IAlarmEventLight alarmEventLight)
            this.alarmClient.Acknowledge(alarmEventLight.Id);
        }
      }
      finally
      {
        this.SetRaiseListEventsTrueAndUpdate();
      }
      this.RaisePropertyChanged("CombinedAlarmStatusText");
    }

    public void ClearNormalAlarms()
    {
      if (this.alarmClient == null)
        return;
      this.DisableRaiseListEvents();
      try
      {
        this.alarmClient.Clear();
      }
      finally
      {
        this.SetRaiseListEventsTrueAndUpdate();
        // Clearing also ends any pause, and that setter rebuilds the list once more and stops the
        // pause timer.
        this.PauseRefresh = false;
      }
      this.RaisePropertyChanged("CombinedAlarmStatusText");
    }

    public void ClearVisibleNormalAlarms(IList<IAlarmEventLight> alarmEventList)
    {
      if (this.alarmClient == null)
        return;
      this.DisableRaiseListEvents();
      try
      {
        this.alarmClient.Clear(alarmEventList);
      }
      finally
      {
        this.SetRaiseListEventsTrueAndUpdate();
        this.PauseRefresh = false;
      }
      this.RaisePropertyChanged("CombinedAlarmStatusText");
    }

    public void UpdateColumn(string mappingName, string headerName, double columnWidth)
    {
      // AvailableColumns must be assigned before this is called. Only the first column with a
      // matching mapping name changes, and a NaN width updates just the header.
      for (int index = 0; index < this.AvailableColumns.Length; ++index)
      {
        IColumnInfo availableColumn = this.AvailableColumns[index];
        if (availableColumn.MappingName == mappingName)
        {
          availableColumn.HeaderName = headerName;
          if (!double.IsNaN(columnWidth))
          {
            availableColumn.ColumnWidth = columnWidth;
            break;
          }
          break;
        }
      }
    }

    public void UpdateColumn(string mappingName, string headerName)
    {
      // NaN means the current width is kept.
      this.UpdateColumn(mappingName, headerName, double.NaN);
    }

    public void ShowInfo(IAlarmEventLight alarmEventLight)
    {
      // The event's own info request is tried first; only when it reports not handled, or the row
      // is not an IAlarmEvent, is the alarm item looked up on the server.
      if (AlarmViewerViewModel.RaiseAlarmEventInfoRequested(alarmEventLight))
        return;
      this.RaiseShowInfoRequested(alarmEventLight);
    }

    public void OnDeactivated()
    {
      // Handlers are removed first, so client changes while deactivated do not arm the timer.
      this.RemoveEventHandlers();
      if (this.updateTimer != null)
      {
        // Saved so that OnActivated restores exactly what was running.
        this.isTimerEnabledOnDeactivated = this.updateTimer.Enabled;
        this.updateTimer.Enabled = false;
      }
      if (this.timer == null)
        return;
      this.disableTimerOnDeactivatedAutomatically = this.timer.IsActivatedState;
      this.timer.Deactivate();
    }

    public void OnActivated()
    {
      this.isPausedForVisualization = false;
      // Rebuilds the list without a binding reset, or only redraws the grid if paused, before
      // subscribing again.
      this.UpdateFilteredAlarmEventsList(false);
      this.HandleAlarmServerChanges();
      // Reread because changes made while deactivated were not observed; this line needs the alarm
      // server to exist.
      this.numberOfDisabledAlarms = this.alarmServer.NumberOfDisabledAlarms;
      this.RaisePropertyChanged("CombinedAlarmStatusText");
      if (this.updateTimer != null)
        this.updateTimer.Enabled = this.isTimerEnabledOnDeactivated;
      // The refresh timer restarts only if it was counting down at deactivation.
      if (this.disableTimerOnDeactivatedAutomatically)
      {
        if (this.timer != null)
          this.timer.Activate();
      }
    }

    public void ChangeIsEnabledOnSelected(IList selectedAlarms, bool setToEnable)
    {
      // Net change of the disabled count: each enabled item disabled adds one, each disabled item
      // enabled subtracts one, and unchanged or non-IAlarmEvent entries add nothing. E.g. a server
      // count of 5 with three items to disable, one already disabled, gives +2 and a new count of
      // 7.
      int numberOfDisabledAlarms = 0;
      foreach (object selectedAlarm in selectedAlarms)
        this.ChangeIsEnableOfAlarmItem(selectedAlarm as IAlarmEvent, setToEnable, ref numberOfDisabledAlarms);
      this.UpdateNumberOfDisabledAlarms(this.alarmServer.NumberOfDisabledAlarms + numberOfDisabledAlarms);
    }

    public void UpdateNumberOfDisabledAlarms(int numberOfDisabledAlarms)
    {
      // Written to the server rather than to the local copy.
      this.alarmServer.NumberOfDisabledAlarms = numberOfDisabledAlarms;
      this.RaisePropertyChanged("CombinedAlarmStatusText");
    }

    private static bool RaiseAlarmEventInfoRequested(IAlarmEventLight rowLogic)
    {
      if (!(rowLogic is IAlarmEvent alarmEvent))
        return false;
      return alarmEvent.FireAlarmEventInfoRequestedEvent();
    }

    private static IEnumerable<string> GetAvailableAlarmGroups()
    {
      // Fallback when there is no client. It resolves the server through the service container on
      // each call and returns an empty sequence with a warning when the server is absent.
      IAlarmServer staticAlarmServer = Core.Api.Service.ServiceContainerCF.GetService<Core.Api.GlobalReference.IGlobalReferenceService>().GetObject<IAlarmServer>("Peldevio.AlarmServer");
      if (staticAlarmServer == null)
      {
        AlarmViewerViewModel.log.Warn("Alarm server not available form GlobalReferenceService");
        return (IEnumerable<string>) new string[0];
      }
      // Deferred query: names are read when the sequence is enumerated.
      return staticAlarmServer.AlarmGroups.OfType<IAlarmGroup>().Select<IAlarmGroup, string>(group => group.Name);
    }

    private void InitializeAlarmEventFilterGroupsFromAlarmServer()
    {
      // Taken as an array so it is enumerated once and can be searched repeatedly.
      string[] array = this.AvailableAlarmGroupsFromAlarmClientOrAlarmServer().ToArray<string>();
      foreach (string str in array)
      {
        // Missing names are added with a null group; the Contains check prevents duplicates.
        if (!this.alarmEventFilter.Contains(str))
          this.alarmEventFilter.Add(str, (IAlarmEventFilterGroup) null);
      }
      // Copied to an array first so removing from the live collection does not disturb the loop.
      // E.g. available A and B with filter groups B and C: A is added and C removed, leaving B and
      // A.
      IAlarmEventFilterGroup[] filterGroups = this.alarmEventFilter.Groups.OfType<IAlarmEventFilterGroup>().ToArray<IAlarmEventFilterGroup>();
      for (int index = 0; index < filterGroups.Length; ++index)
      {
        IAlarmEventFilterGroup group = filterGroups[index];
        if (!((IEnumerable<string>) array).Contains<string>(group.Name))
          ((IList) this.alarmEventFilter.Groups).Remove(group);
      }
    }

    private IEnumerable<string> AvailableAlarmGroupsFromAlarmClientOrAlarmServer()
    {
      // Without a client the groups come from the server. A client whose groups are null yields
      // none, which removes every filter group.
      if (this.alarmClient == null)
        return AlarmViewerViewModel.GetAvailableAlarmGroups();
      if (this.alarmClient.AlarmGroups == null)
        return (IEnumerable<string>) new string[0];
      return this.alarmClient.AlarmGroups.Select<IAlarmGroupInfo, string>(group => group.Name);
    }

    private void RefreshIsPauseRefreshEnabled()
    {
      if (this.updateTimer != null)
      {
        this.updateTimer.Tick -= new System.EventHandler(this.OnAutomaticRefreshTimerAllowed);
        this.updateTimer.Enabled = false;
        this.updateTimer = (Timer) null;
      }
      this.updateTimer = new Timer();
      // 300000 ms is five minutes; the tick runs on the UI thread and ends the pause.
      this.updateTimer.Interval = 300000;
      this.updateTimer.Tick += new System.EventHandler(this.OnAutomaticRefreshTimerAllowed);
      this.updateTimer.Enabled = true;
    }

    private void HandleAlarmServerChanges()
    {
      // Paired with RemoveEventHandlers, which OnDeactivated calls before OnActivated subscribes
      // again; the server event is subscribed even when there is no client.
      this.alarmServer.NumberOfDisabledAlarmsChanged += new EventHandler<ValueChangedEventArgs>(this.OnNumberOfDisabledAlarmsChanged);
      if (this.alarmClient == null)
        return;
      this.alarmClient.AlarmEventsChanged += new System.EventHandler(this.OnAlarmEventsChanged);
      this.alarmClient.AlarmGroupsChanged += new System.EventHandler(this.OnAvailableAlarmGroupsChanged);
    }

    private void RemoveEventHandlers()
    {
      this.alarmServer.NumberOfDisabledAlarmsChanged -= new EventHandler<ValueChangedEventArgs>(this.OnNumberOfDisabledAlarmsChanged);
      if (this.alarmClient == null)
        return;
      this.alarmClient.AlarmEventsChanged -= new System.EventHandler(this.OnAlarmEventsChanged);
      this.alarmClient.AlarmGroupsChanged -= new System.EventHandler(this.OnAvailableAlarmGroupsChanged);
    }

    private void SetListSorting()
    {
      this.SortAlarmEvents((IList<IAlarmEventLight>) this.filteredAlarmEvents);
    }

    private SortableBindingList<IAlarmEventLight> GetSortedAlarmEvents()
    {
      SortableBindingList<IAlarmEventLight> alarmEvents = new SortableBindingList<IAlarmEventLight>(this.alarmClient.GetAllAlarmEvents());
      this.SortAlarmEvents((IList<IAlarmEventLight>) alarmEvents);
      return alarmEvents;
    }

    private void SortAlarmEvents(IList<IAlarmEventLight> alarmEventList)
    {
      // Null or empty lists are left as they are.
      if (alarmEventList == null || !alarmEventList.Any<IAlarmEventLight>())
        return;
      if (this.IsSortedByActiveTime)
        this.SortByActiveTimeAndPriority(alarmEventList);
      else
        this.SortByOtherColumn(this.SortColumnBeforeDot, alarmEventList as SortableBindingList<IAlarmEventLight>);
    }

    private void SortByActiveTimeAndPriority(IList<IAlarmEventLight> alarmEventList)
    {
      // Sorted in a copy, then the same list is cleared and refilled, so bindings to it stay
      // attached.
      List<IAlarmEventLight> objList = alarmEventList.ToList<IAlarmEventLight>();
      objList.Sort(this.Comparer);
      alarmEventList.Clear();
      alarmEventList.AddRange((IEnumerable<IAlarmEventLight>) objList);
    }

    private void SortByOtherColumn(string mapping, SortableBindingList<IAlarmEventLight> compareTo)
    {
      // Case-insensitive lookup of the property named by the column; an unknown name leaves the
      // order unchanged.
      PropertyDescriptor property = TypeDescriptor.GetProperties(typeof (IAlarmEventLight)).Find(mapping, true);
      if (property == null)
        return;
      compareTo.ApplySort(property, this.SortDirection);
    }

    private bool RefreshFilteredAlarmEventsListAndEnableRaiseListEvents()
    {
      // When paused this re-enables list events, asks the GUI to redraw and returns true; callers
      // then skip refiltering, so the paused rows stay as they are.
      if (!this.PauseRefresh)
        return false;
      this.filteredAlarmEvents.RaiseListChangedEvents = true;
      this.alarmViewerGui.RefreshGridIfRequiredByTarget();
      return true;
    }

    private void updateData(bool flag = false)
    {
      // Reached from the refresh timer (through the GUI thread), from ClientId and from resuming
      // in PauseRefresh.
      this.UpdateFilteredAlarmEventsList(flag);
      this.RaiseAlarmServerChanged();
      this.RaisePropertyChanged(nameof (CombinedAlarmStatusText));
    }

    private void DisableRaiseListEvents()
    {
      this.filteredAlarmEvents.RaiseListChangedEvents = false;
    }

    private void SetRaiseListEventsTrueAndUpdate()
    {
      if (this.RefreshFilteredAlarmEventsListAndEnableRaiseListEvents())
        return;
      // Not paused: full refilter with a binding reset.
      this.UpdateFilteredAlarmEventsList(true);
    }

    private bool RaiseShowInfoRequested(IAlarmEventLight rowLogic)
    {
      IAlarmServer service = this.globalReferenceService.GetObject<IAlarmServer>("Peldevio.AlarmServer");
      if (service == null)
        return false;
      // Takes the first group whose name matches the row, then the first item in it with the row's
      // display name; a missing group or item returns false.
      IAlarmGroup alarmGroup = this.alarmServer.AlarmGroups.FirstOrDefault<IAlarmGroup>(group => group.Name == rowLogic.AlarmGroupName);
      if (alarmGroup == null)
        return false;
      IAlarmItem alarmItem = alarmGroup.AlarmItems.FirstOrDefault<IAlarmItem>(item => item.DisplayName == rowLogic.AlarmItemDisplayName);
      if (alarmItem == null)
        return false;
      ((IAlarmBase) alarmItem).FireAlarmEventInfoRequestedEvent(rowLogic);
      return true;
    }

    private void ChangeIsEnableOfAlarmItem(IAlarmEvent alarmEvent, bool setToEnable, ref int numberOfDisabledAlarms)
    {
      // Items already in the target state are skipped, so the count reflects only real changes.
      if (alarmEvent == null || alarmEvent.AlarmItem == null || alarmEvent.AlarmItem.IsEnabledItem == setToEnable)
        return;
      alarmEvent.AlarmItem.IsEnabledItem = setToEnable;
      if (setToEnable)
        --numberOfDisabledAlarms;
      else
        ++numberOfDisabledAlarms;
    }

    private void RaisePropertyChanged(string propertyName)
    {
      if (this.PropertyChanged == null)
        return;
      this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    private void RaiseAlarmServerChanged()
    {
      if (this.AlarmServerChanged == null)
        return;
      this.AlarmServerChanged(this, EventArgs.Empty);
    }

    private void RaiseRefreshStatusChanged()
    {
      if (this.RefreshStatusChanged == null)
        return;
      this.RefreshStatusChanged(this, EventArgs.Empty);
    }

    private void OnAlarmEventsChanged(object sender, EventArgs e)
    {
      this.isPausedForVisualization = false;
      this.UpdateFilteredAlarmEventsList();
    }

    private void OnAvailableAlarmGroupsChanged(object sender, EventArgs e)
    {
      this.isPausedForVisualization = false;
      this.InitializeAlarmEventFilterGroupsFromAlarmServer();
    }

    private void OnAutomaticRefreshTimerAllowed(object sender, EventArgs e)
    {
      this.PauseRefresh = false;
    }

    private void OnUpdateActiveTime(object state)
    {
      // Runs on a thread-pool thread. The refresh is posted to the GUI thread and is skipped while
      // the GUI is not loaded; OnIntervalElapsed runs after this in the same tick.
      if (!this.alarmViewerGui.IsLoaded)
        return;
      this.alarmViewerGui.BeginInvokeMethod((Delegate) new Action(() => this.updateData(true)));
    }

    private void OnNumberOfDisabledAlarmsChanged(object sender, ValueChangedEventArgs e)
    {
      // Takes the server's current value rather than anything in the event arguments.
      this.numberOfDisabledAlarms = this.alarmServer.NumberOfDisabledAlarms;
      this.RaisePropertyChanged("CombinedAlarmStatusText");
    }

    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
    {
      add
      {
        this.PropertyChanged += value;
      }
      remove
      {
        this.PropertyChanged -= value;
      }
    }

    /// <summary>
    /// One-shot System.Threading.Timer that fires the view model's callback and then
    /// OnIntervalElapsed. Each Activate arms a single tick with no period, and every state change
    /// happens under one lock.
    /// </summary>
    private class AlarmViewerUpdateTimer : IDisposable
    {
      private readonly object updateTimerLock = new object();
      private readonly int originalInterval;
      private readonly int restoreUpdateInterval;
      private ISystemInformationService systemInformationService;
      private System.Threading.Timer updateTimer;
      private bool isActivatedState;
      private bool previousActivatedState;
      private bool disposed;
      private int updateInterval;
      private long nextRefreshIntervalTimer;
      private long lastRefreshDateTime;
      private long currentRefreshDatetime;

      public AlarmViewerUpdateTimer(int updateInterval, System.Threading.TimerCallback timerCallback)
      {
        this.originalInterval = updateInterval;
        // Back-off step: three times the configured interval.
        this.restoreUpdateInterval = this.originalInterval * 3;
        // Combined delegate: the caller's callback runs first on every tick, then
        // OnIntervalElapsed.
        timerCallback += new System.Threading.TimerCallback(this.OnIntervalElapsed);
        // Lateness tolerance: half of the interval in use.
        this.nextRefreshIntervalTimer = (long) this.originalInterval / 2L;
        this.updateInterval = this.originalInterval;
        // In design mode no timer is created, so Activate and Deactivate do nothing.
        if (Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode)
          return;
        this.isActivatedState = false;
        // A due time and period of -1 create the timer stopped.
        this.updateTimer = new System.Threading.Timer(timerCallback, null, -1, -1);
      }

      public bool IsActivatedState
      {
        get
        {
          return this.isActivatedState;
        }
      }

      private ISystemInformationService SystemInformationService
      {
        get
        {
          ISystemInformationService informationService = this.systemInformationService;
          if (informationService == null)
            this.systemInformationService = informationService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<ISystemInformationService>();
          return informationService;
        }
      }

      private long TimeStamp
      {
        get
        {
          // GetTimeStamp divided by 10000; only differences between two such values are used.
          return PeldevioApplication.GetTimeStamp() / 10000L;
        }
      }

      private ushort SystemLoad
      {
        get
        {
          return this.SystemInformationService.CPULoad;
        }
      }

      public void Activate()
      {
        lock (this.updateTimerLock)
        {
          // Arming while already counting is ignored, as is any call after disposal.
          if (this.isActivatedState || this.disposed || this.updateTimer == null)
            return;
          this.isActivatedState = true;
          this.previousActivatedState = false;
          int interval = this.originalInterval;
          // The interval backs off only once both a start and an elapse have been recorded.
          if (this.lastRefreshDateTime != 0L && this.currentRefreshDatetime != 0L)
          {
            // Lateness is the measured gap minus the interval that was set. With an original of
            // 1000 (back-off 3000), a start at 10000 and an elapse at 12000: 2000 - 1000 = 1000
            // exceeds the tolerance of 500, so the next interval is 3000. An interval already at
            // 3000 or more becomes 6000. CPU load above 95 steps the same way, and an on-time tick
            // returns the interval to the original.
            if (this.currentRefreshDatetime - this.lastRefreshDateTime - (long) this.updateInterval > this.nextRefreshIntervalTimer || this.SystemLoad > (short) 95)
              interval = this.updateInterval >= this.restoreUpdateInterval ? this.restoreUpdateInterval * 2 : this.restoreUpdateInterval;
          }
          this.nextRefreshIntervalTimer = (long) interval / 2L;
          this.updateInterval = interval;
          this.lastRefreshDateTime = this.TimeStamp;
          this.updateTimer.Change(this.updateInterval, -1);
        }
      }

      public void Unfreeze()
      {
        lock (this.updateTimerLock)
        {
          // With a tick pending, this only records that one more is wanted, and OnIntervalElapsed
          // re-arms; otherwise it starts now. Monitor locks are reentrant, so Activate can take
          // the same lock inside.
          this.previousActivatedState = this.isActivatedState;
          if (this.previousActivatedState)
            return;
          this.Activate();
        }
      }

      public void Deactivate()
      {
        lock (this.updateTimerLock)
        {
          if (this.updateTimer == null)
            return;
          // Stops without disposing, so Activate can start the timer again.
          this.updateTimer.Change(-1, -1);
          this.isActivatedState = false;
          this.previousActivatedState = false;
        }
      }

      protected virtual void Dispose(bool disposing)
      {
        lock (this.updateTimerLock)
        {
          if (this.disposed)
            return;
          this.disposed = true;
          // The timer is released only when disposing is true; repeated calls return at the flag
          // check.
          if (!disposing || this.updateTimer == null)
            return;
          this.updateTimer.Change(-1, -1);
          this.updateTimer.Dispose();
          this.updateTimer = (System.Threading.Timer) null;
        }
      }

      protected virtual void Dispose()
      {
        this.Dispose(true);
        GC.SuppressFinalize(this);
      }

      private void OnIntervalElapsed(object state)
      {
        lock (this.updateTimerLock)
        {
          this.currentRefreshDatetime = this.TimeStamp;
          // The tick is done, so Activate may arm again.
          this.isActivatedState = false;
          // A pending Unfreeze request re-arms at once, going through the back-off computation.
          if (this.previousActivatedState)
          {
            this.Activate();
            return;
          }
          // Otherwise the interval falls back to the configured value, and the timer stays stopped
          // until the next Unfreeze or Activate.
          this.updateInterval = this.originalInterval;
        }
      }

      void IDisposable.Dispose()
      {
        this.Dispose();
      }
    }
  }
}
