/*
 * Translates the text of resource items shown in a grid, using a translation service and languages
 * the user picks in a dialog. Translate checks both chosen languages and turns them into codes the
 * service knows. It then narrows the items by the service's active filters, and optionally to
 * items with no target text, before sending the source strings in one batch. Results are written
 * back by position, so the filtered list, the source strings and the returned translations must
 * keep the same order. Grid updates are suspended while the service call and the write-back run.
 */
namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.Translation
{
    using Core.Api.Service;
    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Controls.Grid;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public class ResourceItemsTranslator
    {
        /// <summary>
        /// The first property access gets each service from the container and caches it in these
        /// fields.
        /// </summary>
        private ITranslationService translationService;
        private IMultiLanguageServiceIde multiLanguageService;

        public ResourceItemsTranslator()
        {
        }

        public ITranslationService TranslationService
        {
            get
            {
                if (this.translationService == null)
                {
                    this.translationService = ServiceContainerCF.GetService<ITranslationService>();
                }

                return this.translationService;
            }
        }

        public IMultiLanguageServiceIde MultiLanguageService
        {
            get
            {
                if (this.multiLanguageService == null)
                {
                    this.multiLanguageService = ServiceContainerCF.GetService<IMultiLanguageServiceIde>();
                }

                return this.multiLanguageService;
            }
        }

        /// <summary>
        /// Returns false if the dialog is cancelled, if a language is missing (a warning is shown
        /// first), or if the service lists no languages. Returns true once the call finishes, even
        /// when every translation came back empty. New values are stored under ToLanguage.Name.
        /// </summary>
        public bool Translate(PeldevioGridViewBase gridView, List<IResourceItem> resourceItems, CultureInfo defaultCultureInfo)
        {
            var translationDialog = new TranslationDialog(this.TranslationService, defaultCultureInfo);
            if (translationDialog.ShowDialog() != true)
            {
                return false;
            }

            if (translationDialog.FromLanguage == null || translationDialog.ToLanguage == null)
            {
                ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(TextsIde.TranslationAbortedLanguageMissing, TextsIde.TranslationAborted, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.No);
                return false;
            }

            var referenceLanguage = translationDialog.ReferenceLanguage;

            var supportedLanguages = this.TranslationService.GetLanguages();

            if (!supportedLanguages.Any())
            {
                return false;
            }

            // Both codes are resolved against the service's own language list, together with the
            // reference language chosen in the dialog.
            var fromLanguageCode = this.TranslationService.GetSupportedLanguageCode(translationDialog.FromLanguage, referenceLanguage, supportedLanguages);
            var toLanguageCode = this.TranslationService.GetSupportedLanguageCode(translationDialog.ToLanguage, referenceLanguage, supportedLanguages);

            IList<IResourceItem> filteredResourceItems = this.GetFilteredResourceItems(resourceItems);

            if (translationDialog.OnlyReplaceEmptyTranslations)
            {
                // An item counts as untranslated when its entry for the target name is absent,
                // empty, or not a string.
                filteredResourceItems = this.GetEntriesWithEmptyTranslations(filteredResourceItems, translationDialog.ToLanguage.Name);
            }


            // This sequence is lazy; it is only read when ToList runs inside the try block.
            var sourceStrings = this.GetSourceStringsToTranslate(filteredResourceItems, translationDialog.FromLanguage);

            List<string> translations;
            try
            {
                // BeginUpdate sits inside try so that EndUpdate still runs if the service throws;
                // the exception still reaches the caller.
                gridView.BeginUpdate();

                translations = this.TranslationService.Translate(sourceStrings.ToList(), fromLanguageCode, toLanguageCode);

                this.AddTranslations(filteredResourceItems, translations, translationDialog.ToLanguage);
            }
            finally
            {
                gridView.EndUpdate();
            }

            return true;
        }

        private IList<IResourceItem> GetFilteredResourceItems(IEnumerable<IResourceItem> resources)
        {
            // Only filters marked active are passed on. ToList fixes the order that
            // AddTranslations later relies on to match translations by index.
            return resources.WhereAll(this.TranslationService.ResourceItemFilter.Filters.Where(a => a.IsActive).Select(a => a.Filter)).ToList();
        }

        private List<IResourceItem> GetEntriesWithEmptyTranslations(IList<IResourceItem> resourceItems, string languageName)
        {
            var result = new List<IResourceItem>();
            for (int idx = 0; idx < resourceItems.Count; ++idx)
            {
                var resourceTranslation = resourceItems[idx];
                if (!this.HasTranslationForLanguage(resourceTranslation, languageName))
                {
                    result.Add(resourceTranslation);
                }
            }

            return result;
        }

        private IEnumerable<string> GetSourceStringsToTranslate(IEnumerable<IResourceItem> resourceItems, ILanguageInfo fromLanguage)
        {
            return resourceItems.Select(a => this.GetSourceFromLanguageValue(a, fromLanguage));
        }

        private string GetSourceFromLanguageValue(IResourceItem resourceItem, ILanguageInfo fromLanguage)
        {
            // The default language is matched by reference and reads ReferenceValue instead of the
            // per-language dictionary.
            if (fromLanguage == LanguageInfo.Default)
            {
                return resourceItem.ReferenceValue as string;
            }

            if (resourceItem.LanguageValues.TryGetValue(fromLanguage.Name, out object sourceString))
            {
                return sourceString as string;
            }

            // A missing entry sends an empty string; a value that is not a string becomes null
            // through the as cast.
            return string.Empty;
        }

        private void AddTranslations(IList<IResourceItem> resources, List<string> translations, ILanguageInfo toLanguage)
        {
            // The loop runs over the translations, and index i writes to resources[i]. For
            // example, with translations ["a", "", "c"], items 0 and 2 are updated and item 1
            // keeps its old value.
            for (int idx = 0; idx < translations.Count; ++idx)
            {
                if (string.IsNullOrEmpty(translations[idx]))
                {
                    continue;
                }

                resources[idx].LanguageValues[toLanguage.Name] = translations[idx];
            }
        }

        private bool HasTranslationForLanguage(IResourceItem resourceItem, string toLanguageName)
        {
            if (resourceItem.LanguageValues.TryGetValue(toLanguageName, out object resourceTranslation))
            {
                return !string.IsNullOrEmpty(resourceTranslation as string);
            }

            return false;
        }
    }
}
