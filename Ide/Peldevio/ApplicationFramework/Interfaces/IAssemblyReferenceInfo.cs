namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Assembly information and references.
    /// </summary>
    public interface IAssemblyReferenceInfo : IRemoteAssembly, IEquatable<IRemoteAssembly>, IEquatable<IAssemblyReferenceInfo>
    {
        /// <summary>
        /// Whether the reference could not be resolved; it is settable so that resolution code can
        /// mark it.
        /// </summary>
        bool IsInvalidReference { get; set; }

        /// <summary>
        /// This property determines whether this reference is a reference to the Designer assembly
        /// or if it refers to the application assebly.
        /// </summary>
        bool IsDesignerReference { get; set; }

        /// <summary>
        /// The reference that pulled this one in, forming a tree through References.
        /// </summary>
        IAssemblyReferenceInfo Parent { get; set; }

        bool IsMicrosoftCompactFrameworkAssembly { get; set; }

        IAssemblyReferenceInfoCollection References { get; set; }

        /// <summary>
        /// GetAllReferences may yield the same assembly more than once across branches;
        /// GetUniqueReferences is the deduplicating variant.
        /// </summary>
        IEnumerable<IAssemblyReferenceInfo> GetAllReferences();

        IEnumerable<IAssemblyReferenceInfo> GetUniqueReferences();
    }
}
