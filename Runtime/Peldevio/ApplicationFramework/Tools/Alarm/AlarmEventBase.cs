/*
 * Models one alarm occurrence with a life cycle of Active, Inactive, Acknowledged and Normal
 * states, a timestamp per state and storage-persisted columns, on top of AlarmEventLight. The
 * State setter does most of the work: for a real transition it unregisters the old state with the
 * alarm server state service, records PreviousState, stamps the time of the new state, registers
 * the new state and raises change notifications. Acknowledge and AlarmOff move the event through
 * those states by assigning State one or more times in a row. SetupNewAlarmEvent fills the event
 * from a stored entry by writing backing fields directly. The explicit interface members forward
 * to protected virtual members so subclasses can override them.
 */
using System;
using Core.Api;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Storage.Common;
namespace Peldevio.ApplicationFramework.Tools.Alarm {
    /// <summary>
    /// Behaviour is exposed through protected virtual members, and the explicit IAlarmEvent,
    /// IStorableItem and ICloneable implementations at the end only forward to them.
    /// </summary>
    public class AlarmEventBase : AlarmEventLight, IAlarmEvent, IAlarmEventLight, IStorableItem, ICloneable {
        /// <summary>
        /// Column name values match the persisted property names; for example
        /// InactiveTimeColumnName holds "InActiveTime", the casing used by the InActiveTime
        /// property.
        /// </summary>
        public const string AlarmEventString = "AlarmEvent";
        public const string AcknowledgeTimeColumnName = "AcknowledgeTime";
        public const string ActiveTimeColumnName = "ActiveTime";
        public const string AlarmItemNameColumnName = "AlarmItemName";
        public const string IdColumnName = "Id";
        public const string InactiveTimeColumnName = "InActiveTime";
        public const string NormalTimeColumnName = "NormalTime";
        public const string StateColumnName = "State";
        public const string DynamicValuesColumnName = "DynamicValues";
        public const string CountColumnName = "Count";
        public const string AlarmEventTypeName = "AlarmEventType";
        public const string AlarmEventTextName = "Text";
        public const string AlarmItemDisplayColumnName = "AlarmItemDisplayName";
        protected const string AlarmItemNamePropertyName = "AlarmItemName";
        protected string m_AlarmItemName;
        protected IAlarmServer m_Server;
        protected string m_DynamicValues;
        /// <summary>
        /// Set to true only by SetupNewAlarmEvent, which marks events rebuilt from a stored entry.
        /// </summary>
        protected bool m_WasCreatedWithPrivateConstructor;
        /// <summary>
        /// The date-time service is obtained lazily, so it is resolved only when SetTimeStamp first
        /// reads the current time.
        /// </summary>
        protected AlarmEventBase() : this(ServiceContainerCF.GetServiceLazy<IDateTimeEditService>()) {
        }
        readonly ILazy<IDateTimeEditService> dateTimeEditProvider;
        /// <summary>
        /// Starts as Normal and changes only through the State setter's full-transition path.
        /// </summary>
        AlarmState previousState = AlarmState.Normal;
        /// <summary>
        /// Cache for the AlarmServerStateService property; it stays null until first use.
        /// </summary>
        IAlarmServerStateService alarmServerStateService;
        AlarmEventBase(ILazy<IDateTimeEditService> dateTimeEditProvider) {
            this.dateTimeEditProvider = dateTimeEditProvider;
        }
        private Guid mAlarmItemId;
        private bool mHistory;
        private bool mRepeatCount;
        private bool mEnableDistribution;
        private bool mForceToList;
        private string mTableName;
        private string mText;
        private string mDynamicValues;
        public virtual Guid AlarmItemId {
            get {
                return mAlarmItemId;
            }
            set {
                mAlarmItemId = value;
            }
        }
        public virtual bool History {
            get {
                return mHistory;
            }
            set {
                mHistory = value;
            }
        }
        public virtual bool RepeatCount {
            get {
                return mRepeatCount;
            }
            set {
                mRepeatCount = value;
            }
        }
        public virtual bool EnableDistribution {
            get {
                return mEnableDistribution;
            }
            set {
                mEnableDistribution = value;
            }
        }
        public virtual bool ForceToList {
            get {
                return mForceToList;
            }
            set {
                mForceToList = value;
            }
        }
        public virtual string TableName {
            get {
                return mTableName;
            }
            set {
                mTableName = value;
            }
        }
        private IAlarmItem mAlarmItem;
        protected virtual IAlarmItem AlarmItem {
            get {
                return mAlarmItem;
            }
            set {
                mAlarmItem = value;
            }
        }
        /// <summary>
        /// Copies the entry into backing fields, so State, the ids, the times and Count change
        /// without timestamps, state registration or change notifications. AlarmItemName and
        /// DynamicValues go through their setters, and the name setter refreshes AlarmItemId only
        /// when an AlarmItem is already attached. The method always returns true.
        /// </summary>
        protected virtual bool SetupNewAlarmEvent(IAlarmServer alarmServer, IAlarmEventEntry alarmEventEntry) {
            m_WasCreatedWithPrivateConstructor = true;
            m_Server = alarmServer;
            m_Id = alarmEventEntry.Id;
            AlarmItemName = alarmEventEntry.AlarmItemName;
            m_State = alarmEventEntry.State;
            m_AcknowledgeTime = alarmEventEntry.AcknowledgeTime;
            m_InActiveTime = alarmEventEntry.InactiveTime;
            m_NormalTime = alarmEventEntry.NormalTime;
            m_ActiveTime = alarmEventEntry.ActiveTime;
            DynamicValues = alarmEventEntry.DynamicValues;
            m_Count = alarmEventEntry.Count;
            // The sort index is looked up with whatever AlarmItemId holds at this point, so it
            // depends on the id being set before setup.
            m_SortIndex = AlarmItemSorter.Instance.GetSortIndex(AlarmItemId);
            return true;
        }
        protected virtual bool KeepAtStartup {
            get {
                return true;
            }
        }
        /// <summary>
        /// MemberwiseClone gives a shallow copy, so the clone shares the server, the alarm item and
        /// the cached services with the original.
        /// </summary>
        protected virtual object Clone() {
            return MemberwiseClone();
        }
        /// <summary>
        /// The service is fetched on first access and cached; if the lookup yields null, the next
        /// access tries again.
        /// </summary>
        protected IAlarmServerStateService AlarmServerStateService {
            get {
                if (alarmServerStateService == null) {
                    alarmServerStateService = ServiceContainerCF.GetService<IAlarmServerStateService>();
                }
                return alarmServerStateService;
            }
        }
        /// <summary>
        /// Raises a change notification only when the stored value actually changes.
        /// </summary>
        public AlarmState PreviousState {
            get {
                return previousState;
            }
            private set {
                if (value == previousState) {
                    return;
                }
                previousState = value;
                FirePropertyChanged("PreviousState");
            }
        }
        protected virtual void PrepareForDatabaseExport() {
        }
        protected virtual void Acknowledge() {
            Acknowledge(string.Empty);
        }
        /// <summary>
        /// Each case goes through the State setter. Acknowledged is reassigned, which only notifies
        /// the parent when AcknowledgeTime is set. Active becomes Acknowledged. Inactive passes
        /// through Acknowledged so its timestamp is written, then ends in Normal. A Normal event is
        /// left unchanged.
        /// </summary>
        protected virtual void Acknowledge(string userName) {
            switch (State) {
                case AlarmState.Acknowledged:
                    State = AlarmState.Acknowledged;
                    break;
                case AlarmState.Active:
                    State = AlarmState.Acknowledged;
                    break;
                case AlarmState.Inactive:
                    State = AlarmState.Acknowledged;
                    State = AlarmState.Normal;
                    break;
            }
        }
        /// <summary>
        /// Writes an audit entry with the translated acknowledge text formatted with AlarmItemName.
        /// It does nothing when no user name is given or the audit service cannot be obtained.
        /// </summary>
        private void AcknowledgedToAudit(string userName) {
            if (string.IsNullOrEmpty(userName)) {
                return;
            }
            IAuditTrailService auditTrailService = ServiceContainerCF.GetServiceSafe<IAuditTrailService>();
            if (auditTrailService == null) {
                return;
            }
            auditTrailService.LogMessage(string.Format(TextsCF.AcknowledgedAlarm.GetTranslation(), AlarmItemName), string.Empty, userName);
        }
        /// <summary>
        /// Counts the current state with the state service; Delete undoes this, keeping the
        /// per-state counts balanced alongside the State setter's own register and unregister
        /// calls.
        /// </summary>
        protected virtual void Init() {
            AlarmServerStateService.RegisterAlarmEventState(State);
        }
        protected virtual void Delete() {
            AlarmServerStateService.UnRegisterAlarmEventState(State);
        }
        protected virtual void Add() {
        }
        /// <summary>
        /// False when no alarm item is attached; the setter discards assigned values.
        /// </summary>
        protected virtual bool AcknowledgeRequired {
            get {
                return AlarmItem != null && AlarmItem.AcknowledgeRequired;
            }
            set {
            }
        }
        /// <summary>
        /// An Acknowledged event goes to Inactive and then Normal, so both timestamps are written
        /// in that order. An Active event goes to Inactive and stays there when acknowledgement is
        /// required, waiting for Acknowledge to finish the cycle. Inactive and Normal events are
        /// unchanged.
        /// </summary>
        protected virtual void AlarmOff() {
            switch (State) {
                case AlarmState.Acknowledged:
                    State = AlarmState.Inactive;
                    State = AlarmState.Normal;
                    break;
                case AlarmState.Active:
                    State = AlarmState.Inactive;
                    if (!AcknowledgeRequired) {
                        State = AlarmState.Normal;
                    }
                    break;
            }
        }
        /// <summary>
        /// Returns the timestamp belonging to the current state, for example InActiveTime for
        /// Inactive. If that timestamp is null, as for an Inactive event with no InActiveTime, it
        /// throws instead of returning a default.
        /// </summary>
        protected virtual DateTime GetDateTimeForAlarmState() {
            AlarmState state = State;
            DateTime? dt;
            switch (state) {
                case AlarmState.Acknowledged:
                    dt = AcknowledgeTime;
                    if (dt.HasValue) {
                        return AcknowledgeTime.Value;
                    }
                    break;
                case AlarmState.Active:
                    dt = ActiveTime;
                    if (dt.HasValue) {
                        return ActiveTime.Value;
                    }
                    break;
                case AlarmState.Inactive:
                    dt = InActiveTime;
                    if (dt.HasValue) {
                        return InActiveTime.Value;
                    }
                    break;
                case AlarmState.Normal:
                    dt = NormalTime;
                    if (dt.HasValue) {
                        return NormalTime.Value;
                    }
                    break;
                default:
                    throw new InvalidOperationException("unknown state");
            }
            throw new InvalidOperationException("Cannot return null here");
        }
        protected virtual Type AlarmEventEntryType {
            get {
                return typeof(AlarmEventEntry);
            }
        }
        public override string ToString() {
            return string.Format("AlarmEvent: '{0}' State=({1}) AlarmEventId=({2}) AlarmItemId=({3})", Text, State, Id, AlarmItemId);
        }
        /// <summary>
        /// The storage key is the string form of Id.
        /// </summary>
        protected virtual object PrimaryKey {
            get {
                return Id;
            }
        }
        [StoragePersist(true)]
        public string Id {
            get {
                return base.Id.ToString();
            }
            protected set {
                base.Id = new Guid(value);
            }
        }
        [StoragePersist]
        public virtual string AlarmEventType {
            get {
                return "";
            }
        }
        [StoragePersist]
        public virtual string AlarmItemName {
            get {
                return m_AlarmItemName;
            }
            protected set {
                if (value == m_AlarmItemName) {
                    return;
                }
                m_AlarmItemName = value;
                if (AlarmItem != null) {
                    AlarmItemId = AlarmItem.Id;
                }
                FirePropertyChanged("AlarmItemName");
            }
        }
        [StoragePersist]
        public override string AlarmItemDisplayName {
            get {
                if (AlarmItem == null) {
                    return base.AlarmItemDisplayName;
                }
                return AlarmItem.DisplayName;
            }
        }
        [StoragePersist]
        public virtual string Text {
            get {
                return mText;
            }
            set {
                mText = value;
            }
        }
        [StoragePersist]
        public override AlarmState State {
            get {
                return m_State;
            }
            set {
                AlarmState oldState = m_State;
                if (value == AlarmState.Acknowledged && m_State != AlarmState.Normal) {
                    DateTime? t = AcknowledgeTime;
                    if (t.HasValue) {
                        NotifyParentOfChange(oldState, value);
                        m_State = value;
                        return;
                    }
                }
                if (value == AlarmState.Normal) {
                    DateTime? t = NormalTime;
                    if (t.HasValue) {
                        m_State = value;
                        return;
                    }
                }
                if (m_State == value) {
                    return;
                }
                // The old state is unregistered before m_State changes and the new one registered
                // after, so the service always sees the pair for the same event.
                AlarmServerStateService.UnRegisterAlarmEventState(m_State);
                PreviousState = m_State;
                if (!AlarmEventType.Contains("History")) {
                    SetTimeStamp(value);
                }
                m_State = value;
                AlarmServerStateService.RegisterAlarmEventState(m_State);
                NotifyParentOfChange(oldState, value);
                FirePropertyChanged("State");
                FirePropertyChanged("Text");
            }
        }
        /// <summary>
        /// Writes local time from the date-time service into the single timestamp that matches the
        /// new state and leaves the others untouched.
        /// </summary>
        protected virtual void SetTimeStamp(AlarmState newState) {
            var currentTime = dateTimeEditProvider.Value.LocalTime;
            switch (newState) {
                case AlarmState.Active:
                    ActiveTime = currentTime;
                    break;
                case AlarmState.Inactive:
                    InActiveTime = currentTime;
                    break;
                case AlarmState.Acknowledged:
                    AcknowledgeTime = currentTime;
                    break;
                case AlarmState.Normal:
                    NormalTime = currentTime;
                    break;
            }
        }
        /// <summary>
        /// Empty hook called by the State setter with the old and new state.
        /// </summary>
        protected virtual void NotifyParentOfChange(AlarmState oldState, AlarmState newState) {
        }
        protected virtual bool FireAlarmEventInfoRequestedEvent() {
            if (AlarmItem == null) {
                return false;
            }
            return AlarmItem.FireAlarmEventInfoRequestedEvent(this);
        }
        protected virtual string UpdateDisplayText() {
            return DisplayText;
        }
        /// <summary>
        /// Also raises a DisplayText change, so anything bound to the display text is told to
        /// refresh when the count changes.
        /// </summary>
        [StoragePersist]
        public override int Count {
            get {
                return base.Count;
            }
            set {
                if (base.Count == value) {
                    return;
                }
                base.Count = value;
                FirePropertyChanged("Count");
                FirePropertyChanged("DisplayText");
            }
        }
        [StoragePersist]
        public override DateTime? AcknowledgeTime {
            get {
                return base.AcknowledgeTime;
            }
            set {
                base.AcknowledgeTime = value;
            }
        }
        [StoragePersist]
        public override DateTime? InActiveTime {
            get {
                return base.InActiveTime;
            }
            set {
                DateTime? newDateTime = value;
                DateTime? dt = m_InActiveTime;
                if (newDateTime == dt) {
                    return;
                }
                if (ServerStoreFirst) {
                    return;
                }
                base.InActiveTime = value;
            }
        }
        [StoragePersist]
        public override DateTime? NormalTime {
            get {
                return base.NormalTime;
            }
            set {
                base.NormalTime = value;
            }
        }
        /// <summary>
        /// The getter reads the backing field directly, while the setter applies the same guards as
        /// InActiveTime.
        /// </summary>
        [StoragePersist(Indexed = IndexDirection.DESCENDING)]
        public override DateTime? ActiveTime {
            get {
                return m_ActiveTime;
            }
            set {
                DateTime? newDateTime = value;
                DateTime? dt = m_ActiveTime;
                if (newDateTime == dt) {
                    return;
                }
                if (ServerStoreFirst) {
                    return;
                }
                base.ActiveTime = value;
            }
        }
        [StoragePersist]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public virtual string DynamicValues {
            get {
                return mDynamicValues;
            }
            set {
                mDynamicValues = value;
            }
        }
        /// <summary>
        /// False here; a subclass returning true freezes InActiveTime and ActiveTime against any
        /// assignment through their setters.
        /// </summary>
        protected virtual bool ServerStoreFirst {
            get {
                return false;
            }
        }
        /// <summary>
        /// The members below only forward interface calls to the protected virtual implementations
        /// above.
        /// </summary>
        void IAlarmEvent.Acknowledge() {
            Acknowledge();
        }
        void IAlarmEvent.Acknowledge(string userName) {
            Acknowledge(userName);
        }
        bool IAlarmEvent.SetupNewAlarmEvent(IAlarmServer alarmServer, IAlarmEventEntry alarmEventEntry) {
            return SetupNewAlarmEvent(alarmServer, alarmEventEntry);
        }
        void IAlarmEvent.Init() {
            Init();
        }
        void IAlarmEvent.Add() {
            Add();
        }
        void IAlarmEvent.Delete() {
            Delete();
        }
        IAlarmItem IAlarmEvent.AlarmItem {
            get {
                return AlarmItem;
            }
        }
        void IAlarmEvent.AlarmOff() {
            AlarmOff();
        }
        string IAlarmEvent.ToString() {
            return ToString();
        }
        string IAlarmEvent.Text {
            get {
                return Text;
            }
        }
        Guid IAlarmEvent.AlarmItemId {
            get {
                return AlarmItemId;
            }
            set {
                AlarmItemId = value;
            }
        }
        bool IAlarmEvent.History {
            get {
                return History;
            }
        }
        bool IAlarmEvent.RepeatCount {
            get {
                return RepeatCount;
            }
        }
        bool IAlarmEvent.EnableDistribution {
            get {
                return EnableDistribution;
            }
        }
        bool IAlarmEvent.ForceToList {
            get {
                return ForceToList;
            }
            set {
                ForceToList = value;
            }
        }
        Type IAlarmEvent.AlarmEventEntryType {
            get {
                return AlarmEventEntryType;
            }
        }
        DateTime IAlarmEvent.GetDateTimeForAlarmState() {
            return GetDateTimeForAlarmState();
        }
        bool IAlarmEvent.KeepAtStartup {
            get {
                return KeepAtStartup;
            }
        }
        void IAlarmEvent.PrepareForDatabaseExport() {
            PrepareForDatabaseExport();
        }
        bool IAlarmEvent.FireAlarmEventInfoRequestedEvent() {
            return FireAlarmEventInfoRequestedEvent();
        }
        string IAlarmEvent.UpdateDisplayText() {
            return UpdateDisplayText();
        }
        object ICloneable.Clone() {
            return Clone();
        }
        /// <summary>
        /// Through IStorableItem, TableName and PrimaryKey can only be read.
        /// </summary>
        string IStorableItem.TableName {
            [System.Diagnostics.DebuggerStepThrough]
            get {
                return TableName;
            }
        }
        object IStorableItem.PrimaryKey {
            [System.Diagnostics.DebuggerStepThrough]
            get {
                return PrimaryKey;
            }
        }
    }
}
