/*
 * Backs the recipe CSV export dialog. It lists recipe names from a RecipeExport and encodings from
 * an EncodingsListManager, holds the chosen recipe, target file, delimiter and encoding, and runs
 * the export. The constructor sets defaults in order: first the delimiter from the current
 * culture's list separator, then the first listed encoding, then the first recipe name. The view
 * calls ValidateRecipeImportSettings before PerformRecipeExport, and the browse command fills
 * SelectedFilePath from a save dialog. Validation and export failures are reported through the
 * message box service, not thrown to the caller.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.EncodingsList;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ImportExport.Recipes.Interfaces;
using Peldevio.ApplicationFramework.Tools.Recipe;
using Core.Api.Service;
using Core.Api.Utilities;
//IInsertUsingDirectivesMarker


namespace Peldevio.ApplicationFramework.Tools.ImportExport.Recipes.ViewModels
{
    public class ExportRecipeDialogViewModel : NotifyPropertyChanged, IExportRecipeDialogViewModel
    {
        /// <summary>
        /// Created in the constructor and recreated by RecipeNameList if null; the same instance
        /// supplies the recipe names and performs the export.
        /// </summary>
        private RecipeExport _recipeExport;
        private bool _isCommaDelimiterSelected;
        private bool _isSemicolonDelimiterSelected;
        private string _predefinedString;
        private Encoding _selectedEncoding;
        private string _selectedRecipeName;
        /// <summary>
        /// Filled on the first read of AvailableEncodings and kept after that. EncodingId reads
        /// this field directly, so AvailableEncodings must have been read before EncodingId is
        /// used.
        /// </summary>
        private List<KeyValuePair<string, int>> _encodingsList;
        private EncodingsListManager _encodingsListManager;
        /// <summary>
        /// Read through Value only when a message has to be shown.
        /// </summary>
        private readonly ILazy<IMessageBoxServiceIde> _messageBoxService;
        private readonly ICommand _filePathBrowserCommand;

        private ILazy<IMessageBoxServiceIde> MessageBoxService => _messageBoxService;

        /// <summary>
        /// The views use this form, and it gets the message box service from the service container.
        /// </summary>
        public ExportRecipeDialogViewModel()
            : this(ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>())
        {
        }

        public ExportRecipeDialogViewModel(ILazy<IMessageBoxServiceIde> messageBoxService)
        {
            _messageBoxService = messageBoxService;
            _filePathBrowserCommand = new DelegateCommand(PerformBrowseForPathToRecipe);
            _recipeExport = new RecipeExport();
            FindDefaultDelimiter();
            FirePropertyChanged(() => AvailableEncodings);
            FirePropertyChanged(() => RecipeNameList);
            // Reading AvailableEncodings here fills _encodingsList before the SelectedEncoding
            // setter raises a change for EncodingId, whose getter needs that list. An empty list
            // yields a default pair, so code page 0 is passed.
            SelectedEncoding = Encoding.GetEncoding(AvailableEncodings.FirstOrDefault().Value);
            // Null when there are no recipes.
            SelectedRecipeName = RecipeNameList.FirstOrDefault();
        }

        public ICommand FilePathBrowserCommand => _filePathBrowserCommand;
        /// <summary>
        /// Builds a fresh list from the exporter on every read, so each read queries the recipe
        /// names again.
        /// </summary>
        public IList<string> RecipeNameList
        {
            get
            {
                if (_recipeExport == null)
                {
                    _recipeExport = new RecipeExport();
                }
                return _recipeExport.GetRecipeNameList().ToList();
            }
        }

        public bool IsCommaDelimiterSelected
        {
            get => _isCommaDelimiterSelected;
            set
            {
                _isCommaDelimiterSelected = value;
                FirePropertyChanged(() => IsCommaDelimiterSelected);
            }
        }

        public bool IsSemicolonDelimiterSelected
        {
            get => _isSemicolonDelimiterSelected;

            set
            {
                _isSemicolonDelimiterSelected = value;
                FirePropertyChanged(() => IsSemicolonDelimiterSelected);
            }
        }

        public string SelectedRecipeName
        {
            get => _selectedRecipeName;
            set
            {
                _selectedRecipeName = value;
                FirePropertyChanged(() => SelectedRecipeName);
            }
        }

        /// <summary>
        /// Creates the manager on first read and caches its list. Later reads return the cached
        /// list without asking the manager again.
        /// </summary>
        public List<KeyValuePair<string, int>> AvailableEncodings
        {
            get
            {
                if (_encodingsListManager == null)
                {
                    _encodingsListManager = new EncodingsListManager();
                }

                return _encodingsList ?? (_encodingsList = _encodingsListManager.EncodingsList);
            }
        }

        /// <summary>
        /// Holds the full file name chosen in the save dialog. The browse command also passes it
        /// back as the initial directory.
        /// </summary>
        public string SelectedFilePath
        {
            get => _predefinedString;
            set
            {
                _predefinedString = value;
                FirePropertyChanged(() => SelectedFilePath);
            }
        }

        /// <summary>
        /// Only EncodingId is announced as changed, so listeners see a new choice through that
        /// pair.
        /// </summary>
        public Encoding SelectedEncoding
        {
            get => _selectedEncoding;
            set
            {
                _selectedEncoding = value;
                FirePropertyChanged(() => EncodingId);
            }
        }

        /// <summary>
        /// Maps the current encoding to its list entry by code page. For example, a selected
        /// encoding with code page 65001 yields the pair whose Value is 65001, or a default pair if
        /// the list has no such entry. A code page of 0 also gives the default pair.
        /// </summary>
        public KeyValuePair<string, int> EncodingId
        {
            get => SelectedEncoding.CodePage != default(int) 
                ? _encodingsList.FirstOrDefault(FindEncoding)
                : default;
            set
            {
                // Looks up the entry by code page only. An unknown value yields a default pair, so
                // code page 0 reaches GetEncoding.
                var tempId = _encodingsList.FirstOrDefault(e => e.Value == value.Value);
                SelectedEncoding = Encoding.GetEncoding(tempId.Value);
            }
        }

        /// <summary>
        /// Selects a recipe only on an exact, case-sensitive match with a listed name. Null, empty
        /// or unknown names leave the current selection unchanged.
        /// </summary>
        public void SetSelectedRecipe(string recipeDesignerName)
        {
            if (string.IsNullOrEmpty(recipeDesignerName)) return;
            var recipeName = RecipeNameList.FirstOrDefault(m => m.Equals(recipeDesignerName));
            if (string.IsNullOrEmpty(recipeName))
            {
                return;
            }

            SelectedRecipeName = recipeName;
        }

        /// <summary>
        /// Checks only that the path is not blank. On failure it shows an error box and returns
        /// false, so the caller skips the export.
        /// </summary>
        public bool ValidateRecipeImportSettings()
        {
            if (string.IsNullOrWhiteSpace(SelectedFilePath))
            {
                MessageBoxService.Value.Show(TextsIde.PleaseChooseValidPath, TextsIde.PathIsNotValid, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        public void PerformRecipeExport()
        {
            try
            {
                // Only the comma flag is read, so a semicolon is used whenever comma is not
                // selected.
                var delmiter = IsCommaDelimiterSelected ? StringConstCF.Comma : StringConstCF.Semicolon;
                _recipeExport.ExportAsCsv(SelectedRecipeName, SelectedFilePath, delmiter, SelectedEncoding);
            }
            catch (IOException ex)
            {
                // File-system errors show their own message, and any other failure falls through
                // to the generic text below. The IOException catch has to stay before the general
                // catch, or it would never be reached.
                MessageBoxService.Value.Show(ex.Message, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Critical);
            }
            catch (System.Exception)
            {
                MessageBoxService.Value.Show(TextsIde.ErrorExportingFile, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Critical);
            }
        }

        private void PerformBrowseForPathToRecipe()
        {
            // Joins the CSV and all-files filter strings with the '|' that SaveFileDialog expects
            // between filter entries.
            var filter = FileDialogFilters.CSVFiles.Value + "|" + FileDialogFilters.AllFiles.Value;

            using (var saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Filter = filter;
                // Suggests the selected recipe name as the file name and opens at the last chosen
                // path.
                saveFileDialog.FileName = SelectedRecipeName;
                saveFileDialog.InitialDirectory = SelectedFilePath;

                // Cancelling or closing the dialog leaves SelectedFilePath unchanged.
                if (System.Windows.Forms.DialogResult.OK != saveFileDialog.ShowDialog())
                {
                    return;
                }

                SelectedFilePath = saveFileDialog.FileName;
            }
        }

        /// <summary>
        /// Picks the delimiter that matches the current culture's list separator. A ',' separator
        /// selects comma, while ';' or any other separator selects semicolon. Only one flag is set,
        /// and the other keeps its default of false.
        /// </summary>
        private void FindDefaultDelimiter()
        {
            if (CultureInfo.CurrentCulture.TextInfo.ListSeparator == StringConstCF.Comma)
            {
                IsCommaDelimiterSelected = true;
            }
            else
            {
                IsSemicolonDelimiterSelected = true;
            }
        }

        /// <summary>
        /// Predicate for the EncodingId getter that compares an entry's value with the selected
        /// code page.
        /// </summary>
        private bool FindEncoding(KeyValuePair<string, int> fe)
        {
            return fe.Value == SelectedEncoding.CodePage;
        }
    }
}
