namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract ExportDialogOptions implements; the members its callers use.
    /// </summary>
    public interface IExportDialogOptions
    {
        bool ShowResults { get; set; }
        bool TopMost { get; set; }
        bool HideColumnSelection { get; set; }
    }
}
