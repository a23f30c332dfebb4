/*
 * A designer resource item keyed by a numeric TextID, with a read-only DefaultText object and
 * change notification through INotifyPropertyChanged.
 */
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITextIDDesignerResourceItem : IDesignerResourceItem, INotifyPropertyChanged, IProtectableItem, IPublic, IProjectGuid
    {
        uint TextID { get; set; }

        object DefaultText { get; }
    }
}
