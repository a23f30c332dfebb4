using Peldevio.ApplicationFramework.Interfaces.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
  /// <summary>
  /// Extends the Microsoft <see cref="IBindingList"/> with additional events: 
  /// <see cref="ItemsPropertyChanging"/> and <see cref="ItemDeleting"/> events.
  /// </summary>
  public interface IExtendedBindingList<T> : IList<T>, IBindingList
  {
    /// <summary>
    /// Raised before an item property changes, so handlers see the old value.
    /// </summary>
    event EventHandler<Events.PropertyChangingEventArgs> ItemsPropertyChanging;
    /// <summary>
    /// Raised before removal, while the item is still in the list.
    /// </summary>
    event EventHandler<ItemEventArgs<T>> ItemDeleting;
    /// <summary>
    /// Raised after a property of an item changed.
    /// </summary>
    event EventHandler<ExtendedPropertyChangedEventArgs> ItemsPropertyChanged;
    /// <summary>
    /// Redeclared with new so the typed and untyped Clear resolve to one member.
    /// </summary>
    new void Clear();
    T AddNew();
    /// <summary>
    /// Removes by item; named to avoid clashing with IList.Remove and ICollection&lt;T&gt;.Remove.
    /// </summary>
    void RemoveListItem(T item);
    /// <summary>
    /// Typed indexer hides the object indexer of IList.
    /// </summary>
    new T this[Int32 index] { get; set; }
    new void RemoveAt(int index);
    new int Count { get; }
  }
}
