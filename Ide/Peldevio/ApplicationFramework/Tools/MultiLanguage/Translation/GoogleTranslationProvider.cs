/*
 * Translates texts through the Google Translate web API, using the user's API key that is read
 * from key storage when the provider is built. The list overload groups items into batches of up
 * to 10 whose full query stays near 2000 characters, sends each batch as repeated q parameters in
 * one GET request, and appends the translations to a result list while showing progress. Responses
 * are deserialized into nested data contract classes, trying the multi-translation shape first and
 * the single shape second, then HTML-decoded. Network failures are logged and shown in a message
 * box, and an empty overall result triggers a generic failure message unless the abort message was
 * already shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.Translation
{
    internal class GoogleTranslationProvider : TranslationProvider, ITranslationProvider
    {
        private static readonly ILog mLog = LogManager.GetLogger(typeof(GoogleTranslationProvider));
        /// <summary>
        /// Matches a brace pair around one or more digits; group 1 captures the digits that
        /// TrimToFormatStrings reuses.
        /// </summary>
        private static readonly Regex PlaceholderPattern = new Regex("{([0-9]+)}", (RegexOptions.Singleline | RegexOptions.Compiled));
        private const string PreservedChars = "";
        private const int MaxItemsPerRequest = 10;
        private const int MaxUrlLength = 2000;
        /// <summary>
        /// Set only when a batch request fails. Once true, it suppresses the generic failure
        /// message at the end of the list overload, and the shown code never clears it.
        /// </summary>
        private bool _translationAbortedMessageSent;

        #region Construction

        public GoogleTranslationProvider()
        {
            Name = "Google";
            Url = "https://translate.google.com";
            ImageSource = "Source/Tools/Localizations/Resources/Google.png";
            UserKeyCaption = TextsIde.TranslationDialog_GoogleUserKey;
            RegestryKeyName = "GoogleTranslationKey";
            // RegestryKeyName must be assigned first because it is the lookup name for the stored
            // key.
            UserKey = UserKeyStorage.GetKey(RegestryKeyName);
            SecretIsUsed = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Supplies the key appended to every request URL built in this class.
        /// </summary>
        private string SafeKey
        {
            get
            {
                string key = UserKey;
                return (key.Length > 0 ? key : string.Empty);
            }
        }

        #endregion

        protected override string[] GetLanguages()
        {
            try
            {
                // The key is sent in the query string of a plain GET request.
                WebRequest serverReq = WebRequest.Create(
                    "https://www.googleapis.com/language/translate/v2/languages" +
                    "?key=" + SafeKey);

                string res = this.GetResponseString(serverReq);
                var languages = this.ParseJsonString<LangagesResponse>(res).Data.Languages;
                // Google's plain "zh" code is mapped to "zh-CN" before the list is returned.
                return languages.Select(x => (x.Language == "zh" ? "zh-CN" : x.Language)).ToArray();
            }
            catch (Exception)
            {
                // the language list could change without notice, so we need a fallback in that case.
                return new[]
                {
                    "af", "sq", "ar", "be", "bg", "ca", "zh", "hr", "cs", "da", "nl", "en",
                    "et", "tl", "fi", "fr", "gl", "de", "el", "iw", "hi", "hu", "is", "id",
                    "ga", "it", "ja", "ko", "lv", "lt", "mk", "ms", "mt", "no", "fa", "pl",
                    "pt", "ro", "ru", "sr", "sk", "sl", "es", "sw", "sv", "th", "tr", "uk", "vi"
                };
            }
        }

        protected override string Translate(string source, string from, string to)
        {
            // Despite its name, this paramString is passed as q below. The request therefore
            // carries "?v=1.0&q=..." inside the q value.
            string paramString = this.CreateWebRequestTranslateCommandParamStringOld(source);
            WebRequest serverReq = this.CreateWebRequestTranslateCommand(paramString, from, to);
            string res = string.Empty;
            
            try
            {
                // WebRequest.Timeout is in milliseconds, so a single text gets 30 seconds.
                serverReq.Timeout = 30000;
                res = this.GetResponseString(serverReq);
            }
            catch (Exception ex)
            {
                // After a failure, res stays empty and is still passed to parsing, so the caller
                // gets a string rather than an exception.
                this.AbortTranslation(ex);
            }
            
            return this.ParseAndSanitizeResponse(res);
        }

        protected override List<string> Translate(List<string> items, string from, string to)
        {
            // The capacity equals the input count, which is what the empty-result check after the
            // loop relies on.
            var targetProject = new List<string>(items.Count);
            var progress = ServiceContainerCF.GetService<IInformationProgressService>();
            int sourceCount = items.Count;

            using (progress.BeginTask(TextsIde.TranslationProgressWindow_Translating, true, null, true))
            {
                StringBuilder sb = new StringBuilder();

                // index is advanced only by the inner loop, so each outer pass sends the next
                // batch. For example, with 12 items the batches are items 0–9 and then items
                // 10–11.
                for (int index = 0; index < items.Count; )
                {
                    // prepare text (only slightly below the url limit)
                    int j = 0;
                    // sb.Length counts only the "&q=..." part, while AppendItemText checks the
                    // length of the whole query.
                    for (; index < items.Count && (sb.Length < MaxUrlLength && j < MaxItemsPerRequest); index++, j++)
                    {
                        if (!this.AppendItemText(items[index], from, to, sb))
                        {
                            // The break skips index++, so the rejected item becomes the first item
                            // of the next batch.
                            break;
                        }
                    }

                    // index now counts the items already placed in batches, so the caption reports
                    // progress up to the end of this batch.
                    using (IProgressTask task = progress.BeginTask(string.Format(TextsIde.TranslationProgressWindow_TranslatingText, index, sourceCount), true, null, true))
                    {
                        // Skipping 3 characters drops the leading "&q=", because the query builder
                        // adds its own "q=". For example, "&q=Hello&q=World" becomes
                        // "?v=2.0&q=Hello&q=World&source=...".
                        WebRequest request = this.CreateWebRequestTranslateCommand(sb.ToString(3, sb.Length - 3), from, to);
                        string response;

                        try
                        {
                            response = this.GetResponseString(request);
                        }
                        catch (WebException ex)
                        {
                            task.Abort();
                            _translationAbortedMessageSent = AbortTranslation(ex);
                            // The loop stops at the first network error, and the list keeps only
                            // results from batches that finished earlier.
                            break;
                        }

                        // The single-response parser is tried only when the response does not fit
                        // the multi-translation shape.
                        if (!this.ParseMultiResponse(response, targetProject))
                        {
                            this.ParseSingleResponse(response, targetProject);
                        }
                        // This check comes after parsing, so a batch cancelled by the user still
                        // keeps its results.
                        if (task.IsAborting)
                        {
                            break;
                        }

                        // restart
                        sb = new StringBuilder();
                    }
                }
            }

            // Count 0 with a nonzero capacity means items were given but no translation came back.
            if (targetProject.Count == 0 && targetProject.Capacity > 0)
            {
                if (!_translationAbortedMessageSent)
                {
                    IMessageBoxServiceIde service = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
                    service?.Show(TextsIde.TranslationFailedMessage, TextsIde.TranslationFailed, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK);
                }
            }
            
            return targetProject;
        }

        /// <summary>
        /// The item text is URL-encoded before its length is measured. The method returns false
        /// only when a non-empty batch plus this item would make the query longer than 2000
        /// characters.
        /// </summary>
        private bool AppendItemText(string item, string from, string to, StringBuilder sb)
        {
            string text = HttpUtility.UrlEncode(item);
            if (this.CreateWebRequestTranslateCommandParamStringNew(text, from, to).Length > MaxUrlLength)
            {
                // This branch runs when the item alone cannot fit in a request.
                this.AbortForEnormouslyLongWord(item);

                // try to recover by building a url for an empty string (required for GoogleTranslationProvider)
                text = HttpUtility.UrlEncode(string.Empty);
            }

            // The batch built so far is checked together with the new item before appending, so
            // an item that would push the query past 2000 characters starts the next batch.
            if (sb.Length > 0 && this.CreateWebRequestTranslateCommandParamStringNew(sb.ToString(3, sb.Length - 3) + "&q=" + text, from, to).Length > MaxUrlLength)
            {
                return false;
            }
            // The "&q=" prefix added here is what the request builder later removes from the front
            // of the batch.
            sb.AppendFormat("&q=" + text);
            return true;
        }

        private string CreateWebRequestTranslateCommandParamStringOld(string sourceString)
        {
            return $"?v=1.0&q={HttpUtility.UrlEncode(sourceString)}";
        }

        private WebRequest CreateWebRequestTranslateCommand(string source, string from, string to)
        {
            return WebRequest.Create(this.CreateWebRequestTranslateCommandCaptionWithParamString(source, from, to));
        }

        private string CreateWebRequestTranslateCommandParamStringNew(string source, string from, string to)
        {
            // source is inserted as given, so callers must URL-encode it beforehand.
            return $"?v=2.0&q={source}&source={from}&target={to}&key={this.SafeKey}";
        }

        private string CreateWebRequestTranslateCommandCaptionWithParamString(string source, string from, string to)
        {
            const string command = "https://www.googleapis.com/language/translate/v2";

            return command + CreateWebRequestTranslateCommandParamStringNew(source, from, to);
        }

        private string GetResponseString(WebRequest serverReq)
        {
            // The response, its stream and the reader are all disposed. HTTP errors surface as
            // WebException from GetResponse.
            using (WebResponse response = serverReq.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (StreamReader sr = new StreamReader(stream))
            {
                return sr.ReadToEnd();
            }
        }

        private bool ParseMultiResponse(string responseString, List<string> responses)
        {
            // A null result means the text did not deserialize into this shape.
            var jsonData = this.ParseJsonString<JsonResponses>(responseString);
            if (jsonData == null || jsonData.ResponseData == null || jsonData.ResponseData.Translations == null || jsonData.ResponseData.Translations.Length == 0)
            {
                return false;
            }

            if (jsonData.ResponseStatus == 400)
            {
                mLog.Error("Error translating file: " + jsonData.ResponseDetails);
                return false;
            }

            // Each returned translation becomes one list entry, in response order.
            responses.AddRange(jsonData.ResponseData.Translations.Select(i => this.SanitizeTranslatedString(i)));
            return true;
        }

        private void ParseSingleResponse(string responseString, List<string> responses)
        {
            // When parsing fails, this yields string.Empty, so one empty entry is added for the
            // whole response.
            string response = this.ParseAndSanitizeResponse(responseString);
            if (response == null)
            {
                return;
            }

            response = this.TrimToFormatStrings(response);
            responses.Add(response);
        }

        private string ParseAndSanitizeResponse(string jsonResponseString)
        {
            // This reads the older "responseData" root, unlike JsonResponses, which reads "data".
            var jsonData = this.ParseJsonString<JsonResponse>(jsonResponseString);
            if (jsonData != null && jsonData.ResponseData != null)
            {
                // Only the first translation is used.
                return jsonData.ResponseData.Translations[0].TranslatedText;
            }
            return string.Empty;
        }

        private string SanitizeTranslatedString(JsonResponseTranslation input)
        {
            return this.TrimToFormatStrings(input.TranslatedText);
        }

        #region Json handling

        [DataContract]
        public class LangagesResponse
        {
            [DataMember(Name = "data")]
            public Data Data;
        }

        [DataContract]
        public class Data
        {
            [DataMember(Name = "languages")]
            public Languages[] Languages;
        }

        [DataContract]
        public class Languages
        {
            [DataMember(Name = "language")]
            public string Language;
        }

        /// <summary>
        /// This is the multi-translation shape, with the translations under the "data" root.
        /// </summary>
        [DataContract]
        public class JsonResponses
        {
            [DataMember(Name = "responseDetails")]
            public string ResponseDetails { get; set; }

            [DataMember(Name = "responseStatus")]
            public int ResponseStatus { get; set; }

            [DataMember(Name = "data")]
            public JsonResponseTranslations ResponseData { get; set; }
        }

        /// <summary>
        /// This is the single-response shape, with the translations under the "responseData" root.
        /// </summary>
        [DataContract]
        public class JsonResponse
        {
            [DataMember(Name = "responseData")]
            public JsonResponseTranslations ResponseData { get; set; }

            [DataMember(Name = "responseDetails")]
            public string ResponseDetails { get; set; }

            [DataMember(Name = "responseStatus")]
            public int ResponseStatus { get; set; }
        }

        [DataContract]
        public class JsonResponseTranslations
        {
            [DataMember(Name = "translations")]
            public JsonResponseTranslation[] Translations { get; set; }
        }

        [DataContract]
        public class JsonResponseTranslation
        {
            [DataMember(Name = "translatedText")]
            public string TranslatedText { get; set; }
        }

        /// <summary>
        /// The string is written through a StreamWriter into a memory stream, and the stream is
        /// rewound before reading. A SerializationException is logged and yields null, as does
        /// content that is not a T. Other exceptions reach the caller.
        /// </summary>
        private T ParseJsonString<T>(string aJsonString) where T : class
        {
            T jsonData = default(T);
            DataContractJsonSerializer dataContractJsonResponseSerializer = new DataContractJsonSerializer(typeof(T));
            using (MemoryStream jsonStream = new MemoryStream())
            {
                var sw = new StreamWriter(jsonStream) { AutoFlush = true };
                sw.WriteLine(aJsonString);

                jsonStream.Position = 0;
                try
                {
                    jsonData = dataContractJsonResponseSerializer.ReadObject(jsonStream) as T;
                }
                catch (SerializationException se)
                {
                    mLog.Error("Deserialisierung Google-Translation-Antwort lieferte Fehler.", se);
                }
            }
            return jsonData;
        }

        #endregion

        #region Fail handling

        /// <summary>
        /// Informiert den User über einen Fehler.
        /// </summary>
        /// <returns>true, wenn der User informiert wurde, false wenn nicht.</returns>
        private bool AbortTranslation(Exception ex)
        {
            mLog.Error("Translation error.", ex);
            IMessageBoxServiceIde service = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
            if (service == null)
                return false;
            service.Show(TextsIde.TranslationAbortedGoogleMessage, TextsIde.TranslationAborted, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK);
            return true;
        }

        /// <summary>
        /// Informiert den User doppelt gemoppelt.
        /// </summary>
        /// <param name="source">The original text</param>
        private void AbortForEnormouslyLongWord(string source)
        {
            mLog.Error(string.Format("Can't translate text fragment \"{0}\".", source));
            IMessageBoxServiceIde service = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
            if (service == null)
                return;
            service.Show(string.Format(TextsIde.TranslationFailedTextExceedsLimit, source.Substring(0, 90)), TextsIde.TranslationFailed, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK);
        }

        #endregion

        /// <summary>
        /// HTML entities in the translation are decoded first. The match that is printed as text is
        /// then replaced with the brace pair rebuilt from the captured digits. For example, "{12}"
        /// captures "12", and string.Format("{{{0}}}", "12") yields "{12}".
        /// </summary>
        private string TrimToFormatStrings(string aSource)
        {
            string sourceString = HttpUtility.HtmlDecode(aSource);

            var match = PlaceholderPattern.Match(sourceString);
            if (match.Success == false)
            {
                return sourceString;
            }

            StringBuilder sb = new StringBuilder(sourceString);
            while (match.Success)
            {
                string m = match.Groups[0].Value;

                string number = match.Groups[1].Value;

                // Replace acts on every occurrence of the same placeholder text, not only the
                // current match.
                sb.Replace(m, string.Format("{{{0}}}", number));

                match = match.NextMatch();
            }
            return sb.ToString();
        }
    }
}
