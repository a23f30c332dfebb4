/*
 * Surfaces mouse down, up, enter and leave events with the Windows Forms handler types.
 */
using System;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IEventAdapter
  {
    event MouseEventHandler MouseDown;
    event MouseEventHandler MouseUp;
    event EventHandler MouseEnter;
    event EventHandler MouseLeave;
  }
}
