/*
 * Orders project items so that designer items follow their root component designer dependencies.
 * Items that are not designer items are placed first, unsorted, and the designer items follow in
 * dependency order. Each designer item is wrapped in a node and indexed by its designer type. The
 * DependentUpon attributes on that type then become edges to the nodes of every listed type. The
 * nodes and their edges go to TopologicalSorter, and its result is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Core.Utilities.Sorting;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Class to sorts <see cref="IProjectItem"/> items.
    /// </summary>
    public static class ProjectItemSorter
    {
        /// <summary>
        /// Gets <paramref name="projectItems"/> in root component designer dependency sorted order.
        /// </summary>
        /// <param name="projectItems">The project items.</param>
        /// <returns>Sorted project items.</returns>
        public static IEnumerable<IProjectItem> GetItemsInRootComponentDependencyOrder(
            IEnumerable<IProjectItem> projectItems)
        {
            Assert.IsNotNull(projectItems);

            // Materializes the input once, so that OfType and the lazy Except below enumerate the
            // same items.
            projectItems = projectItems.ToArray();
            IDesignerProjectItem[] designerProjectItems = projectItems.OfType<IDesignerProjectItem>().ToArray();
            // Compares items by Name, so a non-designer item that shares a name with a designer
            // item is left out of the result.
            IEnumerable<IProjectItem> nonUserDesignedProjectItems = projectItems.Except(
                designerProjectItems,
                (a, b) => a.Name == b.Name,
                projectItem => projectItem.Name.GetHashCode());

            IEnumerable<IDesignerProjectItem> userDesignedProjectItems =
                GetItemsInRootComponentDependencyOrder(designerProjectItems);

            return nonUserDesignedProjectItems.Concat(userDesignedProjectItems);
        }

        /// <summary>
        /// Gets <paramref name="designerProjectItems"/> in root component designer dependency sorted order.
        /// Sorting is done based on the <see cref="DependentUponAttribute"/> for each item.
        /// </summary>
        /// <param name="designerProjectItems">The project items.</param>
        /// <returns>Sorted project items.</returns>
        public static IEnumerable<IDesignerProjectItem> GetItemsInRootComponentDependencyOrder(
            IEnumerable<IDesignerProjectItem> designerProjectItems)
        {
            Assert.IsNotNull(designerProjectItems);

            return SortRootComponentItems(designerProjectItems.ToArray());
        }

        private static IEnumerable<IDesignerProjectItem> SortRootComponentItems(IDesignerProjectItem[] items)
        {
            // A list is kept per type because several project items can share one designer type.
            var nodesByType = new Dictionary<Type, List<DesignerProjectItemNode>>(items.Length);
            List<DesignerProjectItemNode> nodes = new List<DesignerProjectItemNode>();

            for (int i = 0; i < items.Length; i++)
            {
                DesignerProjectItemNode node = new DesignerProjectItemNode(items[i]);
                AddToNodeTypeDict(nodesByType, node);
                nodes.Add(node);
            }

            foreach (DesignerProjectItemNode node in nodes)
            {
                // Passing true includes DependentUpon attributes inherited from base designer
                // types, and a null type list counts as empty.
                foreach (Type dependsOn in node.Data.DesignerType.GetCustomAttributes(typeof(DependentUponAttribute), true)
                                               .Cast<DependentUponAttribute>()
                                               .SelectMany(attribute => attribute.DependentUponTypes ?? Type.EmptyTypes))
                {
                    // Listed types that no item in this set uses are skipped, so they add no
                    // edges.
                    if (nodesByType.ContainsKey(dependsOn))
                    {
                        // A node gets an edge to every other node of the listed type, matched by
                        // item name. For example, if items A and B both use type T and T depends
                        // on T, A depends on B and B on A, but neither depends on itself.
                        node.AddDependencyRange(nodesByType[dependsOn].Except(new[] { node }, (a, b) => a.ProjectItem.Name == b.ProjectItem.Name,
                                                                              projectItem => projectItem.ProjectItem.Name.GetHashCode()));
                    }
                }
            }

            return TopologicalSorter.Sort(nodes);
        }

        private static void AddToNodeTypeDict(Dictionary<Type, List<DesignerProjectItemNode>> dictionary, DesignerProjectItemNode node)
        {
            var nodeType = node.Data.DesignerType;
            // Creates the list the first time a designer type appears, and later nodes of that
            // type are appended to it.
            if (!dictionary.ContainsKey(nodeType))
            {
                dictionary.Add(nodeType, new List<DesignerProjectItemNode>());
            }
            
            dictionary[nodeType].Add(node);
        }

        /// <summary>
        /// Wraps an item for the sorter, which receives it as Data, and also exposes it as
        /// ProjectItem for the name comparisons.
        /// </summary>
        private sealed class DesignerProjectItemNode : SortableNodeBase<IDesignerProjectItem>
        {
            private readonly IDesignerProjectItem item;

            public IDesignerProjectItem ProjectItem
            {
                get { return item; }
            }

            public DesignerProjectItemNode(IDesignerProjectItem item)
                : base(item)
            {
                this.item = item;
            }
        }
    }
}
