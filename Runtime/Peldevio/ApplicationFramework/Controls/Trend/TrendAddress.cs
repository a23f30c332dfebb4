namespace Peldevio.ApplicationFramework.Controls.Trend
{
    /// <summary>
    /// The history modes a trend viewer is asked to show (ShowHistory's argument); any other
    /// text opens the history dialog.
    /// </summary>
    internal static class TrendAddress
    {
        public const string TREND_HISTORY = "ShowHistory";

        public const string TREND_LIVE = "ShowLatest";

        public const string TREND_HISTORYOFFSET = "UpdateLatest";
    }
}
