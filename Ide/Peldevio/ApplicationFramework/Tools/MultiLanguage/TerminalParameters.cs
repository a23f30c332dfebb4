namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// Names of terminal parameters read through <c>ITerminalDescription.GetParameter</c>, which reads the terminal's property of that name.
    /// </summary>
    internal static class TerminalParameters
    {
        /// <summary>
        /// The terminal's display size (its ScreenSize property).
        /// </summary>
        public const string DisplaySize = "ScreenSize";
    }
}
