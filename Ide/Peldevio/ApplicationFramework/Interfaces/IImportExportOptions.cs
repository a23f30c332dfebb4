namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract ImportExportOptionsBase implements; the members its callers use.
    /// </summary>
    public interface IImportExportOptions
    {
        int SelectedModuleIndex { get; set; }
        string CurrentPath { get; set; }
        IImportExportOptions Clone();
    }
}
