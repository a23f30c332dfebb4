namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The recipe service of the IDE (RecipeServiceIde implements it).
    /// </summary>
    public interface IRecipeServiceIde
    {
        void CopyRecipe(IRecipe recipe);

        void ShowImportRecipeDialogWindow(string recipeName);

        void ShowExportRecipeDialogWindow();
    }
}
