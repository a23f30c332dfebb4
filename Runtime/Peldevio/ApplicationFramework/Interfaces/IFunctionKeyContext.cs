/*
 * Named, screen-bound set of function keys held in a binding list.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IFunctionKeyContext
  {
    BindingList<IFunctionKey> FunctionKeys { get; }
    string Name { get; set; }
    string ScreenName { get; set; }
  }
}
