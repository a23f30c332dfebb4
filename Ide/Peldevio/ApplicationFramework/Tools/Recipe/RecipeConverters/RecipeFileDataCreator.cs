/*
 * Turns one parsed line of a legacy recipe file into recipe item models: either a single item or a
 * whole array spread over the lines that follow. Create chooses the path from the Type column, and
 * both paths end in AddRecipeFileData. That method splits off the poll group, separates the
 * controller prefix from the tag address and fills every model field. Array parsing reads ahead in
 * lines from startIndex and overwrites the value entry of the caller's dataValues. Format errors
 * are logged to the given RecipeConverterResult and return an empty sequence instead of throwing.
 */
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.Models;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays;

using Core.Api;
using Core.Api.Utilities;
using Core.Api.Service;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters
{
    internal class RecipeFileDataCreator : IRecipeFileDataCreator
    {
        private const string RecipeItemName = "RecipeItem";

        /// <summary>
        /// Resolved only when AddRecipeFileData first cleans a tag name.
        /// </summary>
        private readonly ILazy<INameCreationService> nameCreationService;

        public RecipeFileDataCreator() : this(ServiceContainerCF.GetServiceLazy<INameCreationService>()) { }

        public RecipeFileDataCreator(ILazy<INameCreationService> nameCreationService)
        {
            this.nameCreationService = nameCreationService;
        }

        public IEnumerable<RecipeFileData> Create(IList<string> lines, int startIndex, char separator, string[] dataValues, RecipeConverterResult recipeConverterResult, string fileAddress)
        {
            // Any Type other than SingleConstant is treated as an array header, so an unknown type
            // also goes down the array path.
            if (dataValues[(int)RecipeFileColumnIndex.Type] == RecipeFileDataSourceType.SingleConstant)
            {
                return new RecipeFileData[] { CreateRecipeFileData(dataValues, startIndex) };
            }
            else
            {
                return CreateArray(lines, startIndex, separator, dataValues, recipeConverterResult, fileAddress);
            }
        }

        private RecipeFileData CreateRecipeFileData(string[] dataValues, int startIndex)
        {
            var recipeFileData = new RecipeFileData();
            recipeFileData = AddRecipeFileData(dataValues, startIndex, recipeFileData, dataValues[(int)RecipeFileColumnIndex.Type]);
            // This prefix is added only on the single-constant path. Array items with these types
            // keep their raw value.
            if (recipeFileData.OriginalDataType == SpecialDataTypeCheck.SC ||
                recipeFileData.OriginalDataType == PrefixParsingString.BeckhoffEGUDataType)
                recipeFileData.OriginalRecipeValue = SpecialDataTypeCheck.BeckhoffALMType + recipeFileData.OriginalRecipeValue;
            return recipeFileData;
        }

        private IEnumerable<RecipeFileData> CreateArray(IList<string> lines, int startIndex, char separator, string[] dataValues, RecipeConverterResult recipeConverterResult, string recipeFileName)
        {
            var singleItem = CreateArrayItemRecipeFileData(dataValues.ToArray(), startIndex, 0, recipeFileName);
            var recipeFileDataList = new List<RecipeFileData> { singleItem };
            var lastIndex = int.TryParse(singleItem.OriginalRecipeSize, out var count) && count > 1 && lines.Count - startIndex >= count;
            if (!lastIndex)
            {
                recipeConverterResult.LogError(string.Format(TextsIde.InvalidRecipeArraySize, startIndex, recipeFileName));
                return Enumerable.Empty<RecipeFileData>();
            }

            for (var i = 1; i < count; i++)
            {
                var arrayItemValues = lines[startIndex + i];
                var arrayItemData = arrayItemValues.Split(new[] { separator });

                // A continuation line must split into exactly four fields and leave its first
                // field blank. Otherwise the whole array is dropped, including items already
                // built.
                if (arrayItemData.Length != 4 || !string.IsNullOrWhiteSpace(arrayItemData[0]))
                {
                    recipeConverterResult.LogError(string.Format(TextsIde.InvalidRecipeArrayItemFormat, lines[startIndex], startIndex, recipeFileName));
                    return Enumerable.Empty<RecipeFileData>();
                }

                // Only the value column comes from the continuation line; address, type and size
                // are reused from the header. The caller's dataValues is changed too, so
                // afterwards it holds the last element's value.
                dataValues[(int)RecipeFileColumnIndex.RecipeValue] = arrayItemData[(int)RecipeFileColumnIndex.RecipeValue];
                // The line position startIndex + i gives the item name, and i gives the array
                // index, so items stay in file order.
                singleItem = CreateArrayItemRecipeFileData(dataValues.ToArray(), startIndex + i, i, recipeFileName);
                recipeFileDataList.Add(singleItem);
            } // for

            return recipeFileDataList;
        }

        private RecipeFileData CreateArrayItemRecipeFileData(string[] dataValues, int index, int arrayIndex, string recipeFileName)
        {
            var arrayItemRecipeFileData = new ArrayItemRecipeFileData()
            {
                ArrayIndex = arrayIndex,
                RecipeFileName = recipeFileName
            };
            // The tag name joins the Type column with the index, so type "X" at index 2 gives "X2"
            // before illegal characters are removed.
            return AddRecipeFileData(dataValues, index, arrayItemRecipeFileData, $"{dataValues[(int)RecipeFileColumnIndex.Type]}{arrayIndex}");
        }

        private RecipeFileData AddRecipeFileData(string[] dataValues, int index, RecipeFileData recipeFileData, string tagName)
        {
            // createAddress from dataValues
            var (recipeAddress, pollGroup) = RecipeConverterHelper.GetPollGroupFromAddress(dataValues[(int)RecipeFileColumnIndex.Address]);

            // createTagAddress from dataValues
            var (controllerName, tagAddress, controllerNumber) = ParseAddressToControllerAndTagAddress(recipeAddress);

            // The stored address has its poll group marker removed but still carries any
            // controller prefix, which appears only in TagAddress after removal.
            recipeFileData.OriginalAddress = recipeAddress;
            recipeFileData.OriginalDataType = dataValues[(int)RecipeFileColumnIndex.Type];
            recipeFileData.PollGroup = pollGroup;
            recipeFileData.OriginalRecipeValue = dataValues[(int)RecipeFileColumnIndex.RecipeValue];
            recipeFileData.TagAddressSuffix = nameCreationService.Value.RemoveIllegalCharactersInName(tagName);
            recipeFileData.OriginalRecipeSize = dataValues[(int)RecipeFileColumnIndex.Size];
            recipeFileData.ControllerName = controllerName;
            // Names are 1-based, so the line at index 0 becomes "RecipeItem1".
            recipeFileData.RecipeItemName = $"{RecipeItemName}{index + 1}";
            recipeFileData.ControllerNumber = controllerNumber;
            recipeFileData.TagAddress = tagAddress;
            // Only OriginalDataType and BeDataType are taken from the raw Type column;
            // TagAddressSuffix also includes the array index.
            recipeFileData.BeDataType = BEDATATYPENameConverter.ConvertToBeDataType(dataValues[(int)RecipeFileColumnIndex.Type]);

            return recipeFileData;
        }

        private static (string ControllerName, string TagAddress, int ControllerNumber) ParseAddressToControllerAndTagAddress(string address)
        {
            // Device 1 is the default whenever the address has no recognised prefix before a "$".
            var controllerName = string.Format(PrefixParsingString.SDevice, PrefixParsingString.Device, 1);
            var tagAddress = address;
            var controllerNumber = 1;

            // Lazily matches from the first letter up to, but not including, the first "$". For
            // example, "abc$100" yields "abc", and an address with no "$" does not match.
            const string patternControllerName = "[a-zA-Z].*?(?=\\$)";
            Regex regex = new Regex(patternControllerName);
            var match = regex.Match(address);

            if (match.Success)
            {
                // Only an exact match with one of the two known prefixes changes the controller.
                // Any other prefix leaves device 1 and the full address in place.
                if (match.Groups[0].Value == PrefixParsingString.SException)
                {
                    controllerName = $"{PrefixParsingString.Exception}{RecipeConverterConstants.InternalControllerNumber}";
                    controllerNumber = 1;
                    // Every occurrence of the prefix is removed from the address, not only the
                    // leading one.
                    tagAddress = address.Replace(PrefixParsingString.SException, string.Empty);
                }
                else if (match.Groups[0].Value == PrefixParsingString.SBeckhoff)
                {
                    // Beckhoff addresses always map to device 4, and that number is used both in
                    // the name and as ControllerNumber.
                    controllerName = string.Format(PrefixParsingString.SDevice, PrefixParsingString.Device, 4);
                    controllerNumber = 4;
                    tagAddress = address.Replace(PrefixParsingString.SBeckhoff, string.Empty);
                }
            }
            return (controllerName, tagAddress, controllerNumber);
        }
    }
}
