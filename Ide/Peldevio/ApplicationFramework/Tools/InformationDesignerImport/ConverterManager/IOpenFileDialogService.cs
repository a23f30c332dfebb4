/*
 * Shows a file-open dialog and returns the selection as one string.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    public interface IOpenFileDialogService
    {
        string ShowDialog(string initialDirectory, bool multiSelect, string title);
    }
}
