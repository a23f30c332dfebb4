// Stand-in for Microsoft.WindowsCE.Forms.LogFont and its enumerations: the Win32 LOGFONT description of a font, as Font.FromLogFont takes it on Windows CE.
using System.Runtime.InteropServices;

namespace Microsoft.WindowsCE.Forms
{
    [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    public class LogFont
    {
        public int Height;
        public int Width;
        public int Escapement;
        public int Orientation;
        public LogFontWeight Weight;
        public byte Italic;
        public byte Underline;
        public byte StrikeOut;
        public LogFontCharSet CharSet;
        public LogFontPrecision OutPrecision;
        public LogFontClipPrecision ClipPrecision;
        public LogFontQuality Quality;
        public LogFontPitchAndFamily PitchAndFamily;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string FaceName;
    }

    public enum LogFontWeight
    {
        DontCare = 0,
        Normal = 400,
        Bold = 700
    }

    public enum LogFontCharSet : byte
    {
        Default = 1
    }

    public enum LogFontPrecision : byte
    {
        Default = 0
    }

    public enum LogFontClipPrecision : byte
    {
        Default = 0
    }

    public enum LogFontQuality : byte
    {
        Default = 0,
        NonAntiAliased = 3
    }

    [System.Flags]
    public enum LogFontPitchAndFamily : byte
    {
        Default = 0,
        DontCare = 0
    }
}
