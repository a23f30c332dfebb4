namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Names and values the analog dynamics converter shares with the older designer's format.
    /// </summary>
    internal static class IDCommonConstants
    {
        // The fill dynamic's property name (ConverterTagConstants' list of dynamics).
        public const string FillPropertyName = ConverterTagConstants.FillProperty;

        // The number of decimals (ConverterTagConstants' list of dynamics).
        public const string AnalogDigitsExpo = ConverterTagConstants.DecimalsProperty;

        // The expression the panel's "smaller than zero" dynamic is named after: 1 below zero, else 0
        // (in the style of the dynamics base's "different than zero" expression).
        public const string AnalogScaleOrNumericPanelVisibility = "(value < 0) ? 1 : 0";

        // No code in the repository shows these names, so each stands for its own member name.
        public const string AnalogValueAlign = "AnalogValueAlign";
        public const string AnalogValueWarnLow = "AnalogValueWarnLow";
        public const string AnalogValueWarnHigh = "AnalogValueWarnHigh";
        public const string AnalogValueAlarmLow = "AnalogValueAlarmLow";
        public const string AnalogValueAlarmHigh = "AnalogValueAlarmHigh";
        public const string AnalogValueTolLow = "AnalogValueTolLow";
        public const string AnalogValueTolHigh = "AnalogValueTolHigh";
        public const string ScreenTagIdcPropertyName = "ScreenTagIdcPropertyName";
        public const string DummyForegroundPropertyName = "DummyForegroundPropertyName";
        public const string AnalogScaleOrNumericPanelGradColor1 = "AnalogScaleOrNumericPanelGradColor1";
        public const string AnalogScaleOrNumericPanelGradColor2 = "AnalogScaleOrNumericPanelGradColor2";
        public const string AnalogScaleOrNumericPanelBaseGradColor = "AnalogScaleOrNumericPanelBaseGradColor";
    }
}
