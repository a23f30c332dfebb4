using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.ImportExport.Recipes.Interfaces
{
    /// <summary>
    /// Interface for the import options dialog viewmodel
    /// </summary>
    public interface IImportRecipeDialogViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Initiates the import process
        /// </summary>
        void PerformRecipeImport();
        /// <summary>
        /// Sets the value of the import recipe that will be used for importing data
        /// </summary>
        /// <param name="recipeDesignerName">The value to be set</param>
        void SetSelectedRecipe(string recipeDesignerName);
        /// <summary>
        /// Checks if the options chosen to execute the recipe are valid based on the type of recipe that is selected
        /// </summary>
        /// <returns></returns>
        bool ValidateRecipeImportSettings();

        /// <summary>
        /// Stores the options chosen in the dialog so that they can be reused; call it after the
        /// import settings validate.
        /// </summary>
        void SaveSettings();
    }
}
