namespace Peldevio.ApplicationFramework.Tools.Storage
{
    /// <summary>
    /// The names of the files and storages the storage client reads at start.
    /// </summary>
    internal static class FileNaming
    {
        /// <summary>
        /// The storage that holds the user's preferences.
        /// </summary>
        internal const string PreferencesFileName = "Preferences";

        /// <summary>
        /// The file (in the common application data folder) that names the default storage provider.
        /// </summary>
        internal const string StorageVersionFileName = "StorageVersion.xml";

        /// <summary>
        /// The file beside the runtime that lists the versions of the project's storage tables.
        /// </summary>
        internal const string UpgradeFileName = "StorageTableVersions.xml";

        /// <summary>
        /// The storage deployed with the project that holds the schema versions of its tables.
        /// </summary>
        internal const string SchemaFileName = "Schema";
    }
}
