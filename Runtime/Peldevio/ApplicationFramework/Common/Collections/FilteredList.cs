using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Peldevio.ApplicationFramework.LanguageOperations;

namespace Peldevio.ApplicationFramework.Common.Collections
{
    /// <summary>
    /// A replacement for the inbuilt .NET List class; it should be functionally equivalent but allow filtering on the underlying list.
    /// </summary>
    /// <typeparam name="T">The type of elements stored in the list.</typeparam>
    public class FilteredList<T> : IBindingList, IList, ITypedList, IEnumerable<T> where T : class
    {
        #region Declarations

        /// <summary>
        /// The set of properties that can be displayed on this type of list
        /// </summary>
        protected static PropertyDescriptorCollection m_PropertyDescriptors;

        /// <summary>
        /// The underlying, fully populated list of elements
        /// </summary>
        private readonly BindingList<T> _fullList;

        /// <summary>
        /// The filtered list that is actually shown to anyone using an instance of this class
        /// </summary>
        private List<T> _cachedList;

        /// <summary>
        /// Event to be signaled on any change in the underlying rows (due to bubbling)
        /// </summary>
        private ListChangedEventHandler _listChanged;

        /// <summary>
        /// The filter function
        /// </summary>
        private readonly Func<T, bool> _filter;
        #endregion

        #region Events

        /// <summary>
        /// Raised when the list changes
        /// </summary>
        public event ListChangedEventHandler ListChanged
        {
            add
            {
                _listChanged += value;
            }
            remove
            {
                _listChanged -= value;
            }
        }
        #endregion

        #region Constructors

        static FilteredList()
        {
            m_PropertyDescriptors = TypeDescriptor.GetProperties(typeof(T));
        }

        /// <summary>
        /// Constructor for new instance
        /// </summary>
        /// <param name="fullList"></param>
        /// <param name="filter"></param>
        public FilteredList(BindingList<T> fullList, Func<T, bool> filter)
        {
            _filter = filter;
            ListChanged += OnListChanged;
            _fullList = fullList;
            RefreshCachedList();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Reruns the filter function, building the filtered list ready for binding
        /// </summary>
        public void RefreshCachedList()
        {
            _cachedList = _fullList.Where(_filter).ToList();
        }



        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (_listChanged != null)
            {
                _listChanged(this, e);
            }
        } 
        #endregion

        #region AddControllerPropertyDescriptors
        /// <summary>
        /// Return the contents of the property accesor collection: MyBase.System.ComponentModel.ITypedList.GetItemProperties
        /// </summary>
        /// <param name="listAccessors"></param>
        /// <returns></returns>
        protected virtual PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            return AddControllerPropertyDescriptors(m_PropertyDescriptors);
        }
        /// <summary>
        /// Add/Remove/Swap items in the Property Descriptors in the collection passed in to
        /// build the collection that is returned from the GetItemProperties method.
        /// </summary>
        /// <param name="propertyDescriptors">The collection of Property Descriptors that needs
        /// to be modified before it is returned from the GetItemProperties method.</param>
        /// <returns>A new PropertyDescriptorCollection instance with the modified property descriptors.</returns>
        /// <remarks>If don't want to change anything then we can just return the
        /// base.GetItemProperties(listAccessors) from the GetItemProperties method.</remarks>
        protected virtual PropertyDescriptorCollection AddControllerPropertyDescriptors(PropertyDescriptorCollection propertyDescriptors)
        {
            return new PropertyDescriptorCollection(propertyDescriptors.OfType<PropertyDescriptor>().ToArray());
        }
        #endregion

        #region GetListName
        /// <summary>
        /// Provide access to MyBase.ITypedList.GetListName
        /// </summary>
        /// <param name="listAccessors">array of System.ComponentModel.PropertyDescriptor objects to find in the collection as bindable. This can be a null reference (Nothing in Visual Basic).</param>
        /// <returns>The name of the list.</returns>
        protected virtual string GetListName(PropertyDescriptor[] listAccessors)
        {
            return typeof(FilteredList<T>).Name;
        }
        #endregion

        #region Collection Interface Implementation
        /// <summary>
        /// Copy the items into a regular array
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        public void CopyTo(Array array, int index)
        {
            ((ICollection)_fullList).CopyTo(array, index);
        }

