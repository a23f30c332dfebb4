namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Element names of the blacklist files (no file or other code shows them: each is its own name).
    /// </summary>
    internal static class Resources
    {
        public const string IgnoreExtensionsTag = "IgnoreExtensionsTag";
        public const string IgnoreFilesTag = "IgnoreFilesTag";
    }
}
