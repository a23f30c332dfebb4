/*
 * Gives a recipe array element an address relative to its array's first data item, and both array
 * converter helpers share this work. UpdateArrayTagAddressPart runs the address logic and turns a
 * failure into a formatted message. The message names the first item's ID, the index, the original
 * recipe value and the recipe file name. Index 0 checks the first item itself and adjusts it if
 * needed. Each other index takes the ID that the data source container returns at that offset from
 * the first item.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources;
using Texts = Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays
{
    internal abstract class RecipeArrayConverterHelperBase : IRecipeArrayConverterHelper
    {
        public abstract void AddRecipeFileDataArray(IEnumerable<ArrayItemRecipeFileData> recipeFileDataArray);

        /// <summary>
        /// Does nothing by default, for helpers that keep no import item mapping.
        /// </summary>
        public virtual void MapArrayItemToRecipeFileData(IImportDataItemLight importDataItem, ArrayItemRecipeFileData recipeFileData)
        {
        }

        public abstract bool IsArrayItem(object element);

        public abstract (bool success, string errorDescription) UpdateRecipeArrayTagAddress(object recipeArrayElement, IDataItem newDataItem, IDataSourceContainer dataSourceContainer);

        protected static (bool success, string errorDescription) UpdateArrayTagAddressPart(IDataItem newDataItem, IDataItem outDataItem, IDataSourceContainer dataSourceContainer, ArrayItemRecipeFileData recipeFileData)
        {
            if (TrySetDataIdForRecipeArray(newDataItem, outDataItem, recipeFileData.ArrayIndex, dataSourceContainer) == false)
            {
                return (false, string.Format(Texts.TextsIde.InvalidRecipeArrayAddress, outDataItem.ItemID, recipeFileData.ArrayIndex, recipeFileData.OriginalRecipeValue, recipeFileData.RecipeFileName));
            }

            return (true, null);
        }

        private static bool TrySetDataIdForRecipeArray(IDataItem recipeDataItem, IDataItem outTagDataItem, int recipeArrayElementIndex, IDataSourceContainer dataSourceContainer)
        {
            if (recipeArrayElementIndex == 0)
            {
                return TrySetIdForFirstArrayElement(outTagDataItem, dataSourceContainer);
            }
            else if (string.IsNullOrEmpty(outTagDataItem.ItemID))
            {
                // A failing element gets an empty ID rather than keeping its old one.
                recipeDataItem.ItemID = string.Empty;
                return false;
            }
            
            var outTagNextItemId = dataSourceContainer.GetNextItemID(outTagDataItem, recipeArrayElementIndex);
            if (string.IsNullOrEmpty(outTagNextItemId))
            {
                recipeDataItem.ItemID = string.Empty;
                return false;
            }

            var outTagPrevItemId = dataSourceContainer.GetNextItemID(outTagDataItem, recipeArrayElementIndex - 1);
            // Example: for index 3, the IDs at offsets 3 and 2 are compared. If they match
            // case-insensitively, the address did not advance, so the element is cleared and
            // fails.
            if(!outTagNextItemId.Equals(outTagPrevItemId, StringComparison.InvariantCultureIgnoreCase))
            {
                recipeDataItem.ItemID = outTagNextItemId;
                return true;
            }

            recipeDataItem.ItemID = string.Empty;
            return false;
        }

        private static bool TrySetIdForFirstArrayElement(IDataItem outTagDataItem, IDataSourceContainer dataSourceContainer)
        {
            if (string.IsNullOrEmpty(outTagDataItem.ItemID))
            {
                return false;
            }

            var outTagNextItemId = dataSourceContainer.GetNextItemID(outTagDataItem, 1);
            // Compares the item's own ID with the ID at offset 1. If they differ, the first item
            // can already be addressed as an array and is left unchanged.
            if (!outTagDataItem.ItemID.Equals(outTagNextItemId, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            var outTagItemId = outTagDataItem.ItemID;
            // Example: an ID Tag whose offset-1 ID is also Tag is tried as Tag[1].
            var modifiedOutTagItemId = $"{outTagItemId}[1]";
            try
            {
                outTagDataItem.ItemID = modifiedOutTagItemId;
            }
            catch (ArgumentException)
            {
                // The setter rejected the suffixed ID, so the element fails.
                return false;
            }

            outTagNextItemId = dataSourceContainer.GetNextItemID(outTagDataItem, 1);
            if (string.IsNullOrEmpty(outTagNextItemId))
            {
                // If the suffixed ID yields no next ID, the original ID is restored, but the first
                // element still reports success.
                outTagDataItem.ItemID = outTagItemId;
            }

            return true;
        }
    }
}
