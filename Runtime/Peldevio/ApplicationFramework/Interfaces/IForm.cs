/*
 * Form exposing its drawing primitives, controls, extenders and blink service, a preloading flag
 * with its PreloadShown event, and a click test for a rounded title bar.
 */
using System;
using System.Collections;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IForm
  {
    IDrawingPrimitive[] DrawingPrimitives { get; }

    ICollection Controls { get; }

    IEnumerable Extenders { get; }

    IScreenBlinkService ScreenBlinkService { get; }

    bool IsPreloading { get; set; }

    event EventHandler<Peldevio.ApplicationFramework.Interfaces.Events.ActiveScreenChangedEventArgs> PreloadShown;

    bool CheckIfRoundedTitleBarIsClicked(System.Drawing.Point point);
  }
}
