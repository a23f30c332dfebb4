/*
 * Contract for objects that report their actions as supplier infos.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IActionContainer
    {
        List<IActionSupplierInfo> GetActions();
    }
}
