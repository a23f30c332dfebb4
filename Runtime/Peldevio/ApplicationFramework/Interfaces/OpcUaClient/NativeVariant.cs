using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interfaces.OpcUaClient
{
    /// <summary>
    /// A value as native code passes it: a VARIANT.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NativeVariant
    {
        public VariantStructure variant_part;
    }
}
