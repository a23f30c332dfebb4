/*
 * Base for import strategies that first make sure the imported languages exist and then merge
 * imported resource items into existing ones. The explicit IMultiLanguageImportStrategy members
 * forward to the protected Import and Options, so derived classes customise behaviour through
 * overrides. IsMatchingResourceItem decides what counts as a match, ImportTranslations walks the
 * items, and MapResourceItem copies values across. The message recorder is fetched lazily from the
 * service container and can be replaced through its setter.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public abstract class MultiLanguageImportStrategyBase : IMultiLanguageImportStrategy
    {
        protected readonly IMultiLanguageServiceIde m_MultiLanguageService;
        /// <summary>
        /// When false, languages missing from the service are skipped rather than added; the
        /// constructor sets it to true.
        /// </summary>
        protected bool m_AddLanguage;

        private IMessageRecorderService messageRecorderService;

        protected IMessageRecorderService MessageRecorderService
        {
            get
            {
                // The lookup is repeated on each access while the container returns null, and the
                // first non-null result is kept.
                if(messageRecorderService == null)
                {
                    messageRecorderService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IMessageRecorderService>();
                }
                return messageRecorderService;
            }
            set { messageRecorderService = value; }
        }
        
        protected MultiLanguageImportStrategyBase(IMultiLanguageServiceIde multiLanguageService)
        {
            m_MultiLanguageService = multiLanguageService;
            m_AddLanguage = true;
        }

        #region IMultiLanguageImportStrategy Members

        [System.Diagnostics.DebuggerStepThrough]
        void IMultiLanguageImportStrategy.Import(IEnumerable<string> languageNames, IEnumerable<IResourceItem> itemsToImport, IEnumerable<IResourceItem> existingItems)
        {
            // DebuggerStepThrough lets the debugger pass over this forwarder into the protected
            // Import.
            Import(languageNames, itemsToImport, existingItems);
        }

        ResourceItemCsvOptions IMultiLanguageImportStrategy.Options => Options;

        #endregion

        protected virtual void Import(IEnumerable<string> languageNames,
                                      IEnumerable<IResourceItem> itemsToImport, IEnumerable<IResourceItem> existingItems)
        {
            // Languages are handled first; translations are imported afterwards whether or not any
            // language was added.
            ImportLanguages(languageNames);
            ImportTranslations(itemsToImport, existingItems);
        }

        public abstract void ImportTranslations(IEnumerable<IResourceItem> itemsToImport, IEnumerable<IResourceItem> existingItems);

        /// <summary>
        /// a concrete strategy defines here wheter
        /// an imported resource item is already existing in the application or not.
        /// </summary>
        protected abstract bool IsMatchingResourceItem(IResourceItem existingResourceItem,
                                                       IResourceItem importedResourceItem);

        /// <summary>
        /// a concrete strategy defines here what resource items
        /// should be imported
        /// </summary>
        protected virtual ResourceItemCsvOptions Options => ResourceItemCsvOptions.All;

        public void ImportLanguages(IEnumerable<string> languageNames)
        {
            foreach (var languageName in languageNames)
            {
                // Null or empty names are skipped.
                if (string.IsNullOrEmpty(languageName))
                {
                    continue;
                }

                var newLanguageName = languageName;
                // A language counts as present when any existing entry's Name is equal to the
                // imported name under exact comparison.
                if (m_MultiLanguageService.Languages.FirstOrDefault(a => a.Name == newLanguageName) == null)
                {
                    if (!m_AddLanguage)
                    {
                        continue;
                    }

                    m_MultiLanguageService.AddLanguage(newLanguageName);
                }
            }
        }

        protected static void MapResourceItem(IResourceItem existingResourceItem, IResourceItem newResourceItem)
        {
            // The reference value is always overwritten, even with null. Language values are
            // merged by key, so languages absent from the imported item keep their existing text.
            // Example: existing {de: "A", fr: "B"} with imported {de: "C"} gives {de: "C", fr:
            // "B"}.
            existingResourceItem.ReferenceValue = newResourceItem.ReferenceValue;
            foreach (var keyValuePair in newResourceItem.LanguageValues)
            {
                existingResourceItem.LanguageValues[keyValuePair.Key] = keyValuePair.Value;
            }
        }
    }
}
