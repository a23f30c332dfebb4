namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// A table of the code's hidden strings. Their text is not in the sources, so each hands back its own name.
    /// </summary>
    internal static class UO
    {
        public static string file_path_too_long
        {
            get { return nameof(file_path_too_long); }
        }
    }
}
