/*
 * Keeps ribbon context providers, added through AddProvider or AddFirst and removable, and offers
 * the same two queries as a single provider, though containers come back as a List rather than an
 * IList.
 */
using System.Collections;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRibbonContextProviderService
    {
        void AddProvider(IRibbonContextProvider ribbonContextProvider);
        void AddFirst(IRibbonContextProvider ribbonContextProvider);
        void RemoveProvider(IRibbonContextProvider ribbonContextProvider);
        List<IRibbonContextContainer> GetRibbonContextContainers(ICollection collection);
        string GetDefaultRibbonContext(object selectedObject);
    }
}
