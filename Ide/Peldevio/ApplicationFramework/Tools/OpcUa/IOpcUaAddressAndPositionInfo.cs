/*
 * Pairs an OPC UA node's browse info with its parent's descriptor, both read-only.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public interface IOpcUaAddressAndPositionInfo
    {
        IOpcUaNodeBrowseInfo BrowseInfo { get; } 
        IOpcUaParentDescriptor ParentDescriptor { get; }
    }
}
