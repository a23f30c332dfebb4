namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// File patterns of the project's database-like files.
    /// </summary>
    internal static class Sql
    {
        /// <summary>
        /// The search pattern for files with the extension put in for {0} (an extension with its dot).
        /// </summary>
        public const string DbFileFilter = "*{0}";
    }
}
