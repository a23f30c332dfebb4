/*
 * Supplies ribbon context containers for a collection and the default ribbon context name for a
 * selected object.
 */
using System.Collections;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRibbonContextProvider
    {
        IList<IRibbonContextContainer> GetRibbonContextContainers(ICollection collection);
        string GetDefaultRibbonContext(object selectedObject);
    }
}
