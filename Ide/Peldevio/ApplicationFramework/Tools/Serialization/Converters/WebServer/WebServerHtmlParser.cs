namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.WebServer
{
    /// <summary>
    /// The attributes of the older web server root component holding its login binding; no code
    /// shows their names, so each holds its own.
    /// </summary>
    internal static class WebServerHtmlParser
    {
        public const string PasswordLoadBinding = nameof(PasswordLoadBinding);
        public const string UsernameLoadBinding = nameof(UsernameLoadBinding);
    }
}
