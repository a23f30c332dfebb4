/*
 * Message text tied to an integer range from start to end value, with a name, a display name and a
 * group.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IMessageItem : IComponent, INotifyPropertyChanged
  {
    string Message { get; set; }

    int StartValue { get; set; }

    int EndValue { get; set; }

    string Name { get; set; }

    string DisplayName { get; set; }

    string GroupName { get; }
  }
}
