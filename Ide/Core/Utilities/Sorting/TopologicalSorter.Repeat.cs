/*
 * Orders nodes so that each one comes after the nodes it depends on, using a depth-first search.
 * Each input is wrapped in a SortNode carrying a Visited flag that is private to one sort call. A
 * node is appended only after its dependencies are visited. Example: A depends on B and B depends
 * on C; starting from A, the search reaches C first, giving C, B, A.
 */
using Core.Utilities.Assertion;
using System.Collections.Generic;
using System.Linq;

namespace Core.Utilities.Sorting
{
    internal static class TopologicalSorter
    {

        public static IEnumerable<T> Sort<T>( IEnumerable<ISortableNode<T>> nodes )
        {
            // The sort runs eagerly inside SortNodes; only the projection to Data is deferred.
            return SortNodes( nodes )
                    .Select( node => node.Data );
        }

        public static IEnumerable<ISortableNode<T>> SortNodes<T>( IEnumerable<ISortableNode<T>> nodes )
        {
            return SortNodes(
                    nodes.Select( node => new SortNode<T>( node ) ).ToArray()
                );
        }

        private static IEnumerable<ISortableNode<T>> SortNodes<T>( SortNode<T>[] nodes )
        {
            var sortedList = new List<ISortableNode<T>>( nodes.Length );

            nodes.Each(
                node => SortDependency( node, nodes, sortedList )
            );

            return sortedList;
        }

        private static void SortDependency<T>( SortNode<T> node, SortNode<T>[] nodes, IList<ISortableNode<T>> sortedList )
        {
            // Visited is set before recursing, so a dependency cycle ends here instead of
            // recursing forever; cycle members are still emitted, in the order they were reached.
            if ( node.Visited ) return;

            node.Visited = true;

            // Dependencies are matched by reference against the input set, so a dependency that is
            // not in the input is skipped. They are visited in input order rather than in
            // dependency order, and each lookup scans every node.
            var dependencies = nodes
                                    .Where( item => node.Node.Dependencies.Any( x => x == item.Node ) )
                                    .ToArray();

            for ( int i = 0; i < dependencies.Length; i++ )
                SortDependency( dependencies[i], nodes, sortedList );

            sortedList.Add( node.Node );
        }

        private class SortNode<T>
        {
            public SortNode( ISortableNode<T> node )
            {
                Node = node;
                Visited = false;
            }

            #region props

            public ISortableNode<T> Node { get; private set; }

            public bool Visited { get; set; }

            #endregion
        }

    }

}
