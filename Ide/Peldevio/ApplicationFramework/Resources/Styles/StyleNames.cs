namespace Peldevio.ApplicationFramework.Resources.Styles
{
    /// <summary>
    /// Names of the item control styles the designer import gives a converted trend viewer (with
    /// or without its scrollbar); no code shows their values, so each stands as its own name.
    /// </summary>
    public static class StyleNames
    {
        public const string StyledItemsControlWithScrollbar = "StyledItemsControlWithScrollbar";

        public const string StyledItemsControlWithScrollbarDisabled = "StyledItemsControlWithScrollbarDisabled";
    }
}
