/*
 * Tracks whether any alarm source currently has active, acknowledged or inactive (Normal) alarms,
 * and raises an event when one of those combined flags flips. Local alarms are counted in three
 * counters, changed one at a time by Register/UnRegister or reset from a full list by Recalculate.
 * Each counter is turned into a per-source boolean stored under the string.Empty key, while remote
 * servers push their own booleans under their ids. The IsAny properties OR all stored booleans.
 * Between BatchStart and BatchEnd events are held back, and then raised once for each counter that
 * differs from its snapshot. Remote connection statuses are kept per server, and the number of
 * Lost servers is written to a system tag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.SystemTag;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Tools.Alarm;

/// <summary>
/// Callers reach every public member through explicit interface implementations that forward to
/// protected virtual members, so a subclass can override the behaviour behind either interface.
/// </summary>
public class AlarmServerStateService : IAlarmServerStateService, IRemoteAlarmServerStateService
{
    /// <summary>
    /// Local alarm counts; the increment and recalculate paths change them under _stateChangeLock.
    /// Unregistering more than was registered makes a count negative, and the derived flag is then
    /// false because it tests &gt; 0.
    /// </summary>
    private int _numberOfActive;
    private int _numberOfInactive;
    private int _numberOfAcknowledged;
    /// <summary>
    /// While true, the Fire methods return without raising events, but counters and per-source
    /// flags still update.
    /// </summary>
    private bool _isInBatchMode;
    /// <summary>
    /// Snapshots taken by BatchStart, compared by BatchEnd to decide which events to raise.
    /// </summary>
    private int _prevNumberOfActive;
    private int _prevNumberOfInactive;
    private int _prevNumberOfAcknowledged;
    private ISystemTagServiceCF _systemTagService;
    /// <summary>
    /// Tag holding the count of remote servers whose last status is Lost, as a 16-bit integer with
    /// read access and an initial value of 0.
    /// </summary>
    public static readonly SystemTagInfo RemoteAlarmServerConnectionErrorsTagInfo = new SystemTagInfo(TextsCF.SystemTagRemoteAlarmServerConnectionErrorsName, (TextsCF.alarmServer_16777215), TextsCF.SystemTagRemoteAlarmServerConnectionErrorsDescription, TextsCF.SystemTagCommunicationCategory, BEDATATYPE.BE_DATATYPE_I2, (short)1, AccessRights.READ_ACCESS, (VariantValue)(short)0);
    /// <summary>
    /// Last reported status per remote server id; entries are added or overwritten, never removed.
    /// </summary>
    private readonly Dictionary<string, ConnectionStatus> _remoteServerConnectionStatus = new Dictionary<string, ConnectionStatus>();
    /// <summary>
    /// Per-source flags keyed by server id, with string.Empty used by the local counter paths;
    /// entries are never removed, so a source that reported true keeps the combined flag true until
    /// it reports false.
    /// </summary>
    private readonly Dictionary<string, bool> _isServerStateActive = new Dictionary<string, bool>();
    private readonly Dictionary<string, bool> _isServerStateInactive = new Dictionary<string, bool>();
    private readonly Dictionary<string, bool> _isServerStateAcknowledged = new Dictionary<string, bool>();
    /// <summary>
    /// One lock per flag dictionary, separate from _stateChangeLock, which guards the counters.
    /// </summary>
    private readonly object _allActiveEventLock = new object();
    private readonly object _allInactiveEventLock = new object();
    private readonly object _allAcknowledgedEventLock = new object();
    private readonly object _stateChangeLock = new object();

    /// <summary>
    /// Resolved from the service container on first use and cached; a null result is looked up
    /// again on the next access.
    /// </summary>
    private ISystemTagServiceCF systemTagService
    {
        get
        {
            if (_systemTagService == null)
            {
                _systemTagService = Core.Api.Service.ServiceContainerCF.GetService<ISystemTagServiceCF>();
            }
            return _systemTagService;
        }
    }

    /// <summary>
    /// OR over all sources; an empty dictionary gives false. The lock is re-entrant, so UpdateState
    /// can read this while already holding it.
    /// </summary>
    protected virtual bool IsAnyActive
    {
        get
        {
            lock (_allActiveEventLock)
            {
                return _isServerStateActive.Values.Any(a => a);
            }
        }
    }

    protected virtual bool IsAnyInactive
    {
        get
        {
            lock (_allInactiveEventLock)
            {
                return _isServerStateInactive.Values.Any(a => a);
            }
        }
    }

    protected virtual bool IsAnyAcknowledged
    {
        get
        {
            lock (_allAcknowledgedEventLock)
            {
                return _isServerStateAcknowledged.Values.Any(a => a);
            }
        }
    }

    /// <summary>
    /// Sends the current combined flag, not a count; in UpdateState this runs inside
    /// _allActiveEventLock, so handlers execute while that lock is held.
    /// </summary>
    private void FireAllActiveChanged()
    {
        if (_isInBatchMode) return;
        AnyActive?.Invoke(this, new ValueChangedEventArgs(IsAnyActive));
    }

    private void FireAllInactiveChanged()
    {
        if (_isInBatchMode) return;
        AnyInactive?.Invoke(this, new ValueChangedEventArgs(IsAnyInactive));
    }

    private void FireAllAcknowledgedChanged()
    {
        if (_isInBatchMode) return;
        AnyAcknowledged?.Invoke(this, new ValueChangedEventArgs(IsAnyAcknowledged));
    }

    /// <summary>
    /// Setting a different value pushes the new local flag; setting the same value does nothing,
    /// and the event fires only if the combined flag changes.
    /// </summary>
    protected virtual int NumberOfActive
    {
        get
        {
            return _numberOfActive;
        }

        set
        {
            if (_numberOfActive != value)
            {
                _numberOfActive = value;
                UpdateState(string.Empty, _numberOfActive > 0);
            }
        }
    }

    /// <summary>
    /// The local variable holds the state after the change. Example: count 0, count +1 gives 1,
    /// flag true; if no other source was true, AnyActive fires with true. A later -1 gives 0 and
    /// AnyActive fires with false.
    /// </summary>
    private void IncreaseAmountOfAlarmState(int count)
    {
        bool previousAvailableState;
        lock (_stateChangeLock)
        {
            _numberOfActive += count;
            previousAvailableState = _numberOfActive > 0;
        }
        UpdateState(string.Empty, previousAvailableState);
    }

    protected virtual int NumberOfInactive
    {
        get
        {
            return _numberOfInactive;
        }

        set
        {
            if (_numberOfInactive != value)
            {
                _numberOfInactive = value;
                UpdateInactiveState(string.Empty, _numberOfInactive > 0);
            }
        }
    }

    private void IncreaseAmountOfInactive(int count)
    {
        bool previousInactiveState;
        lock (_stateChangeLock)
        {
            _numberOfInactive += count;
            previousInactiveState = _numberOfInactive > 0;
        }
        UpdateInactiveState(string.Empty, previousInactiveState);
    }

    protected virtual int NumberOfAcknowledged
    {
        get
        {
            return _numberOfAcknowledged;
        }

        set
        {
            if (_numberOfAcknowledged != value)
            {
                _numberOfAcknowledged = value;
                UpdateAcknowledgedState(string.Empty, _numberOfAcknowledged > 0);
            }
        }
    }

    private void IncreaseAmountOfAcknowledged(int count)
    {
        bool previousAcknowledgedState;
        lock (_stateChangeLock)
        {
            _numberOfAcknowledged += count;
            previousAcknowledgedState = _numberOfAcknowledged > 0;
        }
        UpdateAcknowledgedState(string.Empty, previousAcknowledgedState);
    }

    /// <summary>
    /// Rebuilds all three counts from the given list; a null array throws on Length, while null
    /// entries and states other than Active, Acknowledged and Normal are skipped. Example: [Active,
    /// Active, Normal, null] gives 2 active, 1 inactive, 0 acknowledged.
    /// </summary>
    protected virtual void RecalculateAlarmEventStates(IAlarmEventLight[] alarmEventList)
    {
        int activeCount = 0, inactiveCount = 0, ackedCount = 0;
        bool isStateChange = false, isInactiveChange = false, isAckedChange = false;
        for (int i = 0; i < alarmEventList.Length; i++)
        {
            IAlarmEventLight alarmEvent = alarmEventList[i];
            if (alarmEvent == null) continue;

            switch (alarmEvent.State)
            {
                case AlarmState.Active:
                    activeCount++;
                    continue;

                case AlarmState.Acknowledged:
                    ackedCount++;
                    continue;

                case AlarmState.Normal:
                    inactiveCount++;
                    continue;

                default:
                    continue;
            }
        }

        // Counters are swapped in together under the lock, but flag updates run after it is
        // released and only for counters that changed, so an unchanged count triggers no flag
        // work.
        lock (_stateChangeLock)
        {
            if (_numberOfActive != activeCount)
            {
                _numberOfActive = activeCount;
                isStateChange = true;
            }
            if (_numberOfInactive != inactiveCount)
            {
                _numberOfInactive = inactiveCount;
                isInactiveChange = true;
            }
            if (_numberOfAcknowledged != ackedCount)
            {
                _numberOfAcknowledged = ackedCount;
                isAckedChange = true;
            }
        }

        if(isStateChange)
            UpdateState(string.Empty, activeCount > 0);

        if (isInactiveChange)
            UpdateInactiveState(string.Empty, inactiveCount > 0);

        if (isAckedChange)
            UpdateAcknowledgedState(string.Empty, ackedCount > 0);
        
    }

    /// <summary>
    /// Adds one to the counter matching the state; any other state is ignored.
    /// </summary>
    protected virtual void RegisterAlarmEventState(AlarmState alarmState)
    {
        switch (alarmState)
        {
            case AlarmState.Active:
                IncreaseAmountOfAlarmState(1);
                break;
            case AlarmState.Acknowledged:
                IncreaseAmountOfAcknowledged(1);
                break;
            case AlarmState.Normal:
                IncreaseAmountOfInactive(1);
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Mirror of RegisterAlarmEventState, subtracting one.
    /// </summary>
    protected virtual void UnRegisterAlarmEventState(AlarmState alarmState)
    {
        switch (alarmState)
        {
            case AlarmState.Active:
                IncreaseAmountOfAlarmState(-1);
                break;
            case AlarmState.Acknowledged:
                IncreaseAmountOfAcknowledged(-1);
                break;
            case AlarmState.Normal:
                IncreaseAmountOfInactive(-1);
                break;
            default:
                return;
        }
    }

    [SuppressAuditTraillogging]
    protected virtual event EventHandler<ValueChangedEventArgs> AnyActive;

    [SuppressAuditTraillogging]
    protected virtual event EventHandler<ValueChangedEventArgs> AnyInactive;

    [SuppressAuditTraillogging]
    protected virtual event EventHandler<ValueChangedEventArgs> AnyAcknowledged;

    /// <summary>
    /// Routes a remote server's per-state flag to the matching dictionary; states other than the
    /// three handled ones are ignored.
    /// </summary>
    protected virtual void UpdateState(string serverId, AlarmState alarmState, bool isStateActive)
    {
        switch (alarmState)
        {
            case AlarmState.Active:
                UpdateState(serverId, isStateActive);
                break;
            case AlarmState.Acknowledged:
                UpdateAcknowledgedState(serverId, isStateActive);
                break;
            case AlarmState.Normal:
                UpdateInactiveState(serverId, isStateActive);
                break;
        }
    }

    /// <summary>
    /// The before value is read before the lock is taken, then the flag is written and compared
    /// inside it; the event fires only when the combined flag goes from false to true or back.
    /// </summary>
    private void UpdateState(string serverId, bool isStateActive)
    {
        var isStateAlreadyAvailable = IsAnyActive;

        lock (_allActiveEventLock)
        {
            _isServerStateActive[serverId] = isStateActive;
            if (isStateAlreadyAvailable != IsAnyActive)
                FireAllActiveChanged();
        }
    }

    private void UpdateAcknowledgedState(string serverId, bool isStateActive)
    {
        var isStateAlreadyAvailable = IsAnyAcknowledged;

        lock (_allAcknowledgedEventLock)
        {
            _isServerStateAcknowledged[serverId] = isStateActive;
            if (isStateAlreadyAvailable != IsAnyAcknowledged)
                FireAllAcknowledgedChanged();
        }
    }

    /// <summary>
    /// Unlike the active and acknowledged variants, the comparison and event run after the lock is
    /// released.
    /// </summary>
    private void UpdateInactiveState(string serverId, bool isStateActive)
    {
        var isStateAlreadyAvailable = IsAnyInactive;

        lock (_allInactiveEventLock)
        {
            _isServerStateInactive[serverId] = isStateActive;
        }
        if (isStateAlreadyAvailable != IsAnyInactive)
            FireAllInactiveChanged();
    }

    /// <summary>
    /// Snapshots are taken without a lock. A second BatchStart before BatchEnd overwrites the
    /// snapshots, and one BatchEnd ends the batch.
    /// </summary>
    protected virtual void BatchStart()
    {
        _isInBatchMode = true;
        _prevNumberOfActive = _numberOfActive;
        _prevNumberOfAcknowledged = _numberOfAcknowledged;
        _prevNumberOfInactive = _numberOfInactive;
    }

    /// <summary>
    /// Fires whenever a counter differs from its snapshot, even if the combined flag did not flip;
    /// for example, active going from 2 to 3 raises AnyActive with true. Flag changes from remote
    /// servers during the batch are not raised here unless a local counter also changed.
    /// </summary>
    protected virtual void BatchEnd()
    {
        _isInBatchMode = false;

        var isStateChanged = _numberOfActive != _prevNumberOfActive;
        var isInactiveChanged = _numberOfInactive != _prevNumberOfInactive;
        var isAcknowledgedChanged = _numberOfAcknowledged != _prevNumberOfAcknowledged;

        if (isStateChanged)
            FireAllActiveChanged();

        if (isInactiveChanged)
            FireAllInactiveChanged();

        if (isAcknowledgedChanged)
            FireAllAcknowledgedChanged();
    }

    protected virtual void FireConnectionStatusChanged(ConnectionStatus connectionStatus, string message)
    {
        ConnectionStatusChanged?.Invoke(this, new ConnectionStatusEventArgs(connectionStatus, message));
    }

    /// <summary>
    /// Reports Lost once when the first server is lost, and reports the caller's status whenever no
    /// server is lost. Example: A is Lost, then B is Lost: tag 2, no event. A recovers: tag 1, no
    /// event. B recovers: tag 0, event with B's status. Any update while zero servers are lost
    /// fires again.
    /// </summary>
    protected virtual void UpdateConnectionStatus(string serverId, ConnectionStatus connectionStatus, string message)
    {
        var anyServerCouldNotConnectBeforeUpdate = _remoteServerConnectionStatus.Values.Any(v => v == ConnectionStatus.Lost);
        _remoteServerConnectionStatus[serverId] = connectionStatus;
        var noOfRemoteServersCouldNotConnect = _remoteServerConnectionStatus.Values.Count(v => v == ConnectionStatus.Lost);
        systemTagService.UpdateSystemTags(RemoteAlarmServerConnectionErrorsTagInfo, noOfRemoteServersCouldNotConnect, false);
        if (noOfRemoteServersCouldNotConnect > 0 && !anyServerCouldNotConnectBeforeUpdate)
        {
            FireConnectionStatusChanged(ConnectionStatus.Lost, message);
            return;
        }
        if (noOfRemoteServersCouldNotConnect == 0)
        {
            FireConnectionStatusChanged(connectionStatus, message);
        }
    }

    /// <summary>
    /// Raised only through FireConnectionStatusChanged; subscribers attach through the explicit
    /// IRemoteAlarmServerStateService event.
    /// </summary>
    protected virtual event EventHandler<ConnectionStatusEventArgs> ConnectionStatusChanged;

    #region IAlarmServerStateService

    /// <summary>
    /// Each member in this region forwards to its protected virtual counterpart, so subclass
    /// overrides take effect for interface callers.
    /// </summary>
    void IAlarmServerStateService.RegisterAlarmEventState(AlarmState alarmState)
    {
        RegisterAlarmEventState(alarmState);
    }

    void IAlarmServerStateService.UnRegisterAlarmEventState(AlarmState alarmState)
    {
        UnRegisterAlarmEventState(alarmState);
    }

    void IAlarmServerStateService.RecalculateAlarmEventStates(IAlarmEventLight[] alarmEventList)
    {
        RecalculateAlarmEventStates(alarmEventList);
    }

    /// <summary>
    /// Subscriptions are stored on the protected event, so FireAllActiveChanged reaches interface
    /// subscribers.
    /// </summary>
    event EventHandler<ValueChangedEventArgs> IAlarmServerStateService.AnyActive
    {
        [DebuggerStepThrough]
        add
        {
            AnyActive += value;
        }

        [DebuggerStepThrough]
        remove
        {
            AnyActive -= value;
        }
    }

    event EventHandler<ValueChangedEventArgs> IAlarmServerStateService.AnyInactive
    {
        [DebuggerStepThrough]
        add
        {
            AnyInactive += value;
        }

        [DebuggerStepThrough]
        remove
        {
            AnyInactive -= value;
        }
    }

    event EventHandler<ValueChangedEventArgs> IAlarmServerStateService.AnyAcknowledged
    {
        [DebuggerStepThrough]
        add
        {
            AnyAcknowledged += value;
        }

        [DebuggerStepThrough]
        remove
        {
            AnyAcknowledged -= value;
        }
    }

    /// <summary>
    /// Reads the counter without a lock, so a reader on another thread may see a value mid-update.
    /// </summary>
    int IAlarmServerStateService.NumberOfActive { [DebuggerStepThrough] get => NumberOfActive; }

    int IAlarmServerStateService.NumberOfInactive { [DebuggerStepThrough] get => NumberOfInactive; }

    int IAlarmServerStateService.NumberOfAcknowledged { [DebuggerStepThrough] get => NumberOfAcknowledged; }

    bool IAlarmServerStateService.IsAnyActive { [DebuggerStepThrough] get => IsAnyActive; }

    bool IAlarmServerStateService.IsAnyInactive { [DebuggerStepThrough] get => IsAnyInactive; }

    bool IAlarmServerStateService.IsAnyAcknowledged { [DebuggerStepThrough] get => IsAnyAcknowledged; }

    [DebuggerStepThrough]
    void IAlarmServerStateService.BatchStart()
    {
        BatchStart();
    }

    [DebuggerStepThrough]
    void IAlarmServerStateService.BatchEnd()
    {
        BatchEnd();
    }

    #endregion IAlarmServerStateService

    #region IRemoteAlarmServerStateService

    /// <summary>
    /// Remote servers pass their own id here, keeping their flags separate from the local
    /// string.Empty entry.
    /// </summary>
    void IRemoteAlarmServerStateService.UpdateState(string remoteAlarmServerId, AlarmState alarmState, bool isStateActive)
    {
        UpdateState(remoteAlarmServerId, alarmState, isStateActive);
    }

    /// <summary>
    /// The id becomes the key in _remoteServerConnectionStatus, so a repeated id overwrites that
    /// server's previous status.
    /// </summary>
    void IRemoteAlarmServerStateService.UpdateConnectionStatus(string remoteAlarmServerId, ConnectionStatus connectionStatus, string message)
    {
        UpdateConnectionStatus(remoteAlarmServerId, connectionStatus, message);
    }

    event EventHandler<ConnectionStatusEventArgs> IRemoteAlarmServerStateService.ConnectionStatusChanged
    {
        add
        {
            ConnectionStatusChanged += value;
        }

        remove
        {
            ConnectionStatusChanged -= value;
        }
    }

    #endregion IRemoteAlarmServerStateService
} // AlarmServerStateService
