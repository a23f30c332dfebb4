using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Merges imported data into existing items of type T.
    /// </summary>
    public interface IImportService
    {
        #region Methods
        /// <summary>
        /// The delegates let the caller decide how names are read, written and validated.
        /// </summary>
        IList<T> Import<T>(IList<T> listExistingItems, string[] propertiesToImport, IImportManager importManager, GetFullNameDelegate getFullName, GetShortNameDelegate getShortName, SetShortNameDelegate setShortName, ValidatePropertyDelegate validateProperty, IImportExportOptions importOptions);
        /// <summary>
        /// Imports from the given file (no dialog when a file is given) with settings for importing tags;
        /// returns the imported items, the new and duplicate counts, whether a silent import failed, and the
        /// items left unchanged and deleted.
        /// </summary>
        (IList<T>, int, int, bool, IList<T>, IList<T>) Import<T>(IList<T> listExistingItems, string[] propertiesToImport, IImportManager importManager, string importFileName, ValidatePropertyDelegate validateProperty, IImportTagsSettings importSettings, IImportExportOptions importOptions, GetFullNameDelegate getFullName, GetShortNameDelegate getShortName, SetShortNameDelegate setShortName);
        /// <summary>
        /// Merges dictionaries already read from a file. availableMergeOptions limits which merge
        /// actions may be used.
        /// </summary>
        ImportResult<T> Import<T>(List<T> existingItems, IList<Dictionary<string, string>> newItems, IImportManager importManager, MergeAction availableMergeOptions);
        /// <summary>
        /// Reads rows from the chosen module without merging them.
        /// </summary>
        IList<Dictionary<string, string>> ImportPreviewFromModule(IImportModule selectedImportModule);
        /// <summary>
        /// Adds the messages to the import log.
        /// </summary>
        void AppendToImportLog(IList<string> messages);
        /// <summary>
        /// Shows the result of an import.
        /// </summary>
        void ShowImportResults(int newCount, int duplicateCount, bool silentImportFailed);

        #endregion
    }
}
