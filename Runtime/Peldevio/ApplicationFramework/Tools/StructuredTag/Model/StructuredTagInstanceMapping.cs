/*
 * Describes a structured tag instance mapping: a name, a structured type name, an address
 * descriptor, and two child lists of global data item mappings and nested structured tag mappings.
 * Each list is given an adding handler that supplies new elements. Nested tags come as fresh empty
 * instances, and data items come from a factory looked up in the service container. Interface
 * members forward to the public properties, and the sub-items view merges both lists into one new
 * collection.
 */
using System.Collections;
using System.ComponentModel;
using System.Linq;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
using Peldevio.ApplicationFramework.Interfaces.StructuredType;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Model;

/// <summary>
/// The converter is named by an assembly-qualified string, so this assembly needs no compile-time
/// reference to the assembly holding it.
/// </summary>
[PeldevioTypeConverter("Peldevio.ApplicationFramework.Tools.StructuredTag.Model.TypeConverters.StructuredTagInstanceMappingTypeConverter, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
public class StructuredTagInstanceMapping : IStructuredTagInstanceMapping, IStructuredTypeReference, IName,
    IAddressDescripted, ISubItemsBase
{
    private string name;
    private string typeName;
    private IAddressDescriptor addressDescriptor;
    /// <summary>
    /// Both lists are readonly and created once in the constructor; callers change their contents,
    /// never the references.
    /// </summary>
    private readonly IExtendedBindingList<IGlobalDataItemMapping> globalDataItemMappings;
    private readonly IExtendedBindingList<IStructuredTagInstanceMapping> structuredTagMappings;

    public StructuredTagInstanceMapping()
    {
        // The adding handlers set AddingNewEventArgs.NewObject, supplying concrete elements for
        // lists whose element types are interfaces.
        globalDataItemMappings = new ExtendedBindingList<IGlobalDataItemMapping>(OnGlobalDataItemMappingAdding);
        structuredTagMappings =
            new ExtendedBindingList<IStructuredTagInstanceMapping>(OnStructuredTagMappingAdding);
    }

    /// <summary>
    /// Only the name is set; type name and address descriptor stay null and both lists start empty.
    /// </summary>
    public StructuredTagInstanceMapping(string name) : this()
    {
        Name = name;
    }


    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
    public string Name
    {
        get => name;
        set => name = value;
    }

    /// <inheritdoc />
    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
    [ForceProjectSerialization]
    public string TypeName
    {
        get => typeName;
        set => typeName = value;
    }

    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
    [ForceProjectSerialization]
    [DefaultValue(null)]
    public IAddressDescriptor AddressDescriptor
    {
        get => addressDescriptor;
        set => addressDescriptor = value;
    }

    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Nested)]
    public IExtendedBindingList<IGlobalDataItemMapping> GlobalDataItemMappings => globalDataItemMappings;

    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Nested)]
    public IExtendedBindingList<IStructuredTagInstanceMapping> StructuredTagMappings => structuredTagMappings;

    private void OnStructuredTagMappingAdding(object sender, AddingNewEventArgs e)
    {
        // A new nested mapping starts with no name, type, address or children.
        e.NewObject = new StructuredTagInstanceMapping();
    }

    private void OnGlobalDataItemMappingAdding(object sender, AddingNewEventArgs e)
    {
        // The factory is looked up on every add, so it has to be registered before any element is
        // added to this list.
        var globalDataItemMappingFactory = ServiceContainerCF.GetService<IGlobalDataItemMappingFactory>();
        e.NewObject = globalDataItemMappingFactory.CreateNew();
    }

    /// <summary>
    /// Data item mappings come first, then nested tag mappings; a new list is built on each read,
    /// so changes to it do not reach the binding lists.
    /// </summary>
    ICollection ISubItemsBase.Items =>
        GlobalDataItemMappings.OfType<object>().Concat(StructuredTagMappings.OfType<object>()).ToList();

    IAddressDescriptor IAddressDescripted.AddressDescriptor
    {
        get => AddressDescriptor;
        set => AddressDescriptor = value;
    }

    IExtendedBindingList<IGlobalDataItemMapping> IStructuredTagInstanceMapping.GlobalDataItemMappings =>
        GlobalDataItemMappings;

    IExtendedBindingList<IStructuredTagInstanceMapping> IStructuredTagInstanceMapping.StructuredTagMappings =>
        StructuredTagMappings;

    string IName.Name
    {
        get => Name;
        set => Name = value;
    }

    string IStructuredTypeReference.TypeName
    {
        get => TypeName;
        set => TypeName = value;
    }
}
