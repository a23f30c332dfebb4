/*
 * Depth-first topological sort. Each node is wrapped in a private tracker with a visited flag, and
 * each unvisited node adds its dependencies recursively before adding itself. The flag also stops
 * cycles: with A→B→A, visiting A adds B, then A.
 */
namespace Core.Utilities.Sorting
{
	using System.Collections.Generic;
	using System.Linq;

	public static class TopologicalSorter
	{
		public static IEnumerable<T> Sort<T>(IEnumerable<ISortableNode<T>> nodes)
		{
			return SortNodes(nodes).Select(x => x.Data);
		}

		public static IEnumerable<ISortableNode<T>> SortNodes<T>(IEnumerable<ISortableNode<T>> nodes)
		{
			return SortNodes(nodes.Select(x => new SortableNode<T>(x)).ToArray());
		}
		private static IEnumerable<ISortableNode<T>> SortNodes<T>(SortableNode<T>[] nodeArray)
		{
			var sorted = new List<ISortableNode<T>>(nodeArray.Length);

			nodeArray.Each(node => SortNodes(node, nodeArray, sorted));

			return sorted;
		}
		private static void SortNodes<T>(SortableNode<T> node, SortableNode<T>[] nodes, IList<ISortableNode<T>> sorted)
		{
			if(node.IsVisited)
			{
				return;
			}

			node.IsVisited = true;
			// Dependencies are matched by reference against the input nodes. Any dependency not
			// among them is skipped, and the visit order follows the input array, not the
			// Dependencies list.
			var dependencies = nodes.Where(x => node.Node.Dependencies.Any(d => d == x.Node)).ToArray();
			for(int i = 0; i < dependencies.Length; i++)
			{
				SortNodes(dependencies[i], nodes, sorted);
			}
			sorted.Add(node.Node);
		}
		private class SortableNode<T>
		{
			public SortableNode(ISortableNode<T> node)
			{
				this.Node = node;
				this.IsVisited = false;
			}

			public ISortableNode<T> Node { get; private set; }
			public bool IsVisited { get; set; }
		}
	}
}
