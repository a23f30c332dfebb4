namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge
{
    /// <summary>
    /// Names of application framework files the mergers read.
    /// </summary>
    internal static class ApplicationFrameworkConstants
    {
        // The settings file (without extension) the security merger takes from the template; no code shows its name.
        public const string ApplicationFrameworkSettingsFileName = "ApplicationFrameworkSettingsFileName";
    }
}
