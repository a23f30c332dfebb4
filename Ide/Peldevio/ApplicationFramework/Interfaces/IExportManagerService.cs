/*
 * Exposes the list of export modules; the list can be changed, but the property has no setter.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IExportManagerService
    {
        List<IExportModule> ExportModules { get; }
    }
}
