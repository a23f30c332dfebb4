using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Common.Collections
{
    /// <summary>
    /// Observable Collection can be used to bound to a list of IPropertyChangedNotifier type.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class NotifiableCollection<T> :
        Collection<T>, INotifyPropertyChanged where T : class, INotifyPropertyChanged
    {
        #region data members
        private readonly NotifyPropertyChangedHelperCF propertyChangedHelper;

        private event EventHandler<ObjectEventArgs<T>> itemAdded;

        private event EventHandler<ObjectEventArgs<T>> itemRemoved;

        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="NotifiableCollection&lt;T&gt;" /> class.
        /// </summary>
        public NotifiableCollection()
        {
            propertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotifiableCollection&lt;T&gt;" /> class.
        /// </summary>
        /// <param name="list">List to initialize the collection.</param>
        public NotifiableCollection(IList<T> list)
            : base(list)
        {
            propertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
        }

        #endregion

        #region protected members

        /// <summary>
        /// Inserts item to a Collection.
        /// </summary>
        /// <param name="index">Index to insert item.</param>
        /// <param name="item">Item to insert.</param>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            SubscribePropertyChangedNotifier(item);
            OnNotifiableItemInserted(item);
        }

        /// <summary>
        /// Removes item to a Collection.
        /// </summary>
        /// <param name="index">Index from which to remove item.</param>
        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            UnsubscribePropertyChangedNotifier(item);
            OnNotifiableItemRemoved(item);
        }

        /// <summary>
        /// Clears collection.
        /// </summary>
        protected override void ClearItems()
        {
            for (var i = Count - 1; i >= 0; i--)
            {
                RemoveItem(i);
            }
        }
        #endregion

        #region private members
        private void SubscribePropertyChangedNotifier(T item)
        {
            item.PropertyChanged += OnChildPropertyChanged;
        } 

        private void UnsubscribePropertyChangedNotifier(T item)
        {
            item.PropertyChanged -= OnChildPropertyChanged;
        }

        /// <summary>
        /// Handle property changes of the items within the collection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnChildPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            propertyChangedHelper.FirePropertyChanged(sender, e);
        }

        /// <summary>
        /// Invoke the <see cref="ItemAdded"/> event for the notifiable item inserted.
        /// </summary>
        /// <param name="item"> The item inserted into the notifiable collection. </param>
        private void OnNotifiableItemInserted(T item)
        {
            if (itemAdded == null) return;

            itemAdded(this, new ObjectEventArgs<T>(item));
        }

        /// <summary>
        /// Invoke the <see cref="ItemRemoved"/> event for the notifiable item removed.
        /// </summary>
        /// <param name="item">The item removed from the notifiable collection </param>
        private void OnNotifiableItemRemoved(T item)
        {
            if (itemRemoved == null) return;

            itemRemoved(this, new ObjectEventArgs<T>(item));
        }

        #endregion
        
        #region public members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                propertyChangedHelper.PropertyChanged += value;
            }
            remove
            {
                propertyChangedHelper.PropertyChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when an item is added.
        /// </summary>
        public event EventHandler<ObjectEventArgs<T>> ItemAdded
        {
            add
            {
                itemAdded += value;
            }
            remove
            {
                itemAdded -= value;
            }
        }

        /// <summary>
        /// Occurs when an item is removed.
        /// </summary>
        public event EventHandler<ObjectEventArgs<T>> ItemRemoved
        {
            add
            {
                itemRemoved += value;
            }
            remove
            {
                itemRemoved -= value;
            }
        }
        
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }
        #endregion
    }
}
