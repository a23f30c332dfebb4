namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Constants of the color picker.
    /// </summary>
    public static class ColorPickerContants
    {
        /// <summary>
        /// The font family of the default formatted message box text.
        /// </summary>
        public const string ColorPickerFontNamePrototypeOrigin = "ColorPickerFontNamePrototypeOrigin";
    }
}
