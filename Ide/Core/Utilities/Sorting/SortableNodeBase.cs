/*
 * Base node for the sorters, holding one data item and a growing list of the nodes it depends on,
 * which TopologicalSorter reads through Dependencies.
 */
namespace Core.Utilities.Sorting
{
	using System.Collections.Generic;
	using System.Linq;
	public abstract class SortableNodeBase<T> : ISortableNode<T>
	{
		readonly T data;
		readonly List<ISortableNode<T>> dependencies;

		protected SortableNodeBase(T data)
		{
			this.data = data;
			this.dependencies = new List<ISortableNode<T>>();
		}

		public virtual T Data
		{
			get { return this.data; }
		}
		public virtual IEnumerable<ISortableNode<T>> Dependencies
		{
			get{ return this.dependencies; }
		}

		public void AddDependency(ISortableNode<T> dependency)
		{
			Assertion.Assert.IsNotNull(dependency, "dependency");
			this.dependencies.Add(dependency);
		}
		public void AddDependencyRange(IEnumerable<ISortableNode<T>> dependencies)
		{
			Assertion.Assert.IsNotNull(dependencies, "dependencies");
			// Any enumerates the sequence for the null check and AddRange enumerates it again. A
			// lazy sequence, such as the one DependencySorter builds, therefore runs its lookups
			// twice.
			Assertion.Assert.IsFalse(dependencies.Any(x => x == null), "Can't specify null dependencies");
			this.dependencies.AddRange(dependencies);
		}
	}
}
