namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum ScreenBorderStyle
    {
        None = 0,
        SingleBorder = 1,
        ThreeDBorder = 2,
        /// <summary>
        /// The explicit numbers 0 to 3 keep stored values stable.
        /// </summary>
        Tool = 3,
        /// <summary>
        /// Names the screens' designer code uses; names set equal to a border above draw it.
        /// </summary>
        FixedSingle = SingleBorder,
        FixedDialog = ThreeDBorder,
        FixedToolWindow = Tool,
        SizableToolWindow = Tool,
        Fixed = 4,
        Normal = 5,
        Raised = 6,
        RaisedOutset = 7,
        RoundedEdge = 8,
        SIMPLE = 9,
        SizableByHideWindowOutside = 10,
        Style1 = 11,
        Thin = 12,
        ThinOutSet = 13,

        // Other names the IDE's main window uses.
        NoBorder = None,
        SimpleBorder = SingleBorder,
        PopupBorder = Tool
    }
}
