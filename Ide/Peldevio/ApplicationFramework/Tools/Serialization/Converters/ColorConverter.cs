namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// The colour property elements of the analog numeric the analog numeric converter removes, named as
    /// that converter names its other property elements (type name, dot, property).
    /// </summary>
    internal static class ColorConverter
    {
        /// <summary>
        /// The analog numeric's Foreground property element.
        /// </summary>
        public const string PropertyNameForeground = "AnalogNumericFX.Foreground";

        /// <summary>
        /// The analog numeric's Background property element.
        /// </summary>
        public const string PropertyNameBackground = "AnalogNumericFX.Background";
    }
}
