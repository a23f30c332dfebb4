namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.ContextMenu.Texts
{
    /// <summary>
    /// The context menu builder's argument-check message; no code shows its text, so it stands as
    /// named.
    /// </summary>
    internal static class Resources
    {
        public const string Global_NullParamReceived = "Global_NullParamReceived";
    }
}
