using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces.CachedDataItem
{
    /// <summary>
    /// Keeps cached tags alive while a user of them needs them.
    /// </summary>
    public interface ILifetimeContext
    {
        event EventHandler<ItemsReleasedEventArgs> ItemsReleased;

        bool KeepItemAlive(string tagName);

        void ItemsAccessed(IEnumerable<string> tagNames);

        bool HasAnyItems { get; }

        bool HasCaredForItems { get; }

        void ReleaseAllItems();
    }
}
