/*
 * Contract for converting the recipe found at a selected path.
 */
namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.Interfaces
{
    public interface IRecipeConverterBase
    {
        RecipeConverterResult ConvertToRecipe(string selectedPath);
    }
}
