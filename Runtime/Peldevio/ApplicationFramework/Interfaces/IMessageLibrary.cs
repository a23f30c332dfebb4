/*
 * Root of the message library, which exposes its collection of message groups.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IMessageLibrary
  {
    IMessageGroups Groups { get; }
  }
}
