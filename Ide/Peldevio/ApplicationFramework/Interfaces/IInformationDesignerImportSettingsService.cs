namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract InformationDesignerImportSettingsService implements; the members its callers use.
    /// </summary>
    public interface IInformationDesignerImportSettingsService
    {
        bool ColorConversion { get; set; }
        bool ResizeAllImages { get; set; }
        bool ImportRecipe { get; set; }
        string RecipeFolder { get; set; }
        bool ResizeContentToNewTerminal { get; set; }
        bool LockAspectRatioWhenResizing { get; set; }
        void Save();
    }
}
