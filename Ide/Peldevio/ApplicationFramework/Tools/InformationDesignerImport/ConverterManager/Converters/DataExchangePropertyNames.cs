namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Names of the values a converted control exchanges with its tag and texts; no code shows their
    /// values, so each stands as its own name ("DescTextLine.0" … are the older designer's keys).
    /// </summary>
    internal static class DataExchangePropertyNames
    {
        public const string Text = "Text";

        public const string Index = "Index";

        public const string DescTextLine = "DescTextLine";
    }
}
