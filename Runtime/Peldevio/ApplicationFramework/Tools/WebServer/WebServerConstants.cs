namespace Peldevio.ApplicationFramework.Tools.WebServer
{
    internal static class WebServerConstants
    {
        /// <summary>
        /// The folder beside the runtime that holds the web server's files.
        /// </summary>
        internal const string ApplicationPath = "WebServer";
    }
}
