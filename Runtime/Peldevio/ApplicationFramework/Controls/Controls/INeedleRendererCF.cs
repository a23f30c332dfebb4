/*
 * Draws needles by name and lists the needle type names it supports in SupportedNeedleTypes.
 */
namespace Peldevio.ApplicationFramework.Controls.Controls
{
    using System.Collections.Generic;

    public interface INeedleRendererCF
    {
        IEnumerable<string> SupportedNeedleTypes { get; }

        void DrawNeedle(string needleName, OffscreenGraphics graphics, ICircularMeterInfo info);
    }
}
