/*
 * Ranks alarm groups and alarm items into 1-based sort positions that callers read back by Id
 * through GetSortIndex. A recomputation runs from Init or is queued on the thread pool when the
 * language changes. It copies the alarm server's groups, sorts them by text and records each
 * group's rank. It then gathers every group's items, sorts them by group rank, then text, then
 * hash code, and records each item's rank. The lock is held for the whole recomputation and for
 * every lookup, so a lookup waits until a running recomputation finishes, and the shared Instance
 * is the comparer for both sorts.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Controls.Api.Designer;
using Core.Api.GlobalReference;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    /// <summary>
    /// Provides a comparer for sorting alarm item and alarm groups.
    /// </summary>
    public class AlarmItemSorter : IComparer<IAlarmGroup>, IComparer<IAlarmItem>
    {
        /// <summary>
        /// Built through the parameterless constructor, which looks both services up in the service
        /// container, so outside design mode ranks are computed when the class is first used.
        /// </summary>
        public static AlarmItemSorter Instance = new AlarmItemSorter();

        /// <summary>
        /// While null, a recomputation yields empty rank tables.
        /// </summary>
        private IGlobalReferenceService _globalReferenceService = null;
        /// <summary>
        /// Maps group Id to its 1-based rank; a lookup result of 0 means the group is unknown or no
        /// table exists yet.
        /// </summary>
        private Dictionary<Guid, int> _alarmGroupSortOrders = null;
        /// <summary>
        /// Maps item Id to its 1-based rank, read by GetSortIndex; null means not computed yet or
        /// cleared.
        /// </summary>
        private Dictionary<Guid, int> _alarmItemSortOrders = null;
        private NaturalSortComparer _naturalSortCompare = new NaturalSortComparer();
        /// <summary>
        /// Guards both rank tables and the service reference across recomputation and lookups.
        /// </summary>
        private readonly object _syncSortOrders = new object();

        private AlarmItemSorter()
            : this(ServiceContainerCF.GetServiceSafe<IGlobalReferenceService>(),
                ServiceContainerCF.GetServiceSafe<IMultiLanguageServiceCF>())
        {
        }

        /// <summary>
        /// Gets the alarm server.
        /// </summary>
        private IAlarmServer AlarmServer
        {
            get { return _globalReferenceService?.GetObject<IAlarmServer>("."); }
        }

        private AlarmItemSorter(IGlobalReferenceService globalReferenceService, IMultiLanguageServiceCF multiLanguageServiceCF)
        {
            // In design mode no service is stored and no language handler is attached, so every
            // lookup returns 0 until Init is called.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }
            Init(globalReferenceService, multiLanguageServiceCF);
        }

        /// <summary>
        /// When language changed it must invalidate alarm groups sorting order and alarm items sorting order
        /// </summary>
        private void OnLanguageChanged(object sender, EventArgs e)
        {
            // Recomputes off the raising thread; the job takes the lock, so lookups block until
            // the new ranks are in place.
            ThreadPool.QueueUserWorkItem(new WaitCallback(SortThreadPoolJob));
        }

        /// <summary>
        /// Initial service. Sorting will be stay invalidation until service is not null.
        /// </summary>
        /// <param name="globalReferenceService"></param>
        public void Init(IGlobalReferenceService globalReferenceService = null, IMultiLanguageServiceCF multiLanguageService = null)
        {
            lock (_syncSortOrders)
            {
                if (globalReferenceService != null)
                {
                    _globalReferenceService = globalReferenceService;
                }
                if(multiLanguageService != null)
                {
                    // Removing before adding keeps repeated Init calls with the same service from
                    // attaching the handler twice, which would queue two recomputations per
                    // change.
                    multiLanguageService.LanguageChanged -= OnLanguageChanged;
                    multiLanguageService.LanguageChanged += OnLanguageChanged;
                }

                // Computes only when the item table is absent, that is on first use or after
                // Clear; the job runs here with the lock already held, which works because C#
                // locks are reentrant.
                if (_alarmItemSortOrders == null)
                {
                    SortThreadPoolJob(null);
                }
            }
        }

        public void Clear()
        {
            lock (_syncSortOrders)
            {
                // Only the item table is dropped; group ranks stay, and GetSortIndex returns 0
                // until Init or a language change rebuilds it.
                _alarmItemSortOrders = null;
            }
        }

        private void SortThreadPoolJob(object unused)
        {
            lock (_syncSortOrders)
            {
                // Group ranks must be stored before items are sorted, because item comparison
                // reads them through CompareGroup.
                var list = GetSortedGroupList();
                CreateItemSortOrder(list);
            }
        }

        /// <summary>
        /// Sorting the groups
        /// </summary>
        /// <returns></returns>
        private IList<IAlarmGroup> GetSortedGroupList()
        {
            var list = GetAlarmGroups();
            // The list arrives already sorted by GetAlarmGroups; this step only records each
            // position as a rank.
            SortAlarmGroups(list);
            return list;
        }


        private void CreateItemSortOrder(IList<IAlarmGroup> list)
        {
            var group = GetAlarmItems(list);
            SortAlarmItems(group);
        }

        private IList<IAlarmGroup> GetAlarmGroups()
        {
            if (AlarmServer == null)
            {
                return new List< IAlarmGroup>();
            }

            // Sorting with this comparer goes through the group comparer, which orders by text and
            // hash code rather than by stored rank.
            var groups = new List<IAlarmGroup>(AlarmServer.AlarmGroups);
            groups.Sort(this);
            return groups;
        }

        private IList<IAlarmItem> GetAlarmItems(IList<IAlarmGroup> list)
        {
            var items = new List<IAlarmItem>();
            foreach (var group in list)
            {
                items.AddRange(group.AlarmItems);
            }
            // Goes through CompareItem, so items end up ordered by the group ranks just stored,
            // then by text within a group.
            items.Sort(this);
            return items;
        }

        private void SortAlarmGroups(IList<IAlarmGroup> list)
        {
            _alarmGroupSortOrders = new Dictionary<Guid, int>();
            for (int index = 0; index < list.Count; index++)
            {
                // Ranks start at 1 so that 0 can mean unranked; a sorted list [A, B, C] gives A→1,
                // B→2, C→3. Dictionary.Add throws if two groups share an Id.
                _alarmGroupSortOrders.Add(list[index].Id, index + 1);
            }
        }

        private void SortAlarmItems(IList<IAlarmItem> list)
        {
            _alarmItemSortOrders = new Dictionary<Guid, int>();
            for (int index = 0; index < list.Count; index++)
            {
                // Same 1-based scheme as the group table; Dictionary.Add throws if two items share
                // an Id.
                _alarmItemSortOrders.Add(list[index].Id, index + 1);
            }
        }

        private int CompareGroup(IAlarmGroup left, IAlarmGroup right)
        {
            // same alarm group
            if (left == right)
            {
                return 0;
            }

            var leftOrderIndex = GetSortIndexOfGroup(left.Id);

            int rightOrderIndex;

            // The right group is looked up only when the left has a rank; rightOrderIndex is read
            // below only when both ranks are nonzero.
            if (leftOrderIndex == 0 || (rightOrderIndex = GetSortIndexOfGroup(right.Id)) == 0)
            {
                // left or right alarm group not sorted
                return CompareGroupBySecondKey(left, right);
            }

            if (leftOrderIndex == rightOrderIndex)
            {
                return 0;
            }
            else if (leftOrderIndex < rightOrderIndex)
            {
                return -1;
            }
            else
            {
                return +1;
            }
        }

        /// <summary>
        /// Compares the group by second key.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        /// </returns>
        private int CompareGroupBySecondKey(IAlarmGroup left, IAlarmGroup right)
        {
            // same alarm group
            if (left == right)
            {
                return 0;
            }
            int result;

            // Text decides first; when it ties, or either text is null or empty, hash codes break
            // the tie.
            if ((result = CompareByValue(left.Text, right.Text)) != 0)
            {
                return result;
            }

            return left.GetHashCode().CompareTo(right.GetHashCode());
        }

        private int CompareItem(IAlarmItem left, IAlarmItem right)
        {
            // same alarm item
            if (left == right)
            {
                return 0;
            }

            int result;

            // Items of different groups are ordered by their groups alone, so all items of one
            // group stay together.
            if ((result = CompareGroup(left.AlarmGroup, right.AlarmGroup)) != 0)
            {
                return result;
            }

            if ((result = CompareByValue(left.Text, right.Text)) != 0)
            {
                return result;
            }

            return left.GetHashCode().CompareTo(right.GetHashCode());
        }

        private int CompareByValue(string a, string b)
        {
            // Null or empty text counts as equal to any text, leaving the decision to the
            // hash-code tie-breaker in the callers.
            if (string.IsNullOrEmpty(a) || string.IsNullOrEmpty(b))
            {
                return 0;
            }
            return _naturalSortCompare.Compare(a, b);
        }

        private int GetSortIndexOfGroup(Guid alarmGroupId)
        {
            int index = 0;
            // Also reached from inside a recomputation that already holds this lock; reentrancy
            // lets the nested lock succeed.
            lock (_syncSortOrders)
            {
                if (_alarmGroupSortOrders != null)
                    _alarmGroupSortOrders.TryGetValue(alarmGroupId, out index);
            }
            return index;
        }

        /// <summary>
        /// Gets the sort index of alarm item.
        /// </summary>
        /// <param name="alarmItemId"></param>
        /// <returns>
        /// Returns 0 if sorting is invalidated.
        /// </returns>
        public int GetSortIndex(Guid alarmItemId)
        {
            int index = 0;
            lock (_syncSortOrders)
            {
                if (_alarmItemSortOrders != null)
                    _alarmItemSortOrders.TryGetValue(alarmItemId, out index);
            }
            return index;
        }

        int IComparer<IAlarmGroup>.Compare(IAlarmGroup left, IAlarmGroup right)
        {
            // Group sorting lands here and uses text order rather than stored ranks, because the
            // ranks are built from the result of this sort.
            return CompareGroupBySecondKey(left, right);
        }

        int IComparer<IAlarmItem>.Compare(IAlarmItem left, IAlarmItem right)
        {
            return CompareItem(left, right);
        }
    }
}
