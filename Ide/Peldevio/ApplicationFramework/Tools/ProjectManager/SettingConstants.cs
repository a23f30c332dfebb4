namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Keys of the project's storage provider settings that the project size reads; no other code
    /// shows them, so they stand as the members are named.
    /// </summary>
    internal static class SettingConstants
    {
        /// <summary>Whether the database keeps its data safe (written through).</summary>
        public const string SafeData = "SafeData";
    }
}
