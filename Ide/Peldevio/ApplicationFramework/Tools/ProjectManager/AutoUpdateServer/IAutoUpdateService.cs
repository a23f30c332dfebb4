namespace Peldevio.ApplicationFramework.Tools.ProjectManager.AutoUpdateServer
{
    /// <summary>
    /// Uploads the runtime file at filePath to the auto update server.
    /// </summary>
    internal interface IAutoUpdateService
    {
        void UploadRuntimes(string filePath);
    }
}
