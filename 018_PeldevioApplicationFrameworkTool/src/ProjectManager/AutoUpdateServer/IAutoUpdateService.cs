namespace Peldevio.ApplicationFramework.Tools.ProjectManager.AutoUpdateServer
{
    /// <summary>
    /// Installs the named item through the auto update server.
    /// </summary>
    internal interface IAutoUpdateService
    {
        void Install(string name);
    }
}
