namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The folder and file-extension names the project manager core reads; no other code in the
    /// repository shows them, so they stand as the members are named.
    /// </summary>
    internal static class Constants
    {
        public const string TerminalAssemblyFolderName = "TerminalAssemblyFolderName";
        // The artifacts folder CompressedProjectGenerator's remarks name.
        public const string ArtifactFolderName = ".artifacts";
        public const string AxmlFileExtension = "AxmlFileExtension";
        public const string AxdlFileExtension = "AxdlFileExtension";
        public const string ApdbFileExtension = "ApdbFileExtension";
        public const string XboProjectFileExtension = "XboProjectFileExtension";
        public const string XbtProjectFileExtension = "XbtProjectFileExtension";
        public const string XbdProjectFileExtension = "XbdProjectFileExtension";
        // No code shows how long the minimum tag file may take; chosen here.
        public static readonly System.TimeSpan MinimumTagFileGenerationTimeout = System.TimeSpan.FromSeconds(30);
        // The transfer program's args file, as the vNext copy of the copier (VNextTransferCopierBase) names it.
        public const string ArgsFile = "argsFile.json";
        // The transfer copier's names; no code shows their values, so they stand as named, except
        // the fetch locations the copier compares with a LocationKey name.
        public const string Transfer = "Transfer";
        public const string ProjectConfigurationFileLocation = nameof(LocationKey.ProjectConfiguration);
        public const string X2DatabasesFileLocation = nameof(LocationKey.X2Databases);
        public const string DataSettingsConfigurationFileLocation = "DataSettingsConfigurationFileLocation";
        public const string SettingsConfigurationFileLocation = "SettingsConfigurationFileLocation";
        public const string SettingsOverrideDatabaseConfigFile = "SettingsOverrideDatabaseConfigFile";
        public const string X3TransferViewModelDll = "X3TransferViewModelDll";
        public const string X3TransferClientExe = "X3TransferClientExe";
        public const string CopyAll = "CopyAll";
        public const string RunWithout = "RunWithout";
        public const string RunWith = "RunWith";
        public const string RunBatFile = "RunBatFile";
        public const string UpdateSettings = "UpdateSettings";
        public const string DataSourceSettingsExe = "DataSourceSettingsExe";
    }
}
