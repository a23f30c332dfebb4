using System.Collections.Generic;
using Peldevio.ApplicationFramework.Tools.Recipe;
using Xunit;

namespace Tests.IdeExt
{
    /// <summary>
    /// The recipe import (runtime data from a CSV file) refuses a file for a recipe whose items are
    /// not all connected to a tag, with a message naming the recipe.
    /// </summary>
    public sealed class RecipeItemsValidationTests
    {
        [Fact]
        public void ARecipeWithAnItemWithoutATagRefusesTheImportNamingTheRecipe()
        {
            var recipe = new Recipe { Name = "Bread" };
            recipe.RecipeItems.Add(new RecipeItem { Name = "Speed" });

            var result = RecipeImportValidation.ValidateRecipeItems(recipe, new List<string> { "Speed" });

            Assert.False(result.isValid);
            Assert.Contains("Bread", result.message);
        }
    }
}
