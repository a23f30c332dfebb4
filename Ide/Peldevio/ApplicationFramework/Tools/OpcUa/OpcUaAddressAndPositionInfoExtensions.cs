using System;
using Opc.Ua;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public static class OpcUaAddressAndPositionInfoExtensions
    {
        /// <summary>
        /// The node id of the address (its identifier in its namespace) with the position it goes to.
        /// </summary>
        public static Tuple<NodeId, IOpcUaParentDescriptor> ToTuple(this IOpcUaAddressAndPositionInfo info)
        {
            return Tuple.Create(new NodeId(info.BrowseInfo.Identifier, info.BrowseInfo.NamespaceIndex), info.ParentDescriptor);
        }
    }
}
