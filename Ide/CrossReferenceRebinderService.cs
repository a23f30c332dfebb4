/*
 * Picks the rebinder for a cross-reference item. Rebinders are tried in the order they were added,
 * and the first whose CanRebind accepts the item and category is used. If none accepts, the
 * injected fallback is returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using Core.Api.CrossReference;
using Core.Utilities.Assertion;

[Export(typeof(ICrossReferenceRebinderService))]
internal sealed class CrossReferenceRebinderService : ICrossReferenceRebinderService
{
    private readonly List<ICrossReferenceRebinder> _rebinder = new();
    private readonly Lazy<ICrossReferenceRebinder> _fallbackRebinder;

    [ImportingConstructor]
    public CrossReferenceRebinderService(
        [Import] Lazy<IFallbackCrossReferenceRebinder> fallbackRebinder
    )
    {
        Assert.IsNotNull(fallbackRebinder, nameof(CrossReferenceRebinderService));

        // The wrapper keeps the injected fallback unresolved until GetRebinder finds no match.
        _fallbackRebinder = new Lazy<ICrossReferenceRebinder>(() => fallbackRebinder.Value);
    }

    public void AddRebinder(ICrossReferenceRebinder rebinder)
    {
        _rebinder.Add(rebinder);
    }

    public ICrossReferenceRebinder GetRebinder(ICrossReferenceItem item, String category)
    {
        var result = _rebinder.FirstOrDefault(p => p.CanRebind(item, category));
        return result ?? _fallbackRebinder.Value;
    }
}
