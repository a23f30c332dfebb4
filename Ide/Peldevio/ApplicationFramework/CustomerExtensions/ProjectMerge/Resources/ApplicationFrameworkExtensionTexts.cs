namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources
{
    /// <summary>
    /// Names of the project settings the project settings merge reports it could not update. No
    /// resource holds their texts, so each stands as its own name.
    /// </summary>
    internal static class ApplicationFrameworkExtensionTexts
    {
        public const string TemplateProjectGuid = nameof(TemplateProjectGuid);
        public const string ExtensionProjectGuid = nameof(ExtensionProjectGuid);
        public const string ProjectPath = nameof(ProjectPath);
        public const string ProjectName = nameof(ProjectName);
        public const string MainScreenTitle = nameof(MainScreenTitle);
        public const string StartupScreen = nameof(StartupScreen);
    }
}
