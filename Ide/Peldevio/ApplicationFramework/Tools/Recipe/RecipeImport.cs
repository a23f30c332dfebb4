/*
 * Imports the rows of a delimited text file into an existing recipe project item as runtime data
 * sets. ImportRecipeFromFile checks the file extension, the recipe and the header row, then passes
 * each data row to SetRuntimeData. SetRuntimeData converts each cell by its recipe item's data
 * type and either adds a new data item or updates an existing one. When replacing is off, a
 * clashing data set name goes through PreserveExsitingRecipe and RenameRecipeFieldName to get a
 * unique name. The fields carry the recipe, its field names and the parsed rows across these
 * calls, and every message goes into one shared result object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Csv;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    public class RecipeImport
    {
        private readonly ILazy<IProjectItemFinder> _projectItemFinder;
        private readonly ILazy<INameCreationService> _nameCreationService;
        private readonly ICsvHelperIde _csvHelperIde;

        /// <summary>
        /// Created once in the constructor and never reset, so repeated imports through one
        /// instance add their messages to the same result.
        /// </summary>
        private readonly RecipeConverterResult _recipeConverterResult;
        private IList<string> _recipeFieldNames;
        /// <summary>
        /// Parsed rows of the file; the header row is removed before processing, and rows renamed
        /// by RenameRecipeFieldName are appended at the end.
        /// </summary>
        private List<IList<string>> _runtimeDataRows;
        /// <summary>
        /// Snapshot of the recipe's field names taken before any row is applied;
        /// PreserveExsitingRecipe uses it to tell names that existed before the import from names
        /// added by it.
        /// </summary>
        private List<string> _allNames;
        private IRecipe _recipe;

        public RecipeImport()
            : this(ServiceContainerCF.GetServiceLazy<IProjectItemFinder>(), ServiceContainerCF.GetServiceLazy<INameCreationService>(), new CsvHelperIde())
        {
        }

        public RecipeImport(ILazy<IProjectItemFinder> projectItemFinder, ILazy<INameCreationService> nameCreationService, ICsvHelperIde csvHelperIde)
        {
            _projectItemFinder = projectItemFinder;
            _nameCreationService = nameCreationService;
            _csvHelperIde = csvHelperIde;

            _recipeConverterResult = new RecipeConverterResult();
        }

        public IEnumerable<string> GetRecipeNameList()
        {
            // Only items whose BaseName is exactly "Recipe" (ordinal, case-sensitive) are listed.
            var recipes = _projectItemFinder.Value.GetProjectItems(typeof(RootComponent)).Where(r => r.BaseName == "Recipe");
            IList<string> recipeNames = new List<string>();

            foreach (var recipe in recipes)
            {
                recipeNames.Add(((IProjectItem)recipe).Name);
            }
            return recipeNames;
        }

        public RecipeConverterResult ImportRecipeFromFile(string filePath, string recipeName, string delimiter, bool replaceRecipe)
        {
            // Logged on every call before any check, so even a failed import returns this warning
            // alongside its error.
            _recipeConverterResult.LogWarning(TextsIde.RecipeRuntimeDataGeneralWarning);

            try
            {
                // Validation check
                var validationResult = RecipeImportValidation.IsExtensionValid(filePath);
                if (!validationResult.Item1)
                {
                    _recipeConverterResult.LogError(validationResult.Item2);
                    return _recipeConverterResult;
                }
                // If the lookup returns null, the dereference throws and the outer catch logs the
                // exception message.
                var projectItem = _projectItemFinder.Value.GetProjectItem(recipeName);
                _recipe = (IRecipe)projectItem.ContainedObject;
                if (_recipe == null)
                {
                    _recipeConverterResult.LogError(string.Format(TextsIde.RecipeNotFound, recipeName));
                    return _recipeConverterResult;
                }
                if (!_recipe.RecipeItems.Any())
                {
                    _recipeConverterResult.LogError(string.Format(TextsIde.RecipeItemsNotFound, recipeName));
                    return _recipeConverterResult;
                }
                _allNames = _recipe.FieldNames.ToList();

                // Read runtimeData
                _runtimeDataRows = _csvHelperIde.ImportDataFromCsv(filePath, delimiter);
                // The header must have at least two columns; an empty file or a shorter header is
                // reported as a parse error.
                if (!_runtimeDataRows.Any() || _runtimeDataRows.First().Count < 2)
                {
                    _recipeConverterResult.LogError(string.Format(TextsIde.ErrorParsingRecipe, filePath));
                    return _recipeConverterResult;
                }
                _recipeFieldNames = _runtimeDataRows.First();

                // Validation of field names and data types
                var recipeItemNames = _recipeFieldNames.ToList();
                // Column 0 holds each row's data set name, so it is dropped before the remaining
                // header cells are checked against the recipe items.
                recipeItemNames.RemoveAt(0);
                var validateRecipeItemsResult = RecipeImportValidation.ValidateRecipeItems(_recipe, recipeItemNames);
                var isValidationValid = validateRecipeItemsResult.Item1;
                var errorMessage = validateRecipeItemsResult.Item2;
                if (!isValidationValid)
                {
                    _recipeConverterResult.LogError(errorMessage);
                    return _recipeConverterResult;
                }

                // remove first row
                _runtimeDataRows.RemoveAt(0);

                // Counts data rows, not columns, and is read once, so rows appended by
                // RenameRecipeFieldName are not imported twice; with 3 data rows, indexes 0 to 2
                // run even if renames grow the list to 5.
                var columnCount = _runtimeDataRows.Count;
                for (var index = 0; index < columnCount; index++)
                {
                    // The first cell is the data set name; the header row lets SetRuntimeData map
                    // each cell index to its recipe item.
                    SetRuntimeData(_runtimeDataRows[index], _recipeFieldNames, replaceRecipe, _runtimeDataRows[index].First());
                }

                // update recipe items
                _recipe.RefreshAfterImport();
            }
            catch (Exception exception)
            {
                // An exception raised outside the per-cell handling aborts the rest of the import
                // and is reported by its message only.
                _recipeConverterResult.LogError(exception.Message);
                // Refreshes the recipe if it was loaded, so rows applied before the failure are
                // reflected.
                _recipe?.RefreshAfterImport();
            }
            return _recipeConverterResult;
        }

        private RecipeDataItem CreateRecipeDataItem(object runtimeData, string recipeTitleName)
        {
            return new RecipeDataItem(recipeTitleName)
            {
                RuntimeData = runtimeData
            };
        }

        /// <summary>
        /// Registers the data set name on the recipe, then attaches a data item holding the
        /// converted value to the given recipe item.
        /// </summary>
        private void CreateRecipeDataItem(string modifiedFieldName, object convertedFormatRuntimeData, RecipeItem recipeItem)
        {
            _recipe.AddFieldName(modifiedFieldName, false);
        
            var recipeDataItem = CreateRecipeDataItem(convertedFormatRuntimeData, modifiedFieldName);
            recipeItem.RecipeDataItems.Add(recipeDataItem);
        }

        private void SetRuntimeData(IList<string> recipeFieldValues, IList<string> recipeFieldNames, bool replaceRecipe, string recipeName)
        {
            // Starts at 1 because cell 0 is the data set name; each cell is handled on its own, so
            // one bad cell does not stop the row.
            for (var index = 1; index < recipeFieldValues.Count; index++)
            {
                try
                {
                    // Matches the cell to a recipe item by its header name; if none matches, the
                    // rest of this row is skipped.
                    var recipeItem = _recipe.RecipeItems.ToList().FirstOrDefault(r => r.Name == recipeFieldNames[index]) as RecipeItem;
                    if (recipeItem == null)
                    {
                        _recipeConverterResult.LogError(string.Format(TextsIde.RecipeItemsNotMatching, _recipe.Name));
                        break;
                    }

                    var recipeDataValue = recipeFieldValues[index];
                    // An invalid value is only logged; the conversion below is still attempted,
                    // and if it throws, the catch logs a parse error for this cell.
                    var isRecipeValueValid = BEDATATYPEConverter.ValidateValueByBEDATATYPE(recipeDataValue, recipeItem.DataType);

                    if (!isRecipeValueValid)
                    {
                        _recipeConverterResult.LogError(
                            string.Format(
                                TextsIde.RecipeValueInvalid,
                                recipeDataValue,
                                recipeItem.DataTypeFriendlyName,
                                recipeName,
                                recipeItem.Name));
                    }

                    var convertedFormatRuntimeData = BEDATATYPEConverter.ConvertValueByBEDATATYPE(recipeDataValue, recipeItem.DataType, true);

                    // Whether a data item already exists under this data set name decides between
                    // adding a new one and updating or preserving the existing one.
                    var allColumnValues = recipeItem.RecipeDataItems.FirstOrDefault(r => r.RecipeTitleName == recipeName);
                    if (allColumnValues == null)
                    {
                        CreateRecipeDataItem(recipeName, convertedFormatRuntimeData, recipeItem);
                    }
                    else
                    {
                        if (replaceRecipe)
                        {
                            ((IRecipeItem)recipeItem).SetRuntimeData(recipeName, convertedFormatRuntimeData);
                        }
                        else
                        {
                            // The returned name may be a new unique one, and the remaining cells
                            // of this row use it; they then find no data item under it and go to
                            // CreateRecipeDataItem.
                            recipeName = PreserveExsitingRecipe(recipeFieldValues, recipeName, index, convertedFormatRuntimeData, recipeItem);
                        }
                    }
                }
                catch (Exception exception)
                {
                    _recipeConverterResult.LogError(string.Format(TextsIde.ErrorParsingRecipeFieldValue,  recipeFieldNames[index], recipeName, recipeFieldValues[index], exception.Message));
                }
            }
        }

        /// <summary>
        /// The unique-name pool is the snapshot plus the first cell of every row, so the new name
        /// clashes neither with existing names nor with data set names still to be imported or
        /// already renamed.
        /// </summary>
        private string RenameRecipeFieldName(string recipeName, List<string> allNames, IList<string> recipeFieldNames)
        {
            var filteredRecipeNames = allNames.ToList();
            filteredRecipeNames.AddRange(_runtimeDataRows.Select(x => x.First()));
            var newName = _nameCreationService.Value.CreateUniqueName(recipeName, filteredRecipeNames, StringComparison.CurrentCulture);
            // The recipeFieldNames argument here is the row of values: Remove drops the first cell
            // equal to the old name, and the new name goes in at index 0, changing the row in
            // place.
            recipeFieldNames.Remove(recipeName);
            recipeFieldNames.Insert(0, newName);
            // Appending the row adds its new name to the pool for later renames; it lies past the
            // loop's row count, so it is not imported again.
            _runtimeDataRows.Add(recipeFieldNames);

            return newName;
        }

        private string PreserveExsitingRecipe(IList<string> recipeFieldNames, string recipeName, int index, object convertedFormatRuntimeData, RecipeItem recipeItem)
        {
            // Renames only when the name existed before this import and the cell is the first
            // value column; a name first added during this import, such as a repeated row, is
            // overwritten instead. Example: recipe has "A", row "A;10;20", replace off: cell 1
            // gets a unique name and new data, and cell 2 uses that name.
            if (_allNames.Any(name => name.Equals(recipeName)) && index == 1)
            {
                var rename = RenameRecipeFieldName(recipeName, _allNames, recipeFieldNames);
                CreateRecipeDataItem(rename, convertedFormatRuntimeData, recipeItem);
                recipeName = rename;
            }
            else
            {
                ((IRecipeItem)recipeItem).SetRuntimeData(recipeName, convertedFormatRuntimeData);
            }

            return recipeName;
        }
    }
}
