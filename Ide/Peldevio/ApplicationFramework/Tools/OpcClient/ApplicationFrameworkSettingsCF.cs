namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// Which column bands of the tag grid are shown when it opens; all are shown until set otherwise.
    /// </summary>
    public static class ApplicationFrameworkSettingsCF
    {
        public static bool ShowScalingColumns { get; set; } = true;

        public static bool ShowDataExchangeColumns { get; set; } = true;

        public static bool ShowOthersColumns { get; set; } = true;
    }
}
