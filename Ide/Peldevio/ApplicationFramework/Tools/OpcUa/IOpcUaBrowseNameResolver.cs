using Peldevio.ApplicationFramework.Interfaces;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    /// <summary>
    /// Interface for browse name resolving.
    /// </summary>
    public interface IOpcUaBrowseNameResolver
    {
        /// <summary>
        /// Resolves browse names for given item ids
        /// </summary>
        /// <param name="rootNode">Root node of the browsed server</param>
        /// <param name="browseNameItemIds">Hash of items that need resolving</param>
        /// <param name="namespaceSeparator">Character that is going to partition namespace from node name</param>
        /// <returns>Dictionary mapping addresses to resolved browse names</returns>
        /// <remarks>Root node should have BrowseName set to the value corresponding to GET attribute of the parent node</remarks>
        IDictionary<string, string> Resolve(LazyBrowseOpcUaNode rootNode, ISet<string> browseNameItemIds, char namespaceSeparator);

        /// <summary>
        /// Overload that also maps namespace indexes, using the namespace array read from the
        /// server together with the namespaces configured in the project.
        /// </summary>
        IDictionary<string, string> Resolve(LazyBrowseOpcUaNode rootNode,
            ISet<string> browseNameItemIds,
            char namespaceSeparator,
            string[] browsedNamespaceArray,
            IEnumerable<IOpcUaNamespaceInfo> configuredNamespaces);
    }
}
