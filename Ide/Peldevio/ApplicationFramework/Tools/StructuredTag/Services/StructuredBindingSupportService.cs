/*
 * Turns a structured tag path into binding source descriptions for all of its members, and
 * converts those descriptions into address-based binding forms.
 * GetAllFlattenedBindingSourceDescriptions checks the dot path, resolves the structured type
 * reference behind it through the global reference service, and lets the structured type service
 * walk the member hierarchy. A callback builds each member's dotted path from its parent's path.
 * The conversion methods pair source descriptions with address descriptors or binding targets by
 * full name.
 */
namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Services
{
  using Peldevio.ApplicationFramework.Common.Bindings;
  using global::Core.Utilities.Assertion;
  using Peldevio.ApplicationFramework.Controls.Bindings;
  using Peldevio.ApplicationFramework.Controls.OpcClient.Bindings;
  using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services;
  using Peldevio.ApplicationFramework.Interfaces.StructuredType;
  using Peldevio.ApplicationFramework.Interfaces.StructuredType.Services;
  using Peldevio.ApplicationFramework.SignatureInterfaces.Bindings;
  using Peldevio.ApplicationFramework.SignatureInterfaces.Data;
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Core.Api.GlobalReference;
  using Core.Api.Service;
  using Core.Controls.Api.Bindings.DataSources;
  using Core.Controls.Api.Designer;

  using Peldevio.ApplicationFramework.Interfaces;

  /// <summary>
  /// Implementation of <see cref="IStructuredBindingSupportService"/>.
  /// </summary>
  internal class StructuredBindingSupportService : IStructuredBindingSupportService
  {
    /// <summary>
    /// Used by the flattening methods; the address lookups further down fetch their services from
    /// ServiceContainerCF on each call instead.
    /// </summary>
    private readonly IGlobalReferenceService _globalReferenceService;
    private readonly IStructuredTypeService _structuredTypeService;

    /// <summary>
    /// For PeldevioDesignerPropertyGrids that edit the properties of a TagImport member we need to allow all bindable
    /// source paths (dot-notation). Structured Support provides this.
    /// </summary>
    /// <remarks>
    /// Used in Designtime only!
    /// </remarks>
    public StructuredBindingSupportService()
        : this(ServiceContainerCF.GetService<IGlobalReferenceService>(),
               ServiceContainerCF.GetService<IStructuredTypeService>())
    {
      // The double negation asserts that the designer is in design mode.
      Assert.IsFalse(!PeldevioDesignerProperties.IsInDesignMode);
    }

    /// <summary>
    /// Stores the given services as they are, with no null checks.
    /// </summary>
    public StructuredBindingSupportService(IGlobalReferenceService iGlobalReferenceService,
                                           IStructuredTypeService iStructuredTypeService)
    {
      _globalReferenceService = iGlobalReferenceService;
      _structuredTypeService = iStructuredTypeService;
    }

    public IEnumerable<BindingSourceDescription>
      GetAllFlattenedBindingSourceDescriptions(StructuredBindingSourceDescription structuredBindingSourceDescription)
    {
      // Asserts the path has at least two segments and starts with "Tags".
      var onlyValidPartsAlongPath = _SplitByExpectedDotNotation(structuredBindingSourceDescription);
      // The reference is resolved from the full name of the description, not rebuilt from the
      // split segments.
      var rootStructuredType = _GetStructuredTypeReferenceAlongPath(structuredBindingSourceDescription, onlyValidPartsAlongPath);

      return _FlattenStructuredType(onlyValidPartsAlongPath, rootStructuredType);
    }

    private IStructuredTypeReference _GetStructuredTypeReferenceAlongPath(StructuredBindingSourceDescription structuredBindingSourceDescription, string[] onlyValidPartsAlongPath)
    {
      var rootReference = _globalReferenceService.GetObject<IStructuredTypeReference>(structuredBindingSourceDescription.FullName);
      Assert.IsNotNull(rootReference, string.Format("{0} (Path to BindingSourceDescription): {1}", nameof(rootReference), structuredBindingSourceDescription.FullName));
      return rootReference;
    }

    private IEnumerable<BindingSourceDescription> _FlattenStructuredType(string[] onlyValidPartsAlongPath, IStructuredTypeReference structuredTypeReference)
    {
      // Drops the last segment: for "Tags.Motor" the prefix is "Tags", so a member created without
      // a parent description gets the path "Tags.<memberName>".
      var rootMemberPathFromRootTag = string.Join(".", onlyValidPartsAlongPath.Take(onlyValidPartsAlongPath.Length - 1));

      return _structuredTypeService.FlattenHierarchy<BindingSourceDescription>(structuredTypeReference,
                                                     (rootComponent, reference, flattenedMember, parentBindingSourceDescription) =>
                                                     {
                                                       // A structured member takes its name from the
                                                       // reference, which must implement IName, or the cast
                                                       // throws. A primitive member uses the flattened
                                                       // member's own name.
                                                       var memberName = flattenedMember.IsStructured
                                                                          ? ((IName)reference).Name
                                                                          : flattenedMember.Name;
                                                       // Nested paths grow by appending to the parent's
                                                       // name, so a child "Speed" under parent
                                                       // "Tags.Motor.Drive" becomes
                                                       // "Tags.Motor.Drive.Speed".
                                                       var path = parentBindingSourceDescription != null
                                                                    ? parentBindingSourceDescription.Name + "." + memberName
                                                                    : rootMemberPathFromRootTag + "." + memberName;

                                                       // Structured members yield structured descriptions,
                                                       // which can be flattened again. All other members
                                                       // become data item descriptions.
                                                       if (flattenedMember.IsStructured)
                                                       {
                                                         return new StructuredBindingSourceDescription(path);
                                                       }
                                                       return DataItemBindingSourceDescription.Create(path);
                                                     },
                                                     true,
                                                     null);
    }

    private static string[] _SplitByExpectedDotNotation(BindingSourceDescription structuredBindingSourceDescription)
    {
      var onlyValidPartsAlongPath = structuredBindingSourceDescription.FullName.Split('.');
      Assert.IsTrue(onlyValidPartsAlongPath.Length > 1);
      // This is an ordinal, case-sensitive match, so "tags" fails the assertion.
      Assert.IsTrue(onlyValidPartsAlongPath[0].Equals("Tags"));
      return onlyValidPartsAlongPath;
    }

    public IEnumerable<BindingDescription> ConvertToBindingDescriptions(IEnumerable<BindingSourceDescription> bindingSourceDescriptions,
                                                                        IEnumerable<IAddressBindingDescription> addressBindingDescriptions)
    {
      // ToDictionary throws ArgumentException if two source descriptions share a full name. It is
      // built eagerly, before the result is enumerated.
      var lookupByFullName = bindingSourceDescriptions.ToDictionary(x => x.FullName, x => x);

      // The lookup runs lazily during enumeration and throws KeyNotFoundException for any address
      // binding whose source full name is not among the given descriptions.
      return addressBindingDescriptions.Select(x => new
                                               {
                                                 AddressBindingDescription = x,
                                                 BindingSourceDescription = lookupByFullName[x.AddressBindingSourceDescription.FullName]
                                               })
                                       .Select(x => new BindingDescription(x.BindingSourceDescription, x.AddressBindingDescription.Target));
    }

    public IEnumerable<IAddressBindingSourceDescription> ConvertToAddressBindingSourceDescriptions(IEnumerable<BindingSourceDescription> bindingSourceDescriptions)
    {
      // Deferred: each address descriptor is looked up only when the result is enumerated.
      return bindingSourceDescriptions.Select(ToAddressBindingSourceDescription);
    }


    private AddressBindingSourceDescription ToAddressBindingSourceDescription(BindingSourceDescription x)
    {
      return new AddressBindingSourceDescription(x.FullName, GetAddressDescriptorForTag(x.FullName));
    }

    public IAddressDescriptor GetAddressDescriptorForTag(string p)
    {
      // The object found at the path must implement IAddressDescripted, or the cast throws
      // InvalidCastException. A null result fails when AddressDescriptor is read.
      var tag = ServiceContainerCF.GetService<IGlobalReferenceService>().GetObject<object>(p);
      return ((IAddressDescripted)tag).AddressDescriptor;
    }

    public IxAddressDescriptor GetDescriptorForCorrespondingType(string pathToCorrespondingReference)
    {
      // The path must name a structured type reference. The assertion message carries the path so
      // a failed lookup can be traced.
      var structuredTypeReference = ServiceContainerCF.GetService<IGlobalReferenceService>().GetObject<IStructuredTypeReference>(pathToCorrespondingReference);
      Assert.IsNotNull(structuredTypeReference, string.Format("{0} (TagName): {1}", nameof(structuredTypeReference), pathToCorrespondingReference));

      // The reference's TypeName selects the type's root component, whose address descriptor and
      // controller name are wrapped together.
      var structuredTypeRootComponent = ServiceContainerCF.GetService<IStructuredTypeService>().GetType(structuredTypeReference.TypeName);
      return new IxAddressDescriptor(((IAddressDescripted)structuredTypeRootComponent).AddressDescriptor,
                                     structuredTypeRootComponent.ControllerName);
    }
  }
}
