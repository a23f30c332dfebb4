using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.Models;

namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays
{
    /// <summary>
    /// Specific data class for array item values. Ammend needed data class, such as
    /// RecipeArray, but for simplicity we use this class just for marking outerior controller
    /// hwich item uses.
    /// </summary>
    public class ArrayItemRecipeFileData : RecipeFileData
    {
        /// <summary>
        /// Array index of the array item defined from the Type column in future RE item name.
        /// </summary>
        public int ArrayIndex { get; set; }
        /// <summary>
        /// Defines mother array controller. Will be replaced as a part of the tag data item name.
        /// </summary>
        public string RecipeFileName { get; set; }
    }
}
