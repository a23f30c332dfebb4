namespace Peldevio.ApplicationFramework.Controls.WebBrowser
{
    /// <summary>
    /// Addresses the web browser controls start with.
    /// </summary>
    internal static class Web
    {
        /// <summary>
        /// The blank page (the address the browser's address check gives for no address).
        /// </summary>
        public const string StandardPage = "about:blank";
    }
}
