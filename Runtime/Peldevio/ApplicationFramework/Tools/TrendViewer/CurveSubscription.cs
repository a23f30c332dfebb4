namespace Peldevio.ApplicationFramework.Tools.TrendViewer
{
    /// <summary>
    /// A trend viewer whose time range a data source gives, with the width it samples the range at.
    /// </summary>
    internal sealed class CurveSubscription
    {
        public CurveSubscription(string trendViewerName, int historyInterval)
        {
            TrendViewerName = trendViewerName;
            HistoryInterval = historyInterval;
        }

        public string TrendViewerName { get; }

        public int HistoryInterval { get; }
    }
}
