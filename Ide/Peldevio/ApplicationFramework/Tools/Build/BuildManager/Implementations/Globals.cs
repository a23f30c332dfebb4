namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations
{
    /// <summary>
    /// Names the .NET project container reads and writes: the project template's elements (by XPath), the
    /// template files, item groups and folders, and the services it asserts. The templates are not in the
    /// repository: MSBuild's own names stand for its elements; the path separator, the zip extension and the
    /// XPath pieces of the driver targets' item group are what the container's code and comments show; every
    /// other name is the member's own.
    /// </summary>
    internal static class Globals
    {
        public const string AppConfigFile = "AppConfig";

        public const string AppSettingsDeepDebugFile = "AppSettingsDeepDebug";

        public const string AppSettingsFile = "AppSettings";

        public const string AppSettingsForGenerationFile = "AppSettingsForGeneration";

        public const string AppSettingsForGenerationWithoutGlibcPinvokeFile = "AppSettingsForGenerationWithoutGlibcPinvoke";

        public const string AppSettingsReleaseFile = "AppSettingsRelease";

        public const string AssemblyPath = "//AssemblyPath";

        public const string AssemblyPathPlaceHolder = "AssemblyPathPlaceHolder";

        public const string AssemblyPathPrefix = "AssemblyPathPrefix";

        public const string Content = "Content";

        public const string ContentFileExtension1 = "ContentFileExtension1";

        public const string ContentFileExtension2 = "ContentFileExtension2";

        public const string ContentFileExtension3 = "ContentFileExtension3";

        public const string ContentFileExtension4 = "ContentFileExtension4";

        public const string ContentFileExtension5 = "ContentFileExtension5";

        public const string CopyToOutputDirectory = "CopyToOutputDirectory";

        public const string Cultures = "//Cultures";

        public const string DebugLevelReleaseFlag = "//DebugLevelReleaseFlag";

        public const string DefaultCultures = "DefaultCultures";

        public const string DotNetRunner = "DotNetRunner";

        public const string DriverDirectories = "DriverDirectories";

        public const string EmbeddedResource = "EmbeddedResource";

        public const string ExtractBuildAction = "ExtractBuildAction";

        public const string FileEmbedding = "FileEmbedding";

        public const string FontService = "FontService";

        public const string FullImagesPath = "FullImagesPath";

        public const string GlobalJsonFile = "GlobalJson";

        public const string GlobalRefSdk = "GlobalRefSdk";

        public const string HeadlessExeFlag = "//HeadlessExeFlag";

        public const string Images = "Images";

        public const string Include = "Include";

        public const string Is64Bit = "//Is64Bit";

        public const string IsInstalledIx = "//IsInstalledIx";

        public const string IsSdkInstallationFlag = "//IsSdkInstallationFlag";

        public const string ItemGroupElements = "ItemGroup";

        public const string IxDeveloperDirectoryPath = "//IxDeveloperDirectoryPath";

        public const string IxLauncherHelper = "IxLauncherHelper";

        public const string IxRuntimePath = "//IxRuntimePath";

        public const string Label = "Label";

        public const string Link = "Link";

        public const string Localization = "Localization";

        public const string NativeLibHooksName = "NativeLibHooksName";

        public const string Never = "Never";

        public const string None = "None";

        public const string NugetConfigFile = "NugetConfig";

        public const string NugetMappingSourcesDefault = "NugetMappingSourcesDefault";

        public const string NugetMappingSourcesElementName = "NugetMappingSourcesElementName";

        public const string NugetMappingSourcesRelease = "NugetMappingSourcesRelease";

        public const string NugetPackagesGroupLabel = "NugetPackagesGroupLabel";

        public const string NugetPackagesKey = "NugetPackagesKey";

        public const string NugetPackagesSeparator = "NugetPackagesSeparator";

        public const string NugetPackagesService = "NugetPackagesService";

        public const string PackResources = "PackResources";

        public const string PackageReference = "PackageReference";

        public const string PreserveNewest = "PreserveNewest";

        public const string Project = "Project";

        public const string RoslynNonDeterministicBuilds = "//RoslynNonDeterministicBuilds";

        public const string Separator = "\\";

        public const string ShortImagesPath = "ShortImagesPath";

        public const string Sounds = "Sounds";

        public const string SourceSdk = "SourceSdk";

        public const string SuppressedWarnings = "//SuppressedWarnings";

        public const string Target = "Target";

        public const string TargetAttr = "@Name";

        public const string TargetCopyFile = "//TargetCopyFile";

        public const string TargetElementName = "Target";

        public const string TargetFileLink = "TargetFileLink";

        public const string TargetFileName = "TargetFileName";

        public const string TargetItemGroupXpath = "]/ItemGroup";

        public const string TargetService = "TargetService";

        public const string TemplateHandler = "TemplateHandler";

        public const string ToolManagerService = "ToolManagerService";

        public const string TreatWarnings = "//TreatWarnings";

        public const string Version = "Version";

        public const string WarningLevel = "//WarningLevel";

        public const string WarningLevelValueFalse = "false";

        public const string XPathProjectFolder = "//ProjectFolder";

        public const string XamlImagesPath = "XamlImagesPath";

        public const string ZipFileExtension = ".zip";
    }
}
