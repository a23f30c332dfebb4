namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Names of the script methods the analog dynamics converter generates for block signals.
    /// No code in the repository shows them, so each stands for its own member name.
    /// </summary>
    internal static class ConversionHelperFunctionNameProvider
    {
        public const string ScreenCallOrCreateAndCallAnalogScreen = "ScreenCallOrCreateAndCallAnalogScreen";
        public const string AnalogMethodPrefix = "AnalogMethodPrefix";
        public const string AnalogMethodPretag = "AnalogMethodPretag";
    }
}
