namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// The name of the property a tag's filter is shown under in the property sheet (no code
    /// shows another, so it is the member's own name).
    /// </summary>
    public static class ProjectItemsFilter
    {
        public const string FILTER_IN_PROPERTY_SHEET = nameof(FILTER_IN_PROPERTY_SHEET);
    }
}
