/*
 * Imports a text recipe file and turns it into recipe items. ParseFile gets the non-blank lines
 * from GetFields, which requires a closing END line. It hands each valid four-part line to the
 * injected file-data creator, which may consume several lines at once, and also passes array
 * entries to the subclass's array helper. After a controller-number check it returns the parsed
 * entries. CreateRecipeItem later writes each entry's converted value into the recipe item with
 * that name under one runtime title, creating the item if needed. Problems found in the data are
 * logged to the shared RecipeConverterResult rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.Models;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters
{
    public abstract class ImportRecipeConverterBase : RecipeConverterBase
    {
        /// <summary>
        /// Supplied by each subclass; ParseFile feeds it every batch of array entries, so it
        /// accumulates state across the lines of a parse.
        /// </summary>
        protected abstract ILazy<IRecipeArrayConverterHelper> RecipeArrayConverterHelper { get; }

        private readonly ILazy<IRecipeFileDataCreator> recipeFileDataCreator;

        protected ImportRecipeConverterBase(RecipeConverterResult recipeConverterResult, ILazy<IRecipeFileDataCreator> recipeFileDataCreator) : base(recipeConverterResult)
        {
            this.recipeFileDataCreator = recipeFileDataCreator;
        }

        /// <summary>
        /// Starts with a fresh, empty converter result that collects the errors logged during
        /// parsing and conversion.
        /// </summary>
        protected ImportRecipeConverterBase(ILazy<IRecipeFileDataCreator> recipeFileDataCreator) : this(new RecipeConverterResult(), recipeFileDataCreator)
        {
        }

        /// <summary>
        /// Registers the runtime title as a field of the recipe, then stores one value per file
        /// entry under that title in the matching recipe item.
        /// </summary>
        protected override void CreateRecipeItem(Recipe recipe, string runtimeRecipeTitle, RecipeFileData[] recipeItems)
        {
            recipe.FieldNames.Add(runtimeRecipeTitle);

            foreach (var recipeItem in recipeItems)
            {
                //Find correct data to set to recipeItem and create new one if not found
                var foundItem = recipe.RecipeItems.FirstOrDefault(x => x.Name.Equals(recipeItem.RecipeItemName, StringComparison.OrdinalIgnoreCase));
                // Names match case-insensitively, so entries named "Speed" and "SPEED" fill the
                // same item.
                if (foundItem == null)
                {
                    IRecipeItem newRecipeItem = new RecipeItem
                    {
                        Name = recipeItem.RecipeItemName,
                        DataConnection = GetDataConnectionString(recipeItem)
                    };
                    foundItem = newRecipeItem;
                    recipe.RecipeItems.Add(foundItem);
                    // Runs only when the item is first created, so a name that repeats across
                    // titles is checked once per recipe.
                    CheckDataTypeMisMatch(recipeItem.OriginalDataType, foundItem.Name, recipe.Name);
                }

                //Set data to currect RecipeItem
                var convertResult = ConvertDataValue(recipeItem.BeDataType, recipeItem.OriginalRecipeValue);
                var convertedValue = convertResult.convertedValue;
                // A failed conversion is logged but not skipped: the default value still reaches
                // SetRuntimeData, so "abc" for a UINT item is stored as 0.
                if (convertResult.isSuccess == false)
                {
                    RecipeConverterResult.LogError(string.Format(TextsIde.RecipeValueInvalid, recipeItem.OriginalRecipeValue, BEDATATYPENameConverter.DataTypeToFriendlyName(recipeItem.BeDataType), runtimeRecipeTitle,foundItem.Name));
                }

                foundItem.SetRuntimeData(runtimeRecipeTitle, convertedValue, recipeItem.BeDataType);
            }
        }

        /// <summary>
        /// Returns a result with IsSuccessParsed left false whenever the file has no usable lines,
        /// nothing was parsed, or a controller check fails; the specific errors are already logged
        /// by then.
        /// </summary>
        protected override RecipeParsedResult ParseFile(string fullFileNamePath, char separator)
        {
            List<RecipeFileData> recipeFileDatas = new List<RecipeFileData>();
            var recipeParsedResult = new RecipeParsedResult();

            //Get List<string> of all field on targetted recipe file
            var fields = GetFields(fullFileNamePath);
            var isFieldExist = fields.Any();

            //Get file name exclude file extension
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fullFileNamePath);

            //If filed not exist, return default result means no need to process further
            if (isFieldExist == false)
            {
                return recipeParsedResult;
            }

            //for each field in all field list
            for (var i = 0; i < fields.Count; i++)
            {
                var textLine = fields[i];
                var splitTexts = textLine.Split(separator);
                // Only a line that splits into exactly four parts and has a non-blank first part
                // starts an entry; with ',' as separator "A,B,C,D" passes while "A,B,C" is logged
                // as invalid.
                if (splitTexts.Length == 4 && string.IsNullOrWhiteSpace(splitTexts[0]) == false)
                {
                    // The creator receives the whole line list and the current index so it can
                    // read the lines that follow for multi-line entries.
                    var recipeFileData = recipeFileDataCreator.Value.Create(fields, i, separator, splitTexts, RecipeConverterResult, fileNameWithoutExtension).ToArray();
                    if (recipeFileData.IsNullOrEmpty() == false)
                    {
                        recipeFileDatas.AddRange(recipeFileData);
                        // Treats each returned entry as one consumed line: three entries from line
                        // i move i to i+2, and the loop's increment then continues at i+3.
                        i += recipeFileData.Count() - 1;
                        // The whole batch is handed to the array helper when its first entry is an
                        // array item.
                        if (recipeFileData.First() is ArrayItemRecipeFileData)
                        {
                            RecipeArrayConverterHelper.Value.AddRecipeFileDataArray(recipeFileData.Cast<ArrayItemRecipeFileData>());
                        }
                    }
                }
                else
                {
                    //add error to converter result
                    RecipeConverterResult.LogError(string.Format(TextsIde.FieldIsNotValid, fields[i], fileNameWithoutExtension));
                }
            }

            // Controller numbers are checked only after all lines are read, so one bad controller
            // rejects the whole file.
            if (recipeFileDatas.Count == 0 || CheckLocalRecipeController(recipeFileDatas.ToArray(), fullFileNamePath) == false)
            {
                return recipeParsedResult;
            }

            recipeParsedResult.IsSuccessParsed = true;
            recipeParsedResult.FullFileNamePath = fullFileNamePath;
            recipeParsedResult.FileNameWithoutExtension = fileNameWithoutExtension;
            recipeParsedResult.ListOfParsedRecipeItems = recipeFileDatas.ToArray();

            return recipeParsedResult;
        }

        /// <summary>
        /// Get list of text fields from select file path
        /// </summary>
        /// <param name="fileInputPath"></param>
        /// <returns></returns>
        private IList<string> GetFields(string fileInputPath)
        {
            //if no selected file
            if (string.IsNullOrEmpty(fileInputPath))
            {
                // An empty path yields no fields and makes ParseFile return an unsuccessful result
                // without logging anything.
                return new List<string>();
            }

            //Get all text from selected file
            var readAllText = File.ReadAllLines(fileInputPath);

            //Get only lines that are not empty
            var fields = readAllText.Where(field => string.IsNullOrWhiteSpace(field) == false).ToList();
            // Checks whether the last non-blank line is END, ignoring case.
            var IsFirstFiledEqualEND = "END".Equals(fields.LastOrDefault(), StringComparison.OrdinalIgnoreCase);

            // With END last and at least one other line, END is dropped and the rest returned,
            // e.g. ["x", "end"] gives ["x"]; a file that is empty or holds only END logs a no-data
            // error; any file not ending in END logs a missing-END error.
            if (fields.Count > 1 && IsFirstFiledEqualEND)
            {
                fields.RemoveAt(fields.Count - 1);
                return fields;
            }
            else if (fields.Count == 0 || fields.Count == 1 && IsFirstFiledEqualEND)
            {
                RecipeConverterResult.LogError(string.Format(TextsIde.RecipeLegacyNoDataInFile, Path.GetFileNameWithoutExtension(fileInputPath)));
                return new List<string>();
            }
            else
            {
                RecipeConverterResult.LogError(string.Format(TextsIde.FieldIsNotEND, Path.GetFileNameWithoutExtension(fileInputPath)));
                return new List<string>();
            }
        }

        /// <summary>
        /// function to check invalid controller number
        /// </summary>
        /// <param name="recipeFileDatas"></param>
        /// <param name="fullFileNamePath"></param>
        /// <returns></returns>
        private bool CheckLocalRecipeController(RecipeFileData[] recipeFileDatas, string fullFileNamePath)
        {
            var filterControllerList = new List<int>();

            // Only numbers below DataSourceConstant.LocalControllerNumber are checked, and each
            // distinct number only once.
            var distinctControllerNumbers = recipeFileDatas.Select(x => x.ControllerNumber).Where(x => x < DataSourceConstant.LocalControllerNumber).Distinct().ToArray();
            for (var i = 0; i < distinctControllerNumbers.Length; i++)
            {
                var controllerNumber = distinctControllerNumbers[i];
                if (CheckLocalControllerNumber(controllerNumber) == false)
                {
                    filterControllerList.Add(controllerNumber);
                    RecipeConverterResult.LogError(string.Format(TextsIde.RecipeErrorFailAddRecipe, controllerNumber, fullFileNamePath));
                }
            }

            // True only when every checked number passed; each failing number has logged one error
            // with the file path.
            return filterControllerList.Count == 0;
        }

        /// <summary>
        /// convert string value from file to BEData to the same BEDatatype
        /// </summary>
        /// <param name="targetType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private (object convertedValue, bool isSuccess) ConvertDataValue(BEDATATYPE targetType, string value)
        {
            // Maps the target type to the value's runtime type: LREAL to double, UINT to ushort,
            // UDINT to uint, INT to short, DINT and BINARY to int.
            switch (targetType)
            {
                case BEDATATYPE.LREAL:
                    // The text is first changed to the local decimal form because the type
                    // converter parses with the current culture. LREAL is read into a double.
                    value = NumberStringConverter.ConvertToLocalDecimalString(value);

                    (object convertedValue, bool isSuccess) tupleReal = ConvertDataValue<double>(value);
                    return (tupleReal.convertedValue, tupleReal.isSuccess);

                case BEDATATYPE.UINT:
                    (object convertedValue, bool isSuccess) tupleUInt = ConvertDataValue<ushort>(value);
                    return (tupleUInt.convertedValue, tupleUInt.isSuccess);
                
                case BEDATATYPE.UDINT:
                    (object convertedValue, bool isSuccess) tupleUDInt = ConvertDataValue<uint>(value);
                    return (tupleUDInt.convertedValue, tupleUDInt.isSuccess);

                case BEDATATYPE.INT:
                    (object convertedValue, bool isSuccess) tupleInt = ConvertDataValue<short>(value);
                    return (tupleInt.convertedValue, tupleInt.isSuccess);

                case BEDATATYPE.DINT:
                case BEDATATYPE.BINARY:
                    (object convertedValue, bool isSuccess) tupleDInt = ConvertDataValue<int>(value);
                    return (tupleDInt.convertedValue, tupleDInt.isSuccess);

                case BEDATATYPE.STRING:
                    // String values are kept as the raw text and cannot fail.
                    return (value, true);

                default:
                    // Any other type ignores the text, takes the type's default from
                    // BEDATATYPEConverter and reports success.
                    var defaultValue = BEDATATYPEConverter.GetDefaultValue(targetType);
                    return (defaultValue, true);
            }
        }

        /// <summary>
        /// Convert value to template type
        /// </summary>
        /// <typeparam name="T">Type of converted value</typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        private (T convertedValue, bool isSuccess) ConvertDataValue<T>(string value)
        {
            try
            {
                // Parses with the type's TypeDescriptor converter; malformed or out-of-range text,
                // such as "70000" for ushort, throws here.
                T convertedValue = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(value);
                return (convertedValue, true);
            }
            catch
            {
                // Every exception becomes a failure carrying default(T), which the caller stores
                // and logs.
                return (default, false);
            }
        }

        /// <summary>
        /// check for invalid BCD datatype and logging error message to converter result
        /// </summary>
        /// <param name="originalDataType"></param>
        /// <param name="recipeItemName"></param>
        /// <param name="recipeName"></param>
        private void CheckDataTypeMisMatch(string originalDataType, string recipeItemName, string recipeName)
        {
            // Only the RI, RL and RB source types log an error, each naming its source kind and
            // the data type given in the message; the other listed types and any unlisted value
            // pass silently.
            switch (originalDataType)
            {
                case DataSourceExtension.RI_TYPE:
                    RecipeConverterResult.LogError(string.Format(TextsIde.RecipeErrorBCDDatatype, "int", recipeItemName, recipeName, BEDATATYPENameConverter.DataTypeToFriendlyName(BEDATATYPE.UDINT)));
                    break;
                case DataSourceExtension.RL_TYPE:
                    RecipeConverterResult.LogError(string.Format(TextsIde.RecipeErrorBCDDatatype, "double", recipeItemName, recipeName, BEDATATYPENameConverter.DataTypeToFriendlyName(BEDATATYPE.LREAL)));
                    break;
                case DataSourceExtension.RB_TYPE:
                    RecipeConverterResult.LogError(string.Format(TextsIde.RecipeErrorBCDDatatype, "byte", recipeItemName, recipeName, BEDATATYPENameConverter.DataTypeToFriendlyName(BEDATATYPE.UINT)));
                    break;
                case DataSourceExtension.RS_TYPE:
                case DataSourceExtension.RW_TYPE:
                case DataSourceExtension.RI4_TYPE:
                case DataSourceExtension.RDW_TYPE:
                case DataSourceExtension.RH_TYPE:
                    break;
            }
        }
    }
}
