namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Element names of an MSBuild project file.
    /// </summary>
    internal static class MetadataNames
    {
        public const string Project = "Project";
    }
}
