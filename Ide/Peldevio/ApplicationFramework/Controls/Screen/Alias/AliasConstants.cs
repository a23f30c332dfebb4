namespace Peldevio.ApplicationFramework.Controls.Screen.Alias
{
    /// <summary>
    /// Reserved alias symbols. No code shows their text, so each stands as its own name.
    /// </summary>
    public static class AliasConstants
    {
        /// <summary>Reserved: no alias definition may carry this name.</summary>
        public const string ArraySymbol = "ArraySymbol";

        /// <summary>Joins an alias name to the decorated names derived from it.</summary>
        public const string SearchPatternSymbol = "SearchPatternSymbol";
    }
}
