/*
 * Read-only lookup of T values by instance name.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IInstanceIndexer<T>
  {
    T this[string instanceName] { get; }
  }
}
