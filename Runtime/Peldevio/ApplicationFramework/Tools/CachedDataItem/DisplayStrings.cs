namespace Peldevio.ApplicationFramework.Tools.CachedDataItem
{
    /// <summary>
    /// Names of the cached data item tool.
    /// </summary>
    public static class DisplayStrings
    {
        public const string CachedDataItemToolName = "CachedDataItemToolCF";
    }
}
