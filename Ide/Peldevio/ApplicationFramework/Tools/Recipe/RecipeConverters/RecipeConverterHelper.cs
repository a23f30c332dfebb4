/*
 * Static helpers for importing legacy recipe files: they recognise supported file extensions and
 * their field separators, split a poll group marker off a recipe address, re-decode text as
 * Shift-JIS and build tag names. The extension check is built on the lookup by extension, which
 * searches whichever list the caller passes, usually the one from
 * GetListOfSupportedFileExtensionsForLegacyImport. No method keeps state between calls.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.Models;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters
{
    public static class RecipeConverterHelper
    {
        /// <summary>
        /// Builds a new array on each call, pairing each of the three legacy extensions with the
        /// separator its files use.
        /// </summary>
        public static LegacyRecipeFileExtensionModel[] GetListOfSupportedFileExtensionsForLegacyImport()
        {
            return new List<LegacyRecipeFileExtensionModel>
            {
                new LegacyRecipeFileExtensionModel(RecipeConverterFileExtensions.UTailor, RecipeConverterFileSeparator.Utailor),
                new LegacyRecipeFileExtensionModel(RecipeConverterFileExtensions.Kitbuilder, RecipeConverterFileSeparator.Kitbuilder),
                new LegacyRecipeFileExtensionModel(RecipeConverterFileExtensions.Beckbuilder, RecipeConverterFileSeparator.Beckbuilder),
            }.ToArray();
        }

        /// <summary>
        /// Returns false for a null or empty file name and for a name with no extension, without
        /// searching legacyTypes.
        /// </summary>
        public static bool IsSupportedFileExtensionForLegacyImport(LegacyRecipeFileExtensionModel[] legacyTypes, string fileName)
        {
            var isLegacyTypeExtension = false;
            if (!string.IsNullOrEmpty(fileName))
            {
                var fileExtension = Path.GetExtension(fileName);
                if (!string.IsNullOrEmpty(fileExtension))
                    isLegacyTypeExtension = GetLegacyRecipeFileTypeByExtension(legacyTypes, fileExtension) != null;
            }

            return isLegacyTypeExtension;
        }

        /// <summary>
        /// Compares without regard to case against the text from Path.GetExtension, which includes
        /// the leading dot. The first matching entry wins, and null means the extension is
        /// unsupported.
        /// </summary>
        public static LegacyRecipeFileExtensionModel GetLegacyRecipeFileTypeByExtension(LegacyRecipeFileExtensionModel[] legacyTypes, string fileExtension)
        {
            return legacyTypes.FirstOrDefault(legacyType => legacyType.FileExtension.Equals(fileExtension, StringComparison.OrdinalIgnoreCase));
        }

        public static bool IsDefaultTagDataItem(double offset, double gain, string readExpression, string writeExpression)
        {
            // Exact comparisons: an offset of 0.0001 or a gain of 0.999 already makes the item
            // non-default.
            return offset.Equals(0.0) && gain.Equals(1.0) && string.IsNullOrEmpty(readExpression) && string.IsNullOrEmpty(writeExpression);
        }

        public static string ConcatTagNameWithRootName(string tagName)
        {
            // Adds an "@" in front of the name, so "Motor" becomes "@Motor".
            return $"@{tagName}";
        }

        public static (string RecipeAddress, int PollGroup) GetPollGroupFromAddress(string recipeFileAddress)
        {
            // Matches a colon at the very end, optionally followed by M, L or S. For example,
            // "DM100:S" gives ("DM100", Fast); "DM100" does not match and keeps poll group 0.
            const string patternPollGroup = "(:[MLS]?)$";
            var pollGroupIndex = 0;
            Regex regex = new Regex(patternPollGroup);
            var match = regex.Match(recipeFileAddress);
            var recipeAddress = recipeFileAddress;
            if (match.Success)
            {
                string pollGroupName;
                var pollGroup = match.Groups[0].Value;
                if (pollGroup == ":S")
                {
                    pollGroupName = recipeFileAddress.Replace(":S", string.Empty);
                    pollGroupIndex = (int)IndexForPollGroup.Fast;

                }
                else if (pollGroup == ":M")
                {
                    pollGroupName = recipeFileAddress.Replace(":M", string.Empty);
                    pollGroupIndex = (int)IndexForPollGroup.Normal;

                }
                else if (pollGroup == ":L")
                {
                    pollGroupName = recipeFileAddress.Replace(":L", string.Empty);
                    pollGroupIndex = (int)IndexForPollGroup.Ondemand;

                }
                else
                {
                    // A bare trailing ":" matches the pattern but names no group, so the address
                    // keeps its colon and the index stays 0.
                    pollGroupName = recipeFileAddress;
                }

                recipeAddress = pollGroupName;
            }

            return (recipeAddress, pollGroupIndex);
        }

        public static string ConvertToUnicode(string str)
        {
            // ISO-8859-1 maps characters 0–255 to bytes one to one, so the original bytes are
            // recovered and then read again as Shift-JIS text.
            byte[] bytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(str);
            return Encoding.GetEncoding("Shift-JIS").GetString(bytes);
        }

        public static string GetUniqueTagName(string oldTagName, List<IGlobalDataItem> dataItems)
        {
            // The counter is always appended to the original name, not to the last try. If "Tag"
            // and "Tag_1" are taken, the result is "Tag_2". Every item must implement IName, or
            // the cast throws.
            var increase = 1;
            var newTagName = oldTagName;
            while (dataItems.Any(dataItem => ((IName)dataItem).Name.Equals(newTagName, StringComparison.OrdinalIgnoreCase)))
            {
                newTagName = $"{oldTagName}_{increase}";
                increase++;
            }
            return newTagName;
        }
    }
}
