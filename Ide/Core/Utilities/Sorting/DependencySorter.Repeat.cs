using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Core.Utilities.Assertion;

namespace Core.Utilities.Sorting
{
	internal static class DependencySorter
	{
		/// <summary>
		/// Sorts the enumeration into an order determined by dependency.
		/// </summary>
		/// <param name="elements">
		/// The list to be sorted.
		/// </param>
		/// <param name="typeFunc">
		/// A method to be applied to get the type of a specified element.
		/// </param>
		/// <param name="dependencyFunc">
		/// A method to be applied to get the dependencies of any specified element.
		/// </param>
		/// <param name="bCare">
		/// A value indicating whether missing type references should be ignored or not.
		/// </param>
		[SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "typeFunc")]
		[SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "dependencyFunc")]
		internal static IEnumerable<T> Sort<T>(IEnumerable<T> elements, Func<T, Type> typeFunc, Func<T, IEnumerable<Type>> dependencyFunc, bool bCare = true)
		{
			Assert.IsNotNull(typeFunc, "typeFunc");
			Assert.IsNotNull(dependencyFunc, "dependencyFunc");
			// Nodes are created once so the index and the sort share the same instances.
			SortNode<T>[] nodes = elements.Select((T x) => new SortNode<T>(x)).ToArray();
			// Two elements with the same type make ToDictionary throw, so each type must occur at
			// most once.
			IDictionary<Type, SortNode<T>> typeIndex = nodes.ToDictionary(x => typeFunc(x.Data));

			for (int i = 0; i < nodes.Length; i++)
			{
				SortNode<T> current = nodes[i];
				// For all the dependencies of that node...
                if (bCare)
                {
                    // With bCare set, a dependency whose type has no element makes the dictionary
                    // lookup throw.
                    IEnumerable<SortNode<T>> dependencies = dependencyFunc(current.Data).Select(type => typeIndex[type]);
                    current.AddDependencyRange(dependencies);
                }
                else
                {
                    // With bCare cleared, unknown dependency types are skipped, so an outside
                    // dependency has no effect on the order.
                    IEnumerable<SortNode<T>> dependencies = dependencyFunc(current.Data).Select(type => !typeIndex.ContainsKey(type) ? null : typeIndex[type]).Where(x => x != null);
                    current.AddDependencyRange(dependencies);
                }
            }

			// Each node comes after the nodes it depends on.
			return TopologicalSorter.Sort<T>(nodes);
		}

		private sealed class SortNode<T0> : SortableNodeBase<T0>
		{
            public SortNode(T0 x)
                : base(x)
            {
            }

            public override string ToString()
            {
                // Data may be null, and then only the prefix is returned.
                return "Node:Data.ToString="+Data?.ToString();
            }
        }
    }
}
