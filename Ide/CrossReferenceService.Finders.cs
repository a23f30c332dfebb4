using Core.Api.CrossReference;

internal sealed partial class CrossReferenceService
{
    /// <summary>
    /// The finder the provider creates for the item source.
    /// </summary>
    private static ICrossReferenceFinder CreateFinderFor(ICrossReferenceProvider provider, ICrossReferenceItemSource itemSource)
    {
        return provider.CreateFinder(itemSource);
    }
}
