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
        IList<T> Import<T>(IList<T> listExistingItems, string[] propertiesToImport, IImportManager importManager, GetFullNameDelegate getFullName, GetShortNameDelegate getShortName, SetShortNameDelegate setShortName, ValidatePropertyDelegate validatePropery);
        /// <summary>
        /// Also returns the items left unchanged and the items deleted.
        /// </summary>
        IList<T> Import<T>(IList<T> listExistingItems, string[] propertiesToImport, IImportManager importManager, string importFileName, ValidatePropertyDelegate validateProperty, IImportSettings importSettings, out IList<T> unmodifiedItems, out IList<T> deletedItems);
        /// <summary>
        /// Same as the overload above, but with settings for importing tags.
        /// </summary>
        IList<T> Import<T>(IList<T> listExistingItems, string[] propertiesToImport, IImportManager importManager, string importFileName, ValidatePropertyDelegate validateProperty, IImportTagsSettings importTagsSettings, out IList<T> unmodifiedItems, out IList<T> deletedItems);
        /// <summary>
        /// Merges dictionaries already read from a file. availableMergeOptions limits which merge
        /// actions may be used.
        /// </summary>
        ImportResult<T> Import<T>(List<T> existingItems, IList<Dictionary<string, string>> newItems, IImportManager importManager, MergeAction availableMergeOptions);
        /// <summary>
        /// Reads rows from the chosen module without merging them.
        /// </summary>
        IList<Dictionary<string, string>> ImportPreviewFromModule(IImportModule selectedImportModule);

        #endregion
    }
}
