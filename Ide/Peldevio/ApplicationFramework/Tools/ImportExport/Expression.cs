namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// The root node of the tag paths a designer import reads.
    /// </summary>
    internal static class Expression
    {
        /// <summary>
        /// The prefix of a tag path ("[Tags]\", without its separator), which imported tags do not have.
        /// </summary>
        public const string RootNode = "[Tags]";
    }
}
