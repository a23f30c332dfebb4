/*
 * A resource item carrying a settable uint TextID and notifying changes through
 * INotifyPropertyChanged.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITextIDResourceItem : IResourceItem, INotifyPropertyChanged, IProtectableItem, IPublic, IProjectGuid
    {
        uint TextID { get; set; }
    }
}
