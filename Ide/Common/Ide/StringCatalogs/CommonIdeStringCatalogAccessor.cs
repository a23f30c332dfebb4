namespace Common.Ide.StringCatalogs
{
    /// <summary>
    /// The IDE's string catalog the code reads its hidden strings through (ct). Not decoded: it
    /// hands back the index it is given, as text.
    /// </summary>
    public static class CommonIdeStringCatalogAccessor
    {
        public static string bau(int index)
        {
            return index.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
