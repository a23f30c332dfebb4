namespace Peldevio.ApplicationFramework.Tools.WebServer
{
    /// <summary>
    /// Names the web server's root component as the project validators look it up.
    /// </summary>
    internal static class WebServerBootParameters
    {
        /// <summary>
        /// The type name of the web server root component project item.
        /// </summary>
        public static readonly string BootParameterId = typeof(WebServerRootComponent).AssemblyQualifiedName;
    }
}
