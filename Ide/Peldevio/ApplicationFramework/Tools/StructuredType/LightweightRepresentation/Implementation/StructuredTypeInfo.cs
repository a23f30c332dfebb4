/*
 * Describes a structured type with a name, an optional base type, address and source information
 * and a list of member references that only grows. Callers append members with AddMember or
 * AddMemberRange and read them back through Members as an array.
 */
using System.Collections.Generic;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Tools.StructuredType.LightweightRepresentation.Implementation
{
    public class StructuredTypeInfo : IStructuredTypeInfo
    {
        #region IStructuredTypeInfo Members

        public string TypeName { get; set; }

        public ITagImportReference[] Members
        {
            get
            {
                // Builds a new array on each read, so editing the returned array leaves the stored
                // members unchanged, and members added later do not appear in an array read
                // earlier.
                return _additionalMembers.ToArray();
            }
        }

        public IAddressDescriptor AddressDescriptor { get; set; }

        public StructuredSourceType SourceType { get; set; }

        public void AddMember(ITagImportReference member)
        {
            _additionalMembers.Add(member);
        }

        public void AddMemberRange(IEnumerable<ITagImportReference> additionalMembers)
        {
            // Keeps duplicates and the given order; a null sequence makes List.AddRange throw
            // ArgumentNullException.
            _additionalMembers.AddRange(additionalMembers);
        }

        public IStructuredTypeInfo BaseType { get; set; }

        /// <summary>
        /// Created with the object, so Members never returns null and gives an empty array before
        /// any member is added.
        /// </summary>
        private readonly List<ITagImportReference> _additionalMembers = new List<ITagImportReference>();

        #endregion
    }
}
