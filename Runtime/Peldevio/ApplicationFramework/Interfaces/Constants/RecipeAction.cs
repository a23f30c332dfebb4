namespace Peldevio.ApplicationFramework.Interfaces.Constants
{
    /// <summary>
    /// Names of the recipe actions whose generated code asks for a recipe field name. No code shows
    /// their values, so each is its own name.
    /// </summary>
    public static class RecipeAction
    {
        public const string GeneralDelete = "GeneralDelete";
        public const string SetValue = "SetValue";
        public const string SetValueList = "SetValueList";
    }
}
