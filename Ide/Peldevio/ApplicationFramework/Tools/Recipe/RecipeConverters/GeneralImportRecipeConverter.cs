/*
 * Resolves the data connection string for each recipe item imported from the global controller
 * table. GetDataConnectionString first builds a candidate tag from the item's I/O address. It then
 * searches the controller converter's data items for a plain tag with the same address, data type,
 * poll group and controller, reusing a match and otherwise adding the candidate to the repository.
 * String tags share state through the repository's TagsThatNeedsToBeUpdatedToStringType map:
 * MatchRecipeTag records a length there, and later searches reuse only a tag recorded with the
 * same length.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.Models;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays;
using Core.Api.Utilities;
using System;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.InformationDesignerImport;
using static Peldevio.ApplicationFramework.ICommon.Constant.ConstBase;
using BeDataType = Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE;

namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters
{
    /// <summary>
    /// Converts the global Controller table to recipe project file.
    /// </summary>
    public class GeneralImportRecipeConverter : ImportRecipeConverterBase
    {
        /// <summary>
        /// Supplies the array converter helper, the known controller indexes, the data items
        /// searched for reuse and the shared string-length map.
        /// </summary>
        private readonly IConverterManager _converterManager;

        /// <summary>
        /// Builds valid and global tag names and adds new tags to the repository.
        /// </summary>
        private readonly IConversionHelperService _conversionHelperService;

        private readonly IConverterApiService _converterApiService;

        /// <summary>
        /// The array helper, the controller check and the tag search all go through the converter
        /// manager, so it must already hold the imported controllers and data items.
        /// </summary>
        internal GeneralImportRecipeConverter(
            RecipeConverterResult recipeConverterResult,
            ILazy<IRecipeFileDataCreator> lazyRecipeFileDataCreator,
            IConverterManager converterManager,
            IConversionHelperService conversionHelperService,
            IConverterApiService converterApiService)
            : base(recipeConverterResult, lazyRecipeFileDataCreator)
        {
            _converterManager = converterManager;
            _converterApiService = converterApiService;
            _conversionHelperService = conversionHelperService;
        }

        /// <summary>
        /// Takes a new recipe file data creator, as the converters' short constructors do.
        /// </summary>
        internal GeneralImportRecipeConverter(
            RecipeConverterResult recipeConverterResult,
            IConverterManager converterManager,
            IConversionHelperService conversionHelperService,
            IConverterApiService converterApiService)
            : this(recipeConverterResult, new LazyWrapper<IRecipeFileDataCreator>(() => new RecipeFileDataCreator()),
                converterManager, conversionHelperService, converterApiService)
        {
        }

        /// <inheritdoc/>
        protected override ILazy<IRecipeArrayConverterHelper> RecipeArrayConverterHelper
            => _converterManager.ControllerConverterManager.RecipeArrayConverterHelper;

        /// <inheritdoc/>
        protected override bool CheckLocalControllerNumber(int controllerNumber)
            => _converterManager.ConverterRepository.ControllerIndexToControllers.ContainsKey(controllerNumber);

        /// <inheritdoc/>
        protected override string GetDataConnectionString(RecipeFileData recipeFileData)
        {
            // The candidate is built even when an existing tag is reused; it is returned only when
            // the search finds nothing.
            IImportDataItemLight matchedItem = this.GetMatchedXplorerTagFromExistingTags(recipeFileData);

            bool needsToAddTag = false;
            IImportDataItemLight[] existingTags = this.GetExistingTagsFromRepository(recipeFileData);
            if (existingTags.Length != 0)
            {
                // Only the first match is used, in the order of the controller converter's data
                // items.
                matchedItem = existingTags.FirstOrDefault();
            }
            else
            {
                needsToAddTag = true;
            }

            // A reused tag gives just its name joined to the root name, while a new candidate is
            // added to the repository first, and for strings its length is recorded.
            string connectionString = needsToAddTag ? this.MatchRecipeTag(matchedItem, recipeFileData) : RecipeConverterHelper.ConcatTagNameWithRootName(matchedItem?.Name);
            if (recipeFileData is ArrayItemRecipeFileData arrayItemData)
            {
                // Array items are mapped from whichever tag was chosen; for them this is always
                // the candidate, since the search returns nothing for array items.
                this.RecipeArrayConverterHelper.Value.MapArrayItemToRecipeFileData(matchedItem, arrayItemData);
            }

            return connectionString;
        }

        /// <summary>
        /// Gets the items from /Ltb Tags whose <see cref="IImportDataItemLight.Address"/> is equal to <paramref name="recipeFileData"/>'s
        /// <see cref="RecipeFileData.TagAddress"/> + <see cref="RecipeFileData.OriginalDataType"/>.
        /// </summary>
        /// <param name="recipeFileData">The <see cref="RecipeFileData"/> that is being converted.</param>
        /// <returns>The items from /Ltb Tags that meet conditions.</returns>
        public IImportDataItemLight[] GetExistingTagsFromRepository(RecipeFileData recipeFileData)
        {
            // Array items never reuse an existing tag, so an empty result makes the caller add the
            // candidate.
            if (this.RecipeArrayConverterHelper.Value.IsArrayItem(recipeFileData))
            {
                return new IImportDataItemLight[0];
            }

            // Candidates must have default offset, gain and read and write expressions, must not
            // be array items themselves, and must pass IsTagAddressValid.
            IImportDataItemLight[] existingTagsFromRepository = _converterManager.ControllerConverterManager.DataItems
                     .Where(x => RecipeConverterHelper.IsDefaultTagDataItem(x.Offset, x.Gain, x.ReadExpression, x.WriteExpression) && !this.RecipeArrayConverterHelper.Value.IsArrayItem(x))
                     .Where(tag => this.IsTagAddressValid(tag, recipeFileData))
                     .ToArray();
            // For strings, an address match is not enough. For example, OriginalRecipeSize "20"
            // reuses a tag recorded in the map with 20 but not one recorded with 32. A size that
            // does not parse as an int gives an empty result, so a new tag is added.
            if (recipeFileData.BeDataType == BeDataType.STRING)
            {
                if (int.TryParse(recipeFileData.OriginalRecipeSize, out int stringLength))
                {
                    foreach (IImportDataItemLight tag in existingTagsFromRepository)
                    {
                        if (_converterManager.ConverterRepository.TagsThatNeedsToBeUpdatedToStringType.ContainsKey(tag.Name) &&
                            _converterManager.ConverterRepository.TagsThatNeedsToBeUpdatedToStringType[tag.Name] == stringLength)
                        {
                            return new IImportDataItemLight[] { tag };
                        }
                    }
                }

                return new IImportDataItemLight[0];
            }

            return existingTagsFromRepository;
        }

        private bool IsTagAddressValid(IImportDataItemLight itemLight, RecipeFileData recipeFileData)
        {
            // The first branch matches the address as TagAddress plus OriginalDataType, with the
            // same data type, poll group and controller. The second branch applies only to
            // BOOLARRAY items and compares against TagAddress without the type suffix. For such
            // items, both data type tests require BOOLARRAY.
            return (itemLight.Address.Equals(recipeFileData.TagAddress + recipeFileData.OriginalDataType)
                && (BeDataType)itemLight.DataType == recipeFileData.BeDataType
                && itemLight.PollGroup == recipeFileData.PollGroup
                && itemLight.ControllerNumber == recipeFileData.ControllerNumber)
                    || (recipeFileData.BeDataType == BeDataType.BOOLARRAY
                && itemLight.Address.Equals(recipeFileData.TagAddress)
                && ((BeDataType)itemLight.DataType == recipeFileData.BeDataType || (BeDataType)itemLight.DataType == BeDataType.BOOLARRAY)
                    && itemLight.ControllerNumber == recipeFileData.ControllerNumber
                    && itemLight.PollGroup == recipeFileData.PollGroup);
        }

        private IImportDataItemLight GetMatchedXplorerTagFromExistingTags(RecipeFileData recipeFileData)
        {
            IImportDataItemLight matchedTag;
            string tempTagName, outputTagName;

            // The address form here mirrors IsTagAddressValid: array items use OriginalAddress
            // alone, and other items append OriginalDataType.
            if (recipeFileData is ArrayItemRecipeFileData)
            {
                matchedTag = _converterApiService.CreateDataItemFromIoAddress(recipeFileData.OriginalAddress);
            }
            else
            {
                matchedTag = _converterApiService.CreateDataItemFromIoAddress(recipeFileData.OriginalAddress + recipeFileData.OriginalDataType);
            }

            // Setting the poll group matters because IsTagAddressValid compares it when later
            // items search the repository.
            matchedTag.PollGroup = recipeFileData.PollGroup;
            // Tags on the built-in controller are named from TagAddress alone; other controllers
            // append TagAddressSuffix.
            tempTagName = matchedTag.ControllerNumber is BuiltInControllerNumber ?
                recipeFileData.TagAddress : recipeFileData.TagAddress + recipeFileData.TagAddressSuffix;

            outputTagName = _conversionHelperService.CreateValidTagName(tempTagName);
            // The cleaned name is passed through GetGlobalDataItemName before it is assigned to
            // the tag.
            matchedTag.Name = _conversionHelperService.GetGlobalDataItemName(matchedTag, outputTagName);

            return matchedTag;
        }

        private string MatchRecipeTag(IImportDataItemLight matchedItem, RecipeFileData recipeFileData)
        {
            // This is reached only when no existing tag matched, so each new address and type
            // combination is added to the repository once.
            _conversionHelperService.AddTagToRepository(matchedItem);

            if (recipeFileData.BeDataType == BeDataType.STRING)
            {
                this.MarkTagToBeUpdateToStringType(matchedItem, recipeFileData.OriginalRecipeSize);
            }

            return RecipeConverterHelper.ConcatTagNameWithRootName(matchedItem.Name);
        }

        private void MarkTagToBeUpdateToStringType(IImportDataItemLight dataItem, string recipeLength)
        {
            // The length must parse as a short and be positive; "0", "-5" or "abc" record nothing,
            // so the string search later finds no match.
            if (short.TryParse(recipeLength, out short length) && length > 0)
            {
                // Only the first length recorded for a tag name is kept; a later call with the
                // same name and a different length leaves the earlier length in place.
                if (!_converterManager.ConverterRepository.TagsThatNeedsToBeUpdatedToStringType.Keys.Contains(dataItem.Name))
                {
                    _converterManager.ConverterRepository.TagsThatNeedsToBeUpdatedToStringType.Add(dataItem.Name, length);
                }
            }
        }
    }
}
