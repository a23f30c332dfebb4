/*
 * Holds the outcome of synchronizing OPC UA namespaces. It carries a map from namespace index to
 * prefix, given at construction, plus three sequences of namespace info for namespaces that were
 * removed, added, or could not be resolved. All four are plain read-write properties with no
 * checks, so the three sequences stay null until a caller sets them, and any of them may be
 * replaced later.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager
{
    public class NamespaceSynchResult
    {
        #region Member Variables
        private IDictionary<int, string> namespaceIndexToPrefixMap;
        private IEnumerable<IOpcUaNamespaceInfo> removedNamespaces;
        private IEnumerable<IOpcUaNamespaceInfo> addedNamespaces;
        private IEnumerable<IOpcUaNamespaceInfo> unResolvedNamespaces;
        #endregion

        #region Constructors
        public NamespaceSynchResult(IDictionary<int, string> namespaceIndexToPrefixMap)
        {
            // Assigns through the property, so a null map is stored as it is.
            NamespaceIndexToPrefixMap = namespaceIndexToPrefixMap;
        }
        #endregion

        #region Properties

        public IDictionary<int, string> NamespaceIndexToPrefixMap
        {
            get { return namespaceIndexToPrefixMap; }
            set { namespaceIndexToPrefixMap = value; }
        }


        public IEnumerable<IOpcUaNamespaceInfo> RemovedNamespaces
        {
            get { return removedNamespaces; }
            set { removedNamespaces = value; }
        }

        public IEnumerable<IOpcUaNamespaceInfo> AddedNamespaces
        {
            get { return addedNamespaces; }
            set { addedNamespaces = value; }
        }

        public IEnumerable<IOpcUaNamespaceInfo> UnResolvedNamespaces
        {
            get { return unResolvedNamespaces; }
            set { unResolvedNamespaces = value; }
        }
        #endregion
    }
}
