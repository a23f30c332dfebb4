using System.Collections.Generic;
using System.Windows;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces.Events;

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
        void Export(string filePath, IList<string> languageNames, MultiLanguageResourceItemType resourceType, char delimiter, IExportModule exportModule);
        void Import(string filePath, IList<string> languageNames, MultiLanguageResourceItemType resourceType, char delimiter, MultiLanguageImportStrategy importStrategy, IImportModule importModule);
        ILanguageInfo AddLanguage(string language);
        IList<string> GetObjectNames(string designerName);
        string CurrentLanguageTag { get; set; }
        /// <summary>
        /// includeDefaultLanguage controls whether the default language is part of the returned
        /// list.
        /// </summary>
        IEnumerable<ILanguageInfo> GetSortedLanguages(bool includeDefaultLanguage);
        IList<string> GetLanguageBuildFiles(Core.Api.Platform.TargetPlatform target);
        /// <summary>
        /// Like GetSortedLanguages, ordered by the languages' index.
        /// </summary>
        IEnumerable<ILanguageInfo> GetLanguagesSortedByIndex(bool includeDefaultLanguage);
        /// <summary>
        /// Sets the keyboard layout of languages whose layout is not supported to the default one;
        /// returns the names of the languages changed.
        /// </summary>
        IList<string> ChangeNotSupportedKeyboardsToDefault();
        void SetMultiLanguageServerIfAppropriate(ProjectItemFactoryEventArgs e);
        void EnsureRootComponentAndServiceConnected();
    }
}
