/*
 * Base view model for the recipe import dialog. It holds the chosen import type and the file and
 * folder paths, and raises change notifications for bindings. The import type decides which path
 * is checked: RuntimeData needs a file path and Legacy needs a folder path.
 * ValidateRecipeImportSettings runs that check, shows any error in a warning message box, and
 * reports whether the import may go on.
 */
#region Using Directives

using System;
using System.Linq.Expressions;

using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ImportExport.Recipes.Enums;

using Texts = Peldevio.ApplicationFramework.Resources.Texts.TextsIde;

#endregion

namespace Peldevio.ApplicationFramework.Tools.ImportExport.Recipes.ViewModels
{
    public abstract class ImportRecipeDialogBaseViewModel : NotifyPropertyChanged
    {
        private string selectedFolderPath;
        private ImportRecipeTypes selectedRecipeImportType;
        private string selectedFilePath;

        public string Title => Texts.ImportRecipe;
        /// <summary>
        /// These flags have no field of their own. They are derived from SelectedRecipeImportType,
        /// so its setter raises their notifications as well.
        /// </summary>
        public bool IsRecipeRuntimeDataEnable => SelectedRecipeImportType == ImportRecipeTypes.RuntimeData;
        public bool IsLegacyRecipeImportEnable => SelectedRecipeImportType == ImportRecipeTypes.Legacy;

        public ImportRecipeTypes SelectedRecipeImportType
        {
            get
            {
                return selectedRecipeImportType;
            }
            set
            {
                // Notifies only on a real change. It then also notifies both derived flags so
                // bound controls switch their enabled state.
                if (selectedRecipeImportType != value)
                {
                    selectedRecipeImportType = value;
                    FirePropertyChanged(() => SelectedRecipeImportType);
                    FirePropertyChanged(() => IsRecipeRuntimeDataEnable);
                    FirePropertyChanged(() => IsLegacyRecipeImportEnable);
                }
            }
        }

        public string SelectedFolderPath
        {
            get
            {
                return selectedFolderPath;
            }
            set
            {
                // Notifies on every assignment, even when the value is unchanged.
                selectedFolderPath = value;
                FirePropertyChanged(() => SelectedFolderPath);
            }
        }

        public string SelectedFilePath
        {
            get
            {
                return selectedFilePath;
            }
            set
            {
                selectedFilePath = value;
                FirePropertyChanged(() => SelectedFilePath);
            }
        }

        /// <summary>
        /// Returns true when the validator returns null or empty. Otherwise the error text has
        /// already been shown to the user when false is returned.
        /// </summary>
        public bool ValidateRecipeImportSettings()
        {
            var validationErrorText = ValidateSelectedImportPath();

            if (!String.IsNullOrEmpty(validationErrorText))
            {
                Core.Api.Service.ServiceContainerCF
                      .GetService<IMessageBoxServiceIde>()
                      .Show(validationErrorText, Texts.Warning, PeldevioMessageBoxButtons.Ok, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.Cancel);
            }

            return String.IsNullOrEmpty(validationErrorText);
        }

        private string ValidateLegacyRecipeFileImportPath()
        {
            var errorMessage = String.Empty;

            // A null, empty or whitespace-only folder counts as not selected.
            if (String.IsNullOrWhiteSpace(SelectedFolderPath))
            {
                errorMessage = Texts.FolderNotSelected;
            }

            return errorMessage;
        }

        /// <summary>
        /// Import types with no case here leave the message empty, so they pass validation.
        /// </summary>
        private string ValidateSelectedImportPath()
        {
            var errorMessage = String.Empty;

            switch (SelectedRecipeImportType)
            {
                case ImportRecipeTypes.Legacy:
                    errorMessage = ValidateLegacyRecipeFileImportPath();
                    break;
                case ImportRecipeTypes.RuntimeData:
                    errorMessage = ValidateRecipeRuntimeDataImportPath();
                    break;
            }

            return errorMessage;
        }

        private string ValidateRecipeRuntimeDataImportPath()
        {
            var errorMessage = String.Empty;

            // A whitespace-only path is rejected, but the file's existence is not checked.
            if (String.IsNullOrWhiteSpace(SelectedFilePath))
            {
                errorMessage = Texts.PleaseChooseValidPath;
            }

            return errorMessage;
        }
    }
}
