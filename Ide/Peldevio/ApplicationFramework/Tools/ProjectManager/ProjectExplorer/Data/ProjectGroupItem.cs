/*
 * Holds one named group of project view items for the project explorer and keeps it sorted by each
 * item's Text in natural order. Adding an item subscribes to its PropertyChanged, makes the group
 * visible and re-sorts. A later change to an item's Text re-sorts the group again. Removing an
 * item unsubscribes from it, and Dispose unsubscribes from the items still held, so the group
 * stops reacting to their changes.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Data
{
    public class ProjectGroupItem : NotifyPropertyChanged, IProjectGroupItem, IDisposable
    {
        private bool isVisible;
        private bool disposed;
        private string name;
        private string displayName;
        /// <summary>
        /// Items are kept in Text order only through AddItem; adding straight to this collection
        /// skips both the subscription and the sort.
        /// </summary>
        private SortableObservableCollection<IProjectViewItem> items;
        public virtual string Name
        {
            get => name;
            set => name = value;
        }
        public virtual string DisplayName
        {
            get => displayName;
            set => displayName = value;
        }
        public virtual SortableObservableCollection<IProjectViewItem> Items
        {
            get => items;
            set => items = value;
        }

        public ProjectGroupItem()
        {
            Items = new SortableObservableCollection<IProjectViewItem>();
            // The field starts false, so this assignment goes through the setter and raises an
            // IsVisible change notification.
            IsVisible = true;
        }
        public ProjectGroupItem(string name) : this()
        {
            Name = name;
        }
        public virtual bool IsVisible
        {
            get => isVisible;
            set
            {
                // Setting the same value returns early, so unchanged visibility raises no
                // notification.
                if (value == isVisible)
                {
                    return;
                }

                isVisible = value;
                FirePropertyChanged(() => IsVisible);
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void AddItem(IProjectViewItem item)
        {
            Items.Add(item);
            item.PropertyChanged += ItemOnPropertyChanged;

            // A group that was hidden for being empty becomes visible again as soon as it gets an
            // item.
            if (IsVisible == false)
            {
                IsVisible = true;
            }

            SortItems();
        }
        protected virtual void RemoveItem(IProjectViewItem item)
        {
            // Removing an item leaves the others in order, so no re-sort is needed; updating
            // visibility is left to the caller.
            Items.Remove(item);
            item.PropertyChanged -= ItemOnPropertyChanged;
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                foreach (IProjectViewItem item in Items)
                {
                    item.PropertyChanged -= ItemOnPropertyChanged;
                }

                disposed = true;
            }
        }
        private void ItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Text is the sort key, so only a change to it can put the list out of order.
            if (e.PropertyName.Equals("Text"))
            {
                SortItems();
            }
        }
        private void SortItems()
        {
            Items.Sort(a => a.Text, new NaturalSortComparer());
            // The sort happens in place, so the collection itself is announced as changed so that
            // bound views refresh.
            FirePropertyChanged(() => Items);
        }

        string IProjectGroupItem.Name
        {
            get => Name;
            set => Name = value;
        }
        bool IProjectGroupItem.IsVisible
        {
            get => IsVisible;
            set => IsVisible = value;
        }
        SortableObservableCollection<IProjectViewItem> IProjectGroupItem.Items => Items;
        void IProjectGroupItem.AddItem(IProjectViewItem item)
        {
            AddItem(item);
        }
        void IProjectGroupItem.RemoveItem(IProjectViewItem item)
        {
            RemoveItem(item);
        }
        void IDisposable.Dispose()
        {
            Dispose();
        }
    }
}
