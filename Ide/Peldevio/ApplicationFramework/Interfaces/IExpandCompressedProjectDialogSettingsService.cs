namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Settings of the dialog that expands a compressed project (a brand's service implements it).
    /// </summary>
    public interface IExpandCompressedProjectDialogSettingsService
    {
        bool IsDestinationFolderSelectionEnabled { get; }
        string DestinationFolderPath { get; }
    }
}
