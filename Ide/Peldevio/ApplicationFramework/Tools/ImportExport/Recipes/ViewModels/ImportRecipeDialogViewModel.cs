/*
 * Concrete recipe import dialog view model. It adds recipe choice, delimiter, conflict strategy
 * and tag prefix options to the base paths. The last file and folder paths are loaded from user
 * settings when the view loads and are written back by SaveSettings. PerformRecipeImport runs
 * either a runtime data CSV import through RecipeImport or a legacy folder conversion, then shows
 * the result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Input;

using Core.Api.Service;
using Core.Api.Utilities;

using System.Windows.Forms;

using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ImportExport.Recipes.Enums;
using Peldevio.ApplicationFramework.Tools.ImportExport.Recipes.Interfaces;
using Peldevio.ApplicationFramework.Tools.ImportExport.Recipes.Options;
using Peldevio.ApplicationFramework.Tools.Recipe;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.Interfaces;

using FileDialogFilters = Peldevio.ApplicationFramework.Common.Constants.FileDialogFilters;

namespace Peldevio.ApplicationFramework.Tools.ImportExport.Recipes.ViewModels
{
    public class ImportRecipeDialogViewModel : ImportRecipeDialogBaseViewModel, IImportRecipeDialogViewModel
    {
        private string selectedRecipeName;

        private bool isCommaDelimiterSelected;
        private bool isSemicolonDelimiterSelected;

        private bool isRenameStrategySelected;
        private bool isReplaceStrategySelected;

        private bool isAddTagPrefixSelected;

        /// <summary>
        /// Created on first read of RecipeNameList. The constructor reads that list, so
        /// PerformRecipeImport can use this field directly.
        /// </summary>
        private RecipeImport recipeImport;

        private IImportExportOptions recipeRuntimeDataImportOptions;
        private readonly Core.Api.Utilities.ILazy<IFileSettingsService> fileSettingsService;

        private IImportExportOptions recipeLegacyImportOptions;

        /// <summary>
        /// Loaded from user settings on first access and cached. Later reads and SaveSettings share
        /// the same instance.
        /// </summary>
        private IImportExportOptions RecipeRuntimeDataImportOptions => recipeRuntimeDataImportOptions ?? (recipeRuntimeDataImportOptions = fileSettingsService.Value.LoadUserSettings<RecipeImportOptions>());

        private readonly ICommand filePathBrowserCommand;

        private readonly ICommand folderPathBrowserCommand;

        private readonly ICommand loadedCommand;

        private IImportExportOptions RecipeImportLegacyOptions => recipeLegacyImportOptions ?? (recipeLegacyImportOptions = fileSettingsService.Value.LoadUserSettings<RecipeLegacyImportOptions>());

        /// <summary>
        /// Resolves the settings service lazily from the service container. The other constructor
        /// accepts any ILazy, for example a test double.
        /// </summary>
        public ImportRecipeDialogViewModel() : this(ServiceContainerCF.GetServiceLazy<IFileSettingsService>())
        {
        }

        public ImportRecipeDialogViewModel(ILazy<IFileSettingsService> fileSettingsService)
        {
            this.fileSettingsService = fileSettingsService;

            this.filePathBrowserCommand = new DelegateCommand(ExecuteBrowseForFilePath);
            this.folderPathBrowserCommand = new DelegateCommand(ExecuteBrowseForFolderPath);
            this.loadedCommand = new DelegateCommand(ExecuteLoadedCommand);

            // Defaults are runtime data import, rename strategy and a culture-based delimiter. The
            // first recipe name is selected, or null when no recipes exist.
            SelectedRecipeImportType = ImportRecipeTypes.RuntimeData;
            IsRenameStrategySelected = true;
            SetDelimiter();
            SelectedRecipeName = RecipeNameList.FirstOrDefault();
            // SetDelimiter writes the fields without notifying, and this list is recomputed on
            // every get, so this raises a notification for the list.
            FirePropertyChanged(() => RecipeNameList);
        }

        public ICommand FilePathBrowserCommand => this.filePathBrowserCommand;

        public ICommand FolderPathBrowserCommand => this.folderPathBrowserCommand;

        public ICommand LoadedCommand => loadedCommand;

        public IList<string> RecipeNameList
        {
            get
            {
                if (recipeImport == null)
                {
                    recipeImport = new RecipeImport();
                }

                // Each read queries RecipeImport again and returns a new copy of the list.
                return recipeImport.GetRecipeNameList().ToList();
            }
        }

        public string SelectedRecipeName
        {
            get
            {
                return selectedRecipeName;
            }
            set
            {
                selectedRecipeName = value;
                FirePropertyChanged(() => SelectedRecipeName);
            }
        }

        public bool IsCommaDelimiterSelected
        {
            get
            {
                return isCommaDelimiterSelected;
            }
            set
            {
                isCommaDelimiterSelected = value;
                FirePropertyChanged(() => IsCommaDelimiterSelected);
            }
        }

        public bool IsSemicolonDelimiterSelected
        {
            get
            {
                return isSemicolonDelimiterSelected;
            }

            set
            {
                isSemicolonDelimiterSelected = value;
                FirePropertyChanged(() => IsSemicolonDelimiterSelected);
            }
        }

        public bool IsRenameStrategySelected
        {
            get
            {
                return isRenameStrategySelected;
            }

            set
            {
                isRenameStrategySelected = value;
                FirePropertyChanged(() => IsRenameStrategySelected);
            }
        }

        public bool IsReplaceStrategySelected
        {
            get
            {
                return isReplaceStrategySelected;
            }

            set
            {
                isReplaceStrategySelected = value;
                FirePropertyChanged(() => IsReplaceStrategySelected);
            }
        }

        public bool IsAddTagPrefixSelected
        {
            get
            {
                return isAddTagPrefixSelected;
            }

            set
            {
                isAddTagPrefixSelected = value;
                FirePropertyChanged(() => IsAddTagPrefixSelected);
            }
        }
        public void PerformRecipeImport()
        {
            RecipeConverterResult importResults = default(RecipeConverterResult);
            if (IsRecipeRuntimeDataEnable)
            {
                // Comma is used only when its flag is set. In every other case, even when neither
                // flag is set, a semicolon is passed.
                var detectedDelimiter = IsCommaDelimiterSelected ? StringConstCF.Comma : StringConstCF.Semicolon;
                // The rename option is never read. Only the replace flag reaches the import, so
                // rename applies whenever replace is false.
                importResults = recipeImport.ImportRecipeFromFile(SelectedFilePath, SelectedRecipeName, detectedDelimiter, IsReplaceStrategySelected);
            }
            else
            {
                // The legacy branch ignores the file path, recipe name and delimiter. It uses only
                // the folder and the tag prefix flag.
                IRecipeConverterBase converter = new IxDesignerRecipeConverter(IsAddTagPrefixSelected);
                importResults = converter.ConvertToRecipe(SelectedFolderPath);
            }

            importResults.ShowImportResult();
        }

        public void SaveSettings()
        {
            // Both paths are saved whatever the chosen import type, so switching types keeps each
            // last path.
            RecipeRuntimeDataImportOptions.CurrentPath = SelectedFilePath;
            this.fileSettingsService.Value.SaveUserSettings(RecipeRuntimeDataImportOptions);

            RecipeImportLegacyOptions.CurrentPath = SelectedFolderPath;
            this.fileSettingsService.Value.SaveUserSettings(RecipeImportLegacyOptions);
        }

        public void SetSelectedRecipe(string recipeDesignerName)
        {
            if (!String.IsNullOrEmpty(recipeDesignerName))
            {
                // The match is ordinal, so it is case-sensitive. An empty or unknown name leaves
                // the current selection unchanged.
                var selectedRecipeName = RecipeNameList.FirstOrDefault(name => name.Equals(recipeDesignerName, StringComparison.Ordinal));
                if (!String.IsNullOrEmpty(selectedRecipeName))
                {
                    SelectedRecipeName = selectedRecipeName;
                }
            }
        }

        private void ExecuteLoadedCommand()
        {
            // Runs when the view loads. It restores the last used paths from the cached settings,
            // which raises notifications for both.
            SelectedFilePath = RecipeRuntimeDataImportOptions.CurrentPath;
            SelectedFolderPath = RecipeImportLegacyOptions.CurrentPath;
        }

        private void ExecuteBrowseForFilePath()
        {
            var filter = FileDialogFilters.CSVFiles.Value + "|" + FileDialogFilters.AllFiles.Value;
            // Opens in the folder of the last file, for example C:\data\r.csv opens in C:\data.
            // When that folder does not exist, the dialog's default location is used.
            var fileName = Path.GetDirectoryName(SelectedFilePath);
            var pathExists = System.IO.Directory.Exists(fileName);

            using (var browser = new OpenFileDialog())
            {
                browser.Filter = filter;
                if (pathExists)
                {
                    browser.InitialDirectory = fileName;
                }

                if (browser.ShowDialog() == DialogResult.OK)
                {
                    // Cancelling leaves the previous path unchanged.
                    this.SelectedFilePath = browser.FileName;
                }
            }
        }

        private void ExecuteBrowseForFolderPath()
        {
            using (var dialog = new FolderBrowserDialog())
            {
                // Preselects the last folder. Only OK overwrites it.
                dialog.SelectedPath = SelectedFolderPath;
                DialogResult result = dialog.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    SelectedFolderPath = dialog.SelectedPath;
                }
            }
        }

        private void SetDelimiter()
        {
            // Follows the culture's list separator. A culture with ";" selects semicolon, while
            // "," or any other separator selects comma. The fields are set directly, without
            // notification.
            if (CultureInfo.CurrentCulture.TextInfo.ListSeparator == StringConstCF.Semicolon)
            {
                isSemicolonDelimiterSelected = true;
            }
            else
            {
                isCommaDelimiterSelected = true;
            }
        }

    }
}
