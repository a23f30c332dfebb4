/*
 * Describes a reference whose type is itself a structured type; with no constructor, every
 * property stays at its default until a caller sets it.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Tools.StructuredType.LightweightRepresentation.Implementation
{
    public class StructuredReference : IStructuredReference
    {
        #region IStructuredReference Members

        public IStructuredTypeInfo ReferenceType { get; set; }

        public string Name { get; set; }

        public IAddressDescriptor AddressDescriptor { get; set; }

        public StructuredSourceType SourceType { get; set; }

        #endregion
    }
}
