namespace Peldevio.ApplicationFramework.Tools.ImportExport.Recipes.Enums
{
    /// <summary>
    /// Enum for import recipe types that defines grouping
    /// </summary>
    public enum ImportRecipeTypes
    {
        /// <summary>
        /// Used for populating the runtime db by importing xliff files
        /// </summary>
        RuntimeData = 0,

        /// <summary>
        /// Used for migrating legacy ID files
        /// </summary>
        Legacy = 1
    }
}
