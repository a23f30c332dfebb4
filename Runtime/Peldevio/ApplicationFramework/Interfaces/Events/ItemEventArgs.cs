/*
 * Generic event data carrying one item of type T, set only in the constructor.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class ItemEventArgs<T> : EventArgs
    {
        public ItemEventArgs(T item)
        {
            Item = item;
        }

        public T Item { get; private set; }
    }
}
