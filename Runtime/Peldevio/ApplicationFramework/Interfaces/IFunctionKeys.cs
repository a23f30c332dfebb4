/*
 * Binding list of function keys tied to a screen name.
 */
using System.Collections;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IFunctionKeys : IBindingList, IList
  {
    string ScreenName { get; set; }
  }
}
