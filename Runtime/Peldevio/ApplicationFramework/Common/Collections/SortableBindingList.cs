using System;
using System.Collections.Generic;
using System.ComponentModel;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Collections
{
    #region SortableBindingList<T> Class

    /// <summary>
    /// provides a generic collection that supports the sorting, in addition
    /// to the data binding, inherited by the BindingList<T> class.
    /// </summary>
    /// <typeparam name="T">specifies the type of elements in the collection.</typeparam>
    public class SortableBindingList<T> : ExtendedBindingList<T>, ISortableBindingList
    {
        #region Private Declarations
        private static readonly ILog _log = LogManager.GetLogger(typeof(BindingList<T>));

        /// <summary>
        /// specifies whether the list items are sorted.
        /// </summary>
        private bool _isSorted;

        /// <summary>
        /// holds the last sort direction.
        /// </summary>
        private ListSortDirection _sortDirection;

        /// <summary>
        /// holds the last sorting property descriptor.
        /// </summary>
        private PropertyDescriptor _sortProperty;

        #endregion
        #region Constructors

        public SortableBindingList()
        {
        }

        public SortableBindingList(SortableBindingList<T> sortableBindingList)
            :base(sortableBindingList)
        {
        }

        public SortableBindingList(IList<T> sortableBindingList)
            : base(sortableBindingList)
        {
        }

        #endregion
        #region Properties

        protected virtual PropertyDescriptor SortProperty
        {
            get { return _sortProperty; }
            set { _sortProperty = value; }
        }

        protected virtual string SortPropertyName
        {
            get
            {
                if (_sortProperty != null)
                    return _sortProperty.Name;

                return string.Empty;

            }
            set
            {
                _sortProperty = TypeDescriptor.GetProperties(typeof(T))[value];
            }
        }

        #endregion
        #region Methods

        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            ApplySortCore(property, direction);
        }

        public void ApplySort(string propertyName, ListSortDirection direction)
        {
            PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(typeof(T))[propertyName];
            ApplySortCore(propertyDescriptor, direction);
        }

        public void ApplySort()
        {
            ApplySortCore(_sortProperty, _sortDirection);

        }


        #region Overrides

        /// <summary>
        /// Gets a collected or non-collected condition whether the list
        /// items are sorted or not.
        /// </summary>
        protected override bool IsSortedCore
        {
            get { return _isSorted; }
        }

        /// <summary>
        /// Gets a value indicating whether the list supports sorting.
        /// </summary>
        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating the direction of sort.
        /// </summary>
        protected override ListSortDirection SortDirectionCore
        {
            get { return _sortDirection; }
        }

        /// <summary>
        /// Gets the property descriptor that is being used for sorting.
        /// </summary>
        protected override PropertyDescriptor SortPropertyCore
        {
            get { return _sortProperty; }
        }

        /// <summary>
        /// Performs the custom sorting by using the List<T>.Sort() method.
        /// </summary>
        protected override void ApplySortCore(PropertyDescriptor property
            , ListSortDirection direction)
        {
            if (property == null)
                return;

            List<T> unsortedList = Items as List<T>;

            //Apply and set the sort, if items to sort
            if (unsortedList != null)
            {
                try
                {
                    unsortedList.Sort(new PropertyComparer<T>(property, direction));
                }
                catch (Exception ex)
                {
                    _log.Debug(ex.Message);
                    _log.Debug(ex.StackTrace);
                    _log.Debug("ex.InnerException.ToString(): " + (ex.InnerException!= null ? ex.InnerException.ToString() : null));
                    _log.Debug("ex.InnerException.InnerException.ToString(): " + (ex.InnerException != null && ex.InnerException.InnerException != null ? ex.InnerException.InnerException.ToString() : null));
                    return;
                }

                _isSorted = true;

                _sortDirection = direction;
                _sortProperty = property;
            }
            else
                _isSorted = false;
                        
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        /// <summary>
        /// Removes any sort applied with ApplySortCore if
        /// sort is supported.
        /// </summary>
        protected override void RemoveSortCore()
        {
            _isSorted = false;
        }
        #endregion

        #endregion

        #region ISortableBindingList Implementation

        PropertyDescriptor ISortableBindingList.SortProperty
        {
            get { return SortProperty; }
            set { SortProperty = value; }
        }

        string ISortableBindingList.SortPropertyName
        {
            get { return SortPropertyName; }
            set { SortPropertyName = value; }
        }
        

        void ISortableBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            ApplySort(property, direction);
        }

        void ISortableBindingList.ApplySort(string propertyName, ListSortDirection direction)
        {
            ApplySort(propertyName, direction);
        }

        void ISortableBindingList.ApplySort()
        {
            ApplySort();
        }
        #endregion
    }

    #endregion
}