        /// <summary>
        /// The number of elements currently filtered
        /// </summary>
        public int Count
        {
            get
            {
                return _cachedList.Count;
            }
        }
        /// <summary>
        /// Implementation of ICollection.SyncRoot
        /// </summary>
        public object SyncRoot
        {
            get
            {
                return ((ICollection)_fullList).SyncRoot;
            }
        }
        /// <summary>
        /// Is this collection synchronized?
        /// </summary>
        public bool IsSynchronized
        {
            get
            {
                return ((ICollection)_fullList).IsSynchronized;
            }
        }
        #endregion

        #region IList Members
        /// <summary>
        /// Add a new element
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Add(object value)
        {
            int result = ((IList)_fullList).Add(value);

            RefreshCachedList();
            return result;
        }
        /// <summary>
        /// Does this collection contain the specified element?
        /// </summary>
        /// <remarks>Warning: This does NOT use the filtered list, so will return true if the element is in the full list but not in the filtered list</remarks>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Contains(object value)
        {
            return _fullList.Contains((T)value);
        }
        /// <summary>
        /// Clear everything
        /// </summary>
        public void Clear()
        {
            _fullList.Clear();
        }
        /// <summary>
        /// Return the index of the specified element
        /// </summary>
        /// <remarks>The filtered list is rebuilt first and the index returned is the index in the filtered list</remarks>
        /// <param name="value"></param>
        /// <returns></returns>
        public int IndexOf(object value)
        {
            RefreshCachedList();
            for(int i = 0; i < Count; i++)
            {
                if(this[i] == value)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Insert an element at an index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void Insert(int index, object value)
        {
            ((IList)_fullList).Insert(index, value);
        }

        /// <summary>
        /// Remove an element
        /// </summary>
        /// <param name="value"></param>
        public void Remove(object value)
        {
            ((IList)_fullList).Remove(value);
        }

        /// <summary>
        /// Remove an element at an index
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            T item = _fullList.SingleOrDefault(x => x.Equals(this[index]));
            if (item == null)
            {
                throw new NullReferenceException
                    (String.Format
                        (RuntimeLocalization.GetString("RUNTIME_FAILURE_COLLECTION_ITEM_REMOVE_NOT_FOUND"), typeof(T).Name));
            }
            _fullList.Remove(item);
            RefreshCachedList();
        }

        /// <summary>
        /// Get or set the value at the specified index
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                this[index] = (T)value;
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the value at the given index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public T this[int index]
        {
            get
            {
                return index < _cachedList.Count ? _cachedList[index] : null;
            }
            set
            {
                _fullList[index] = value;
            }
        }
        /// <summary>
        /// Return the enumerator over the filtered list
        /// </summary>
        /// <returns></returns>
        protected IEnumerator<T> GetEnumerator()
        {
            return _cachedList.GetEnumerator();
        }

        #region IList Members

        /// <summary>
        /// Is this collection read only?
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return ((IList)_fullList).IsReadOnly;
            }
        }
        /// <summary>
        /// Is this collection fixed size?
        /// </summary>
        public bool IsFixedSize
        {
            get
            {
                return ((IList)_fullList).IsFixedSize;
            }
        }
        #endregion

        #region IBindingList methods & properties

        /// <summary>
        /// Handover to inner
        /// </summary>
        /// <returns></returns>
        protected virtual object AddNew()
        {
            return _fullList.AddNew();
        }
        /// <summary>
        /// Function to add an index on a property
        /// </summary>
        /// <param name="property"></param>
        protected virtual void AddIndex(PropertyDescriptor property)
        {
            ((IBindingList)_fullList).AddIndex(property);
        }

        /// <summary>
        /// Apply a sort on the underlying list
        /// </summary>
        /// <param name="property"></param>
        /// <param name="direction"></param>
        protected virtual void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            ((IBindingList)_fullList).ApplySort(property, direction);
        }

        /// <summary>
        /// Find by property and key
        /// </summary>
        /// <param name="property"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected virtual int Find(PropertyDescriptor property, object key)
        {
            return ((IBindingList)_fullList).Find(property, key);
        }
        /// <summary>
        /// Can you add new elements?
        /// </summary>
        protected virtual bool AllowNew
        {
            get
            {
                return _fullList.AllowNew;
            }
        }
        /// <summary>
        /// Can you edit them at a binding level?
        /// </summary>
        protected virtual bool AllowEdit
        {
            get
            {
                return _fullList.AllowEdit;
            }
        }
        /// <summary>
        /// Can you remove them at a binding level?
        /// </summary>
        protected virtual bool AllowRemove
        {
            get
            {
                return _fullList.AllowRemove;
            }
        }
        /// <summary>
        /// Does this handle list change notifications?
        /// </summary>
        protected virtual bool SupportsChangeNotification
        {
            get
            {
                return ((IBindingList)_fullList).SupportsChangeNotification;
            }
        }
        /// <summary>
        /// Define whether you can find in this list
        /// </summary>
        protected virtual bool SupportsSearching
        {
            get
            {
                return ((IBindingList)_fullList).SupportsSearching;
            }
        }
        /// <summary>
        /// Define whether sorting through binding interface supported
        /// </summary>
        protected virtual bool SupportsSorting
        {
            get
            {
                return ((IBindingList)_fullList).SupportsSorting;
            }
        }
        /// <summary>
        /// Is the underlying list sorted?
        /// </summary>
        protected virtual bool IsSorted
        {
            get
            {
                return ((IBindingList)_fullList).IsSorted;
            }
        }
        /// <summary>
        /// Find the current sort property via old binding mechanisms
        /// </summary>
        protected virtual PropertyDescriptor SortProperty
        {
            get
            {
                return ((IBindingList)_fullList).SortProperty;
            }
        }
        /// <summary>
        /// Which way is it sorted?
        /// </summary>
        protected virtual ListSortDirection SortDirection
        {
            get
            {
                return ((IBindingList)_fullList).SortDirection;
            }
        }
        /// <summary>
        /// Remove sort functionality
        /// </summary>
        protected virtual void RemoveSort()
        {
            ((IBindingList)_fullList).RemoveSort();
        }

        /// <summary>
        /// Tidy up
        /// </summary>
        /// <param name="property"></param>
        protected virtual void RemoveIndex(PropertyDescriptor property)
        {
            ((IBindingList)_fullList).RemoveIndex(property);
        }
        /// <summary>
        /// Can you add?
        /// </summary>
        bool IBindingList.AllowNew
        {
            get
            {
                return AllowNew;
            }
        }
        /// <summary>
        /// Can you edit?
        /// </summary>
        bool IBindingList.AllowEdit
        {
            get
            {
                return AllowEdit;
            }
        }
        /// <summary>
        /// Can you remove?
        /// </summary>
        bool IBindingList.AllowRemove
        {
            get
            {
                return AllowRemove;
            }
        }
        /// <summary>
        /// Is it changeable
        /// </summary>
        bool IBindingList.SupportsChangeNotification
        {
            get
            {
                return SupportsChangeNotification;
            }
        }
        /// <summary>
        /// Can you search on it
        /// </summary>
        bool IBindingList.SupportsSearching
        {
            get
            {
                return SupportsSearching;
            }
        }
        /// <summary>
        /// Is it sortable
        /// </summary>
        bool IBindingList.SupportsSorting
        {
            get
            {
                return SupportsSorting;
            }
        }
        /// <summary>
        /// Is it sorted?
        /// </summary>
        bool IBindingList.IsSorted
        {
            get
            {
                return IsSorted;
            }
        }
        /// <summary>
        /// Which property does it use to sort
        /// </summary>
        PropertyDescriptor IBindingList.SortProperty
        {
            get
            {
                return SortProperty;
            }
        }
        /// <summary>
        /// Direction of the sort
        /// </summary>
        ListSortDirection IBindingList.SortDirection
        {
            get
            {
                return SortDirection;
            }
        }
        /// <summary>
        /// Add a new item
        /// </summary>
        /// <returns></returns>
        object IBindingList.AddNew()
        {
            return AddNew();
        }
        /// <summary>
        /// Add an index to a property in the list
        /// </summary>
        /// <param name="property"></param>
        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            AddIndex(property);
        }
        /// <summary>
        /// Hand over to method
        /// </summary>
        /// <param name="property"></param>
        /// <param name="direction"></param>
        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            ApplySort(property, direction);
        }
        /// <summary>
        /// Find the item with the specified property and key values
        /// </summary>
        /// <param name="property"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            return Find(property, key);
        }

        /// <summary>
        /// Remove an index entry
        /// </summary>
        /// <param name="property"></param>
        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            RemoveIndex(property);
        }
        /// <summary>
        /// No more sorting on this list
        /// </summary>
        void IBindingList.RemoveSort()
        {
            RemoveSort();
        }
        /// <summary>
        /// Get the list of item properties for this controller
        /// </summary>
        /// <param name="listAccessors"></param>
        /// <returns></returns>
        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            return GetItemProperties(listAccessors);
        }
        /// <summary>
        /// Get the name of the item properties for this controller list
        /// </summary>
        /// <param name="listAccessors"></param>
        /// <returns></returns>
        string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            return GetListName(listAccessors);
        }

        #endregion

        #region IEnumerable<T> Members

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
