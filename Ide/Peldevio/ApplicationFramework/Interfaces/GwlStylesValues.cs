namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Window style bits read and written through <see cref="GWL_STYLE.GWL_STYLE"/> (the Win32 WS_ values).
    /// </summary>
    public enum GwlStylesValues : uint
    {
        WS_MINIMIZEBOX = 0x00020000,
        WS_POPUP = 0x80000000
    }
}
