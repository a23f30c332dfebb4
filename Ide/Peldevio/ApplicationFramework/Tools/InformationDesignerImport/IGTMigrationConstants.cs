namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport
{
    /// <summary>
    /// Patterns and script parts the dynamics helper builds converted texts and bindings from.
    /// No code in the repository shows these values, so each stands for its own member name.
    /// </summary>
    internal static class IGTMigrationConstants
    {
        public const string Translation_EmbeddedResourcePlaceholderQuoteRegex = "Translation_EmbeddedResourcePlaceholderQuoteRegex";
        public const string Translation_NewEmbeddedResourcePlaceholderRegex = "Translation_NewEmbeddedResourcePlaceholderRegex";
        public const string DynamicBlockStatusSignalsConverter_FromSignal = "DynamicBlockStatusSignalsConverter_FromSignal";
        public const string DynamicBlockStatusSignalsConverter_ConverterType = "DynamicBlockStatusSignalsConverter_ConverterType";
        public const string DynamicBlockStatusSignalsConverter_ConverterNegation = "DynamicBlockStatusSignalsConverter_ConverterNegation";
        public const string Globalization = "Globalization";
        public const string ComplexFormularHelperPlaceholder_A = "ComplexFormularHelperPlaceholder_A";
        public const string ComplexFormularHelperPlaceholderB = "ComplexFormularHelperPlaceholderB";
        public const string AnalogBlockStatusSignals_Converter_Begin = "AnalogBlockStatusSignals_Converter_Begin";
        public const string AnalogBlockStatusSignals_Converter_Case_A = "AnalogBlockStatusSignals_Converter_Case_A";
        public const string AnalogBlockStatusSignals_Converter_Case_less = "AnalogBlockStatusSignals_Converter_Case_less";
        public const string AnalogBlockStatusSignals_Converter_End = "AnalogBlockStatusSignals_Converter_End";
    }
}
