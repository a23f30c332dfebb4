/*
 * Exposes GDI's GradientFill through one static method. It routes to coredll.dll on Windows CE and
 * to Msimg32.dll elsewhere, based on a flag fixed once by the static constructor. TRIVERTEX and
 * GRADIENT_RECT mirror the native vertex and mesh structures, so their field order and types
 * define the layout marshalled to the native call.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public sealed class GradientFillAPIWrapper
    {
        /// <summary>
        /// Defaults to false and is set only by the static constructor, so the library choice is
        /// made once per process.
        /// </summary>
        private static readonly bool IsWinCEPlatform;

        #region Win32 API
        public struct TRIVERTEX
        {
            public int x;
            public int y;
            public ushort Red;
            public ushort Green;
            public ushort Blue;
            public ushort Alpha;

            public TRIVERTEX(int x, int y, Color color)
                : this(x, y, (ushort)color.R, (ushort)color.G, (ushort)color.B, (ushort)color.A)
            {
            }

            /// <summary>
            /// Native colour channels are 16 bits with the 8-bit value in the high byte: 255
            /// becomes 0xFF00 and 128 becomes 0x8000.
            /// </summary>
            public TRIVERTEX(int x, int y, ushort red, ushort green, ushort blue, ushort alpha)
            {
                this.x = x;
                this.y = y;
                Red = (ushort)(red << 8);
                Green = (ushort)(green << 8);
                Blue = (ushort)(blue << 8);
                Alpha = (ushort)(alpha << 8);
            }

            /// <summary>
            /// Same conversion as the constructor, for overwriting an element already in an array.
            /// </summary>
            public void SetValues(int x, int y, Color color)
            {
                this.x = x;
                this.y = y;
                Red = (ushort)(color.R << 8);
                Green = (ushort)(color.G << 8);
                Blue = (ushort)(color.B << 8);
                Alpha = (ushort)(color.A << 8);
            }

        }

        /// <summary>
        /// Indices into the vertex array for the rectangle's two opposite corners; (0, 1) uses the
        /// first two vertices.
        /// </summary>
        public struct GRADIENT_RECT
        {
            public uint UpperLeft;
            public uint LowerRight;

            public GRADIENT_RECT(uint ul, uint lr)
            {
                UpperLeft = ul;
                LowerRight = lr;
            }
        }

        [DllImport("coredll.dll", EntryPoint = "GradientFill", SetLastError = true)]
        public static extern bool GradientFillWinCE(IntPtr hdc, TRIVERTEX[] pVertex, uint dwNumVertex, GRADIENT_RECT[] pMesh, uint dwNumMesh, uint dwMode);

        [DllImport("Msimg32.dll", EntryPoint = "GradientFill", SetLastError = true)]
        public static extern bool GradientFillWin32(IntPtr hdc, TRIVERTEX[] pVertex, uint dwNumVertex, GRADIENT_RECT[] pMesh, uint dwNumMesh, uint dwMode);
        #endregion

        static GradientFillAPIWrapper()
        {
            if (System.Environment.OSVersion.Platform == System.PlatformID.WinCE)
            {
                IsWinCEPlatform = true;
            }
        }

        /// <summary>
        /// Values for dwMode: 0 runs colours horizontally, 1 vertically.
        /// </summary>
        public const int GRADIENT_FILL_RECT_H = 0x00000000;
        public const int GRADIENT_FILL_RECT_V = 0x00000001;

        /// <summary>
        /// Returns the native function's result; only the platform flag decides which library is
        /// called.
        /// </summary>
        public static bool GradientFill(IntPtr hdc, TRIVERTEX[] pVertex, uint dwNumVertex, GRADIENT_RECT[] pMesh, uint dwNumMesh, uint dwMode)
        {
            if (IsWinCEPlatform)
            {
                return GradientFillWinCE(hdc, pVertex, dwNumVertex, pMesh, dwNumMesh, dwMode);
            }
            else
            {
                return GradientFillWin32(hdc, pVertex, dwNumVertex, pMesh, dwNumMesh, dwMode);
            }
        }
    }
}
