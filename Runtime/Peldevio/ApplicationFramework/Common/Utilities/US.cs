namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// A table of the code's hidden strings. Their text is not in the sources, so each hands back its own name.
    /// </summary>
    internal static class US
    {
        public static string need_form_to_show
        {
            get { return nameof(need_form_to_show); }
        }
    }
}
