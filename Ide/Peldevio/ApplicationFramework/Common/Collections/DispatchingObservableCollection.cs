/*
 * An ObservableCollection whose mutations are carried out on the thread of one Dispatcher, so its
 * change notifications reach bound views on that thread. Each override asks CheckAccess first. On
 * the dispatcher's thread it calls the base method. On any other thread it synchronously Invokes
 * itself on the dispatcher at DataBind priority, through a private delegate type that matches its
 * signature. The re-entered call then passes CheckAccess and takes the base path, and the calling
 * thread blocks until the change is done.
 */
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace Peldevio.ApplicationFramework.Common.Collections
{
    public class DispatchingObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// The dispatcher that every overridden mutation is checked against and marshalled to.
        /// </summary>
        private readonly Dispatcher _dispatcher;

        public DispatchingObservableCollection(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        protected override void SetItem(int index, T item)
        {
            if (_dispatcher.CheckAccess())
            {
                base.SetItem(index, item);
            }
            else
            {
                // The delegate points back at this override, so on the dispatcher thread
                // CheckAccess succeeds and base.SetItem runs; index and item are passed through as
                // Invoke arguments.
                _dispatcher.Invoke(DispatcherPriority.DataBind, new SetItemCallback(this.SetItem), index, item);
            }
        }

        protected override void RemoveItem(int index)
        {
            if (_dispatcher.CheckAccess())
            {
                base.RemoveItem(index);
            }
            else
            {
                _dispatcher.Invoke(DispatcherPriority.DataBind, new RemoveItemCallback(this.RemoveItem), index);
            }
        }

        protected override void ClearItems()
        {
            if (_dispatcher.CheckAccess())
            {
                base.ClearItems();
            }
            else
            {
                // ClearItems takes no arguments, so only the priority and the delegate are passed.
                _dispatcher.Invoke(DispatcherPriority.DataBind, new ClearItemsCallback(this.ClearItems));
            }
        }

        protected override void InsertItem(int index, T item)
        {
            if (_dispatcher.CheckAccess())
            {
                base.InsertItem(index, item);
            }
            else
            {
                _dispatcher.Invoke(DispatcherPriority.DataBind, new InsertItemCallback(this.InsertItem), index, item);
            }
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            if (_dispatcher.CheckAccess())
            {
                base.MoveItem(oldIndex, newIndex);
            }
            else
            {
                _dispatcher.Invoke(DispatcherPriority.DataBind, new MoveItemCallback(this.MoveItem), oldIndex, newIndex);
            }
        }

        /// <summary>
        /// These delegate types give Dispatcher.Invoke a concrete delegate for each overridden
        /// signature, one per override.
        /// </summary>
        private delegate void ClearItemsCallback();

        private delegate void InsertItemCallback(int index, T item);

        private delegate void MoveItemCallback(int oldIndex, int newIndex);

        private delegate void RemoveItemCallback(int index);

        private delegate void SetItemCallback(int index, T item);
    }
}
