/*
 * Imports translations by matching imported items to existing ones on their reference text rather
 * than their key. Each imported item's values are copied onto every existing item whose reference
 * value equals it. Unmatched items are reported as warnings that name the key, or the reference
 * value when the key is null or empty. A closing message is added before the recorder is shown.
 * Options reports SkipReferenceTextFromSource instead of the base default All.
 */
using System.Collections.Generic;
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public class MultiLanguageImportReferenceTextStrategy : MultiLanguageImportStrategyBase
    {
        public MultiLanguageImportReferenceTextStrategy(IMultiLanguageServiceIde multiLanguageServiceIde)
            : base(multiLanguageServiceIde)
        {
        }

        protected override bool IsMatchingResourceItem(IResourceItem existingResourceItem, IResourceItem importedResourceItem)
        {
            // Existing items without a reference value never match, which also keeps Equals from
            // being called on null. An imported null reference value then compares false against
            // any existing value.
            if (existingResourceItem.ReferenceValue == null)
            {
                return false;
            }

            return
                existingResourceItem.ReferenceValue.Equals(importedResourceItem.ReferenceValue);
        }

        /// <summary>
        /// All items of 'GlobalResources' are NOT imported
        /// otherwise the "screen translation" caption of importet items disconnects
        /// from the openend screens (Side effect)
        /// </summary>
        protected override ResourceItemCsvOptions Options =>
            ResourceItemCsvOptions.SkipReferenceTextFromSource;

        public override void ImportTranslations(IEnumerable<IResourceItem> itemsToImport,
            IEnumerable<IResourceItem> existingItems)
        {
            if (MessageRecorderService != null)
            {
                MessageRecorderService.Begin(TextsIde.TranslationImportDone);
            }

            foreach (var newResourceItem in itemsToImport)
            {
                var itemExists = false;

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

                if (MessageRecorderService != null)
                {
                    // The warning names the key when there is one and falls back to the reference
                    // value otherwise. Example: key "" and reference "Save" gives "Save " followed
                    // by the not-found text.
                    if (!string.IsNullOrEmpty(newResourceItem.Key))
                    {
                        MessageRecorderService.AddMessage(
                            newResourceItem.Key + " " + TextsIde.WasNotFoundInTheProject, MessageBoxImage.Warning);
                        continue;
                    }

                    MessageRecorderService.AddMessage(
                        newResourceItem.ReferenceValue + " " + TextsIde.WasNotFoundInTheProject, MessageBoxImage.Warning);
                }
            }

            if (MessageRecorderService != null)
            {
                // The finishing note is recorded at warning level, after all item messages and
                // before the session is shown.
                MessageRecorderService.AddMessage(TextsIde.TranslationImportFinished, MessageBoxImage.Warning);
                MessageRecorderService.EndAndShow();
            }
        }
    }
}
