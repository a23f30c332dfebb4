namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{
    /// <summary>
    /// Help topics of the navigation manager.
    /// </summary>
    internal static class DataHelpNavigationManager
    {
        public const string NavigationManager = "NavigationManager";
    }
}
