/*
 * Sequential-layout interop struct for an OPC UA address: a one-byte validity flag, a wide-string
 * namespace, an addressing kind, and a union holding either a node id or a browse name.
 */
using System;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interfaces.OpcUaClient
{
    [StructLayout(LayoutKind.Sequential)]
    public struct OpcUaAddressDescriptor : IDisposable
    {
        [MarshalAs(UnmanagedType.I1)]
        public bool IsValid;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string NamespaceValue;

        public AddressMethodology Type;

        public InternalAddressUnion Address;

        void IDisposable.Dispose()
        {
            // Any addressing kind other than these two disposes nothing.
            if (Type == AddressMethodology.NodeIdAddressing)
            {
                // Passing the union field by ref lets the constrained generic call dispose it in
                // place, whereas a cast to IDisposable would box a copy and the zeroing done
                // inside Dispose would be lost.
                DisposeInPlace(ref Address.NodeId);
            }
            else if (Type == AddressMethodology.PathBrowseNameAddressing)
            {
                DisposeInPlace(ref Address.BrowseName);
            }
        }

        private static void DisposeInPlace<T>(ref T value) where T : IDisposable
        {
            value.Dispose();
        }
    }
}
