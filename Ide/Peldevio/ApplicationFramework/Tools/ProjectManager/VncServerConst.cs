namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The VNC server file the project transfers with a WinCe target; the runtime starts it under
    /// this name from its startup folder.
    /// </summary>
    internal static class VncServerConst
    {
        public const string VNC_SERVER_FILENAME = "vncserver.exe";
    }
}
