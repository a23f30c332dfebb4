/*
 * Renames the alias a WPF binding points at by rewriting its path in place, and reports whether
 * the binding matched.
 */
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Tools.Screen.Alias
{
  class AliasBindingUpdater : IUpdateAliasBindings
  {
    public bool UpdateBindingWithNewAliasName(Binding bindingToUpdate, string oldAliasName, string newAliasName)
    {
      if (bindingToUpdate.Path == null)
        return false;

      // The match is exact and case-sensitive.
      if (bindingToUpdate.Path.Path != oldAliasName)
        return false;

      bindingToUpdate.Path.Path = newAliasName;
      return true;
    }
  }
}
