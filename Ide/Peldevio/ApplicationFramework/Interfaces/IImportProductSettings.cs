using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract ImportProductSettings implements; the members its callers use.
    /// </summary>
    public interface IImportProductSettings
    {
        bool IsImportSupported { get; }
        bool IsImportRequested { get; }
        string PreviousApplicationRegistryKeyPath { get; }
        string PreviousPublicDocumentsPath { get; }
        string CurrentPublicDocumentsPath { get; }
        void RequestImport();
        void ReportImportedItem(ImportProductItem importProductItem, int numberOfImportedItems);
    }
}
