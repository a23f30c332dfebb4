/*
 * Styling shared by these controls: foreground colour, background brush, border colour and
 * thickness, and touch scroll sensitivity.
 */
namespace Peldevio.ApplicationFramework.Controls
{
    using System.Drawing;
    using Common.Graphics.Logic;

    public interface IRescoControl : IThirdPartyControl
    {
        Color Foreground { get; set; }

        BrushCF Background { get; set; }

        Color BorderColor { get; set; }

        int BorderThickness { get; set; }

        int TouchScrollSensitivity { get; set; }
    }
}
