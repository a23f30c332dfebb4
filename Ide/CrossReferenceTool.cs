/*
 * Publishes the cross-reference services through the tool's registration step. The rebinder
 * service and the cross-reference service are passed on as their Lazy wrappers. The signature
 * interface is registered as a factory over the same cross-reference service instance.
 */
using System;
using System.ComponentModel.Composition;

using Core.Api.CrossReference;
using Core.Api.Tools;
using Core.Engine.Utilities;

using Core.Utilities.Assertion;

[Export(typeof(ITool))]
internal sealed class CrossReferenceTool : ToolIde
{
    private readonly Lazy<ICrossReferenceService> _crossReferenceService;
    private readonly Lazy<ICrossReferenceRebinderService> _crossReferenceRebinderService;

    [ImportingConstructor]
    public CrossReferenceTool(
        Lazy<ICrossReferenceService> crossReferenceService,
        Lazy<ICrossReferenceRebinderService> crossReferenceRebinderService
    )
    {
        Assert.IsNotNull(crossReferenceService, nameof(CrossReferenceTool));

        _crossReferenceService = crossReferenceService;
        _crossReferenceRebinderService = crossReferenceRebinderService;
    }

    public override void RegisterServices()
    {
        RegisterServiceLazy<ICrossReferenceRebinderService>(_crossReferenceRebinderService);
        RegisterServiceLazy<ICrossReferenceService>(_crossReferenceService);
        // The cast works because the exported cross-reference service class implements both
        // interfaces, so both registrations share one object.
        RegisterServiceLazy<ICrossReferenceServiceSignature>(() => (ICrossReferenceServiceSignature)_crossReferenceService.Value);
    }
}
