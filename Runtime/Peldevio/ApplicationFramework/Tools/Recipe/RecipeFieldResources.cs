namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    /// <summary>
    /// The names of the recipe field's properties, for its change notifications.
    /// </summary>
    internal static class RecipeFieldResources
    {
        /// <summary>
        /// The field's values (<see cref="RecipeField.Values"/>), which change with its name.
        /// </summary>
        internal const string VALUES = "Values";

        /// <summary>
        /// The recipe items that hold the field's values (<see cref="RecipeField.FieldValues"/>).
        /// </summary>
        internal const string RECIPE_ITEM_VALUES = "FieldValues";
    }
}
