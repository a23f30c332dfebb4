/*
 * Holds the description of one primitive-typed reference: its name, data type, address descriptor,
 * source type and access rights.
 */
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Tools.StructuredType.LightweightRepresentation.Implementation
{
    public class PrimitiveReference : IPrimitiveReference
    {
        /// <summary>
        /// Copies each argument into its property with no checks, so null names or descriptors are
        /// stored as given; every property stays writable afterwards.
        /// </summary>
        public PrimitiveReference(string referenceName, BEDATATYPE type, IAddressDescriptor addressDescriptor, StructuredSourceType sourceType, AccessRights accessRights)
        {
            Name = referenceName;
            ReferenceType = type;
            AddressDescriptor = addressDescriptor;
            SourceType = sourceType;
            AccessRight = accessRights;
        }
        #region IPrimitiveReference Members

        public BEDATATYPE ReferenceType { get; set; }

        public string Name { get; set; }

        public IAddressDescriptor AddressDescriptor { get; set; }

        public StructuredSourceType SourceType { get; set; }

        public AccessRights AccessRight { get; set; }

        #endregion
    }
}
