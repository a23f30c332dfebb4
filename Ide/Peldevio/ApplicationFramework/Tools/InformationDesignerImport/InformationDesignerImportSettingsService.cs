/*
 * Holds the options for importing from Information Designer and persists them through a file
 * settings service. Each public property reads or writes one field of a single cached data object.
 * The Settings accessor loads that object from the user settings the first time any property is
 * touched, and later reads and writes use the same instance. Changes stay in memory until Save
 * writes the cached object back.
 */
using System.Windows;
using System.Xml.Serialization;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport
{
    public class InformationDesignerImportSettingsService : IInformationDesignerImportSettingsService
    {
        /// <summary>
        /// Stays null until the first property access goes through Settings; after that it holds
        /// the loaded object.
        /// </summary>
        [XmlIgnore] private InformationDesignerImportSettingsData settings;    
        /// <summary>
        /// The service is resolved only on the first .Value call, which happens at the first load
        /// or the first save.
        /// </summary>
        private readonly ILazy<IFileSettingsService> fileSettingsService;

        public InformationDesignerImportSettingsService(ILazy<IFileSettingsService> fileSettingsService)
        {
            this.fileSettingsService = fileSettingsService;
        }

        public bool ColorConversion
        {
            get { return Settings.ColorConversion; }
            set { Settings.ColorConversion = value; }
        }
        public bool ResizeAllImages
        {
            get { return Settings.ResizeAllImages; }
            set { Settings.ResizeAllImages = value; }
        }
        public bool ImportRecipe
        {
            get { return Settings.ImportRecipe; }
            set { Settings.ImportRecipe = value; }
        }
        public string RecipeFolder
        {
            get { return Settings.RecipeFolder; }
            set { Settings.RecipeFolder = value; }
        }
        public bool ResizeContentToNewTerminal
        {
            get { return Settings.ResizeContentToNewTerminal; }
            set { Settings.ResizeContentToNewTerminal = value; }
        }
        public bool LockAspectRatioWhenResizing
        {
            get { return Settings.LockAspectRatioWhenResizing; }
            set { Settings.LockAspectRatioWhenResizing = value; }
        }

        /// <summary>
        /// Loads on first use only. Setters change this cached instance rather than storage, so the
        /// loaded values survive for the lifetime of the service.
        /// </summary>
        private InformationDesignerImportSettingsData Settings
        {
            get
            {
                if (settings == null)
                {
                    this.LoadSettings();
                }

                return settings;
            }
        }

        internal sealed class InformationDesignerImportSettingsData
        {
            public bool ColorConversion { get; set; }
            public bool ResizeAllImages { get; set; }
            public bool ImportRecipe { get; set; }
            public string RecipeFolder { get; set; }
            public bool ResizeContentToNewTerminal { get; set; }
            public bool LockAspectRatioWhenResizing { get; set; }

            /// <summary>
            /// A freshly constructed object has ResizeContentToNewTerminal set to true. The other
            /// flags start false and RecipeFolder starts null.
            /// </summary>
            public InformationDesignerImportSettingsData()
            {
                ResizeContentToNewTerminal = true;
            }
        }

        /// <summary>
        /// Writes the cached object as it stands, including every change made through the property
        /// setters since it was loaded.
        /// </summary>
        public void Save()
        {
            fileSettingsService.Value.SaveUserSettings(settings);
        }

        private void LoadSettings()
        {
            // Replaces the cached object with whatever the settings service returns for this type.
            this.settings = this.fileSettingsService.Value.LoadUserSettings<InformationDesignerImportSettingsData>();
        }
    }
}
