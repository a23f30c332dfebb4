/*
 * Binding list of alarm event lights whose indexer, IndexOf and Insert are typed to
 * IAlarmEventLight instead of object, with RemoveAt redeclared.
 */
using System.Collections;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IEventList : IList, IBindingList, IRaiseItemChangedEvents
  {
    new IAlarmEventLight this[int index] { get; set; }
    int IndexOf(IAlarmEventLight item);
    void Insert(int index, IAlarmEventLight item);
    void RemoveAt(int index);
  }
}
