/*
 * Filters sub-items for the IDE: GetSubItems returns the other components sharing a component's
 * site container that pass the caller's predicate, and GetObjects keeps the ISubItems entries of a
 * given type. Both return an empty array, never null, when there is nothing to search.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Linq;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Implementation of the <see cref="ISubItemsServiceIde"/> interface.
    /// </summary>
    internal sealed class SubItemsServiceIde : ISubItemsServiceIde
    {
        ICollection ISubItemsServiceIde.GetSubItems(IComponent component, Func<IComponent, bool> func)
        {
            var site = component.Site;
            // An unsited component has no container, so there are no siblings to look at.
            if (site == null)
            {
                var emptySubItems = new object[0];
                return emptySubItems;
            }

            // The component itself is excluded before func runs, so the predicate is never called
            // on it.
            var subItems = from c1 in site.Container.Components.OfType<IComponent>()
                           where c1 != component && func(c1)
                           select c1;
            return subItems.ToArray();
        }

        object[] ISubItemsServiceIde.GetObjects(ISubItems subItems, Type type)
        {
            if (subItems == null || subItems.Items == null)
            {
                return new object[0];
            }

            // IsInstanceOfType also matches derived types and interface implementers;
            // OfType<object> drops null items.
            var result = from item in subItems.Items.OfType<object>()
                             where type.IsInstanceOfType(item)
                         select item;
            return result.ToArray();
        }
    }
}
