using System.Collections.Generic;
using System.Windows;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// IDE multi-language service: language management, translation export and import with strategy
    /// and delimiter, object names per designer, and build files per target.
    /// </summary>
    public interface IMultiLanguageServiceIde : IMultiLanguageService, IMultiLanguageServiceCF
    {
        bool IsActive { get; }
        /// <summary>
        /// Moves the translations from the old language name to the new one.
        /// </summary>
        void ChangeLanguageOfTranslations(string oldLanguageName, string newLanguageName);
        void Export(string filePath, IList<string> languageNames, MultiLanguageResourceItemTypeEnum resourceType, char delimiter, IExportModule exportModule);
        void Import(string filePath, IList<string> languageNames, MultiLanguageResourceItemTypeEnum resourceType, char delimiter, MultiLanguageImportStrategyEnum importStrategy, IImportModule importModule);
        ILanguageInfo AddLanguage(string language);
        IList<string> GetObjectNames(string designerName);
        string CurrentLanguageTag { get; set; }
        /// <summary>
        /// includeDefaultLanguage controls whether the default language is part of the returned
        /// list.
        /// </summary>
        IEnumerable<ILanguageInfo> GetSortedLanguages(bool includeDefaultLanguage);
        IList<string> GetLanguageBuildFiles(TargetEnum target);
    }
}
