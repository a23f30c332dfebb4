/*
 * Orders items so their dependencies come before them, with each item keyed by the Type from
 * typeFunc and linked to the Types listed by dependencyFunc. Each item is wrapped in a
 * SortableNode, indexed by its Type and given its dependency nodes, then the node array goes to
 * TopologicalSorter.
 */
namespace Core.Utilities.Sorting
{
	using System;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;

	/// <summary>
	/// Sorts dependent items
	/// </summary>
	public static class DependencySorter
	{
		/// <summary>
		/// Sorts the specified items.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="typeFunc">The type function.</param>
		/// <param name="dependencyFunc">The dependency function.</param>
		/// <returns></returns>
		[SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "typeFunc"), SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "dependencyFunc")]
		public static IEnumerable<T> Sort<T>(IEnumerable<T> source, Func<T, Type> typeFunc, Func<T, IEnumerable<Type>> dependencyFunc, 
			bool requireDependenciesToBePresent = true)
		{
			Assertion.Assert.IsNotNull(typeFunc, "typeFunc");
			Assertion.Assert.IsNotNull(dependencyFunc, "dependencyFunc");

			SortableNode<T>[] array = source.Select(x => new SortableNode<T>(x)).ToArray();
			// ToDictionary throws if two items map to the same Type, so every item must have a
			// distinct key.
			var typeMap = array.ToDictionary(x => typeFunc(x.Data));

			for(int i = 0; i < array.Length; ++i)
			{
				SortableNode<T> node = array[i];
				// When dependencies are required, a Type with no matching item throws
				// KeyNotFoundException; this happens when AddDependencyRange enumerates the lazy
				// sequence. Otherwise unknown Types are dropped.
				var dependencies = requireDependenciesToBePresent
					? dependencyFunc(node.Data).Select(x => typeMap[x])
					: dependencyFunc(node.Data).Select(x => typeMap.ContainsKey(x) ? typeMap[x] : null).Where(x => x != null);
				node.AddDependencyRange(dependencies);
			}

			// For example, if A depends on B, the result is B then A.
			return TopologicalSorter.Sort(array);
		}

		private sealed class SortableNode<T> : SortableNodeBase<T>
		{
			public SortableNode(T x) : base(x) { }

			public override string ToString()
			{
				return "Node " + this.Data;
			}
		}
	}
}
