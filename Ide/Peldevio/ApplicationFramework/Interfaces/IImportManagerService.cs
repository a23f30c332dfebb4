/*
 * Holds the settable list of available import modules.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IImportManagerService
    {
        List<IImportModule> ImportModules { get; set; }
    }
}
