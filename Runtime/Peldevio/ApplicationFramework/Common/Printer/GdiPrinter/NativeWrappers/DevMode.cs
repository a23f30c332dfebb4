using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter.NativeWrappers
{
    /// <summary>
    /// The native DEVMODE of a printer device context (CreateDC); field order is the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DevMode
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string DeviceName;

        public short SpecVersion;

        public short DriverVersion;

        public short Size;

        public short DriverExtra;

        public int Fields;

        public short Orientation;

        public short PaperSize;

        public short PaperLength;

        public short PaperWidth;

        public short Scale;

        public short Copies;

        public short DefaultSource;

        public short PrintQuality;

        public short Color;

        public short Duplex;

        public short YResolution;

        public short TTOption;

        public short Collate;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string FormName;

        public short LogPixels;

        public int BitsPerPel;

        public int PelsWidth;

        public int PelsHeight;

        public int DisplayFlags;

        public int DisplayFrequency;
    }

    /// <summary>
    /// The DEVMODE fields a device context is created with (DevMode.Fields).
    /// </summary>
    public enum DeviceModeFieldsFlags
    {
        DM_ORIENTATION = 0x00000001,
        DM_PAPERSIZE = 0x00000002,
        DM_COPIES = 0x00000100,
        DM_PRINTQUALITY = 0x00000400,
        DM_COLOR = 0x00000800
    }

    /// <summary>
    /// The print qualities of DevMode.PrintQuality.
    /// </summary>
    public enum PrintQualityFlag
    {
        DMRES_DRAFT = -1,
        DMRES_LOW = -2,
        DMRES_MEDIUM = -3,
        DMRES_HIGH = -4
    }
}
