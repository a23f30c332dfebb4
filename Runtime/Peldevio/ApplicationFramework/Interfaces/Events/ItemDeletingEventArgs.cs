/*
 * Event data that carries one item of any type, set once in the constructor and read-only
 * afterwards.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class ItemDeletingEventArgs<T> : EventArgs
    {
        public ItemDeletingEventArgs(T item)
        {
            Item = item;
        }

        public T Item
        {
            get;
            private set;
        }
    }
}
