namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters
{
    /// <summary>
    /// The columns of a line of an older recipe file, in the order the file data creator reads
    /// them. The address comes first: an array element line leaves it empty.
    /// </summary>
    public enum RecipeFileColumnIndex
    {
        Address = 0,
        Type = 1,
        RecipeValue = 2,
        Size = 3
    }
}
