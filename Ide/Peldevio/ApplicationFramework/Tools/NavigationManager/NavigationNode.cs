using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{
    /// <summary>
    /// The navigation node
    /// </summary>
    /// <typeparam name="T">The generic type</typeparam>
    public class NavigationNode<T>
    {
        #region Fields

        /// <summary>
        /// The navigation node value
        /// </summary>
        private T m_value;

        /// <summary>
        /// The navigation node containing another navigation node
        /// </summary>
        private List<NavigationNode<T>> m_navigationNodes;
        #endregion

        #region Constructor

        /// <summary>
        /// Initialize the navigation node 
        /// </summary>
        /// <param name="value"></param>
        public NavigationNode(T value)
        {
            // The value is fixed at construction; only the child list can change afterwards.
            m_value = value;
            m_navigationNodes = new List<NavigationNode<T>>();
        }
        #endregion

        #region Property

        /// <summary>
        /// Gets the node value
        /// </summary>
        public T Value => m_value;

        /// <summary>
        /// Gets the navigation nodes contained in this navigation node
        /// </summary>
        public List<NavigationNode<T>> Nodes => m_navigationNodes;
        #endregion

        #region Operations

        /// <summary>
        /// Add a navigation node to the navigation node collection
        /// </summary>
        /// <param name="node">The navigation node</param>
        public void AddNavigationNode(NavigationNode<T> node)
        {
            // Adding the same node twice is ignored, so a screen appears at most once among the
            // children of one node; equality is by reference unless T's node type overrides
            // Equals.
            if (!m_navigationNodes.Contains(node))
            {
                m_navigationNodes.Add(node);
            }
        }

        /// <summary>
        /// Remove a navigation node from the navigation node collection
        /// </summary>
        /// <param name="node">The navigation node</param>
        public bool RemoveNavigationNode(NavigationNode<T> node)
        {
            // Returns false when the node was not a child, leaving the list unchanged.
            return m_navigationNodes.Remove(node);
        }
        #endregion
    }

}
