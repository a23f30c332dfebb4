namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters
{
    /// <summary>
    /// The file extensions of the older designers' recipe files. No code shows them, so each is
    /// its own name behind the leading dot the extension comparison uses.
    /// </summary>
    public static class RecipeConverterFileExtensions
    {
        public const string UTailor = ".UTailor";
        public const string Kitbuilder = ".Kitbuilder";
        public const string Beckbuilder = ".Beckbuilder";
    }
}
