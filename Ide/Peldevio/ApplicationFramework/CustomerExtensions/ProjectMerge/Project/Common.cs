namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
    /// <summary>
    /// Messages of the project file modifier's assertions. No code shows their text, so each
    /// stands as its own name.
    /// </summary>
    internal static class Common
    {
        public const string ExtractTemplateProjectGuidMissingError = nameof(ExtractTemplateProjectGuidMissingError);
    }
}
