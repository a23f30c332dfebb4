using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter.NativeWrappers
{
    /// <summary>
    /// The native DOCINFO of a print job (StartDoc); field order is the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DocInfo
    {
        public int Size;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string DocName;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Output;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string DataType;

        public int Type;
    }
}
