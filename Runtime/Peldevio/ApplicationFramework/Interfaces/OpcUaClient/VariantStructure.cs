using System;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interfaces.OpcUaClient
{
    /// <summary>
    /// The native VARIANT layout: the type tag vt (a VarEnum value), three reserved words and the
    /// value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VariantStructure
    {
        public ushort vt;
        public ushort reserved1;
        public ushort reserved2;
        public ushort reserved3;
        public VariantUnion variant_union;
    }

    /// <summary>
    /// The value of a <see cref="VariantStructure"/>; vt tells which field is meant.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct VariantUnion
    {
        [FieldOffset(0)]
        public sbyte sbyte_data;
        [FieldOffset(0)]
        public byte ubyte_data;
        [FieldOffset(0)]
        public short int16_data;
        [FieldOffset(0)]
        public ushort uint16_data;
        [FieldOffset(0)]
        public int int32_data;
        [FieldOffset(0)]
        public uint uint32_data;
        [FieldOffset(0)]
        public long long_data;
        [FieldOffset(0)]
        public ulong ulong_data;
        [FieldOffset(0)]
        public float float_data;
        [FieldOffset(0)]
        public double double_data;
        [FieldOffset(0)]
        public IntPtr pointer_data;
    }
}
