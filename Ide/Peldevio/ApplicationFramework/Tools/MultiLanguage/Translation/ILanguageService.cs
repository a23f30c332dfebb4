using System;
using System.ServiceModel;
namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.Translation
{
    /// <summary>
    /// ITranslateSoap service
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1716:IdentifiersShouldNotMatchKeywords")]
    [ServiceContract(Namespace = "http://api.microsofttranslator.com/V2")]
    public interface ILanguageService : IDisposable
    {
        /// <summary>
        ///     Gets the languages for translate.
        /// </summary>
        /// <param name="appId">The app id.</param>
        /// <returns>The translated languages.</returns>
        [OperationContract(Action = "http://api.microsofttranslator.com/V2/LanguageService/GetLanguagesForTranslate",
            ReplyAction = "http://api.microsofttranslator.com/V2/LanguageService/GetLanguagesForTranslateResponse")]
        string[] GetLanguagesForTranslate(string appId);

        /// <summary>
        ///     Gets the language names.
        /// </summary>
        /// <param name="appId">The app id.</param>
        /// <param name="locale">The locale.</param>
        /// <returns>The translated language names.</returns>
        [OperationContract(Action = "http://api.microsofttranslator.com/V2/LanguageService/GetLanguageNames",
            ReplyAction = "http://api.microsofttranslator.com/V2/LanguageService/GetLanguageNamesResponse")]
        string[] GetLanguageNames(string appId, string locale);

        /// <summary>
        ///     Detects the language of the specified text.
        /// </summary>
        /// <param name="appId">The app id.</param>
        /// <param name="text">Text to detect the language of</param>
        /// <returns>Code of the detected language.</returns>
        [OperationContract(Action = "http://api.microsofttranslator.com/V2/LanguageService/Detect",
            ReplyAction = "http://api.microsofttranslator.com/V2/LanguageService/DetectResponse")]
        string Detect(string appId, string text);

        /// <summary>
        ///     Translates the specified translation request.
        /// </summary>
        /// <param name="appId">The app id.</param>
        /// <param name="text">Text to translate</param>
        /// <param name="from">Code for the source language</param>
        /// <param name="to">Code for the target language</param>
        /// <returns>Translated text.</returns>
        [OperationContract(Action = "http://api.microsofttranslator.com/V2/LanguageService/Translate",
            ReplyAction = "http://api.microsofttranslator.com/V2/LanguageService/TranslateResponse")]
        string Translate(string appId, string text, string from, string to);
    }
}
