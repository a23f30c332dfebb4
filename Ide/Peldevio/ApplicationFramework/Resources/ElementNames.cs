using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager;

namespace Peldevio.ApplicationFramework.Resources
{
    /// <summary>
    /// Value names the designer import's converters read from the older designer's project. Where
    /// <see cref="ConverterTagConstants"/> reads the same value, its name is used; no code in the
    /// repository shows the others, so each stands for its own member name.
    /// </summary>
    internal static class ElementNames
    {
        public const string Name = ConverterTagConstants.GeneralName;
        public const string Index = ConverterTagConstants.FontIndex;
        public const string Gain = ConverterTagConstants.StaticGain;
        public const string Offset = ConverterTagConstants.StaticOffset;
        public const string Grid = ConverterTagConstants.TrendGrid;
        public const string GridColor = ConverterTagConstants.TrendGridColor;
        public const string BackgroundStartColor = ConverterTagConstants.GeneralBgColor;
        public const string BackgroundEndColor = ConverterTagConstants.GeneralBgEndColor;

        public const string Tag = "Tag";
        public const string Derivative = "Derivative";
        public const string ReferenceLibrary = "ReferenceLibrary";
        public const string FontColor = "FontColor";
        public const string CircleType = "CircleType";
        public const string AbscissaLowerLimit = "AbscissaLowerLimit";
        public const string AbscissaLowerLimitTagName = "AbscissaLowerLimitTagName";
        public const string AbscissaUpperLimit = "AbscissaUpperLimit";
        public const string AbscissaUpperLimitTagName = "AbscissaUpperLimitTagName";
        public const string AbscissaTimeRange = "AbscissaTimeRange";
        public const string ClassIntervalOrdinate = "ClassIntervalOrdinate";
        public const string DataItemCurveTimeFormat = "DataItemCurveTimeFormat";
        public const string DisplayTagName = "DisplayTagName";
        public const string ExpressionStringOperand = "ExpressionStringOperand";
        public const string TickMarkIntervalAbsciss = "TickMarkIntervalAbsciss";
        public const string TickMarkIntervalOrdinate = "TickMarkIntervalOrdinate";
        public const string ImageBaseMultiState = "ImageBaseMultiState";
        public const string ImageDigitalInputState0 = "ImageDigitalInputState0";
        public const string ImageDigitalInputState1 = "ImageDigitalInputState1";
    }
}
