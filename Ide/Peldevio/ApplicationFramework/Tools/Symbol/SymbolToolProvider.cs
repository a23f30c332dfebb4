using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.Symbol.Service;

namespace Peldevio.ApplicationFramework.Tools.Symbol
{
    /// <summary>
    /// Defines a provider for the class <see cref="SymbolServiceCF"/>.
    /// </summary>
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class SymbolToolProvider : RuntimeToolBase<SymbolServiceCF, SymbolTool>
    {
    }
}
