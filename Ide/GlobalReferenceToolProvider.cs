using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.GlobalReference;
using Core.Api.RuntimeControl;
using Core.Api.Tools;
using Core.Engine.GlobalReference;
using Core.Engine.ToolManager;
using Core.Engine.Utilities;

/// <summary>
/// Exported under both contracts so MEF composition can discover this one class as an ITool and as
/// an IRuntimeToolProvider.
/// </summary>
[Export(typeof(ITool))]
[Export(typeof(IRuntimeToolProvider))]
internal sealed class GlobalReferenceToolProvider : Tool, ICoreTool, IRuntimeToolProvider
{
    /// <summary>
    /// Held as Lazy so the lookup index is resolved only when RegisterServices reads Value, not at
    /// construction.
    /// </summary>
    private readonly Lazy<IFallbackPathLookupIndex> _fallbackLookupIndex;

    [ImportingConstructor]
    public GlobalReferenceToolProvider(Lazy<IFallbackPathLookupIndex> fallbackLookupIndex)
    {
        _fallbackLookupIndex = fallbackLookupIndex;
    }

    public IEnumerable<Type> RuntimeTools
    {
        // Advertises a single runtime tool type.
        get { yield return typeof(global::Core.Engine.GlobalReference.GlobalReferenceTool); }
    }

    protected override void RegisterServices()
    {
        // Each call constructs a new GlobalReferenceTool and registers it as the
        // IGlobalReferenceService implementation.
        RegisterService<IGlobalReferenceService>(new global::Core.Engine.GlobalReference.GlobalReferenceTool(_fallbackLookupIndex.Value));
    }

    /// <summary>
    /// Init, Run and Stop do nothing.
    /// </summary>
    protected override void Init()
    {
    }

    protected override void Run()
    {
    }

    protected override void Stop()
    {
    }
}
