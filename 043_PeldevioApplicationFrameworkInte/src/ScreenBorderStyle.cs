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
        Tool = 3
    }
}
