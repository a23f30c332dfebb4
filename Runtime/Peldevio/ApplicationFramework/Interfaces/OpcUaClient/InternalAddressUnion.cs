using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interfaces.OpcUaClient
{
    /// <summary>
    /// The address of a node, either as a node id or as a browse name; both share one place in
    /// memory, as in the native union.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct InternalAddressUnion
    {
        [FieldOffset(0)]
        public NodeId NodeId;

        [FieldOffset(0)]
        public BrowseName BrowseName;
    }
}
