namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    using Core.Api.RuntimeControl;
    using RuntimeControl;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Entry point for the OpcClient Tool in run-time.
    /// </summary>
    [Export(typeof(IRuntimeToolProvider))]
    sealed class OpcClientToolProvider : RuntimeToolBase<OpcClientToolCF, OpcClientTool>
    {
    }
}
