/*
 * Models one alarm occurrence that resolves its alarm item by name through its alarm server and
 * derives its text, colours and distribution settings from that item. Dynamic values are flattened
 * into one '|'-separated string, which lets an event rebuilt from stored fields recreate its
 * display text. Display text and default text are cached, and the display cache is cleared when
 * the item's dynamic string raises Changed. Subscription to that event starts in Add and ends in
 * Delete, and Init only passes for events built with the full-state constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Storage.Common;
using Core.Component.Api.ComponentModel;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    public class AlarmEvent : AlarmEventBase, IInternalAlarmEvent
    {
        /// <summary>
        /// Joins dynamic values in CreateDynamicValues and splits them again in DisplayText, so
        /// both sides must use this same character.
        /// </summary>
        private const char separator = '|';

        /// <summary>
        /// Rebuilds an event from stored fields; it is the only constructor that sets the flag Init
        /// checks, so only events built here pass Init.
        /// </summary>
        public AlarmEvent(IAlarmServer alarmServer,
                          Guid id,
                          string alarmItemName,
                          AlarmState state,
                          DateTime? acknowledgeTime,
                          DateTime? inActiveTime,
                          DateTime? normalTime,
                          DateTime? activeTime,
                          string dynamicValues,
                          int count)
        {
            this.m_WasCreatedWithPrivateConstructor = true;
            this.m_Server = alarmServer;
            this.m_Id = id;
            this.AlarmItemName = alarmItemName;
            this.State = state;
            this.m_AcknowledgeTime = acknowledgeTime;
            this.m_InActiveTime = inActiveTime;
            this.m_NormalTime = normalTime;
            this.m_ActiveTime = activeTime;
            this.m_DynamicValues = dynamicValues;
            this.m_Count = count;
        }

        /// <summary>
        /// Starts a fresh occurrence for the item: new Guid, count 1, Normal state and the sorter's
        /// index for the item id. The item is cached directly, so AlarmItem needs no server lookup.
        /// </summary>
        public AlarmEvent(IAlarmItem alarmItem)
        {
            this.m_Server = alarmItem.AlarmServer;
            this.m_Id = Guid.NewGuid();

            this.AlarmItemName = alarmItem.Name;
            this.m_Count = 1;
            this.alarmItemLocal = alarmItem;
            this.m_SortIndex = AlarmItemSorter.Instance.GetSortIndex(alarmItem.Id);
            this.State = AlarmState.Normal;
        }

        public AlarmEvent()
        { }

        /// <summary>
        /// One shared instance made with the parameterless constructor, so it has no server, name
        /// or item.
        /// </summary>
        public static AlarmEvent EmptyAlarmEvent
        {
            get { return emptyAlarmEvent; }
        }

        public IAlarmServer Server
        {
            get { return m_Server; }
            internal set
            {
                // Setting the same server again raises no change notification; the empty property
                // name signals that all properties may have changed.
                if (value == m_Server) return;
                m_Server = value;
                FirePropertyChanged("");
            }
        }

        [StoragePersist]
        public override string Text
        {
            get
            {
                // With no server or name the display text is used instead, and DisplayText then
                // falls back to the base value.
                if (this.AlarmItem == null)
                    return DisplayText;

                // I do NOT need to handle the m_DefaultText == "" case differently, because it can only happen if
                // the alarm text is changed to "". But in that case the dynamic text strings are also "". So
                // its never a wasteful recalculation.

                if (!string.IsNullOrEmpty(this.m_DefaultText))
                    return AppendCount(this.m_DefaultText);

                // Once computed, m_DefaultText stays cached, and later calls only re-append the
                // count.
                IDynamicString dynamicString = (this.AlarmItem as IDynamicText)?.DynamicString;

                this.m_DefaultText = dynamicString != null
                                   ? dynamicString.GetDynamicText(this.AlarmItem.DefaultText)
                                   : this.AlarmItem.DefaultText;

                return AppendCount(this.m_DefaultText);
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.None)]
        [StoragePersist]
        public override string DynamicValues
        {
            get
            {
                // Computed lazily and cached, except when the item has no dynamic string: then the
                // empty result is not stored and is recomputed on the next call.
                if (this.m_DynamicValues == null)
                {
                    IDynamicString dynamicString = (this.AlarmItem as IDynamicText)?.DynamicString;

                    if (dynamicString == null)
                        return string.Empty;

                    this.m_DynamicValues = CreateDynamicValues(dynamicString.DynamicItems);
                }

                return this.m_DynamicValues;
            }
            set { this.m_DynamicValues = value; }
        }

        public override string DisplayText
        {
            get
            {
                // Alarm might have gotten dropped

                if (this.AlarmItem == null)
                    return string.IsNullOrEmpty(base.DisplayText) ? string.Empty : base.DisplayText;

                // Built once and reused until OnDynamicStringChanged clears it; an empty result is
                // rebuilt on each call.
                if (string.IsNullOrEmpty(this.alarmDisplayTextLocal))
                {
                    var dynamicString = (this.AlarmItem as IDynamicText)?.DynamicString;

                    // Stored values are split back into positional arguments, e.g. "5||on" gives
                    // three arguments: "5", "" and "on".
                    this.alarmDisplayTextLocal = dynamicString != null
                                               ? dynamicString.GetDynamicText(this.AlarmItem.StaticText,
                                                                               DynamicValues.Split(separator).ToArray<object>())
                                               : this.AlarmItem.Text;
                }

                return AppendCount(this.alarmDisplayTextLocal);
            }
        }

        private string AppendCount(string text)
        {
            // A count of 0 or 1 leaves the text unchanged; from 2 upward the resolved format
            // string combines the text with the count.
            if (this.Count <= 1)
                return text;

            return string.Format(StringResolver.Resolve("", 60469), text, this.Count);
        }

        /// <summary>
        /// Without a resolvable alarm item the event reports no history.
        /// </summary>
        public override bool History => AlarmItem != null && this.AlarmItem.History;

        public override bool RepeatCount
        {
            get { return this.AlarmItem != null && this.AlarmItem.RepeatCount; }
            set { }
        }

        public override bool EnableDistribution
        {
            get
            {
                if (this.AlarmItem == null)
                    return false;

                // The item's own setting wins; the group's setting applies only when the item's is
                // off.
                if (this.AlarmItem.EnableDistribution)
                    return true;

                // Otherwise fall back on the group's setting
                return this.AlarmItem.AlarmGroup.EnableDistribution;
            }
            set { }
        }

        public override string AlarmGroupName
        {
            get { return this.alarmItemLocal != null ? this.alarmItemLocal.GroupName : string.Empty; }
            set { this.m_AlarmGroupName = value; }
        }

        public override string AlarmGroupText
        {
            get { return this.alarmItemLocal != null ? this.alarmItemLocal.GroupText : string.Empty; }
            set { this.m_AlarmGroupText = value; }
        }

        public override SolidBrush BackBrush
        {
            get
            {
                // Without a cached item each call returns a new white brush (black for ForeBrush);
                // otherwise the item picks the brush for the current State.
                return this.alarmItemLocal == null
                     ? new SolidBrush(Color.White)
                     : this.alarmItemLocal.GetBackBrush(State);
            }
            set
            {
                base.BackBrush = value;
            }
        }

        public override SolidBrush ForeBrush
        {
            get
            {
                return this.alarmItemLocal == null
                     ? new SolidBrush(Color.Black)
                     : this.alarmItemLocal.GetForeBrush(State);
            }
            set
            {
                base.ForeBrush = value;
            }
        }

        public override string TableName
        {
            // The table name is the server's name, so setting it renames the server, and with no
            // server the value is dropped.
            get { return this.Server == null ? "" : this.Server.Name; }

            set
            {
                if (this.Server == null)
                    return;

                this.Server.Name = value;
            }
        }
        protected override void Init()
        {
            // The item is initialised with this event before the constructor check, so the check
            // throws only after that call has run.
            this.AlarmItem.Init(this);

            if (!this.m_WasCreatedWithPrivateConstructor)
                throw new InvalidOperationException("AlarmEvent must be created with the private constructor ONLY.");

            base.Init();
        }

        protected override void Add()
        {
            // Handlers are attached only after the base add and detached before the base delete,
            // so the display cache is refreshed only while the event is added.
            base.Add();
            this.AddDynamicStringEventHandlers();
        }

        protected override void Delete()
        {
            this.RemoveDynamicStringEventHandlers();
            base.Delete();
        }

        protected override IAlarmItem AlarmItem
        {
            get
            {
                // Returns null when there is no server or name, but throws when a name is set and
                // the server cannot find the item.
                if (this.Server == null)
                    return null;

                if (string.IsNullOrEmpty(this.m_AlarmItemName))
                    return null;

                if (this.alarmItemLocal == null)
                    this.alarmItemLocal = this.Server.GetAlarmItem(this.m_AlarmItemName);

                if (this.alarmItemLocal == null)
                {
                    log.Debug("No alarm item with ID " + this.AlarmItemId);
                    throw new InvalidOperationException(string.Format(TextsCF.NoAlarmItemMessage.GetTranslation(),
                                                                       this.AlarmItemId));
                }

                return this.alarmItemLocal;
            }
        }

        protected override void NotifyParentOfChange(AlarmState oldState, AlarmState newState)
        {
            // Only items implementing IAlarmChildCallback are told of state changes; other items
            // are skipped.
            if (!(this.AlarmItem is IAlarmChildCallback item))
                return;

            item.NotifyStateChanged(oldState, newState, this);
        }

        protected override bool ServerStoreFirst
        {
            // True only for repeated occurrences (count above 1) on a local store; m_Server is
            // read directly and must be set here.
            get { return this.Count > 1 && this.m_Server.StoreType == StoreTypes.Local; }
        }

        private string CreateDynamicValues(IList<IDynamicStringItem> items)
        {
            string alarmItemDynValue;
            int itemCount = items.Count;
            if (itemCount == 0)
                return string.Empty;

            var sb = new StringBuilder();
            for (var i = 0; i < itemCount; i++)
            {
                IDynamicStringItem item = items[i];
                // A null value becomes an empty segment, so the number of separators stays one
                // less than the number of items, e.g. 5, null, "on" gives "5||on".
                if (item.Value != null)
                    alarmItemDynValue = item.Value.ToString();
                else
                    alarmItemDynValue = string.Empty;
                sb.Append(alarmItemDynValue);
                if (i < itemCount - 1)
                    sb.Append(separator);
            }

            return sb.ToString();
        }

        private void AddDynamicStringEventHandlers()
        {
            if (this.AlarmItem?.DynamicString != null)
                this.AlarmItem.DynamicString.Changed += this.OnDynamicStringChanged;
        }

        private void RemoveDynamicStringEventHandlers()
        {
            if (this.AlarmItem?.DynamicString != null)
                this.AlarmItem.DynamicString.Changed -= this.OnDynamicStringChanged;
        }

        /// <summary>
        /// Clearing the cached display text makes the next DisplayText read rebuild it from the
        /// changed dynamic string.
        /// </summary>
        private void OnDynamicStringChanged(object sender, EventArgs e)
        {
            this.alarmDisplayTextLocal = null;
        }

        private static readonly AlarmEvent emptyAlarmEvent = new AlarmEvent();
        private static readonly ILog log = LogManager.GetLogger(typeof(AlarmEvent));
        private IAlarmItem alarmItemLocal;
        private string alarmDisplayTextLocal;
    }
}
