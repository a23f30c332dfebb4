namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    /// <summary>
    /// The label properties a converted text's translations are kept for: its text and the texts its
    /// intervals choose by value (the label's Texts, in the form of ConverterTagConstants.TextsProperty).
    /// </summary>
    public static class XmlLocalizationHelper
    {
        public const string TextLocalizationName = "Text";

        public const string TextLabel0LocalizationName = "Texts[0]";

        public const string TextLabel1LocalizationName = "Texts[1]";
    }
}
