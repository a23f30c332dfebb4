using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    /// <summary>
    /// Describes a browsed node in the extractor's tree walk: its parent, the display name (the
    /// parent path joined with the node's own display name) and the node information.
    /// </summary>
    public class OpcUaNodeDescriptor : IOpcUaParentDescriptor
    {
        private string name;

        /// <summary>The node's own name: the browse name of its node information unless set.</summary>
        public string Name
        {
            get { return name ?? NodeInfo?.BrowseName; }
            set { name = value; }
        }

        public IOpcUaParentDescriptor ParentDescriptor { get; set; }

        public string DisplayName { get; set; }

        public IOpcUaNodeInfo NodeInfo { get; set; }

        /// <summary>
        /// Registers the full path of the node for the current browse; with <paramref name="unique"/>
        /// a path already registered is refused with -1.
        /// </summary>
        public int AddFullPath(string fullPath, bool unique)
        {
            return OpcUaTagDescriptors.GetInstance.AddFullPath(fullPath, unique);
        }
    }
}
