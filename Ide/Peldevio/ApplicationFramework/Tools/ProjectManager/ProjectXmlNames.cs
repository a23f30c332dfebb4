namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Names in the project file that <see cref="ProjectDocument"/> reads: the root element, the
    /// project element under it (the root's first child, which holds the project's properties as
    /// attributes) and that element's attributes.
    /// </summary>
    internal static class ProjectXmlNames
    {
        // Read by the same name in ProjectDocumentExtensions (CharacteristicsNames.RootName).
        public const string RootElementName = "FrontEndProject";

        // The project element: SetNextGenerationConverter stamps it by this name; the converter
        // service writes the upgrade assistant attributes on it (CharacteristicsNames.ProjectTaggedName).
        public const string SolutionElementName = "Project";

        // Read by the same name on the root's first child in GenerationConverterManager.
        public const string GenerationAttribute = "GenerationNumber";

        // Project.PreviousUpgradeAssistantVersion / Project.UpgradeAssistantVersion, written as attributes.
        public const string PreviousUpgradeAssistantVersionAttribute = "PreviousUpgradeAssistantVersion";

        public const string UpgradeAssistantVersionAttribute = "UpgradeAssistantVersion";
    }
}
