namespace Core.Utilities.Sorting
{
	using System.Collections.Generic;
	/// <summary>
	/// A value and the nodes it must come after, as the topological sorter orders them.
	/// </summary>
	public interface ISortableNode<T>
	{
		T Data { get; }

		IEnumerable<ISortableNode<T>> Dependencies { get; }
	}
}
