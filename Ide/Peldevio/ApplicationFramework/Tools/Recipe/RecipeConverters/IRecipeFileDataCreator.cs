/*
 * Contract for turning one split recipe line into recipe file data, given all the lines, the line
 * index, the separator and the converter result.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.Models;

namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters
{
    public interface IRecipeFileDataCreator
    {
        IEnumerable<RecipeFileData> Create(IList<string> recipeItemsData, int lineIndex, char separator, string[] recipeDataItem, RecipeConverterResult recipeConverterResult, string fileNameWithoutExtension);
    }
}
