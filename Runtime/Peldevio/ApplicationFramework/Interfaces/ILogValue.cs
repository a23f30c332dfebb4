/*
 * Storable item that wraps one logged value object.
 */
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface ILogValue : IStorableItem
  {
    object Value { get; set; }
  }
}
