/*
 * Sequential-layout interop struct holding one BSTR pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interfaces.OpcUaClient
{
    [StructLayout(LayoutKind.Sequential)]
    public struct BrowseName : IDisposable
    {
        public IntPtr Value;

        /// <summary>
        /// Frees the BSTR and zeroes the pointer, so a second call on the same instance does
        /// nothing; a struct copy keeps its own pointer.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (Value != IntPtr.Zero)
            {
                Marshal.FreeBSTR(Value);
                Value = IntPtr.Zero;
            }
        }
    }
}
