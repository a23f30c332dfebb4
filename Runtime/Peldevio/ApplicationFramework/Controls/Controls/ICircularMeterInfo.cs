/*
 * Gives a read-only view of a circular meter's position, size, indicator dimensions and margin,
 * brush and pens. INeedleRendererCF and INeedleAppearanceServiceCF receive it when drawing a
 * needle.
 */
namespace Peldevio.ApplicationFramework.Controls.Controls
{
    using System.Drawing;
    using Peldevio.ApplicationFramework.Common.Graphics.Logic;

    public interface ICircularMeterInfo
    {
        double FilterLowPass { get; }

        int Width { get; }

        int Height { get; }

        int Left { get; }
        
        int Top { get; }
        
        double IndicatorWidth { get; }
        
        double IndicatorLength { get; }

        BrushCF IndicatorColor { get; }
        
        Pen LighterPen { get; }
        
        Pen DarkerPen { get; }

        Pen ThickerLightPen { get; }
        
        double NeedleTipLengthRatio { get; }

        ThicknessCF IndicatorMargin { get; }
        
        bool IsShortIndicator { get; }
    }
}
