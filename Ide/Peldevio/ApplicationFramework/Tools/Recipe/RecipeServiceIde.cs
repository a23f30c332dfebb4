/*
 * Provides the IDE-side recipe service: copying a recipe into a newly created recipe designer and
 * opening modal import and export dialogs owned by the main window. A copy is made by first
 * creating the new recipe through the project manager. Then, if the original has items, each item
 * is cloned, added to the new recipe and given the original's data items. Finally the field names
 * are copied. The explicit interface method forwards to the protected virtual copy, so a subclass
 * override also applies to calls made through the interface.
 */
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System.Collections.Generic;
using System.Windows;
using Interfaces = Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    public class RecipeServiceIde : IRecipeServiceIde
    {
        /// <summary>
        /// Copies an existing <see cref="Recipe"/>. Should only be called for new recipes.
        /// </summary>
        /// <param name="recipe">Original Recipe</param>
        protected virtual void CopyRecipe(IRecipe recipe)
        {
            if (recipe is null)
                return;

            // The new recipe is created before the item check, so an original with no items still
            // produces a new, empty recipe designer.
            IRecipe newRecipe = CreateOrNewRecipe();
            if (recipe.RecipeItems.Count == 0)
                return; //No underlying recipe items

            CreateCopyOfCurrentRecipeAndFillIn(recipe, newRecipe);
        }
        private static IRecipe CreateOrNewRecipe()
        {
            Interfaces.IProjectManager projectManager = ServiceContainerCF.GetService<Interfaces.IProjectManager>();
            Interfaces.IProjectItem projectItem = projectManager.AddNewDesigner(typeof(Recipe), true, false);
            // The "as" cast yields null when the contained object is not an IRecipe.
            IRecipe newRecipe = projectItem.ContainedObject as IRecipe;
            return newRecipe;
        }

        private static void CreateCopyOfCurrentRecipeAndFillIn(IRecipe originalRecipe, IRecipe recipeCopy)
        {
            foreach (IRecipeItem recipeItem in originalRecipe.RecipeItems)
            {
                // Each item gets its own progress task, which the using block disposes at the end
                // of that item's iteration.
                using (Interfaces.IProgressTask progressTask = ServiceContainerCF.GetService<Interfaces.IInformationProgressService>().BeginTask(
                   TextsIde.CopyingTagConfiguration + recipeItem.Name, true, null, true))
                {
                    IRecipeItem recipeItemCopy = CreateCopyOfRecipeItem(recipeItem);
                    recipeCopy.RecipeItems.Add(recipeItemCopy);
                    recipeItemCopy.SetRecipeDataItems(recipeItem.GetRecipeDataItems(), true);
                }
            }

            // A new list is built, so later changes to either recipe's field names do not affect
            // the other.
            recipeCopy.FieldNames = new List<string>(originalRecipe.FieldNames);
        }

        private static IRecipeItem CreateCopyOfRecipeItem(IRecipeItem originalRecipeItem)
        {
            // Only these five properties are carried over. Data items are copied separately by the
            // caller.
            RecipeItem recipeItemToCopy = originalRecipeItem as RecipeItem;
            return new RecipeItem()
            {
                DataConnection = recipeItemToCopy.DataConnection,
                Name = recipeItemToCopy.Name,
                NumberOfCharacters = recipeItemToCopy.NumberOfCharacters,
                UnitName = recipeItemToCopy.UnitName,
                VisualSortOrder = recipeItemToCopy.VisualSortOrder
            };
        }

        /// <summary>
        /// Opens the import view for recipe data.
        /// </summary>
        public void ShowImportRecipeDialogWindow(string recipeName)
        {
            ImportExport.Recipes.Views.ImportRecipeDialogView importRecipeDialog = new ImportExport.Recipes.Views.ImportRecipeDialogView()
            {
                Owner = Application.Current.MainWindow,
            };

            // The selected recipe is set before ShowDialog, which blocks until the dialog closes.
            importRecipeDialog.ViewModel.SetSelectedRecipe(recipeName);

            importRecipeDialog.ShowDialog();
        }

        /// <summary>
        /// Opens the export view for recipe data.
        /// </summary>
        public void ShowExportRecipeDialogWindow()
        {
            Window exportView = new ImportExport.Recipes.Views.ExportRecipeDialog();
            exportView.Owner = Application.Current.MainWindow;
            exportView.ShowDialog();
        }

        void IRecipeServiceIde.CopyRecipe(IRecipe recipe)
        {
            CopyRecipe(recipe);
        }   
    }
}
