using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
    /// <summary>
    /// A screen and the chart names the cross reference's legacy screen details list for it (the
    /// detail values split at commas). The chart validators read the list under the name of what
    /// they look for in it: the charts, the dynamic tags attached to them, or each series' values.
    /// </summary>
    internal sealed class ScreenWithCharts
    {
        public ScreenWithCharts(string screenName, List<string> charts)
        {
            ScreenName = screenName;
            Charts = charts;
        }

        public string ScreenName { get; }

        /// <summary>The screen's designer project item name, which is the screen's name.</summary>
        public string DesignerProjectItem => ScreenName;

        public List<string> Charts { get; }

        public List<string> ScreensAttachedDynamicTags => Charts;

        public List<string> ValuesForEachSeries => Charts;
    }
}
