using Peldevio.ApplicationFramework.Interfaces.StructuredType;
using Peldevio.ApplicationFramework.Interfaces.Tag;

namespace Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities
{
    /// <summary>
    /// The instance data mapping allows the structured tag being referenced to become a reusable component where only instance specific mappings need to be overridden for a specific instance.
    /// </summary>
    public interface IStructuredTagInstanceMapping : IStructuredTypeReference, IAddressDescripted
    {
        /// <summary>
        /// List of mappings that are overridden for this specific structured tag instance that is being referenced by the IStructuredTagInstance
        /// </summary>
        IExtendedBindingList<IGlobalDataItemMapping> GlobalDataItemMappings { get; }

        /// <summary>
        /// List of structured tag mappings to the structured tags that are contained within the structured tag being referenced.
        /// </summary>
        IExtendedBindingList<IStructuredTagInstanceMapping> StructuredTagMappings { get; }
    }
}
