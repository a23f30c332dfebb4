using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Utilities;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.Translation
{
    /// <summary>
    /// Base class for <see cref="ITranslationService"/>, defines <see cref="TranslationProvider"/> and
    /// abstracts <see cref="GetLanguages"/> and <see cref="Translate(string, string, string)"/>.
    /// </summary>
    public class TranslationService : ITranslationService
    {
        /// <summary>
        /// Static, so one logger is shared by all instances.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(TranslationService));

        private List<CultureInfo> specificCultureInfos;
        private IMultiLanguageServiceIde multiLanguageService;
        private Dictionary<int, int> neutralCultureLCIDToSpecificCultureLCIDForImportingTemplates;
        private IFilterProvider<IResourceItem> resourceItemFilter;
        private ITranslationProvider translationProvider;

        /// <summary>
        /// <see cref="IMultiLanguageServiceIde "/> of this service.
        /// </summary>
        public IMultiLanguageServiceIde MultiLanguageService
        {
            get
            {
                // Resolved lazily on first use and cached. If the service container returns null,
                // the lookup is retried on the next access.
                if (this.multiLanguageService == null)
                {
                    this.multiLanguageService = ServiceContainerCF.GetService<IMultiLanguageServiceIde>();
                }

                return this.multiLanguageService;
            }
        }

        /// <summary>
        /// <see cref="TranslationProvider"/> of this service.
        /// </summary>
        protected virtual ITranslationProvider TranslationProvider
        {
            get
            {
                return this.translationProvider;
            }

            set
            {
                this.translationProvider = value;
            }
        }

        /// <summary>
        /// <seealso cref="CultureInfo"/> List of all languages including regional names like
        /// (en-IR, en-SG, en-US for language code en).
        /// </summary>
        protected virtual IList<CultureInfo> SpecificCultureInfos
        {
            get
            {
                if (this.specificCultureInfos == null)
                {
                    // Built once per instance and sorted by English name, so list order is
                    // alphabetical rather than the order GetCultures returns.
                    var ci = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
                    this.specificCultureInfos = new List<CultureInfo>(ci);
                    this.specificCultureInfos.Sort(
                        (a, b) => a.EnglishName.CompareTo(b.EnglishName));
                }

                return this.specificCultureInfos;
            }
        }

        /// <summary>
        /// The delegate lets the provider call run on a thread-pool thread through BeginInvoke.
        /// </summary>
        private delegate List<string> TranslateDelegate(
            List<string> texts,
            string to,
            string from);

        private string[] GetLanguages()
        {
            return this.TranslationProvider.GetLanguages();
        }

        /// <summary>
        /// Translates text via <see cref="TranslationProvider"/>.
        /// </summary>
        /// <param name="text">Text to translate.</param>
        /// <param name="fromCulture">Language code to translate from.</param>
        /// <param name="toCulture">Language code to translate to.</param>
        /// <returns>Translation of the text.</returns>
        protected virtual string Translate(string text, string fromCulture, string toCulture)
        {
            return this.TranslationProvider.Translate(text, fromCulture, toCulture);
        }

        /// <summary>
        /// Translates texts via <see cref="TranslationProvider"/>.
        /// </summary>
        /// <param name="texts">Texts to translate.</param>
        /// <param name="fromCulture">Language code to translate from.</param>
        /// <param name="toCulture">Language code to translate to.</param>
        /// <returns>Translation of the texts.</returns>
        protected virtual List<string> Translate(List<string> texts, string fromCulture, string toCulture)
        {
            // The provider call runs asynchronously while this thread keeps pumping window
            // messages. This keeps the Windows Forms UI responsive during a long online
            // translation.
            TranslateDelegate translateDelegate = this.TranslationProvider.Translate;
            IAsyncResult ar = translateDelegate
                .BeginInvoke(texts, fromCulture, toCulture, null, null);

            // Polls every 100 ms. DoEvents lets user input run re-entrantly while waiting.
            while (!ar.IsCompleted)
            {
                Thread.Sleep(100);
                Application.DoEvents();
            }

            // EndInvoke returns the result and rethrows any exception the provider threw on the
            // worker thread.
            return translateDelegate.EndInvoke(ar);
        }

        /// <summary>
        /// Returns the list of projects supported language infos.
        /// </summary>
        /// <param name="supportedLanguageCodes">List of supported language codes by current <see cref="TranslationProvider"/>.</param>
        /// <returns>Returns the list of projects supported language infos.</returns>
        protected virtual List<ILanguageInfo> GetSupportedLanguagesInProject(string[] supportedLanguageCodes)
        {
            List<ILanguageInfo> result = new List<ILanguageInfo>();

            // The project's languages arrive sorted, so the result keeps that order.
            List<ILanguageInfo> languageInfos = MultiLanguageService.GetSortedLanguages(true).ToList();

            foreach (ILanguageInfo languageInfo in languageInfos)
            {
                // The invariant language is always kept, whether or not the provider supports it.
                if (languageInfo == LanguageInfo.Default)
                {
                    result.Add(languageInfo);
                    continue;
                }

                // The default language is never offered for translation.
                if (languageInfo == LanguageInfo.Default)
                {
                    continue;
                }

                // Matching is by English display name. A project language whose name matches no
                // specific culture yields null and is dropped.
                CultureInfo cultureInfo = GetCultureInfo(languageInfo);
                if (!string.IsNullOrEmpty(GetSupportedLanguageCode(cultureInfo, supportedLanguageCodes)))
                {
                    result.Add(languageInfo);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the list of all <see cref="SpecificCultureInfos"/> which exist in provider's supported language list.
        /// </summary>
        /// <param name="supportedLanguageCodes">List of supported language codes by current <see cref="TranslationProvider"/>.</param>
        /// <returns>Returns the list of all <see cref="SpecificCultureInfos"/> which exist in provider's supported language list.</returns>
        protected virtual List<CultureInfo> GetAllSupportedLanguages(string[] supportedLanguageCodes)
        {
            List<CultureInfo> result = new List<CultureInfo>();

            foreach (CultureInfo cultureInfo in SpecificCultureInfos)
            {
                if (!string.IsNullOrEmpty(GetSupportedLanguageCode(cultureInfo, supportedLanguageCodes)))
                {
                    result.Add(cultureInfo);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns supported language culture code for <see cref="TranslationProvider"/>, <paramref name="languageInfo"/>,
        /// <paramref name="referenceLanguage"/>, <paramref name="supportedLanguages"/>.
        /// </summary>
        /// <param name="languageInfo">Language to check.</param>
        /// <param name="referenceLanguage">A possible <see cref="CultureInfo"/> as reference to <paramref name="languageInfo"/>.</param>
        /// <param name="supportedLanguages">List of supported language codes by current <see cref="TranslationProvider"/>.</param>
        /// <returns>A string representation of a language code, supported by <see cref="TranslationProvider"/>.</returns>
        protected virtual string GetSupportedLanguageCode(ILanguageInfo languageInfo, CultureInfo referenceLanguage, string[] supportedLanguages)
        {
            // An explicit reference culture takes priority over looking one up by the language's
            // name.
            CultureInfo cultureInfo = referenceLanguage;

            // Default has no culture of its own, so without a reference it yields an empty string.
            if (cultureInfo == null && languageInfo != LanguageInfo.Default)
            {
                cultureInfo = GetCultureInfo(languageInfo);
            }

            if (cultureInfo == null)
            {
                return string.Empty;
            }

            return GetSupportedLanguageCode(cultureInfo, supportedLanguages);
        }

        /// <summary>
        /// Returns supported language culture code for <see cref="TranslationProvider"/>, <paramref name="cultureInfo"/>,
        /// <paramref name="supportedLanguages"/>.
        /// </summary>
        /// <param name="cultureInfo">Language to check.</param>
        /// <param name="supportedLanguages">List of supported language codes by current <see cref="TranslationProvider"/>.</param>
        /// <returns>A string representation of a language code, supported by <see cref="TranslationProvider"/>.</returns>
        protected virtual string GetSupportedLanguageCode(CultureInfo cultureInfo, string[] supportedLanguages)
        {
            // The lookup tries progressively looser matches and returns the first hit. For
            // example, "de-AT" against {"de"} gives "de". Against {"AT"}, it gives "AT" through
            // the region step. Empty means no match.
            if (cultureInfo == null)
            {
                return string.Empty;
            }

            // full name(incl. Neutral and Specific elements) of a supported language with CultureInfo sameness
            if (supportedLanguages.Contains(cultureInfo.Name))
            {
                return cultureInfo.Name;
            }

            // Neutral part, compared without regard to case. For "pt-BR" this tests "pt".
            if (supportedLanguages.Contains(cultureInfo.Name.Split('-')[0], StringComparer.InvariantCultureIgnoreCase))
            {
                return cultureInfo.Name.Split('-')[0];
            }

            // Is there possible code for Neutral languages?
            if (supportedLanguages.Contains(cultureInfo.Parent.Name))
            {
                return cultureInfo.Parent.Name;
            }

            // This variable is needed to check regional neutral cultures,
            // e.g. de-DE is neutral for region but belongs to Specific cultures.
            string[] identifiers = cultureInfo.Name.Split('-');

            // Is there possible code for Specific languages?
            if (identifiers.Length > 1 &&
                supportedLanguages.Contains(identifiers[1], StringComparer.InvariantCultureIgnoreCase))
            {
                return identifiers[1];
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the corresponding specific cultures <see cref="CultureInfo.LCID"/> from a dictionary used for
        /// storing information regarding the Designer's and Script Editor's translation service. As
        /// the designers is primarly written in neutral cultures but the translation providers support
        /// specific cultures, a dictionary was introduced to store the <see cref="CultureInfo.LCID"/>
        /// of a specific culture for each neutral culture.
        /// </summary>
        /// <param name="neutralCultureLCID">The <see cref="CultureInfo.LCID"/> of a neutral culture supported by the translator.</param>
        /// <returns>The LCID, if specific culture code found, <paramref name="neutralCultureLCID"/> otherwise.</returns>
        protected virtual int GetSpecificCultureLCIDFromDesignersNeutralCultureLCID(int neutralCultureLCID)
        {
            // Values not in the table are returned unchanged, so callers always get a usable LCID.
            if (this.NeutralCultureLCIDToSpecificCultureLCIDForImportingTemplates.
                TryGetValue(neutralCultureLCID, out var value))
            {
                return value;
            }

            return neutralCultureLCID;
        }

        /// <summary>
        /// The Resource Item filter used to remove objects considered "hidden" for MSD Import/Export.
        /// </summary>
        protected virtual IFilterProvider<IResourceItem> ResourceItemFilter
        {
            get
            {
                // Created lazily on first access and reused for the lifetime of the service.
                return this.resourceItemFilter ?? (this.resourceItemFilter = new ItemFilterProvider<IResourceItem>());
            }
        }

        private CultureInfo GetCultureInfo(ILanguageInfo languageInfo)
        {
            // Returns the first culture, in English-name order, whose English name equals the
            // language name exactly. Returns null when none matches.
            return SpecificCultureInfos.Where(cultureInfo => cultureInfo.EnglishName == languageInfo.Name).FirstOrDefault();
        }

        private Dictionary<int, int> NeutralCultureLCIDToSpecificCultureLCIDForImportingTemplates
        {
            get
            {
                if (this.neutralCultureLCIDToSpecificCultureLCIDForImportingTemplates == null)
                {
                    // Keys are LCIDs the designers use; values are the LCIDs handed to the
                    // translator instead. Built once per instance.
                    this.neutralCultureLCIDToSpecificCultureLCIDForImportingTemplates =
                        new Dictionary<int, int>()
                        {
                            { 1040, 2064 }, // Italian
                            { 1036, 2060 }, // French
                            { 1043, 2067 }, // Dutch
                            { 1031, 1033 }, // German
                            { 1034, 11274 }, // Spanish
                            { 1030, 2057 }, // Danish
                            { 1044, 2068 }, // Norwegian
                        };
                }

                return this.neutralCultureLCIDToSpecificCultureLCIDForImportingTemplates;
            }
        }

        IList<CultureInfo> ITranslationService.SpecificCultureInfos
        {
            get { return this.SpecificCultureInfos; }
        }

        ITranslationProvider ITranslationService.TranslationProvider
        {
            get
            {
                return this.TranslationProvider;
            }

            set
            {
                this.TranslationProvider = value;
            }
        }

        string ITranslationService.Translate(string text, string fromCulture, string toCulture)
        {
            return this.Translate(text, fromCulture, toCulture);
        }

        List<string> ITranslationService.Translate(List<string> texts, string fromCulture, string toCulture)
        {
            return this.Translate(texts, fromCulture, toCulture);
        }

        string[] ITranslationService.GetLanguages()
        {
            return this.GetLanguages();
        }

        string ITranslationService.GetSupportedLanguageCode(ILanguageInfo languageInfo, CultureInfo referenceLanguage, string[] supportedLanguages)
        {
            return this.GetSupportedLanguageCode(languageInfo, referenceLanguage, supportedLanguages);
        }

        string ITranslationService.GetSupportedLanguageCode(CultureInfo cultureInfo, string[] supportedLanguages)
        {
            return this.GetSupportedLanguageCode(cultureInfo, supportedLanguages);
        }

        List<ILanguageInfo> ITranslationService.GetSupportedLanguagesInProject(string[] supportedLanguageCodes)
        {
            return GetSupportedLanguagesInProject(supportedLanguageCodes);
        }

        List<CultureInfo> ITranslationService.GetAllSupportedLanguages(string[] supportedLanguageCodes)
        {
            return GetAllSupportedLanguages(supportedLanguageCodes);
        }

        int ITranslationService.GetSpecificCultureLCIDFromDesignersNeutralCultureLCID(int neutralCultureLCID)
        {
            return GetSpecificCultureLCIDFromDesignersNeutralCultureLCID(neutralCultureLCID);
        }

        IFilterProvider<IResourceItem> ITranslationService.ResourceItemFilter
        {
            get { return this.ResourceItemFilter; }
        }
    }
}
