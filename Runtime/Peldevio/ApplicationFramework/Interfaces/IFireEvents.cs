/*
 * One settable switch that controls whether the implementer raises its events.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IFireEvents
  {
    bool FireEvents { get; set; }
  }
}
