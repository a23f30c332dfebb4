namespace Peldevio.ApplicationFramework.Tools.Extensions.Project
{
    /// <summary>
    /// Names of the project file's characteristics the converter service and the project document
    /// read and write: the root element, the project element under it and its attributes.
    /// </summary>
    public static class CharacteristicsNames
    {
        // Read by the same name in GetDesignerVersion / GetVersionFromProcessingInstruction.
        public const string RootName = "FrontEndProject";

        // The project element (see ProjectXmlNames.SolutionElementName).
        public const string ProjectTaggedName = "Project";

        // Project.PreviousUpgradeAssistantVersion / Project.UpgradeAssistantVersion, written as attributes.
        public const string PreviousUpgradeAssistantVersionAttribName = "PreviousUpgradeAssistantVersion";

        public const string UpgradeAssistantVersionAttribName = "UpgradeAssistantVersion";

        // No code in the repository shows the names below; each member's own name stands.
        public const string UpgradeAssistantStateAttribName = "UpgradeAssistantState";

        public const string UpgradeAssistantStateValue = "UpgradeAssistantStateValue";

        public const string ConversionKeyAttributeName = "ConversionKey";

        public const string ProductVersionAttribName = "ProductVersion";
    }
}
