/*
 * Returns the MEF part catalog for the assembly with the given name.
 */
using System.Reflection;
using System.ComponentModel.Composition.Primitives;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IMefCatalogService
    {
        ComposablePartCatalog GetCatalog(AssemblyName assemblyName);
    }
}
