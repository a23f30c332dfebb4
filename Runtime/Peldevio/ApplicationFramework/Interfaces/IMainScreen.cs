/*
 * Main window that hosts screens: it sets the start screen, adds screens, clears the previous
 * screen, repaints, and takes focus. It also exposes its border style, content location, size,
 * native handle and Shown event.
 */
using System;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IMainScreen
  {    
    ScreenBorderStyle ScreenBorderStyle { get; set;}

    void SetStartScreen(IScreen screen);

    void AddScreen(IScreen screen);

    void ClearPreviousScreen();

    Point ContentLocation { get; }

    Size Size { get; }

    void Repaint();

    IntPtr WindowHandle { get; }

    void Focus();

    event EventHandler Shown;

    /// <summary>
    /// Raised after the hosted screen has painted.
    /// </summary>
    event EventHandler OnPainted;

    void MemoryIntensiveUpdate();
  }
}
