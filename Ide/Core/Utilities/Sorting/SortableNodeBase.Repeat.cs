/*
 * Holds one data value plus a growing list of other nodes it depends on, for use as input to
 * topological sorting. Dependencies is the live backing list rather than a copy, so nodes added
 * later are seen by any sort run afterwards. Duplicates are not filtered, and every added node is
 * first checked against null through Assert.
 */
using Core.Utilities.Assertion;
using System.Collections.Generic;
using System.Linq;

namespace Core.Utilities.Sorting
{

    internal abstract class SortableNodeBase<T> : ISortableNode<T>
    {
        #region Fields

        /// <summary>
        /// Kept in insertion order.
        /// </summary>
        private readonly List<ISortableNode<T>> _dependecies;
        private readonly T _data;

        #endregion

        #region Construction

        protected SortableNodeBase(T data)
        {
            _data = data;
            _dependecies = new List<ISortableNode<T>>();
        }

        #endregion

        #region Implementation of ISortableNode<T>

        public virtual T Data
        {
            get { return _data; }
        }

        public virtual IEnumerable<ISortableNode<T>> Dependencies
        {
            get { return _dependecies; }
        }

        #endregion

        public void AddDependency( ISortableNode<T> node )
        {
            Assert.IsNotNull( node, "node" );

            _dependecies.Add( node );
        }

        public void AddDependencyRange( IEnumerable<ISortableNode<T>> nodes )
        {
            Assert.IsNotNull( nodes, "node" );

            // The sequence is enumerated here and again by AddRange, so a lazily computed sequence
            // is evaluated twice.
            Assert.IsFalse( nodes.Any( node => node == null ), "No node can be null" );

            _dependecies.AddRange( nodes );
        }

    }

}
