using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter.NativeWrappers
{
    /// <summary>
    /// The native LOGFONT up to its face name, which the caller copies in after it (at byte 28).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    public class LogFont
    {
        /// <summary>
        /// The characters of the face name (LF_FACESIZE).
        /// </summary>
        public const int FaceNameSize = 32;

        public int Height;

        public int Width;

        public int Escapement;

        public int Orientation;

        public int Weight;

        public byte Italic;

        public byte Underline;

        public byte StrikeOut;

        public byte CharSet;

        public byte OutPrecision;

        public byte ClipPrecision;

        public byte Quality;

        public byte PitchAndFamily;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = FaceNameSize)]
        public string FaceName;
    }

    /// <summary>
    /// The native SIZE of a measured text.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Size
    {
        public int X;

        public int Y;
    }

    /// <summary>
    /// Flags of LocalAlloc.
    /// </summary>
    public enum CocreGlobalFlags
    {
        LMEM_FIXED = 0x0000,
        LMEM_ZEROINIT = 0x0040
    }

    /// <summary>
    /// The kinds of network resource of NetResource.Type.
    /// </summary>
    public enum ConnectionType
    {
        RESOURCETYPE_ANY = 0,
        RESOURCETYPE_DISK = 1,
        RESOURCETYPE_PRINT = 2
    }
}
