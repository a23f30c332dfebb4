/*
 * Routes key down and up presses and exposes the global function keys and the local function key
 * contexts.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IFunctionKeyManager
  {
    bool HandleKeyDown(Keys key);
    bool HandleKeyUp(Keys key);
    IFunctionKeys GlobalFunctionKeys { get; }
    IEnumerable<IFunctionKeyContext> LocalFunctionKeys { get; }
  }
}
