/*
 * Registers one lazily created SymbolServiceIde under three service interfaces; whichever factory
 * runs first builds it, and all three return that same instance.
 */
using System;
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Symbol.Service
{
    [PeldevioTool]
    public class SymbolToolIde : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            // The single shared Lazy stops each registration from constructing its own service.
            var service = new Lazy<SymbolServiceIde>(() =>
            {
                return new SymbolServiceIde();
            });

            this.RegisterServiceLazy<ISymbolServiceCF>(() => service.Value);
            this.RegisterServiceLazy<ISymbolService>(() => service.Value);
            this.RegisterServiceLazy<ISymbolServiceIde>(() => service.Value);
        }
    }
}
