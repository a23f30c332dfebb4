namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
    /// <summary>
    /// The web server designer's name the multi-language cross reference files its metadata under;
    /// no code shows another, so it stands as the member is named.
    /// </summary>
    internal static class Constants
    {
        public const string DesignerName_WebServer = "DesignerName_WebServer";
    }
}
