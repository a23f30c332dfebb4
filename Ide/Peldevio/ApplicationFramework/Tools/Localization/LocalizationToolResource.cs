namespace Peldevio.ApplicationFramework.Tools.Localization
{
    using Peldevio.ApplicationFramework.Resources.Texts;

    /// <summary>
    /// The localization tool's texts, looked up in the IDE's text table.
    /// </summary>
    internal static class LocalizationToolResource
    {
        internal static string LanguageSetFailed
        {
            get
            {
                return TextsIde.ResourceManager.GetString("LanguageSetFailed", TextsIde.Culture);
            }
        }
    }
}
