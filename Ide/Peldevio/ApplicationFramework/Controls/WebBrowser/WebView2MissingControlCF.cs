namespace Peldevio.ApplicationFramework.Controls.WebBrowser
{
    /// <summary>
    /// What the missing-runtime notice of the web browser controls links to.
    /// </summary>
    public static class WebView2MissingControlCF
    {
        /// <summary>
        /// The page the WebView2 runtime is downloaded from.
        /// </summary>
        public const string DownloadWebView2Uri = "https://developer.microsoft.com/microsoft-edge/webview2/";
    }
}
