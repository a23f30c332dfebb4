/*
 * Reads and writes per-language CSV translation files for resource items, leaving the CSV parsing
 * and formatting to ResourceItemCsvStorage. Save and Load loop over the languages the
 * multi-language service reports. For each one they build a file name from a format chosen by the
 * item type, then write or merge one language column per file. LoadTranslationsGroupedByDesigner
 * and LoadTextsFromLngFile both go through LoadTranslationsCF, which reads one file and passes
 * each entry to a callback that fills the caller's own dictionary. SaveTextIDDefaultLanguage
 * writes the text ID mapping with a key and default-language layout instead of a named language
 * column.
 */
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.MultiLanguage.TextID;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public class MultiLanguageSerializer
    {
        /// <summary>
        /// logger for this class
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(MultiLanguageSerializer));

        /// <summary>
        /// Called by LoadTranslationsCF once per loaded entry, with the item key and its value for
        /// the requested language.
        /// </summary>
        private delegate void TranslationEntryHandler(string fullKey, string translation);

        private IMultiLanguageServiceCF _languageService;

        /// <summary>
        /// Resolves the service from ServiceContainerCF on first access and caches it. If the
        /// lookup yields null, the lookup is tried again on the next access.
        /// </summary>
        private IMultiLanguageServiceCF languageService
        {
            get
            {
                if (_languageService == null)
                {
                    _languageService = ServiceContainerCF.GetService<IMultiLanguageServiceCF>();
                }
                return _languageService;
            }
        }

        /// <summary>
        /// Saves all language files of the project.
        /// </summary>
        /// <param name="folderPath">The folderpath to the language Files without trailing backslash ('\')</param>
        /// <param name="resourceItems"></param>
        public virtual void Save<T>(string folderPath, IEnumerable<IResourceItem> resourceItems) where T : ResourceItem, new()
        {
            // Writes one file per language. For T = DesignerResourceItem and a language named
            // "de", the file is folderPath combined with "Designer.de.csv".
            foreach (var languageItem in languageService.Languages)
            {
                var fileName = Path.Combine(folderPath, string.Format(GetFileNameFormat<T>(), languageItem.Name));
                SaveCurrentTranslationCF<T>(languageItem, fileName, resourceItems);
            }
        }

        /// <summary>
        /// IsAssignableFrom also matches subclasses of DesignerResourceItem and TextIDResourceItem.
        /// Any other item type falls back to the Project format.
        /// </summary>
        public static string GetFileNameFormat<T>() where T : ResourceItem
        {
            if (typeof(DesignerResourceItem).IsAssignableFrom(typeof(T)))
            {
                return "Designer.{0}.csv";
            }
            if (typeof(TextIDResourceItem).IsAssignableFrom(typeof(T)))
            {
                return "TextIdMapping.{0}.csv";
            }
            return "Project.{0}.csv";
        }

        public static string GetFileName<T>(ILanguageInfo languageInfo) where T : ResourceItem
        {
            return string.Format(GetFileNameFormat<T>(), languageInfo.Name);
        }

        public virtual void Load<T>(string folderPath, IEnumerable<IResourceItem> resourceItems) where T : ResourceItem, new()
        {
            // ToDictionary throws if two items share a key or a key is null, so keys must be
            // unique before any file is read.
            var dictionary = resourceItems.ToDictionary(x => x.Key);
            foreach (var languageItem in languageService.Languages)
            {
                var fileName = Path.Combine(folderPath, string.Format(GetFileNameFormat<T>(), languageItem.Name));
                // There is no existence check here, so a missing file for any language makes the
                // StreamReader throw and stops loading the remaining languages.
                LoadCurrentTranslationCF<T>(languageItem, fileName, dictionary);
            }
        }

        private void LoadCurrentTranslationCF<T>(ILanguageInfo languageInfo, string file, IDictionary<string, IResourceItem> resourceItems) where T : ResourceItem, new()
        {
            // The storage only reads the key and this single language's column.
            var loadStorage = new ResourceItemCsvStorage<T>(ResourceItemCsvOptions.Key | ResourceItemCsvOptions.Languages, new List<ILanguageInfo> { languageInfo });
            using (var readStream = new StreamReader(file, Encoding.Unicode))
            {
                foreach (var resourceItem in loadStorage.Load(readStream))
                {
                    IResourceItem loadedResourceItem;
                    // Rows whose key matches no given item are ignored. For matched items only
                    // this language's value is overwritten, and their other languages stay as they
                    // were.
                    if (resourceItems.TryGetValue(resourceItem.Key, out loadedResourceItem))
                    {
                        loadedResourceItem.LanguageValues[languageInfo.Name] = resourceItem.LanguageValues[languageInfo.Name];
                    }
                }
            }
        }

        public Dictionary<string, Dictionary<string, string>> LoadTranslationsGroupedByDesigner(string languageName, string filePath)
        {
            var result = new Dictionary<string, Dictionary<string, string>>();
            LoadTranslationsCF<DesignerResourceItem>(languageName, filePath, (fullKey, translation) =>
           {
               // Keys are dot-separated, and the first segment names the designer. For example,
               // "MainForm.button1.Text" is grouped under "MainForm". A key with fewer than three
               // segments throws, with the key in the message.
               var keyParts = fullKey.Split('.');
               if (keyParts.Length < 3)
               {
                   throw new InvalidDataException(string.Format(TextsCF.TranslationKeyNotComplete.GetTranslation(), fullKey));
               }
               var designName = keyParts[0];
               Dictionary<string, string> designerDictionary;
               if (!result.TryGetValue(designName, out designerDictionary))
               {
                   designerDictionary = new Dictionary<string, string>();
                   result[designName] = designerDictionary;
               }
               // If a key appears twice, the later translation replaces the earlier one.
               designerDictionary[fullKey] = translation;
           });
           return result;
        }

        private void LoadTranslationsCF<T>(string languageName, string filePath, TranslationEntryHandler addTranslation) where T : ResourceItem, new()
        {
            // A missing file is only logged, and the callback is never invoked, so callers get
            // back an empty dictionary.
            if (!(File.Exists(filePath)))
            {
                logger.Error(string.Format(TextsCF.FilenotFoundError, filePath));
                return;
            }

            // File.OpenText reads the file as UTF-8 text.
            using (var readStream = File.OpenText(filePath))
            {
                // The language is identified by the given name, and the storage reads only that
                // one column.
                var loadStorage = GetCsvStorageLanguageCF<T>(new LanguageInfo(languageName, TextsCF.Language));
                foreach (var resourceItem in loadStorage.Load(readStream))
                {
                    // The value is cast to string, so it must be a string or null.
                    addTranslation(resourceItem.Key, (string)resourceItem.LanguageValues[languageName]);
                }
            }
        }

        /// <summary>
        /// gets a storage-instance for a projects translations
        /// </summary>
        /// <param name="languageInfo"></param>
        private ResourceItemCsvStorage<T> GetCsvStorageLanguageCF<T>(ILanguageInfo languageInfo) where T : ResourceItem, new()
        {
            // Same layout Load uses: the key plus one language column, for both reading and
            // writing.
            return new ResourceItemCsvStorage<T>(ResourceItemCsvOptions.Key | ResourceItemCsvOptions.Languages, new List<ILanguageInfo> { languageInfo });
        }

        /// <summary>
        /// Gets the storage for the TextIdMapping.Default.csv file.
        /// </summary>
        private ResourceItemCsvStorage<TextIDResourceItem> GetTextIdStorage()
        {
            // Key plus the default-language column, with no list of named languages.
            return new ResourceItemCsvStorage<TextIDResourceItem>(ResourceItemCsvOptions.Key | ResourceItemCsvOptions.DefaultLanguage);
        }


        /// <summary>
        /// The default language text should be saved also in the TextIdMapping.csv file and it must be possible to be compared with the .NET compiled dll texts, so
        /// it must have the same serializer as the ResurceItems are serialized when compiled.
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="resourceItems"></param>
        public void SaveTextIDDefaultLanguage(string folderPath, IEnumerable<IResourceItem> resourceItems)
        {
            // Overwrites TextIdMapping.{default language name}.csv in UTF-16, since append is
            // false.
            using (var stream = new StreamWriter(Path.Combine(folderPath, string.Format(GetFileNameFormat<TextIDResourceItem>(), Peldevio.ApplicationFramework.Common.Constants.ApplicationConstantsCF.DefaultLanguageName)), false, Encoding.Unicode))
            {
                GetTextIdStorage().Save(stream, resourceItems);
            }
        }

        /// <summary>
        /// Read a SP/ET .lng file and save the text
        /// </summary>
        /// <param name="languageName"></param>
        /// <param name="filePath"></param>
        /// <returns> Return a Dictionary where Key is the text id and the Value its translation </returns>
        public Dictionary<string, string> LoadTextsFromLngFile(string languageName, string filePath)
        {
            var result = new Dictionary<string, string>();
            LoadTranslationsCF<ResourceItem>(languageName, filePath, (fullKey, translation) =>
            {
                // A null or empty key aborts the whole load.
                if (string.IsNullOrEmpty(fullKey))
                {
                    throw new InvalidDataException(TextsCF.KeyCanNotBeEmpty.GetTranslation());
                }
                // Add throws on a repeated key, so duplicate text IDs in the file also abort the
                // load.
                result.Add(fullKey, translation);
            });
            return result;
        }


        /// <summary>
        /// Saves the resource items that have a value for the given language
        /// </summary>
        /// <param name="languageInfo"></param>
        /// <param name="file"></param>
        /// <param name="resourceItems"></param>
        private void SaveCurrentTranslationCF<T>(ILanguageInfo languageInfo, string file, IEnumerable<IResourceItem> resourceItems) where T : ResourceItem, new()
        {
            IEnumerable<IResourceItem> resourceItemsWithLanguage;
            // Items without an entry for this language are left out, so each file lists only
            // translated items. The query is lazy and runs while Save enumerates it.
            resourceItemsWithLanguage = resourceItems.Where(a => a.LanguageValues.Keys.Contains(languageInfo.Name));

            var resourceItemStorage = GetCsvStorageLanguageCF<T>(languageInfo);
            // Append is false, so any existing file for this language is replaced.
            using (var sw = new StreamWriter(file, false, Encoding.Unicode))
            {
                resourceItemStorage.Save(sw, resourceItemsWithLanguage);
            }
        }
    }
}
