namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    /// <summary>
    /// The extension of a recipe file the recipe import takes: the import reads the file as CSV.
    /// </summary>
    internal static class FileExtension
    {
        public const string Recipe = ".csv";
    }
}
