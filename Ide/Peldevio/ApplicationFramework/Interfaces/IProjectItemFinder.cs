/*
 * Finds one or all project items by name, contained object or predicate. Lookup by designer type
 * returns designer items, and the generic form returns items of the requested project item type.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IProjectItemFinder
    {
        IProjectItem GetProjectItem(string name);
        IProjectItem GetProjectItem(object containedObject);
        IProjectItem GetProjectItem(Func<IProjectItem, bool> predicate);
        IProjectItem[] GetProjectItems(Func<IProjectItem, bool> predicate);
        IList<IDesignerProjectItem> GetProjectItems(Type designerType);
        IList<TTypeOfProjectItem> GetProjectItems<TTypeOfProjectItem>() where TTypeOfProjectItem : IProjectItem;
    }
}
