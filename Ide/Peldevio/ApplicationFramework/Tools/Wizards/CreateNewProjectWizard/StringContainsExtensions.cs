namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
    /// <summary>
    /// Tells whether a text holds any of the given characters (e.g. invalid path characters).
    /// </summary>
    internal static class StringContainsExtensions
    {
        public static bool Contains(this string text, char[] characters)
        {
            return text.IndexOfAny(characters) >= 0;
        }
    }
}
