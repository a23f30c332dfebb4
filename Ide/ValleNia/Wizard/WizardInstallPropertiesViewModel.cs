/*
 * Backs the install properties page, where the user picks an install folder and a setup language.
 * LoadDefaultProperties fills both from Burn string variables, and ApplyProperties writes changes
 * back to the engine; until load runs, both values are null. The folder can be typed or chosen
 * through a folder browser service. Each assignment to InstallPath is also pushed to
 * ValleNiaApplication.PeldevioInstallFolder on the dispatcher, and the completion page reads that
 * folder to find the executable. Languages come from a fixed read-only list of eight entries, and
 * picking one copies its code into SelectedLanguage.
 */
using System.Linq;
using System.Windows;
using ValleNia.Localization;

namespace ValleNia.Wizard
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using ValleNia.Services;

    public class WizardInstallPropertiesViewModel : WizardViewModel
    {
        public WizardInstallPropertiesViewModel(BootstrapperApplication ba)
            : base(ba, null)
        {
            this.m_BrowseFolderCommand = new RelayCommand(_ => OnBrowseFolderCommand());
            this.SelectableLanguages = GetSelectableLanguagesCollection();
        }

        public void LoadDefaultProperties()
        {
            // Assigning InstallPath also pushes the value to PeldevioInstallFolder through the
            // dispatcher.
            InstallPath = BootstrapperApp.Engine.StringVariables.Contains(ValleNiaApplication.BurnBundleProductFolder) ?
                BootstrapperApp.Engine.FormatString(BootstrapperApp.Engine.StringVariables[ValleNiaApplication.BurnBundleProductFolder]) :
                string.Empty;

            // A missing variable leaves SelectedLanguage empty and the list item untouched; an
            // unknown code makes FirstOrDefault return null, which the item setter ignores.
            SelectedLanguage = BootstrapperApp.Engine.StringVariables.Contains(ValleNiaApplication.BurnBundleChosenLanguage) ?
                BootstrapperApp.Engine.StringVariables[ValleNiaApplication.BurnBundleChosenLanguage] : String.Empty;

            // find the UI control Language, based on the chosen language code
            if(!string.IsNullOrEmpty(SelectedLanguage))
                SelectedLanguageItem = SelectableLanguages.FirstOrDefault(x => x.LanguageCode == SelectedLanguage);
        }

        public void ApplyProperties()
        {
            // InstallPath was loaded after FormatString expansion but is compared with the raw
            // variable, so a stored value that contains variable references is replaced by its
            // expanded form even when the user changed nothing.
            if (BootstrapperApp.Engine.StringVariables.Contains(ValleNiaApplication.BurnBundleProductFolder)
                && InstallPath != BootstrapperApp.Engine.StringVariables[ValleNiaApplication.BurnBundleProductFolder])
            {
                BootstrapperApp.Engine.StringVariables[ValleNiaApplication.BurnBundleProductFolder] = InstallPath;
                // Set directly on the calling thread here, besides the dispatcher call made by the
                // InstallPath setter.
                ValleNiaApplication.PeldevioInstallFolder = InstallPath;
            }

            // Requires a selected item but writes SelectedLanguage, which the item setter keeps
            // equal to that item's code unless SelectedLanguage is assigned directly.
            if (SelectedLanguageItem != null)
            {
                if (BootstrapperApp.Engine.StringVariables.Contains(ValleNiaApplication.BurnBundleChosenLanguage))
                    BootstrapperApp.Engine.StringVariables[ValleNiaApplication.BurnBundleChosenLanguage] = SelectedLanguage;
            }
        }

        #region UI binding properties
        public ICommand BrowseFolderCommand
        {
            get
            {
                return m_BrowseFolderCommand;
            }
        }

        /// <summary>
        /// Built once in the constructor; the read-only wrapper keeps bindings from adding or
        /// removing languages.
        /// </summary>
        public ReadOnlyObservableCollection<Language> SelectableLanguages { get; private set; }

        #region SelectedLanguageItem
        private Language m_SelectedLanguageItem;
        public Language SelectedLanguageItem
        {
            get { return m_SelectedLanguageItem; }
            set
            {
                // Null is ignored, so a binding that clears its selection keeps the last language
                // and its code.
                if (value != null)
                {
                    m_SelectedLanguageItem = value;
                    OnPropertyChanged("SelectedLanguageItem");
                    // also update the selected language code
                    SelectedLanguage = m_SelectedLanguageItem.LanguageCode;
                }
            }
        }
        #endregion

        #region SelectedLanguage
        private string m_SelectedLanguage;
        public string SelectedLanguage
        {
            get { return m_SelectedLanguage; }
            set
            {
                // Assigning this directly does not move SelectedLanguageItem.
                m_SelectedLanguage = value;
                OnPropertyChanged("SelectedLanguage");
            }
        }
        #endregion

        #region InstallPath
        private string m_InstallPath;
        public string InstallPath
        {
            get { return m_InstallPath; }
            set
            {
                m_InstallPath = value;
                OnPropertyChanged("InstallPath");
                // Every assignment, including the load of defaults, also updates PeldevioInstallFolder.
                UpdateInstallPath(m_InstallPath);
            }
        }
        #endregion

        #region LanguageInitiallySelected

        private int m_LanguageSelectedIndex;
        public int LanguageSelectedIndex
        {
            get
            {
                return m_LanguageSelectedIndex;
            }
            set
            {
                m_LanguageSelectedIndex = value;
                this.OnPropertyChanged("LanguageSelectedIndex");
            }
        }
        #endregion
        #endregion

        #region Private properties
        // UI Commands
        private readonly RelayCommand m_BrowseFolderCommand;
        #endregion

        #region Private methods
        // creates a collection of supported languages from which user may select
        private static ReadOnlyObservableCollection<Language> GetSelectableLanguagesCollection()
        {
            // Entries appear in this order; codes are matched with case-sensitive equality in
            // LoadDefaultProperties, so zh-hans would not select the zh-Hans entry.
            ObservableCollection<Language> supportedLanguages = new ObservableCollection<Language>
                {
                    new Language(ApplicationTexts.LangSelectItem_English, "en"), 
                    new Language(ApplicationTexts.LangSelectItem_French,  "fr"),
                    new Language(ApplicationTexts.LangSelectItem_German,  "de"),
                    new Language(ApplicationTexts.LangSelectItem_Spanish,  "es"),
                    new Language(ApplicationTexts.LangSelectItem_Italian,  "it"),
                    new Language(ApplicationTexts.LangSelectItem_SimplifiedChinese,  "zh-Hans"),
                    new Language(ApplicationTexts.LangSelectItem_TraditionalChinese,  "zh-Hant"),
                    new Language(ApplicationTexts.LangSelectItem_PortugueseBrazil,  "pt-BR")
            };
            return new ReadOnlyObservableCollection<Language>(supportedLanguages);
        }

        private void OnBrowseFolderCommand()
        {
            FolderBrowserHelper folderBrowserHelper = new FolderBrowserHelper();

            var result = NotifyPropertyChangedBase.GetService<IFolderBrowserDialogService>().ShowDialog(folderBrowserHelper);
            // Any other dialog result leaves the current path unchanged.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // Goes through the property so the new folder also reaches PeldevioInstallFolder.
                this.InstallPath = folderBrowserHelper.SelectedPath;
            }
        }

        /// <summary>
        /// Update the PeldevioInstallFolder on the main thread
        /// </summary>
        private void UpdateInstallPath(string path)
        {
            // The cast to Action selects the delegate overload of Invoke; the assignment runs on
            // that dispatcher's thread.
            ValleNiaApplication.Dispatcher.Invoke((Action)(() => ValleNiaApplication.PeldevioInstallFolder = path));
        }
        #endregion
    }
}
