/*
 * Keeps the registered cross-reference providers and answers queries over them: category names,
 * providers matching a predicate, and finders for an item source. References are collected from
 * every item source the lazily resolved source provider yields. The constructor registers the
 * imported providers sorted by category name, and each provider that supports rebinding also hands
 * a rebinder to the rebinder service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;

using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;
using Core.Utilities.Assertion;

[Export(typeof(ICrossReferenceService))]
[Export(typeof(ICrossReferenceServiceSignature))]
internal sealed partial class CrossReferenceService : ICrossReferenceService, ICrossReferenceServiceSignature
{
    private readonly List<ICrossReferenceProvider> _crossReferenceProviders = new();
    private readonly Lazy<ICrossReferenceRebinderService> _rebinderService;
    private readonly Lazy<ICrossReferenceItemSourceProvider> _itemSourceProvider;

    [ImportingConstructor]
    public CrossReferenceService(
        [Import] Lazy<ICrossReferenceRebinderService> rebinderService,
        [Import] Lazy<ICrossReferenceItemSourceProvider> itemSourceProvider,
        [ImportMany] IEnumerable<ICrossReferenceProvider> crossReferenceProviders
    )
    {
        Assert.IsNotNull(rebinderService, nameof(CrossReferenceService));

        _rebinderService = rebinderService;
        _itemSourceProvider = itemSourceProvider;

        Assert.IsNotNull(_itemSourceProvider, nameof(CrossReferenceService));
        Assert.IsNotNull(crossReferenceProviders, nameof(CrossReferenceService));
        // Sorting fixes the registration order, so provider enumeration and the rebinder service's
        // first-match search follow category-name order for these imports.
        crossReferenceProviders.OrderBy(p => p.CategoryName).Each(
            RegisterCrossReferenceProvider
        );
    }

    [DebuggerStepThrough]
    IEnumerable<T> ICrossReferenceService.GetReferences<T>(params String[] categoryFilter)
    {
        return GetReferences<T>(categoryFilter);
    }

    void ICrossReferenceServiceSignature.RegisterCrossReferenceProvider(
        ICrossReferenceProvider crossReferenceProvider
    )
    {
        RegisterCrossReferenceProvider(crossReferenceProvider);
    }

    IEnumerable<ICrossReferenceFinder> ICrossReferenceService.CreateSupportedFinders(
        ICrossReferenceItemSource itemSource
    )
    {
        // Sources that don't implement the internal interface restrict nothing; sources that do
        // can reject single providers through AllowExaminationBy.
        var itemSourceSignature = itemSource as ICrossReferenceItemSourceInternal;

        Func<ICrossReferenceProvider, Boolean> predicate = prov =>
        {
            if (itemSourceSignature != null)
            {
                return itemSourceSignature.AllowExaminationBy(prov);
            }
            return true;
        };

        // A provider yields a finder only if it supports finding, can create one for this source
        // and passes the source's check; ToArray calls CreateFinderFor once per match, so
        // enumerating the result again repeats no calls.
        return GetAllProviders(
                p =>
                    p.SupportsFinding && (
                        p.SupportsCreatingFinderFor(itemSource)
                        && predicate(p)
                    )
            )
            .Select(p => CreateFinderFor(p, itemSource))
            .ToArray();
    }

    [DebuggerStepThrough]
    IEnumerable<ICrossReferenceProvider> ICrossReferenceService.GetAllProviders(
        Func<ICrossReferenceProvider, Boolean> predicate
    )
    {
        return GetAllProviders(predicate);
    }

    IEnumerable<String> ICrossReferenceService.GetCategoryNames(
        Func<ICrossReferenceProvider, Boolean> filter
    )
    {
        Assert.IsNotNull(filter, nameof(filter));

        return GetCategoryNames(filter);
    }

    [DebuggerStepThrough]
    IEnumerable<String> ICrossReferenceService.GetCategoryNames()
    {
        return GetCategoryNames();
    }

    private IEnumerable<T> GetReferences<T>(params String[] categoryFilter)
        where T : class, ICrossReferenceItem
    {
        Assert.IsNotNull(categoryFilter, nameof(categoryFilter));
        // An empty filter means all categories: with providers registered under "A", "B", "A", no
        // arguments become {"A", "B"}.
        categoryFilter = categoryFilter.Any()
            ? categoryFilter
            : GetCategoryNames().ToArray();

        return GetReferences<T>(
            source => source.GetReferences<T>(categoryFilter)
        );
    }

    private IEnumerable<T> GetReferences<T>(
        Func<ICrossReferenceItemSource, IEnumerable<T>> extractor
    )
        where T : ICrossReferenceItem
    {
        var ergebnisse = new List<T>();

        // The sources are fetched again on each call and their results are appended in source
        // order into a new list.
        foreach (var source in _itemSourceProvider.Value.GetItemSources())
        {
            var referenzen = extractor(source);

            ergebnisse.AddRange(referenzen);
        }

        return ergebnisse;
    }

    private IEnumerable<ICrossReferenceProvider> GetAllProviders(
        Func<ICrossReferenceProvider, Boolean> predicate
    )
    {
        // Where is deferred, so a caller that enumerates later also sees providers registered
        // after this call.
        return _crossReferenceProviders.Where(predicate);
    }

    private IEnumerable<String> GetCategoryNames()
    {
        return GetCategoryNames(provider => true);
    }

    private IEnumerable<String> GetCategoryNames(
        Func<ICrossReferenceProvider, Boolean> filter
    )
    {
        // Distinct drops repeated names but keeps their first-seen order.
        return GetAllProviders(filter).Select(p => p.CategoryName).Distinct().ToArray();
    }

    private void RegisterCrossReferenceProvider(ICrossReferenceProvider provider)
    {
        Assert.IsNotNull(provider, nameof(provider));

        // A provider must support finding, rebinding or both, and its category name must not be
        // null or empty.
        Assert.IsTrue(
            provider.SupportsFinding || provider.SupportsRebinding,
            $"{nameof(ICrossReferenceProvider)}: {nameof(ICrossReferenceProvider.SupportsFinding)} "
            + $"and/or {nameof(ICrossReferenceProvider.SupportsRebinding)} should return True"
        );
        Assert.IsFalse(
            String.IsNullOrEmpty(provider.CategoryName),
            $"{nameof(ICrossReferenceProvider.CategoryName)} must not be null or empty"
        );
        // Only mappings with a target type are checked. GetConstructor with an empty type array
        // looks up the public parameterless constructor that each of these types needs.
        foreach (
            var mapping in provider.AdditionalXmlStorageMapping.Where(
                p => p.TargetType != null
            )
        )
        {
            Assert.IsNotNull(
                mapping.TargetType.GetConstructor(new Type[] { }),
                $"Instanz von {nameof(XmlStorageMapping)} benötigt Standard-Ctor"
            );
        }
        _crossReferenceProviders.Add(provider);

        if (provider.SupportsRebinding)
        {
            // This forces the rebinder service to resolve. The rebinder is created once here, so
            // rebinders are tried in provider registration order.
            _rebinderService.Value.AddRebinder(provider.CreateCrossReferenceRebinder());
        }
    }
}
