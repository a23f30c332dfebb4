/*
 * Named group of message items that returns the message item for a numeric value.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IMessageGroup : IComponent, IProtectableItem, IPublic, IProjectGuid
  {
    string Name { get; set; }

    BindingList<IMessageItem> Messages { get; }

    IMessageItem GetMessageItem(double value);
  }
}
