/*
 * Raises events when elements are added, removed, changed or reparented; changes use
 * PropertyChangedEventHandler, the other three ElementEventArgs.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IElementChangeService
    {
        event System.EventHandler<ElementEventArgs> ElementAdded;
        event System.EventHandler<ElementEventArgs> ElementRemoved;
        event PropertyChangedEventHandler ElementChanged;
        event System.EventHandler<ElementEventArgs> ParentChanged;
    }
}
