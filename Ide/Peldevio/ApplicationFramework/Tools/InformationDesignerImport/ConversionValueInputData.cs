namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport
{
    /// <summary>
    /// Appearance values of the older designer's controls that the bevel style is chosen by.
    /// No code in the repository shows these values, so each stands for its own member name.
    /// </summary>
    internal static class ConversionValueInputData
    {
        public const string ColorModeFlat = "ColorModeFlat";
        public const string ColorModeFlatMono = "ColorModeFlatMono";
        public const string ColorModeTransparent = "ColorModeTransparent";
        public const string ColorModeLowered = "ColorModeLowered";
        public const string ColorModeLoweredIdBorder = "ColorModeLoweredIdBorder";
    }
}
