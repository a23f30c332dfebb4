using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Collection for the assembly reference information.
    /// </summary>
    public interface IAssemblyReferenceInfoCollection : IList<IAssemblyReferenceInfo>, System.Collections.ICollection
    {
        /// <summary>
        /// Inserts an item into the collection.
        /// </summary>
        /// <param name="index">Index for the item.</param>
        /// <param name="item">The item.</param>
        void InsertItem(int index, IAssemblyReferenceInfo item);

    }   
}
