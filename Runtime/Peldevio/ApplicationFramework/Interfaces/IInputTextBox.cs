/*
 * Text box that raises a FilterCharacter event with its own argument type.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IInputTextBox
  {
    event EventHandler<FilterCharacterEventArgs> FilterCharacter;
  }
}
