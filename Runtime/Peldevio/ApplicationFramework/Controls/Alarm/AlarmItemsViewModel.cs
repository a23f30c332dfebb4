using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Utilities.Threading;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Alarm
{
    /// <summary>
    /// Represents a ViewModel, which encapsulates logic to create a collection of filtered, sorted (according to a configured property value) bindable AlarmItemWrapper objects.
    /// Designed to be an adapter for the IAlarmServer interface.
    /// </summary>
    public class AlarmItemsViewModel : IDisposable, INotifyPropertyChanged
    {
        public const string IAlarmNamePropertyName = "DisplayName";
        public const string IAlarmGroupNamePropertyName = "GroupName";
        public const string IAlarmIsEnabledPropertyName = "IsEnabledItem";
        public const string IAlarmTextNamePropertyName = "Text";
        public const string IAlarmItemEnabledTimePropertyName = "ItemEnabledTime";
        public const string IAlarmItemDisabledTimePropertyName = "ItemDisabledTime";
        public const string DisabledAlarmCountName = "DisabledAlarmItemCount";
        public const string FilteredAlarmItemsName = "FilteredAlarmItems";
        public const string ShowOnlyDisabledAlarmItemsName = "ShowOnlyDisabledAlarmItems";

        protected readonly Action<Action> InvokeFunc;
        private readonly IAlarmServer alarmServer;

        private bool showOnlyDisabledItems;
        private bool muteAutoPersisting;
        private string sortName;
        private string filterString;
        private ListSortDirection sortDirection;

        private List<AlarmItemWrapper> filteredList;
        private List<AlarmItemWrapper> allAlarmItems;
        private object viewerTemplate;

        /// <summary>
        /// Gets the <see cref="AlarmItemWrapper"/> items filtered and sorted.
        /// </summary>
        public IList<AlarmItemWrapper> FilteredAlarmItems
        {
            get { return this.filteredList; }
        }

        /// <summary>
        /// Gets the <see cref="AlarmItemWrapper"/> items as they come out of the server, without any added filtering and sorting functionality.
        /// </summary>
        public List<AlarmItemWrapper> AllAlarmItems
        {
            get { return this.allAlarmItems; }
            private set { this.allAlarmItems = value; }
        }

        public int DisabledAlarmItemCount
        {
            get
            {
                return this.AllAlarmItems.Count(x => !x.IsEnabledItem);
            }
        }

        public int AllAlarmItemCount
        {
            get { return this.AllAlarmItems.Count; }
        }

        /// <summary>
        /// Gets or sets the associated Viewer.
        /// </summary>
        public object ViewerTemplate
        {
            get
            {
                return this.viewerTemplate;
            }

            set
            {
                this.viewerTemplate = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show only the disabled alarm items.
        /// </summary>
        public bool ShowOnlyDisabledAlarmItems
        {
            get
            {
                return this.showOnlyDisabledItems;
            }

            set
            {
                if (this.showOnlyDisabledItems == value)
                {
                    return;
                }

                this.showOnlyDisabledItems = value;
                this.Sync(true);
                this.PropertyChanged.Fire(this, new PropertyChangedEventArgs(ShowOnlyDisabledAlarmItemsName));
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="string"/>, by which to filter the collection.
        /// </summary>
        public string FilterString
        {
            get
            {
                return this.filterString;
            }

            set
            {
                if (this.filterString == value)
                {
                    return;
                }

                this.filterString = value;
                this.Sync(true);
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="string"/>, which represents the name of the property, by which to sort the shown collection.
        /// </summary>
        public string SortPropertyName
        {
            get
            {
                return this.sortName;
            }

            set
            {
                if (this.sortName == value)
                {
                    return;
                }

                this.sortName = value;
                this.Sync(true);
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="ListSortDirection"/> value, which represents the direction by which to sort the collection.
        /// </summary>
        public ListSortDirection SortDirection
        {
            get
            {
                return this.sortDirection;
            }

            set
            {
                if (this.sortDirection == value)
                {
                    return;
                }

                this.sortDirection = value;
                this.Sync(true);
            }
        }

        /// <summary>
        /// Creates a new AlarmItemsViewModel object, the source is the IAlarmServerObject.
        /// </summary>
        /// <param name="invokeFunc">An <see cref="Action{Action}"/>, that will be used when updating an instance of this class, to invoke updates to the collection in the parent toolkit, so that cross thread issues are avoided.</param>
        /// <param name="viewerTemplate">The viewer template.</param>
        public AlarmItemsViewModel(object viewerTemplate, Action<Action> invokeFunc)
            : this(viewerTemplate, invokeFunc, null, GetAlarmServer())
        {
        }

        /// <summary>
        /// Creates a new AlarmItemsViewModel object with a fixed collection of AlarmItemWrappers.
        /// </summary>
        /// <param name="invokeFunc">An <see cref="Action{Action}"/>, that will be used when updating an instance of this class, to invoke updates to the collection in the parent toolkit, so that cross thread issues are avoided.</param>
        /// <param name="viewerTemplate">The viewer template.</param>
        /// <param name="alarmItems">The alarm items.</param>
        /// <param name="alarmServer">The alarm server.</param>
        public AlarmItemsViewModel(object viewerTemplate, Action<Action> invokeFunc, List<AlarmItemWrapper> alarmItems, IAlarmServer alarmServer)
        {
            this.alarmServer = alarmServer;
            this.muteAutoPersisting = false;
            this.showOnlyDisabledItems = false;

            this.ViewerTemplate = viewerTemplate;         
            this.sortName = String.Empty;
            this.filterString = String.Empty;
            this.sortDirection = ListSortDirection.Ascending;

            this.InvokeFunc = invokeFunc;           
            this.AllAlarmItems = alarmItems ?? this.CreateAlarmItemsCollection();

            this.Sync(false);
            this.SubscribeToAlarmItemEvents();
        }

        private List<AlarmItemWrapper> filteredAlarmItems
        {
            get
            {
                return this.filteredList;
            }

            set
            {
                if (value == this.filteredList)
                {
                    return;
                }

                this.filteredList = value;
                this.PropertyChanged.Fire(this, new PropertyChangedEventArgs(FilteredAlarmItemsName));
            }
        }

        /// <summary>
        /// Forces the release of all event handlers that have been connected to backing up <see cref="AlarmItemWrapper"/> objects and disposing those objects.
        /// </summary>
        public void Dispose()
        {
            this.UnSubscribeFromAlarmItemEvents();
        }

        private void Sync(bool notify)
        {
            if (notify && this.InvokeFunc != null)
            {
                AlarmItemsViewModel.Sync(this.AllAlarmItems, this.FilterString, this.ShowOnlyDisabledAlarmItems, this.SortPropertyName, this.SortDirection, x => this.InvokeFunc(() => this.filteredAlarmItems = x));
            }
            else
            {
                this.filteredAlarmItems = AlarmItemsViewModel.FilterAndSortList(this.AllAlarmItems, this.FilterString, this.ShowOnlyDisabledAlarmItems, this.SortPropertyName, this.SortDirection);
            }
        }

        private void UnSubscribeFromAlarmItemEvents()
        {
            foreach (AlarmItemWrapper alarmItem in this.AllAlarmItems)
            {
                alarmItem.PropertyChanged -= this.AlarmItemPropertyChanged;
                alarmItem.Dispose();
            }
        }

        private void SubscribeToAlarmItemEvents()
        {
            foreach (AlarmItemWrapper alarmItem in this.AllAlarmItems)
            {
                alarmItem.PropertyChanged += this.AlarmItemPropertyChanged;
            }
        }

        private void AlarmItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != IAlarmIsEnabledPropertyName || this.muteAutoPersisting)
            {
                return;
            }

            this.PropertyChanged.Fire(this, new PropertyChangedEventArgs(DisabledAlarmCountName));

            // invoke update to be executed in the parent UI thread
            if (this.ShowOnlyDisabledAlarmItems)
            {
                this.Sync(true);
            }
        }

        private static void Sync(List<AlarmItemWrapper> items, string filterString, bool showOnlyDisabledAlarmItems, string sortPropertyName, ListSortDirection sortDirection, Action<List<AlarmItemWrapper>> invokeAction)
        {
            List<AlarmItemWrapper> list = null;
            Task task = new Task(() => list = AlarmItemsViewModel.FilterAndSortList(items, filterString, showOnlyDisabledAlarmItems, sortPropertyName, sortDirection));

            // invoke an action to be executed with an updated list in parent ui thread
            task.ContinueWith(x => invokeAction(list));
            task.Start();
        }

        private static List<AlarmItemWrapper> FilterAndSortList(List<AlarmItemWrapper> items, string filterString, bool showOnlyDisabledAlarmItems, string sortPropertyName, ListSortDirection sortDirection)
        {
            List<AlarmItemWrapper> list = AlarmItemsViewModel.FilterItems(items, filterString, showOnlyDisabledAlarmItems);

            AlarmItemsViewModel.Sort(list, sortPropertyName, sortDirection);

            return list;
        }

        private static List<AlarmItemWrapper> FilterItems(List<AlarmItemWrapper> items, string filterString, bool showOnlyDisabledAlarmItems)
        {
            bool processedList = false;

            // do filtering
            if (!String.IsNullOrEmpty(filterString))
            {
                items = items.Where(x => x.DisplayName.IndexOf(filterString, StringComparison.CurrentCultureIgnoreCase) >= 0 || x.GroupName.IndexOf(filterString, StringComparison.CurrentCultureIgnoreCase) >= 0 || x.Text.IndexOf(filterString, StringComparison.CurrentCultureIgnoreCase) >= 0).ToList();
                processedList = true;
            }

            if (showOnlyDisabledAlarmItems)
            {
                items = items.Where(x => !x.IsEnabledItem).ToList();
                processedList = true;
            }

            if (!processedList)
            {
                items = items.ToList();
            }

            return items;
        }

        private static void Sort(List<AlarmItemWrapper> items, string sortPropertyName, ListSortDirection sortDirection)
        {
            PropertyDescriptor property = TypeDescriptor.GetProperties(typeof(AlarmItemWrapper)).Find(sortPropertyName, true);

            if (items.Count == 0 || property == null)
            {
                return;
            }

            PropertyComparer<AlarmItemWrapper> comparer = new PropertyComparer<AlarmItemWrapper>(property, sortDirection);
            items.Sort(comparer);
        }

        private List<AlarmItemWrapper> CreateAlarmItemsCollection()
        {
            List<AlarmItemWrapper> items = new List<AlarmItemWrapper>();

            foreach (IAlarmGroup alarmGroup in this.alarmServer.AlarmGroups)
            {
                if (alarmGroup == null || alarmGroup.AlarmItems == null)
                {
                    continue;
                }

                items.AddRange(alarmGroup.AlarmItems.Select(o => new AlarmItemWrapper(o)));
            }

            return items;
        }

        /// <summary>
        /// Persists the alarm item entries to storage.
        /// </summary>
        public void PersistAlarmItemEntriesToStorage()
        {
            this.alarmServer.PersistAlarmItemEntriesToStorage();
        }

        /// <summary>
        /// Sets the enabled state of implemented AlarmItemWrappers, which represent the AlarmItems underlying the AlarmGroups object of the IAlarmServer object.
        /// </summary>
        /// <param name="newState">if set to <c>true</c>, the items will be enabled; otherwise they will be disabled.</param>
        public void SetAllAlarmItemsEnabledState(bool newState)
        {
            this.SetAlarmItemsEnableState(this.AllAlarmItems, newState);
        }

        /// <summary>
        /// Sets the enabled state for the specified Enumerable of AlarmItemWrapper objects.
        /// </summary>
        /// <param name="items">An enumberable collection of items to set state for.</param>
        /// <param name="newState">if set to <c>true</c>, then each item will be enabled; otherwise each item will be disabled.</param>
        public void SetAlarmItemsEnableState(IEnumerable<AlarmItemWrapper> items, bool newState)
        {
            try
            {
                this.alarmServer.AlarmItemRepository.AutomaticallyPersistToStorage = false;
                this.muteAutoPersisting = true;

                foreach (AlarmItemWrapper item in items)
                {
                    item.IsEnabledItem = newState;
                }

                this.PersistAlarmItemEntriesToStorage();
            }
            finally
            {
                this.muteAutoPersisting = false;
                this.alarmServer.AlarmItemRepository.AutomaticallyPersistToStorage = true;
            }

            this.PropertyChanged.Fire(this, new PropertyChangedEventArgs(DisabledAlarmCountName));
            this.Sync(true);
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private static IAlarmServer GetAlarmServer()
        {
            return Core.Api.Service.ServiceContainerCF.GetService<Core.Api.GlobalReference.IGlobalReferenceService>().GetObject<IAlarmServer>(Peldevio.ApplicationFramework.Common.Constants.ApplicationConstantsCF.AlarmServerReferenceName);
        }
    }
}
