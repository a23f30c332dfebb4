using System.Drawing;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Trend
{
    /// <summary>
    /// Holds the legend state of a trend viewer: whether the legend shows, where it sits, which
    /// curves are visible and the hair needle position. The members are reachable only through
    /// ITrendViewerLegendSettings.
    /// </summary>
    public class TrendViewerLegendSettings : ITrendViewerLegendSettings
    {
        private bool m_legendVisible;
        private Point m_legendPosition;
        private bool[] m_CurveVisibility;
        private int m_hairNeedlePos;

        public TrendViewerLegendSettings()
        {
            m_legendVisible = false;
            // Starting at int.MinValue on both axes rather than at the origin lets a stored (0, 0)
            // be told apart from the default.
            m_legendPosition = new Point(int.MinValue, int.MinValue);
            m_hairNeedlePos = 0;
        }

        bool ITrendViewerLegendSettings.LegendVisible
        {
            get { return m_legendVisible; }
            set { m_legendVisible = value; }
        }

        Point ITrendViewerLegendSettings.LegendPosition
        {
            get { return m_legendPosition; }
            set { m_legendPosition = value; }
        }

        /// <summary>
        /// Null until assigned. The setter keeps the caller's array itself, so later changes to
        /// that array show through here.
        /// </summary>
        bool[] ITrendViewerLegendSettings.CurveVisibility
        {
            get { return m_CurveVisibility; }
            set { m_CurveVisibility = value; }
        }

        int ITrendViewerLegendSettings.HairNeedlePos
        {
            get { return m_hairNeedlePos;}
            set { m_hairNeedlePos = value; }
        }
    }
}
