/*
 * Event data that carries the tag names of released items; the sequence is stored as passed and
 * only the constructor sets it.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces.CachedDataItem
{
    public class ItemsReleasedEventArgs : EventArgs
    {
        public ItemsReleasedEventArgs(IEnumerable<string> tagNames)
        {
            TagNames = tagNames;
        }

        public IEnumerable<string> TagNames { get; private set; }
    }
}
