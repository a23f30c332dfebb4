/// <summary>
/// Names the audit trail merge reads in the audit trail file: the collection property, its
/// entries and their name attribute. No other code reads these elements, so each stands as its
/// own name.
/// </summary>
static class ExtractorConstants
{
    public const string FirstElementName = nameof(FirstElementName);
    public const string ElementName = nameof(ElementName);
    public const string ElementNameAttribute = nameof(ElementNameAttribute);
}
