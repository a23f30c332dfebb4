using Core.Api.DataSource;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Model;

/// <summary>
/// A member of a structured tag instance as the runtime holds it: its name, address, access right
/// and the sub-items that the global data item of the member is initialized from.
/// </summary>
public class GlobalDataItemMappingCF : IGlobalDataItemMapping, IAddressDescripted
{
    private readonly IExtendedBindingList<IGlobalDataSubItem> globalDataSubItems = new ExtendedBindingList<IGlobalDataSubItem>();

    public GlobalDataItemMappingCF()
    {
    }

    public GlobalDataItemMappingCF(string name) : this()
    {
        Name = name;
    }

    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
    public string Name { get; set; }

    public AccessRights AccessRight { get; set; }

    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
    [ForceProjectSerialization]
    public IAddressDescriptor AddressDescriptor { get; set; }

    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Nested)]
    public IExtendedBindingList<IGlobalDataSubItem> GlobalDataSubItems => globalDataSubItems;
}
