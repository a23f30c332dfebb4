using System;
using System.Linq.Expressions;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Gives the IDE's texts by the name of the resource property the expression names.
    /// </summary>
    public interface IStringResourceService
    {
        string GetResourceString<T>(Expression<Func<T>> expression);
    }
}
