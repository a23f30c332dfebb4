using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A property page description that is shown for an object only when IsActiveTest accepts it.
    /// </summary>
    public interface IDynamicPropertyPageInfoSource<T>
    {
        Func<T, bool> IsActiveTest { get; }
    }

    /// <summary>
    /// An object whose property pages can be added at run time.
    /// </summary>
    public interface IDynamicPropertyPageSource<T>
    {
        void RegisterDynamicPropertyPage(IDynamicPropertyPageInfoSource<T> page);
    }

    /// <summary>
    /// Hands the property sheet the dynamic pages that are active for the object.
    /// </summary>
    public interface IDynamicPropertyPageSource
    {
        IList<IPropertyPageInfoSource> GetActivePropertyPages();
    }
}
