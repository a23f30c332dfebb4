namespace Peldevio.ApplicationFramework.Tools.Screen
{
    using Interfaces;

    /// <summary>
    /// The names the screen manager builds a screen's type name from: the generated screens'
    /// namespace, then the screen's name (the alarm button's target screen).
    /// </summary>
    internal static class Constants
    {
        public const string ScreenTypeString = StringConstants.PeldevioApplicationFrameworkGenerated;
    }

    /// <summary>
    /// The separator between the namespace and the screen's name in a screen's type name.
    /// </summary>
    internal static class Separators
    {
        public const string ColonSeparator = ".";
    }
}
