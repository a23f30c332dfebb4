namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract ApplicationSettingsToolIde implements; the members its callers use.
    /// </summary>
    public interface IApplicationSettings
    {
        IFolderInfo FolderInfo { get; }
    }
}
