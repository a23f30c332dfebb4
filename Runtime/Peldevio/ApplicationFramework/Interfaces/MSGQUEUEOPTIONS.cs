using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The options of a native point-to-point message queue; dwSize is the size of the struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MSGQUEUEOPTIONS
    {
        public uint dwSize;
        public uint dwFlags;
        public uint dwMaxMessages;
        public uint cbMaxMessage;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bReadAccess;
    }
}
