/*
 * Translates texts and lists target languages through a remote language service, authenticating
 * each call with a bearer token built from a stored user key. The single-text and batch overrides
 * both pass through a private helper that returns true, false or null: done, a failure worth
 * retrying, or abort. The batch loop combines that result with the shared retries counter to
 * decide whether to sleep and retry, give up on one text, or stop. The token object is cached and
 * rebuilt only when the key is marked dirty.
 */
namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.Translation
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;

    using log4net;

    using Peldevio.ApplicationFramework.Interfaces;

    using Core.Api.Service;
    using Peldevio.ApplicationFramework.Resources.Texts;


    public class MicrosoftTranslationProvider : TranslationProvider, ITranslationProvider
    {
        /// <summary>
        /// RegestryKeyName must be assigned before LoadUserKeyFromFile runs, because the key is
        /// looked up under that name.
        /// </summary>
        public MicrosoftTranslationProvider()
        {
            Name = "MicrosoftTranslation";
            ImageSource = "/Tools.MultiLanguage;component/Images/MicrosoftBlue.png";
            RegestryKeyName = "APPS/MultiLanguage/MicrosoftTranslationProvider";
            SecretIsUsed = false;

            this.LoadUserKeyFromFile();
            this.Url = "https://translatorneo.cloudapp.net/LanguageService.svc";
            this.UserKeyCaption = Peldevio.ApplicationFramework.Resources.Texts.TextsIde.TranslationDialog_MicrosoftAzureKey;

            this.retries = 0;
        }

        /// <summary>
        /// Each service call takes this value as its appId argument, so every translation and
        /// language request carries the current token with a "Bearer " prefix.
        /// </summary>
        public string AccessToken
        {
            get { return "Bearer " + this.MicrosoftAccessToken.GetAccessToken().access_token; }
        }

        /// <summary>
        /// Built lazily from UserKey. When UserKeyOrSecretIsDirty is set, a new instance replaces
        /// the cached one and the flag is cleared, so a changed key takes effect on the next call
        /// and later reads reuse that instance.
        /// </summary>
        private AdmAuthentication MicrosoftAccessToken
        {
            get
            {
                if (this.admAuthentication == null || this.UserKeyOrSecretIsDirty)
                {
                    this.admAuthentication = new AdmAuthentication(UserKey);
                    this.UserKeyOrSecretIsDirty = false;
                }

                return this.admAuthentication;
            }
        }

        private IMessageBoxServiceIde MessageBox
        {
            get
            {
                if (this.messageBox == null)
                {
                    this.messageBox = ServiceContainerCF.GetService<IMessageBoxServiceIde>();
                }

                return this.messageBox;
            }
        }

        /// <summary>
        /// retries counts consecutive failures of the current text. With MaxRetries at 4, a text
        /// that keeps failing as busy is tried four times: after failures one to three retries is 1
        /// to 3 and the loop sleeps, and after the fourth it is 4 and the text is given up.
        /// </summary>
        private bool DoRetry
        {
            get { return this.retries < MaxRetries; }
        }

        private void LoadUserKeyFromFile()
        {
            this.UserKey = UserKeyStorage.GetKey(this.RegestryKeyName);
        }

        /// <summary>
        /// A fresh client is opened and disposed per call. If the helper fails, the out value stays
        /// an empty string, so the caller gets an empty result rather than an exception.
        /// </summary>
        protected override string Translate(string text, string fromCulture, string toCulture)
        {
            string translation;

            using (ILanguageService translationClient = new MicrosoftLanguageClient())
            {
                this.Translate(translationClient, text, fromCulture, toCulture, out translation);
            }

            return translation;
        }

        /// <summary>
        /// Results follow input order. An entry is appended only when i advances, so the list can
        /// be shorter than texts if the loop stops early.
        /// </summary>
        protected override List<string> Translate(List<string> texts, string fromCulture, string toCulture)
        {
            List<string> translations = new List<string>(texts.Count);

            IInformationProgressService progressService = ServiceContainerCF.GetService<IInformationProgressService>();
            int count = texts.Count;

            using (IProgressTask task = progressService.BeginTask(TextsIde.TranslationProgressWindow_Translating, true, null, true))
            {
                using (ILanguageService translationClient = new MicrosoftLanguageClient())
                {
                    // i advances inside the body, not in the header, so a failed attempt repeats
                    // the same text.
                    for (int i = 0; i < count;)
                    {
                        string text = texts[i];

                        using (IProgressTask textTask = progressService.BeginTask(string.Format(TextsIde.TranslationProgressWindow_TranslatingText, i, count), true, null, true))
                        {
                            try
                            {
                                string translation;
                                bool? success = this.Translate(translationClient, text, fromCulture, toCulture, out translation);

                                // null means the endpoint was not found, the call timed out or
                                // failed unexpectedly; the batch stops and the translations
                                // gathered so far are returned.
                                if (!success.HasValue)
                                {
                                    break;
                                }

                                if (success.Value)
                                {
                                    this.retries = 0;
                                    translations.Add(translation);
                                    ++i;
                                }
                                else
                                {
                                    // Giving up resets the counter, so the next text starts with a
                                    // full set of attempts. The empty string keeps later results
                                    // aligned with their inputs.
                                    if (!this.DoRetry)
                                    {
                                        this.retries = 0;
                                        textTask.Abort();
                                        translations.Add(string.Empty);
                                        ++i;
                                    }
                                    else
                                    {
                                        // Three retries of one text at the 30000 ms delay add 90
                                        // seconds.
                                        Thread.Sleep(RetryDelay);
                                    }
                                }

                                // An aborting per-text task ends the whole batch with the partial
                                // list.
                                if (textTask.IsAborting)
                                {
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                        }
                    }
                }
            }

            return translations;
        }

        protected override string[] GetLanguages()
        {
            string[] languages = null;
            // Without a user key no token can be built, so an empty array is returned without
            // contacting the service.
            if (UserKey.IsNullOrEmpty())
            {
                return new string[0];
            }

            try
            {
                using (ILanguageService translationClient = new MicrosoftLanguageClient())
                {
                    languages = translationClient.GetLanguagesForTranslate(this.AccessToken);
                }
            }
            catch (EndpointNotFoundException eex)
            {
                this.MessageBox.Show(TextsIde.TranslationAbortedConnectionFailed, TextsIde.TranslationAborted, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning);
                Log.Error("Translation service not found", eex);
                return new string[0];
            }
            catch (TimeoutException tex)
            {
                Log.Error("Timeout error", tex);
                return new string[0];
            }
            catch (CommunicationException cex)
            {
                ++this.retries;
                Log.Error("Communication error", cex);
                return new string[0];
            }
            catch (System.Net.WebException wex)
            {
                this.MessageBox.Show(TextsIde.TranslationAbortedConnectionFailed, TextsIde.TranslationAborted, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning);
                Log.Error("Translation service not found", wex);
                return new string[0];
            }
            catch (Exception ex)
            {
                Log.Error("Unexpected error", ex);
                return new string[0];
            }

            return languages;
        }

        /// <summary>
        /// Empty or null text counts as success with an empty translation and makes no call. The
        /// return value drives the batch loop: true moves on, false retries or gives up depending
        /// on retries, and null stops the batch.
        /// </summary>
        private bool? Translate(ILanguageService translationClient, string text, string fromCulture, string toCulture, out string translation)
        {
            translation = string.Empty;
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }

            try
            {
                translation = translationClient.Translate(this.AccessToken, text, fromCulture, toCulture);
                // If the result contains no "&amp;amp;", each "&amp;" is replaced by "&amp;amp;";
                // a result that already contains one is left as it is.
                if (translation.IndexOf("&amp;amp;") == -1)
                {
                    translation = translation.Replace("&amp;", "&amp;amp;");
                }
            }
            catch (EndpointNotFoundException eex)
            {
                Log.Error("Translation service not found", eex);
                return null;
            }
            catch (TimeoutException tex)
            {
                Log.Error("Timeout error", tex);
                return null;
            }
            catch (ServerTooBusyException sex)
            {
                // This handler precedes the CommunicationException one, from which
                // ServerTooBusyException derives, so a busy server counts one attempt instead of
                // taking the quota path.
                ++this.retries;
                Log.Error("Translation service busy", sex);
                return false;
            }
            catch (CommunicationException cex)
            {
                this.MessageBox.Show(TextsIde.QuotaExceed, TextsIde.TranslationAborted, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning);
                Log.Error("Communication error", cex);
                // 30 is above MaxRetries, so DoRetry is false and the batch loop gives up on this
                // text at once instead of sleeping.
                this.retries = 30;
                return false;
            }
            catch (Exception ex)
            {
                this.MessageBox.Show(TextsIde.TranslationAbortedMicrosoftMessage, TextsIde.TranslationAborted, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning);
                Log.Error("Unexpected error", ex);
                return null;
            }

            return true;
        }

        private static readonly ILog Log = LogManager.GetLogger(typeof(MicrosoftTranslationProvider));
        private IMessageBoxServiceIde messageBox;
        /// <summary>
        /// Milliseconds passed to Thread.Sleep between attempts on the same text.
        /// </summary>
        private const int RetryDelay = 30000;
        private const int MaxRetries = 4;
        private int retries;
        private AdmAuthentication admAuthentication;
    }
}
