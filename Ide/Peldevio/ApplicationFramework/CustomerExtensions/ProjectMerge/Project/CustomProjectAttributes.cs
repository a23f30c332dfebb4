namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
    /// <summary>
    /// Attribute names of the project file the extractor reads. Where other code reads the same
    /// attribute its name is used; the rest stand as their own names.
    /// </summary>
    internal static class CustomProjectAttributes
    {
        public const string Name = global::Peldevio.ApplicationFramework.Common.Constants.SerializerConstants.NameAttributeName;
        /// <summary>As the extractor's own file name field reads it.</summary>
        public const string FileName = "FileName";
        /// <summary>As the project converters read the project's guid.</summary>
        public const string ProjectGuid = "ProjectGuid";
        /// <summary>As the project settings read the start screen.</summary>
        public const string StartupScreen = "StartupScreen";
        /// <summary>As the project settings merge copies it.</summary>
        public const string MainScreenTitle = "MainScreenTitle";
        public const string DependsOn = nameof(DependsOn);
        public const string FileDateTicks = nameof(FileDateTicks);
        public const string WizardVersion = nameof(WizardVersion);
    }
}
