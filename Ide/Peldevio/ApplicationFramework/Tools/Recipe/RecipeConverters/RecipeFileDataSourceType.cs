namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters
{
    /// <summary>
    /// The type column value of a line that holds one value; any other type starts an array.
    /// No code shows the value, so it is its own name.
    /// </summary>
    public static class RecipeFileDataSourceType
    {
        public const string SingleConstant = "SingleConstant";
    }
}
