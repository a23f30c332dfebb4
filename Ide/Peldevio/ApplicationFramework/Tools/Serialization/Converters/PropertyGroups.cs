namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// The property group element of an MSBuild project file, as the build reads it (MSBuildProject).
    /// </summary>
    internal static class PropertyGroups
    {
        public const string PropertyGroup = "PropertyGroup";
    }
}
