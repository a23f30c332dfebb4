namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Names of the older designer's analog dynamics: the element holding the dynamic's property
    /// name, and the property names the analog dynamics converter handles.
    /// </summary>
    internal static class PropertyNameProvider
    {
        // The element the dynamics base and its XPath read the property name from.
        public const string Name = ConverterTagConstants.PropertyName;

        // The property names the older designer's dynamics pick up (ConverterTagConstants' list),
        // where the converter's case does that property's job (showing, blinking, limits,
        // outline thickness, number of characters).
        public const string Visibility = ConverterTagConstants.ShowProperty;
        public const string BlinkingCondition = ConverterTagConstants.BlinkProperty;
        public const string Minimum = ConverterTagConstants.MinValueProperty;
        public const string Maximum = ConverterTagConstants.MaxValueProperty;
        public const string ObjectSize = ConverterTagConstants.ThicknessProperty;
        public const string ObjectWidth = ConverterTagConstants.NumberOfCharactersProperty;

        // No code in the repository shows these names, so each stands for its own member name.
        public const string Rotation = "Rotation";
        public const string ActingDirection = "ActingDirection";
        public const string ControllerValue = "ControllerValue";
        public const string WriteProtection = "WriteProtection";
        public const string CursorPositionOffset = "CursorPositionOffset";
        public const string FontsizeOffset = "FontsizeOffset";
        public const string ValueInput = "ValueInput";
        public const string LimitStopConversionFactor = "LimitStopConversionFactor";
        public const string ValueOutput = "ValueOutput";
        public const string TextAlignment = "TextAlignment";
        public const string ColorScheme = "ColorScheme";
        public const string ObjectColor = "ObjectColor";
        public const string SmallerZero = "SmallerZero";
        public const string ControlColor = "ControlColor";
        public const string DataItem = "DataItem";
        public const string ControllerItem0ValueReal = "ControllerItem0ValueReal";
        public const string BlockNumber = "BlockNumber";
    }
}
