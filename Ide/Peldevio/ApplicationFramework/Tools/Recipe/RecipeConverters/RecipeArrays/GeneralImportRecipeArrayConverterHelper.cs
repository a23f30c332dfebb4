/*
 * Groups recipe array items for imports in which each element arrives as an import data item that
 * is mapped to its recipe file data. Groups are registered first, then import items are mapped
 * into them, and finally each element's address is updated through the base helper. An index 0
 * element must be updated before the rest of its group, because its new data item becomes the
 * group's FirstDataItem, and the later elements are addressed from it.
 */
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources;
using Texts = Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays
{
    internal class GeneralImportRecipeArrayConverterHelper : RecipeArrayConverterHelperBase
    {
        public override void AddRecipeFileDataArray(IEnumerable<ArrayItemRecipeFileData> recipeFileDataArray)
        {
            var recipeArray = new RecipeArray
            {
                Array = recipeFileDataArray.ToArray(),
                ArrayItemToRecipeFileData = new Dictionary<IImportDataItemLight, ArrayItemRecipeFileData>()
            };
            this.recipeArrays.Add(recipeArray);
        }

        public override void MapArrayItemToRecipeFileData(IImportDataItemLight importDataItem, ArrayItemRecipeFileData recipeFileData)
        {
            // First throws if the data was never registered through AddRecipeFileDataArray. Add
            // throws if the same import item is mapped twice into one group.
            var firedRecipeFileData = this.recipeArrays.First(x => x.Array.Contains(recipeFileData));
            firedRecipeFileData.ArrayItemToRecipeFileData.Add(importDataItem, recipeFileData);
        }

        public override bool IsArrayItem(object element)
        {
            if (element is IImportDataItemLight dataItem)
            {
                return this.recipeArrays.FirstOrDefault(x => x.ArrayItemToRecipeFileData.ContainsKey(dataItem)) != null;
            }

            // Recipe file data counts as an array item whether or not it was registered.
            return element is ArrayItemRecipeFileData;
        }

        public override (bool success, string errorDescription) UpdateRecipeArrayTagAddress(object recipeArrayElement, IDataItem newDataItem, IDataSourceContainer dataSourceContainer)
        {
            // The cast throws for anything other than an import data item.
            var importDataItem = (Peldevio.ApplicationFramework.InformationDesignerImport.API.IImportDataItemLight)recipeArrayElement;
            if (this.IsFirstArrayItem(importDataItem))
            {
                this.ResolveCircularIdDependency(importDataItem, newDataItem);
            }

            foreach (var recipeArray in recipeArrays)
            {
                if (recipeArray.ArrayItemToRecipeFileData.TryGetValue(importDataItem, out var recipeFileData) == false)
                {
                    continue;
                }

                var outDataItem = recipeArray.FirstDataItem;
                // Fails when this group's index 0 element has not yet been updated.
                Assert.IsNotNull(outDataItem, Texts.TextsIdeException.Tools_Recipe_ErrorUpdateRecipeConversionTagAddressesFail_SettingTagDataItemIdFailed);

                return UpdateArrayTagAddressPart(newDataItem, outDataItem, dataSourceContainer, recipeFileData);
            }

            // Import items that are mapped in no group are left untouched and reported as success.
            return (true, null);
        }

        private bool IsFirstArrayItem(IImportDataItemLight importDataItem)
            => this.recipeArrays.Any(x => x.ArrayItemToRecipeFileData.TryGetValue(importDataItem, out var recipeFileData) && recipeFileData.ArrayIndex == 0);

        private void ResolveCircularIdDependency(IImportDataItemLight importDataItem, IDataItem newDataItem)
        {
            // Uses the first group that maps the item, and First throws if none does.
            var firedRecipeFileData = this.recipeArrays.First(x => x.ArrayItemToRecipeFileData.ContainsKey(importDataItem));
            firedRecipeFileData.FirstDataItem = newDataItem;
        }

        private readonly List<RecipeArray> recipeArrays = new List<RecipeArray>();

        private class RecipeArray
        {
            public ArrayItemRecipeFileData[] Array { get; set; }

            public Dictionary<IImportDataItemLight, ArrayItemRecipeFileData> ArrayItemToRecipeFileData { get; set; }

            /// <summary>
            /// Null until the group's index 0 element is updated.
            /// </summary>
            public IDataItem FirstDataItem { get; set; }
        }
    }
}
