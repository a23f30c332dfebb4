using System.Collections.Generic;
using System.Diagnostics;
using Core.Utilities.Assertion;

namespace System.Collections.Generic
{
    public static class ICollectionExtensions
    {
        /// <summary>
        /// Copies the elements of the specified collection to
        /// the end of the specified Destination collection.
        /// </summary>
        /// <param name="destinationCollection">
        /// The Destination collection. The Destination collection itself cannot be null, but it
        /// can contain elements that are null.
        /// </param>
        /// <param name="items">
        /// The collection whose elements should be added to the end of the
        /// Destination collection. The collection itself cannot be null, but it
        /// can contain elements that are null.
        /// </param>
        [DebuggerStepThrough]
        public static void AddRange<T>(this ICollection<T> destinationCollection, IEnumerable<T> items)
        {
            Assert.IsNotNull(destinationCollection);
            if (destinationCollection.IsReadOnly)
            {
                throw new ArgumentException("Destination collection is read-only.");
            }

            if (items == null)
            {
                return;
            }

            // Enumerate the items, inserting each one in turn.
            using (var enumerator = items.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    destinationCollection.Add(item);
                }
            }
        }
    }
}
