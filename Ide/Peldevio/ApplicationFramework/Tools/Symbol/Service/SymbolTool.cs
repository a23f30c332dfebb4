/*
 * Registers a single SymbolServiceFX instance under both ISymbolServiceCF and ISymbolService, so
 * callers through either interface share one symbol cache.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Symbol.Service
{
    public class SymbolTool : ToolBase
    {
        protected override void RegisterServices()
        {
            var symbolService = new SymbolServiceFX();
            RegisterService<ISymbolServiceCF>(symbolService);
            RegisterService<ISymbolService>(symbolService);
        }
    }
}
