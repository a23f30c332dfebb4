namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters
{
    /// <summary>
    /// The column separator of each older recipe file type: the files are CSV (see
    /// <see cref="Models.RecipeFileData"/>), so each is a comma.
    /// </summary>
    public static class RecipeConverterFileSeparator
    {
        public const char Utailor = ',';
        public const char Kitbuilder = ',';
        public const char Beckbuilder = ',';
    }
}
