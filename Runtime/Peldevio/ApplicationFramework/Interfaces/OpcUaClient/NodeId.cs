/*
 * Sequential-layout interop struct for an OPC UA node id: a NodeIdType tag plus a variant value.
 */
using System;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interfaces.OpcUaClient
{
    [StructLayout(LayoutKind.Sequential)]
    public struct NodeId : IDisposable
    {
        public NodeIdType Type;
        public VariantStructure Value;

        void IDisposable.Dispose()
        {
            // Frees memory only for a string id whose variant holds a non-null BSTR; it then sets
            // vt to VT_EMPTY and zeroes the pointer, so a repeat call skips the free.
            if (Type == NodeIdType.String && Value.variant_union.pointer_data != IntPtr.Zero && 
                Value.vt == Convert.ToUInt16(VarEnum.VT_BSTR))
            {
                Value.vt = Convert.ToUInt16(VarEnum.VT_EMPTY);
                Marshal.FreeBSTR(Value.variant_union.pointer_data);
                Value.variant_union.pointer_data = IntPtr.Zero;
            }
        }
    }
}
