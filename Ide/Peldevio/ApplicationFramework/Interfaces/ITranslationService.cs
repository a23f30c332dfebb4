/*
 * Translation front for the IDE. It holds the current ITranslationProvider and translates one text
 * or a list of texts between culture codes. It maps cultures or language info onto codes from an
 * array of supported languages. It also lists specific cultures and filters resource items.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITranslationService
    {
        IList<CultureInfo> SpecificCultureInfos { get; }

        IFilterProvider<IResourceItem> ResourceItemFilter { get; }

        ITranslationProvider TranslationProvider { get; set; }

        string Translate(string text, string fromCulture, string toCulture);

        List<string> Translate(List<string> texts, string fromCulture, string toCulture);

        string[] GetLanguages();

        string GetSupportedLanguageCode(ILanguageInfo languageInfo, CultureInfo referenceLanguage, string[] supportedLanguages);
        string GetSupportedLanguageCode(CultureInfo cultureInfo, string[] supportedLanguages);

        List<ILanguageInfo> GetSupportedLanguagesInProject(string[] supportedLanguageCodes);
        List<CultureInfo> GetAllSupportedLanguages(string[] supportedLanguageCodes);
        
        /// <summary>
        /// Takes and returns culture identifiers as ints.
        /// </summary>
        int GetSpecificCultureLCIDFromDesignersNeutralCultureLCID(int neutralCultureLCID);
    }
}
