using System.ComponentModel;
using Core.Api.Helper;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITextIDResourceItem : IResourceItem, INotifyPropertyChanged, IProtectableItem, IPublic, IProjectGuid
    {
        /// <summary>
        /// The same uint TextID as in the designer variant ITextIDDesignerResourceItem.
        /// </summary>
        uint TextID { get; set; }
    }
}
