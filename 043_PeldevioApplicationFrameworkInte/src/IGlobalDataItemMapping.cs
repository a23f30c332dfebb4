using Core.Api.DataSource;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The member of a structured tag that a global data item is initialized from: its access
    /// right and its sub-items.
    /// </summary>
    public interface IGlobalDataItemMapping
    {
        AccessRights AccessRight { get; }

        IExtendedBindingList<IGlobalDataSubItem> GlobalDataSubItems { get; }
    }
}
