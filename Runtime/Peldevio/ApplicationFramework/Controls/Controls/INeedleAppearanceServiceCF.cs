/*
 * Draws a meter needle by name onto offscreen graphics and accepts renderer registrations.
 */
namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public interface INeedleAppearanceServiceCF
    {
        void DrawNeedle(string needleName, OffscreenGraphics graphics, ICircularMeterInfo info);

        void RegisterNeedleRenderer(INeedleRendererCF implementation);
    }
}
