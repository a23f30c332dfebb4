/*
 * Returns a mapped event name for a type's event descriptor, and clears the mapped-event cache.
 */
using System;
using System.ComponentModel;
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IEventMapperService
    {
        string GetMappedEvent(Type objectType, EventDescriptor eventDescriptor);
        void ClearMappedEventCache();
    }
}
