namespace Peldevio.ApplicationFramework.Common.GlobalDataCF
{
    /// <summary>
    /// Separators used when global data items are listed as text.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Separates the names in a list, as in a path.
        /// </summary>
        public const string Period = ".";
    }
}
