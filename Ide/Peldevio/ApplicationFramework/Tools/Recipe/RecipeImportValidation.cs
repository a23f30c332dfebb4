/*
 * Validates recipe imports with two independent static checks, each returning a validity flag and
 * a formatted message that is empty on success. One compares a file path's extension with the
 * recipe extension. The other requires every item of the target recipe to have a data connection,
 * and the imported item names to match the recipe's item names.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    public static class RecipeImportValidation
    {
        public static (bool isValid, string message) IsExtensionValid(string filePath)
        {
            string fileExtension = Path.GetExtension(filePath);


            bool isValid = false;
            string message = string.Empty;

            // A null extension is treated as empty so that ToLower cannot throw. An empty
            // extension appears as "none" in the message.
            if ((fileExtension ?? string.Empty).ToLower() != FileExtension.Recipe)
            {
                message = string.Format(
                    TextsIde.ExtensionIsNotValid,
                    string.IsNullOrEmpty(fileExtension) ? "none" : fileExtension,
                    Path.GetFileName(filePath));
            }
            else
            {
                isValid = true;
            }

            return (isValid, message);
        }

        public static (bool isValid, string message) ValidateRecipeItems(IRecipe currentRecipe, List<string> importedRecipeItemNames)
        {
            //check that all recipe items are connected to a tag
            List<IRecipeItem> currentRecipeItems = currentRecipe.RecipeItems.ToList();

            // The connection check runs first, so a recipe with an unconnected item fails even
            // when the imported names would match.
            if (currentRecipeItems.Any(x => x.DataConnection.IsNullOrEmpty()))
            {
                string message = string.Format(
                   TextsIde.RecipeItemsNotConnectedToTag,
                   currentRecipe.Name);

                return (isValid: false, message);
            }

            //check that the imported recipe items match the recipe items in the current recipe
            IEnumerable<string> recipeItemNames = currentRecipeItems.Select(r => r.Name);

            // Both counts must be equal, and every imported name must be found among the current
            // names, in any order. For example, with current items {A, B}, the names {B, A} pass,
            // {A, C} fails because C is absent, and {A} fails on the count.
            if (currentRecipeItems.Count == importedRecipeItemNames.Count &&
               !importedRecipeItemNames.Any(n => !recipeItemNames.Contains(n)))
            {
                return (isValid: true, message: string.Empty);
            }

            string recipeNotMatchingMessage = string.Format(
                   TextsIde.RecipeItemsNotMatching,
                   currentRecipe.Name);

            return (isValid: false, recipeNotMatchingMessage);
        }
    }
}
