namespace Common.Ide.StringCatalogs
{
    /// <summary>
    /// The IDE's numeric catalog the code reads its hidden numbers through (cw). Not decoded: it
    /// hands back the number it is given.
    /// </summary>
    public static class CommonIdeNumericCatalogAccessor
    {
        public static int bay(int index)
        {
            return index;
        }
    }
}
