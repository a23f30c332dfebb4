/*
 * Lists property page infos either for a given object or for a given page type.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IPropertyPageProvider
    {
        IList<IPropertyPageInfo> GetTypesOfPropertyPages(object currentObject);
        IList<IPropertyPageInfo> GetTypesOfPropertyPages(Type propertyPageType);
    }
}
