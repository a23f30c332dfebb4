/*
 * Trend control surface: its curve list, value scale ticks and limits, start and stop, legend
 * display (optionally at a position), and a history mode given as text.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITrendAdapter
    {
        ICurveList Curves { get; }
        int ValueScaleMajorTickCount { get; set; }
        int ValueScaleMinorTickCount { get; set; }
        double ValueScaleMinimum { get; set; }
        double ValueScaleMaximum { get; set; }
        void Start();
        void Stop();
        void ShowLegend();
        void ShowLegend(int xPos, int yPos);
        void ShowHistory(string trendHistoryMode);
    }
}
