namespace Peldevio.ApplicationFramework.Tools.ControllerManager.ServerBrowseProvider
{
    /// <summary>
    /// Resource texts by key for the server browse; no resource holds the keys, so a key is handed
    /// back as its text.
    /// </summary>
    internal static class ResourceHelper
    {
        public static string GetDefaultResourceValue(string resourceKey)
        {
            return resourceKey;
        }
    }
}
