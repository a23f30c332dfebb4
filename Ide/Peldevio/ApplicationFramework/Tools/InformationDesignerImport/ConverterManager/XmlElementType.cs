namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    /// <summary>
    /// Element names of the older designer's project file that select a converter
    /// (<see cref="ElementConverterAttribute"/>); the same names <see cref="ConverterTagConstants"/> reads.
    /// </summary>
    internal static class XmlElementType
    {
        public const string MultipleChoice = ConverterTagConstants.MultipleChoice;
        public const string Password = ConverterTagConstants.Password;
        public const string SetupMultiLanguage = ConverterTagConstants.SetupMultiLanguage;
        public const string StaticString = ConverterTagConstants.AlarmTxStaticString;
        public const string SystemSignals = ConverterTagConstants.SystemSignals;
        public const string TextLibraryText = ConverterTagConstants.TextLibraryText;
    }
}
