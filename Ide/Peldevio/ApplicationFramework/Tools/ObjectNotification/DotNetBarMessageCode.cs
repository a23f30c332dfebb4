namespace Peldevio.ApplicationFramework.Tools.ObjectNotification
{
    /// <summary>
    /// The window messages the IDE's message filters look at (Win32 values).
    /// </summary>
    public enum DotNetBarMessageCode
    {
        WM_ACTIVATEAPP = 0x001C,
        NC_WM_NCMOUSEMOVE = 0x00A0,
        NC_WM_NCLBUTTONDOWN = 0x00A1,
        NC_WM_NCLBUTTONUP = 0x00A2,
        NC_WM_MOUSEMOVE = 0x0200,
        NC_WM_LBUTTONDOWN = 0x0201,
        NC_WM_LBUTTONUP = 0x0202,
        NC_WM_RBUTTONDOWN = 0x0204,
        NC_WM_RBUTTONUP = 0x0205,
        NC_WM_NCMOUSELEAVE = 0x02A2,
        NC_WM_MOUSELEAVE = 0x02A3
    }
}
