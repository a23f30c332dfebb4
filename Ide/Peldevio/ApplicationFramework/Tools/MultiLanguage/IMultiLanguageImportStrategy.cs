using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// This interface defines the import strategies for Multilanguage importing.
    /// </summary>
    public interface IMultiLanguageImportStrategy
    {
        /// <summary>
        /// When implemented performs the import strategy
        /// </summary>
        /// <param name="languageNames">The language names to import</param>
        /// <param name="itemsToImport">All ResourceItems candidates to import</param>
        /// <param name="existingItems">All ResourceItems already existing</param>
        void Import(IEnumerable<string> languageNames, IEnumerable<IResourceItem> itemsToImport, IEnumerable<IResourceItem> existingItems);

        /// <summary>
        /// Returns the options used for this specific import
        /// </summary>
        ResourceItemCsvOptions Options { get; }
    }
}
