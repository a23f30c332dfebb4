/*
 * Supplies the BraroTix keyboard resource dictionary by loading BraroTixKeyboard.xaml from a
 * relative component URI, building a new dictionary on each call.
 */
using System;
using Peldevio.ApplicationFramework.Tools.KeyboardResourceFinder;
using System.Windows;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BraroTix.Private
{
  internal class BraroTixKeyboardResourceFinderService : KeyboardResourceFinderService
  {
    protected override ResourceDictionary GetKeyboardResource()
    {
      return new ResourceDictionary() { Source = new Uri("/ExtensionsIde;component/BraroTix/Keyboard/BraroTixKeyboard.xaml", UriKind.Relative) };
    }    

    /// <summary>
    /// Holds the same URI string that GetKeyboardResource builds inline, but GetKeyboardResource
    /// does not read this constant.
    /// </summary>
    internal const string BraroTixKeyboardResource = "/ExtensionsIde;component/BraroTix/Keyboard/BraroTixKeyboard.xaml";
  }
}
