namespace Peldevio.ApplicationFramework.Tools.TrendViewer
{
    public static partial class TrendDataHelper
    {
        /// <summary>
        /// The file beside the project that lists its trend viewers, and its element and attribute names:
        /// &lt;TrendViewers&gt;&lt;TrendViewer Name="..." Time="PT10M" HistoryInterval="320" [MaxTime="Tags.Range"]&gt;
        /// &lt;DataSources&gt;&lt;DataSource Name="Tags.D1" /&gt;&lt;/DataSources&gt;&lt;/TrendViewer&gt;&lt;/TrendViewers&gt;.
        /// Time is an XML duration; HistoryInterval is the trend's width, one sample for each of its points;
        /// MaxTime names a tag that holds the time range in seconds.
        /// </summary>
        public const string TealXmlFileName = "TrendViewers.xml";
        public const string TealXmlTrendViewerTag = "TrendViewer";
        public const string TealXmlTrendViewerNameAttribute = "Name";
        public const string TealXmlTimeAttribute = "Time";
        public const string TealXmlHistoryIntervalAttribute = "HistoryInterval";
        public const string TealXmlMaxTimeAttribute = "MaxTime";
        public const string TealXmlDataSourcesTag = "DataSources";
        public const string TealXmlDataSourceTag = "DataSource";
        public const string TealXmlDataSourceNameAttribute = "Name";
    }
}
