/*
 * Keeps a bindable, sortable list of alarm events and caches two extra orderings of it, one by
 * priority and one by active time. Each ordering is built on first request under a shared lock and
 * reused until a list change clears it. The cached orderings are new lists, so later adds or
 * removes do not alter a list already returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Collections;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Alarm;
#pragma warning disable 618

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    public class AlarmEventList : SortableBindingList<IAlarmEventLight>, IEventList, IBindingList, ICollection, IEnumerable, IList, IRaiseItemChangedEvents
    {
        private List<IAlarmEventLight> _alarmEventListPriority;

        private List<IAlarmEventLight> _alarmEventListActiveTime;

        private readonly object _alarmEventListPriorityLocker = new object();

        public AlarmEventList()
        {
        }

        public AlarmEventList(AlarmEventList alarmEventList)
            : base(alarmEventList)
        {
        }

        public AlarmEventList(IList<IAlarmEventLight> alarmEventList)
            : base(alarmEventList)
        {
        }

        protected override void OnListChanged(ListChangedEventArgs e)
        {
            base.OnListChanged(e);
            lock (_alarmEventListPriorityLocker)
            {
                // Any change drops both cached orderings, except an item change that names a
                // property descriptor.
                if (e.ListChangedType != ListChangedType.ItemChanged || e.PropertyDescriptor == null)
                {
                    _alarmEventListPriority = null;
                    _alarmEventListActiveTime = null;
                }
            }
        }

        /// <summary>
        /// Clears only the priority ordering, so the next GetSortedByPriority re-sorts while the
        /// active-time ordering stays cached.
        /// </summary>
        public void SetPriorityChanged()
        {
            _alarmEventListPriority = null;
        }

        internal List<IAlarmEventLight> GetSortedByPriority()
        {
            lock (_alarmEventListPriorityLocker)
            {
                // The assignment inside ?? sorts once, then returns the same list object on every
                // call until a change clears it.
                return _alarmEventListPriority ?? (_alarmEventListPriority = CreateSortedList(AlarmSorterPriority.Instance));
            }
        }

        internal List<IAlarmEventLight> GetSortedByActiveTime()
        {
            lock (_alarmEventListPriorityLocker)
            {
                return _alarmEventListActiveTime ?? (_alarmEventListActiveTime = CreateSortedList(AlarmSorterActiveTime.Instance));
            }
        }

        internal List<IAlarmEventLight> CreateSortedList(IComparer<IAlarmEventBase> comparer)
        {
            // The comparers take IAlarmEventBase, so items are cast up for sorting and cast back
            // afterwards. List.Sort is unstable, so alarms that compare equal may come out in any
            // order.
            List<IAlarmEventBase> list = Enumerable.ToList(this.Cast<IAlarmEventBase>());
            list.Sort(comparer);
            return Enumerable.ToList(list.Cast<IAlarmEventLight>());
        }

        /// <summary>
        /// Calls made through the IBindingList interface go straight to the base class sort.
        /// </summary>
        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            base.ApplySort(property, direction);
        }
    }
}
