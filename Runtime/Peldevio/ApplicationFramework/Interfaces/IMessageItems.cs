/*
 * Assigns a unique name to the given message item.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IMessageItems
  {
    void SetUniqueName(IMessageItem messageItem);
  }
}
