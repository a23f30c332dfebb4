/*
 * Imports translations by matching imported resource items to existing ones on equal keys.
 * ImportTranslations copies each imported item's reference value and language values onto every
 * existing item with the same key, using the base class's MapResourceItem. While
 * m_CreateNonExistingRows is false, unmatched items are recorded as warnings and skipped; the
 * constructor sets it to false. Otherwise unmatched items go to CreateNewResourceItem, and a
 * FormatException it throws is recorded as an error. The recorder session is opened before the
 * loop and shown after it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public class MultiLanguageImportKeyStrategy : MultiLanguageImportStrategyBase
    {
        #region Fields

        /// <summary>
        /// Decides whether unmatched imported items are created instead of reported. Only the
        /// constructor assigns it here, so a derived class must set it to enable creation.
        /// </summary>
        protected bool m_CreateNonExistingRows;

        #endregion Fields

        #region Constructor

        public MultiLanguageImportKeyStrategy(IMultiLanguageServiceIde multiLanguageServiceIde)
            : base(multiLanguageServiceIde)
        {
            m_CreateNonExistingRows = false;
        }

        #endregion Constructor

        #region protected Methods

        protected override bool IsMatchingResourceItem(IResourceItem existingResourceItem, IResourceItem importedResourceItem)
        {
            // Plain string equality, so keys that differ only in case do not match.
            return existingResourceItem.Key == importedResourceItem.Key;
        }

        /// <summary>
        /// All items of 'GlobalResources' are imported
        /// otherwise the "spread sheet" caption of importet items dsconnects
        /// from the openend resources (Side effect)
        /// </summary>
        protected override ResourceItemCsvOptions Options => ResourceItemCsvOptions.All;

        #endregion protected Methods

        #region MultiLanguageImportStrategyBase Overrides

        public override void ImportTranslations(
            IEnumerable<IResourceItem> itemsToImport, IEnumerable<IResourceItem> existingItems)
        {
            if (MessageRecorderService != null)
            {
                MessageRecorderService.Begin(TextsIde.ImportTranslationsItemsNotImported);
            }

            foreach (var newResourceItem in itemsToImport)
            {
                var itemExists = false;
                // The inner loop does not stop at the first match. Every existing item with an
                // equal key receives the values, and existingItems is enumerated again for each
                // imported item.
                foreach (var existingResourceItem in existingItems)
                {
                    if (IsMatchingResourceItem(existingResourceItem, newResourceItem))
                    {
                        itemExists = true;
                        MapResourceItem(existingResourceItem, newResourceItem);
                    }
                }

                if (itemExists)
                {
                    continue;
                }

                // Only the bare key is recorded, under the heading passed to Begin.
                if (!m_CreateNonExistingRows && MessageRecorderService != null)
                {
                    MessageRecorderService.AddMessage(
                        newResourceItem.Key, MessageBoxImage.Warning);
                }

                if (!m_CreateNonExistingRows)
                {
                    continue;
                }

                try
                {
                    CreateNewResourceItem(newResourceItem);
                }
                catch (FormatException ex)
                {
                    MessageRecorderService.AddMessage(ex.Message, MessageBoxImage.Error);
                }
            }

            if (MessageRecorderService != null)
            {
                MessageRecorderService.EndAndShow();
            }
        }

        #endregion MultiLanguageImportStrategyBase Overrides

        #region Methods

        protected virtual void CreateNewResourceItem(IResourceItem resourceItem)
        {
        }

        #endregion Methods
    }
}
