/*
 * Exposes read-only UI styling: background and control brushes with foreground colours, body and
 * title fonts, a message box delay and a list item height.
 */
using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IProjectUISettings
    {
        IBrushCF Background { get; }
        Color Foreground { get; }
        IBrushCF ControlBackground { get; }
        Color ControlForeground { get; }
        IFontSettings Font { get; }
        IFontSettings TitleFont { get; }
        System.TimeSpan MessageBoxDelay { get; }
        int ListItemHeight { get; }
    }
}
