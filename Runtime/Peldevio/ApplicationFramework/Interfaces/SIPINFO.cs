/*
 * Sequential layout matching the native SIPINFO structure; cbSize must be set to the struct size
 * before the struct is passed to native code.
 */
using System;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SIPINFO
    {
        public Int32 cbSize;
        public Int32 fdwFlags;
        public RECT rcVisibleDesktop;
        public RECT rcSipRect;
        public Int32 dwImDataSize;
        public IntPtr pvImData;
    }
}
