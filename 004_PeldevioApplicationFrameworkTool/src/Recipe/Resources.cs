namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    internal static class Resources
    {
        /// <summary>
        /// The name of the recipe field's property that holds its values, for change notifications.
        /// </summary>
        internal const string RECIPE_ITEM_VALUES = "FieldValues";
    }
}
