/*
 * Registers BraroTixKeyboardViewModel as a ribbon context container type and reports context
 * support only for objects that are AnalogNumericFX or derive from it.
 */
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.CustomerExtensions.BraroTix.Keyboard;

using Peldevio.ApplicationFramework.Common.Ribbon;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BraroTix
{
  class BraroTixKeyboardContextProvider : RibbonContextProviderBase
  {
    public BraroTixKeyboardContextProvider()
    {
      m_RibbonContextContainerTypes.Add(typeof(BraroTixKeyboardViewModel));
    }

    protected override bool ObjectSupportsContext(object o)
    {
      return o is AnalogNumericFX;
    }
  }
}
