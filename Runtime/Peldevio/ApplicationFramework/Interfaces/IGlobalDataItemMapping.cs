using Core.Api.DataSource;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The member of a structured tag that a global data item is initialized from: its name,
    /// address, access right and sub-items.
    /// </summary>
    public interface IGlobalDataItemMapping : IName
    {
        AccessRights AccessRight { get; }

        IExtendedBindingList<IGlobalDataSubItem> GlobalDataSubItems { get; }

        IAddressDescriptor AddressDescriptor { get; }
    }
}
