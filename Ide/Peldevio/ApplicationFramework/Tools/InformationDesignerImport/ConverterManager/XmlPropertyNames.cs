namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    /// <summary>
    /// Property names the converters read from an element of the older designer's project file.
    /// Text is the name <see cref="ConverterTagConstants"/> reads; no code shows the others, so each
    /// stands for its own member name.
    /// </summary>
    internal static class XmlPropertyNames
    {
        public const string Text = ConverterTagConstants.GeneralText;
        public const string AccessWithoutLogin = "AccessWithoutLogin";
        public const string DescTextNumber = "DescTextNumber";
        public const string LookupTableText = "LookupTableText";
        public const string LookupTableValue = "LookupTableValue";
        public const string PasswordName = "PasswordName";
        public const string SetupMultiLanguageCurrentLanguageTag = "SetupMultiLanguageCurrentLanguageTag";
        public const string SystemSignalsDisplayCurrentScreen = "SystemSignalsDisplayCurrentScreen";
        public const string SystemSignalsDisplayNewScreen = "SystemSignalsDisplayNewScreen";
    }
}
