/*
 * Extends appearance info with a settable Brush and its change flag, plus read-only gradient start
 * and end colors and a fill direction.
 */
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IBrushInfo : IAppearanceInfo
    {
        Brush Brush { get; set; }
        bool IsBrushChanged { get; }
        #region GradientBrush
        Color StartGradientColor { get; }
        Color EndGradientColor { get; }
        FillDirection FillDirection { get; }
        #endregion GradientBrush
    }
}
