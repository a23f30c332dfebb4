using System;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Raised before a property of the item changes; a handler may ask to refuse the change.
    /// </summary>
    public interface IPeldevioNotifyPropertyChanging
    {
        event EventHandler<PropertyChangingEventArgs> PropertyChanging;
    }
}
