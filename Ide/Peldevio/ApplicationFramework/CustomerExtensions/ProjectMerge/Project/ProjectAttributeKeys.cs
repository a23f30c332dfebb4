namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
    /// <summary>
    /// Attribute names of the project file's objects.
    /// </summary>
    internal static class ProjectAttributeKeys
    {
        /// <summary>As the script module merge reads an object's type.</summary>
        public const string Type = Mergers.XmlMergers.ScriptModules.XmlElements.ObjectType;
    }
}
