using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.ImportExport.Recipes.Interfaces
{
    /// <summary>
    /// View model behind the recipe export dialog; it raises PropertyChanged so that the bound view
    /// refreshes. Set the recipe with SetSelectedRecipe and validate the settings before calling
    /// PerformRecipeExport.
    /// </summary>
    public interface IExportRecipeDialogViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Sets the encoding type of the file used for exporting
        /// </summary>
        KeyValuePair<string, int> EncodingId { get; set; }

        /// <summary>
        /// Initiates the export process
        /// </summary>
        void PerformRecipeExport();

        /// <summary>
        /// Sets the value of the export recipe that will be used for exporting data
        /// </summary>
        /// <param name="recipeDesignerName">The value to be set</param>
        void SetSelectedRecipe(string recipeDesignerName);

        /// <summary>
        /// Validates the recipe data required for configuring export
        /// </summary>
        /// <returns>True if all mandatory recipe data is present, false if not</returns>
        bool ValidateRecipeImportSettings();
    }
}
