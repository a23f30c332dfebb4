/*
 * Lays out a network resource record for platform invoke, with four unsigned integers followed by
 * four strings.
 */
using System;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter.NativeWrappers
{
    /// <summary>
    /// A struct's default sequential layout matches field order, so reordering these fields changes
    /// the native layout.
    /// </summary>
    public struct NetResource
    {
        public UInt32 Scope;

        public UInt32 Type;

        public UInt32 DisplayType;

        public UInt32 Usage;

        [MarshalAs(UnmanagedType.LPTStr)]
        public string LocalName;

        [MarshalAs(UnmanagedType.LPTStr)]
        public string RemoteName;

        [MarshalAs(UnmanagedType.LPTStr)]
        public string Comment;

        [MarshalAs(UnmanagedType.LPTStr)]
        public string Provider;
    }
}
