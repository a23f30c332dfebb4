namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter.NativeWrappers
{
    /// <summary>
    /// The bitmap stretching modes of SetStretchBltMode.
    /// </summary>
    public enum StretchModes : uint
    {
        STRETCH_DELETESCANS = 3
    }

    /// <summary>
    /// The raster operations of BitBlt and StretchBlt.
    /// </summary>
    public enum TernaryRasterOperations : uint
    {
        SRCCOPY = 0x00CC0020
    }

    /// <summary>
    /// The buffer modes of DocumentProperties.
    /// </summary>
    public enum DocumentPropertiesMode
    {
        DM_OUT_BUFFER = 2,
        DM_IN_BUFFER = 8
    }
}
