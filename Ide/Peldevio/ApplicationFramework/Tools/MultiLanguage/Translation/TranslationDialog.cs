/*
 * Lets the user choose an online translation provider, enter its key and secret, and pick the
 * reference and target languages for translation. The constructor that takes a reference culture
 * seeds two providers and selects the first one. Selecting a provider stores it in the shared
 * translation service, then rebuilds the language lists and reloads the image, reference language,
 * key, secret and captions from that provider. Text-box handlers write edits straight into the
 * current provider, while the save button also calls SaveKeyToRegistry and reloads the whole UI.
 * Every bindable property raises change notifications through one helper object that backs the
 * PropertyChanged event.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Dialogs;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.Translation
{
    public partial class TranslationDialog : DialogWindow, INotifyPropertyChanged
    {
        private readonly NotifyPropertyChangedHelperCF notifyPropertyChangedHelperCF;
        private IList<UICultureInfo> allLanguages;
        private IEnumerable<ILanguageInfo> availableLanguages;
        private IEnumerable<ILanguageInfo> availableLanguagesWithDefault;
        private UICultureInfo referenceLanguage;
        private readonly ITranslationService translationService;
        private List<ITranslationProvider> translationProviders;
        private bool onlyReplaceEmptyTranslations;
        private readonly CultureInfo referenceInputLanguage;
        private ILanguageInfo toLanguage;
        private ILanguageInfo fromLanguage;

        public TranslationDialog(ITranslationService translationService)
        {
            this.translationService = translationService;
            InitializeComponent();

            this.MakeMainWindowOwner();
            // The two-argument constructor chains here first, so the helper exists before any of
            // its property setters fire notifications.
            notifyPropertyChangedHelperCF = new NotifyPropertyChangedHelperCF(this);
        }

        public TranslationDialog(ITranslationService translationService, CultureInfo referenceLanguage)
            : this(translationService)
        {
            OnlyReplaceEmptyTranslations = true;
            // This must be assigned before TranslationProvider is set below, because that setter
            // runs UpdateUI, which resolves the reference language from this culture.
            referenceInputLanguage = referenceLanguage;
            TranslationProviders = new List<ITranslationProvider>
                                   {
                                       new MicrosoftTranslationProvider(),
                                       new GoogleTranslationProvider()
                                   };
            TranslationProvider = TranslationProviders[0];
        }

        /// <summary>
        /// Copies both text boxes into the current provider. SaveKeyToRegistry runs after the key
        /// is assigned and before the secret is.
        /// </summary>
        private void UpdateTranslationService()
        {
            TranslationProvider.UserKey = this.m_UserKeyTextBox.Text;
            TranslationProvider.SaveKeyToRegistry();
            TranslationProvider.Secret = this.m_UserSecretTextBox.Text;
        }

        /// <summary>
        /// Looks for an exact LCID match in AllLanguages first. If there is none, it asks the
        /// service to map the LCID from a neutral culture to a specific one and searches again.
        /// ReferenceLanguage becomes null if neither search finds a match. AllLanguages must
        /// already be filled.
        /// </summary>
        private void UpdateReferenceLanguage(CultureInfo referenceInputLanguage)
        {
            UICultureInfo defaultLanguage = AllLanguages.FirstOrDefault(e => e.LCID == referenceInputLanguage.LCID);

            if (defaultLanguage != null)
            {
                ReferenceLanguage = defaultLanguage;
                return;
            }

            int specificCultureLCID = translationService.GetSpecificCultureLCIDFromDesignersNeutralCultureLCID(referenceInputLanguage.LCID);

            ReferenceLanguage = AllLanguages
                .FirstOrDefault(e => e.LCID.Equals(specificCultureLCID));
        }

        /// <summary>
        /// Stored without a change notification, unlike the other bindable properties.
        /// </summary>
        public ILanguageInfo FromLanguage
        {
            get { return fromLanguage; }
            set
            {
                fromLanguage = value;
            }
        }

        public ILanguageInfo ToLanguage
        {
            get { return toLanguage; }
            set
            {
                // An equal value is ignored. When the current value is null, any assignment is
                // stored and notified, including null.
                if (toLanguage != null
                    && toLanguage.Equals(value))
                {
                    return;
                }
                toLanguage = value;
                notifyPropertyChangedHelperCF.FirePropertyChanged(nameof(ToLanguage));
            }
        }

        public ITranslationProvider TranslationProvider
        {
            // The selection lives in the translation service, not in this dialog, so other users
            // of the service see the same provider.
            get { return translationService.TranslationProvider; }
            set
            {
                // Setting a provider always notifies and rebuilds the UI, even when the same
                // provider is assigned again.
                translationService.TranslationProvider = value;
                notifyPropertyChangedHelperCF.FirePropertyChanged(nameof(TranslationProvider));
                UpdateUI();
            }
        }

        private void UpdateUI()
        {
            // Languages are loaded first because UpdateTranslationServiceData looks up the
            // reference language in AllLanguages.
            UpdateLanguages();
            UpdateTranslationServiceData();
            UpdateSecretVisibility();
        }

        private void UpdateTranslationServiceData()
        {
            UpdateTranslatorImage();
            UpdateReferenceLanguage(referenceInputLanguage);
            // Writing these text boxes raises their TextChanged handlers. Those handlers return
            // early because the text already equals the provider's values.
            UpdateUserSecret();
            UpdateUserKey();
            UpdateUIElements();
        }

        private void UpdateUserSecret()
        {
            this.m_UserSecretTextBox.Text = translationService.TranslationProvider.Secret;
        }

        private void UpdateUserKey()
        {
            this.m_UserKeyTextBox.Text = translationService.TranslationProvider.UserKey;
        }

        private void UpdateUIElements()
        {
            this.m_UserKeyCaption.Text = translationService.TranslationProvider.UserKeyCaption;
            this.m_ReferenceLanguageComboBox.UpdateLayout();
        }

        private void UpdateSecretVisibility()
        {
            // Providers that use no secret get their secret caption and box collapsed, so the
            // layout reserves no space for them.
            if (translationService.TranslationProvider.SecretIsUsed)
            {
                this.m_UserSecretCaption.Visibility = Visibility.Visible;
                this.m_UserSecretTextBox.Visibility = Visibility.Visible;
            }
            else
            {
                this.m_UserSecretCaption.Visibility = Visibility.Collapsed;
                this.m_UserSecretTextBox.Visibility = Visibility.Collapsed;
            }
        }

        private void UpdateTranslatorImage()
        {
            this.m_TranslatorImage.Source = translationService.TranslationProvider.GetTranslationProviderImage();
        }

        private List<UICultureInfo> ConvertStringsToUICultureInfo(string[] languageFullNames)
        {
            // The service reduces the full names to the cultures it supports. Each result is
            // wrapped in a UICultureInfo built from the culture's Name.
            List<CultureInfo> cultureInfos = translationService.GetAllSupportedLanguages(languageFullNames);
            return cultureInfos.Select(element => new UICultureInfo(element.Name)).ToList();
        }

        private void UpdateLanguages()
        {
            string[] languageFullnames = translationService.GetLanguages();
            AllLanguages = ConvertStringsToUICultureInfo(languageFullnames);
            AvailableLanguagesWithDefault = translationService.GetSupportedLanguagesInProject(languageFullnames);
            // This is a deferred LINQ query that drops LanguageInfo.Default by reference identity.
            // It is re-evaluated on every enumeration, including the Any call in the setter and
            // below.
            AvailableLanguages = AvailableLanguagesWithDefault
                .Where(a => !ReferenceEquals(a, LanguageInfo.Default));
            
            if (AvailableLanguages.Any())
            {
                // A target language is only defaulted when none is chosen, so an earlier choice
                // survives a provider switch or a refresh.
                if (ToLanguage == null)
                {
                    ToLanguage = AvailableLanguages.First();
                }
            }
        }

        public UICultureInfo ReferenceLanguage
        {
            get { return referenceLanguage; }
            set
            {
                // Equal values are ignored to avoid redundant notifications when the provider is
                // reselected.
                if (referenceLanguage != null
                    && referenceLanguage.Equals(value))
                {
                    return;
                }
                referenceLanguage = value;
                notifyPropertyChangedHelperCF.FirePropertyChanged(nameof(ReferenceLanguage));
            }
        }

        public bool OnlyReplaceEmptyTranslations
        {
            get { return onlyReplaceEmptyTranslations; }
            set
            {
                // Notifies only on a real change.
                if (onlyReplaceEmptyTranslations == value)
                {
                    return;
                }
                onlyReplaceEmptyTranslations = value;
                notifyPropertyChangedHelperCF.FirePropertyChanged(nameof(OnlyReplaceEmptyTranslations));
            }
        }

        public List<ITranslationProvider> TranslationProviders
        {
            get { return translationProviders; }
            private set
            {
                // Compares by reference, so a new list with the same providers still notifies.
                if (ReferenceEquals(translationProviders, value))
                {
                    return;
                }
                translationProviders = value;
                notifyPropertyChangedHelperCF.FirePropertyChanged(nameof(TranslationProviders));
            }
        }

        public IList<UICultureInfo> AllLanguages
        {
            get { return allLanguages; }
            private set
            {
                // Notifies on every assignment, because UpdateLanguages always builds a new list.
                allLanguages = value;
                notifyPropertyChangedHelperCF.FirePropertyChanged(nameof(AllLanguages));
            }
        }

        public IEnumerable<ILanguageInfo> AvailableLanguages
        {
            get => availableLanguages;
            private set
            {
                availableLanguages = value;
                notifyPropertyChangedHelperCF.FirePropertyChanged(nameof(AvailableLanguages));

                // An empty target list sets NumberOfErrors to 1; otherwise it is reset to 0. For
                // example, a project with only the default language yields an empty sequence and
                // therefore 1.
                if (!availableLanguages.Any())
                {
                    NumberOfErrors = 1;
                    return;
                }

                NumberOfErrors = 0;
            }
        }

        public IEnumerable<ILanguageInfo> AvailableLanguagesWithDefault
        {
            get => availableLanguagesWithDefault;
            private set
            {
                // Compares by reference, so every call to the service that returns a new sequence
                // causes a notification.
                if (ReferenceEquals(availableLanguagesWithDefault, value))
                {
                    return;
                }
                availableLanguagesWithDefault = value;
                notifyPropertyChangedHelperCF.FirePropertyChanged(nameof(AvailableLanguagesWithDefault));
            }
        }

        /// <summary>
        /// Implemented explicitly so that subscriptions are stored on the helper, which is the
        /// object that raises the events.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { notifyPropertyChangedHelperCF.PropertyChanged += value; }
            remove { notifyPropertyChangedHelperCF.PropertyChanged -= value; }
        }

        #region Events

        private void OnSaveUserKeyButtonClicked(object sender, RoutedEventArgs e)
        {
            // Pushes the typed values into the provider first, so that UpdateUI reads them back
            // from the provider rather than overwriting them with older values.
            UpdateTranslationService();
            UpdateUI();
        }
        
        private void OnUserKeyChanged(object sender, TextChangedEventArgs e)
        {
            // Also stops the echo when UpdateUserKey writes the provider's own key into the box.
            if (TranslationProvider.UserKey == this.m_UserKeyTextBox.Text)
            {
                return;
            }

            TranslationProvider.UserKey = this.m_UserKeyTextBox.Text;
            // Only the in-memory key changes here; persistence happens through the save button.
            UpdateUserKeyChanges();
        }

        private void OnSecretTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            // Same guard as for the key, for programmatic writes from UpdateUserSecret.
            if (TranslationProvider.Secret == this.m_UserSecretTextBox.Text)
            {
                return;
            }

            TranslationProvider.Secret = this.m_UserSecretTextBox.Text;
            UpdateUserKeyChanges();
        }

        private void UpdateUserKeyChanges()
        {
            // CanExecute follows the key only when the provider uses no secret. For a provider
            // that uses a secret, CanExecute is left unchanged here. For example, clearing the key
            // box of a provider that uses no secret sets CanExecute to false.
            if (!TranslationProvider.SecretIsUsed)
            {
                CanExecute = this.m_UserKeyTextBox.Text.IsNotNullOrEmpty();
            }
        }

        private void OnTranslatorImageMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Starts a process for the provider's Url. Marking the event as handled stops the
            // mouse-down from routing further.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(TranslationProvider.Url));
            e.Handled = true;
        }

        #endregion Events
    }
}
