/*
 * Wraps an IBindingList so that its list-change notifications reach subscribers on the thread that
 * owns a given control. Every list, collection and binding operation passes straight to the
 * wrapped list on whatever thread calls it; only the ListChanged event is rerouted. The
 * constructor subscribes to the wrapped list's event, and the handler moves itself onto the
 * control's thread with a blocking Invoke before raising the event again with the proxy as sender.
 * ClearBinding detaches that subscription; until it runs, the wrapped list keeps a reference to
 * the proxy through its event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Common
{
    /// <summary>
    /// This is a Workaround to invoke every call of a BindingList within the context
    /// of the main UI thread. This makes it possible to generate property changed
    /// events on the main thread.
    /// </summary>
    public class BindingListInvokeProxy : IBindingList
    {
        /// <summary>
        /// Neither argument is checked here. The subscription made in this constructor links the
        /// wrapped list back to this proxy until ClearBinding removes it.
        /// </summary>
        public BindingListInvokeProxy(Control control, IBindingList bindingList)
        {
            m_Control = control;
            m_BindingList = bindingList;

            m_BindingList.ListChanged += new ListChangedEventHandler(this.OnBindingListListChanged);
        }

        public void ClearBinding()
        {
            if (m_BindingList == null)
            {
                return;
            }

            // Removing a fresh delegate instance works because delegate equality compares target
            // and method, so it matches the one added in the constructor; a second call finds
            // nothing to remove and does nothing.
            m_BindingList.ListChanged -= new ListChangedEventHandler(OnBindingListListChanged);
        }

        private delegate void OnBindingListListChangedDelegate(object sender, ListChangedEventArgs e);

        /// <summary>
        /// Off the control's thread, this method calls itself again through Control.Invoke, which
        /// blocks the raising thread until the UI thread has run it; on that second pass
        /// InvokeRequired is false and the event is raised.
        /// </summary>
        private void OnBindingListListChanged(object sender, ListChangedEventArgs e)
        {
            if (m_Control.InvokeRequired)
            {
                m_Control.Invoke(new OnBindingListListChangedDelegate(this.OnBindingListListChanged), sender, e);
            }
            else
            {
                InvokeOnListChanged(sender, e);
            }
        }

        /// <summary>
        /// The proxy, not the wrapped list, is passed as sender, so subscribers see the object they
        /// bound to; the incoming sender argument is dropped.
        /// </summary>
        private void InvokeOnListChanged(object sender, ListChangedEventArgs e)
        {
            if (m_ListChanged != null)
            {
                m_ListChanged(this, e);
            }
        }

        private readonly Control m_Control;
        private readonly IBindingList m_BindingList;
        /// <summary>
        /// Holds the subscribers of the proxy's own ListChanged event, kept apart from the
        /// subscribers of the wrapped list.
        /// </summary>
        private ListChangedEventHandler m_ListChanged;

        #region IList Members

        /// <summary>
        /// Changes run on the calling thread; any ListChanged event they cause in the wrapped list
        /// comes back through OnBindingListListChanged and is moved to the control's thread there.
        /// </summary>
        int IList.Add(object value)
        {
            return ((IList)m_BindingList).Add(value);
        }

        void IList.Clear()
        {
            ((IList)m_BindingList).Clear();
        }

        bool IList.Contains(object value)
        {
            return ((IList)m_BindingList).Contains(value);
        }

        int IList.IndexOf(object value)
        {
            return ((IList)m_BindingList).IndexOf(value);
        }

        void IList.Insert(int index, object value)
        {
            ((IList)m_BindingList).Insert(index, value);
        }

        bool IList.IsFixedSize
        {
            get { return ((IList)m_BindingList).IsFixedSize; }
        }

        bool IList.IsReadOnly
        {
            get { return ((IList)m_BindingList).IsReadOnly; }
        }

        void IList.Remove(object value)
        {
            ((IList)m_BindingList).Remove(value);
        }

        void IList.RemoveAt(int index)
        {
            ((IList)m_BindingList).RemoveAt(index);
        }

        object IList.this[int index]
        {
            get { return ((IList)m_BindingList)[index]; }
            set { ((IList)m_BindingList)[index] = value; }
        }

        #endregion

        #region ICollection Members

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)m_BindingList).CopyTo(array, index);
        }

        int ICollection.Count
        {
            get { return ((ICollection)m_BindingList).Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { return ((ICollection)m_BindingList).IsSynchronized; }
        }

        object ICollection.SyncRoot
        {
            get { return ((ICollection)m_BindingList).SyncRoot; }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)m_BindingList).GetEnumerator();
        }

        #endregion

        #region IBindingList Members

        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            m_BindingList.AddIndex(property);
        }

        object IBindingList.AddNew()
        {
            return m_BindingList.AddNew();
        }

        bool IBindingList.AllowEdit
        {
            get { return m_BindingList.AllowEdit; }
        }

        bool IBindingList.AllowNew
        {
            get { return m_BindingList.AllowNew; }
        }

        bool IBindingList.AllowRemove
        {
            get { return m_BindingList.AllowRemove; }
        }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            m_BindingList.ApplySort(property, direction);
        }

        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            return m_BindingList.Find(property, key);
        }

        bool IBindingList.IsSorted
        {
            get { return m_BindingList.IsSorted; }
        }

        /// <summary>
        /// Handlers are stored on the proxy rather than forwarded to the wrapped list, which is
        /// what lets each notification be moved to the control's thread before delivery.
        /// </summary>
        event ListChangedEventHandler IBindingList.ListChanged
        {
            add { m_ListChanged += value; }
            remove
            {
                m_ListChanged -= value;
            }
        }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            m_BindingList.RemoveIndex(property);
        }

        void IBindingList.RemoveSort()
        {
            m_BindingList.RemoveSort();
        }

        ListSortDirection IBindingList.SortDirection
        {
            get { return m_BindingList.SortDirection; }
        }

        PropertyDescriptor IBindingList.SortProperty
        {
            get { return m_BindingList.SortProperty; }
        }

        bool IBindingList.SupportsChangeNotification
        {
            get { return m_BindingList.SupportsChangeNotification; }
        }

        bool IBindingList.SupportsSearching
        {
            get { return m_BindingList.SupportsSearching; }
        }

        bool IBindingList.SupportsSorting
        {
            get { return m_BindingList.SupportsSorting; }
        }
        #endregion
    }
}
