namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    /// <summary>
    /// Names of the project's development object folders, as the project's children are named.
    /// </summary>
    internal static class DevelopmentObjectFolderNames
    {
        /// <summary>The group that holds the screens (the name the screen editor compares project items with).</summary>
        internal const string Screens = "Screens";
    }

    /// <summary>
    /// The show screen action (Screen.Show(Point position)).
    /// </summary>
    internal static class ScreenActionAttributes
    {
        /// <summary>The name of the action's position parameter.</summary>
        internal const string ParameterName = "position";
    }
}
