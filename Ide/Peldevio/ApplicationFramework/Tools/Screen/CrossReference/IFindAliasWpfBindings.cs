using System.Collections.Generic;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
    /// <summary>
    /// Represents an entity, which can find usages of the alias in wpf bindings, i.e. in <see cref="ITag"/> bindings.
    /// </summary>
    public interface IFindAliasWpfBindings
    {
        /// <summary>
        /// Finds <see cref="WpfBindingInfo"/> related with given alias.
        /// </summary>
        /// <param name="elements">The elements to search for <see cref="WpfBindingInfo"/>.</param>
        /// <param name="aliasName">The alias to search for.</param>
        IEnumerable<WpfBindingInfo> FindAliasBindings(IEnumerable<FrameworkElement> elements, string aliasName);
    }
}
