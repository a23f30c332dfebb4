/*
 * Returns assembly reference entries for an assembly passed through the COM-visible _Assembly
 * interface.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IReferenceFinder
    {
        IList<IAssemblyReferenceInfo> GetReferences(_Assembly assembly);
    }
}
