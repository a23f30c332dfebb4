using System;
using System.Collections;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines the contract for handling sub items of a specific <see cref="IComponent"/>.
    /// </summary>
    public interface ISubItemsServiceIde
    {
        /// <summary>
        /// Gets the sub items of a certain <paramref name="component"/> for which the specifed
        /// <see cref="Func{IComponent, bool}"/> returns true on.
        /// </summary>
        /// <param name="component">The component whose sub items are to be retrieved.</param>
        /// <param name="subItemMatcher">A <see cref="Func{IComponent, bool}"/> which determines which sub items to return.</param>
        /// <returns>An enumeration of sub items that matches the predicate.</returns>
        ICollection GetSubItems(IComponent component, Func<IComponent, bool> subItemMatcher);
        /// <summary>
        /// Returns the objects in subItems that are of the given type.
        /// </summary>
        Object[] GetObjects(ISubItems subItems, Type type);
    }
}
