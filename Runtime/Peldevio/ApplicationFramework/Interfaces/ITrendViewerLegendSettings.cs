/*
 * Legend state of a trend viewer: visibility, position, a bool array for curve visibility, and a
 * hair needle position.
 */
using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITrendViewerLegendSettings
    {
        bool LegendVisible { get; set; }
        Point LegendPosition { get; set; }
        bool[] CurveVisibility { get; set; }
        int HairNeedlePos { get; set; }
    }
}
