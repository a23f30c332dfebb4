namespace Peldevio.ApplicationFramework.Tools.ToolsCF
{
    /// <summary>
    /// Texts of the data item log.
    /// </summary>
    public static class CoreTexts
    {
        public const string FailedToConnectDataItem = "Failed to connect data item {0}.";
    }
}
