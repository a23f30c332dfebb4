namespace Peldevio.ApplicationFramework.Tools.Ribbon
{
    /// <summary>
    /// The names of the ribbon tabs the selection strategy selects and keeps; no tab of this build
    /// carries them, so each stands as its own name.
    /// </summary>
    public static class RibbonNames
    {
        public const string GraphicsTabName = "GraphicsTabName";
        public const string ScreenEditorSurfaceTabName = "ScreenEditorSurfaceTabName";
        public const string GlobalTreeTabName = "GlobalTreeTabName";
        public const string InternalScreenEditSurfaceTabName = "InternalScreenEditSurfaceTabName";
        public const string ScreenLayoutManagementTabName = "ScreenLayoutManagementTabName";
    }
}
