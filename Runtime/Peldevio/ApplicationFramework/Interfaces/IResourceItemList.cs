/*
 * Bindable typed list of items that offers an AddUnique method alongside its list members.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IResourceItemList<TItem> : IBindingList, IList<TItem>, ITypedList
    {
        /// <summary>
        /// The new indexer settles the clash between the object indexer of IBindingList and the
        /// typed indexer of IList&lt;TItem&gt;.
        /// </summary>
        new TItem this[int index] { get; set; }

        void AddUnique(TItem item);
    }
}
