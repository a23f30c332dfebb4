/*
 * Appearance info for a shadow effect: it exposes the resulting WPF Effect read-only, a settable
 * angle, color, depth and opacity, and a separate changed flag for each of those four settings.
 */
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IEffectInfo : IAppearanceInfo
    {
        Effect Effect { get; }
        ShadowAngle ShadowAngle { get; set; }
        Color ShadowColor { get; set; }
        double ShadowDepth { get; set; }
        double ShadowOpacity { get; set; }

        bool IsShadowAngleChanged { get; }
        bool IsShadowColorChanged { get; }
        bool IsShadowDepthChanged { get; }
        bool IsShadowOpacityChanged { get; }
    }
}
