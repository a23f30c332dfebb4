/*
 * Raises terminal key down and up events, navigation key clicks and alarm button clicks, and
 * handles key presses. Active-form handlers are added under a Guid and are removed by that Guid
 * alone.
 */
using Peldevio.ApplicationFramework.Interfaces.Events;
using System;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IMessageFilterService
  {
    event EventHandler<TerminalKeyEventArgs> TerminalKeyDown;
    event EventHandler<TerminalKeyEventArgs> TerminalKeyUp;

    event EventHandler<TerminalKeyEventArgs> TerminalNavigationKeyClicked;
    event EventHandler<TerminalKeyEventArgs> AlarmButtonKeyClicked;
    void AddTerminalKeyClickedToActiveFormEventHandler(EventHandler<TerminalKeyEventArgs> eventHandler, Guid id);
    void RemoveTerminalKeyClickedToActiveFormEventHandler(Guid id);

    bool HandleKeyDown(Keys key);
    bool HandleKeyUp(Keys key);
  }
}
