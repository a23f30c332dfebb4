namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions
{
    /// <summary>
    /// The contract IxEnvironmentService implements; the members its callers use.
    /// </summary>
    public interface IIxEnvironmentService
    {
        string GetIxDeveloperDirectoryPath();
        string GetIxRuntimeBasePath();
        string GetSourceFolder();
        string GetUpdateDriversDir();
        string GetDotNetSdkPath();
        bool IsExecutingInstalledIx();
        bool IsDebugLevelDeep();
        bool IsNativeDebugRuntimeRequested();
    }
}
