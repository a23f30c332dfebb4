/*
 * Groups recipe array items where the recipe file data itself is the array element, so no import
 * item mapping is kept. Groups are registered first, and then each element's address is updated
 * through the base helper. The index 0 element must go first, because its new data item becomes
 * the group's FirstDataItem, and the later elements are addressed from it.
 */
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources;
using Texts = Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays
{
    internal class IxDesignerRecipeArrayConverterHelper : RecipeArrayConverterHelperBase
    {
        public override void AddRecipeFileDataArray(IEnumerable<ArrayItemRecipeFileData> recipeFileDataArray)
        {
            var recipeArray = new RecipeArray
            {
                Array = recipeFileDataArray.ToArray()
            };
            this.recipeArrays.Add(recipeArray);
        }

        /// <summary>
        /// Any recipe file data counts, whether or not its group was registered.
        /// </summary>
        public override bool IsArrayItem(object element) 
            => element is ArrayItemRecipeFileData;

        public override (bool success, string errorDescription) UpdateRecipeArrayTagAddress(object recipeArrayElement, IDataItem newDataItem, IDataSourceContainer dataSourceContainer)
        {
            if (recipeArrayElement is not ArrayItemRecipeFileData recipeFileData)
            {
                // Other elements are not array items here and pass as success.
                return (true, null);
            }

            if (IsFirstArrayItem(recipeFileData))
            {
                this.ResolveCircularIdDependency(recipeFileData, newDataItem);
            }

            // First throws if no registered group contains the data. The assert fails if the
            // group's index 0 element was not updated earlier.
            var outDataItem = recipeArrays.First(x => x.Array.Contains(recipeFileData)).FirstDataItem;
            Assert.IsNotNull(outDataItem, Texts.TextsIdeException.Tools_Recipe_ErrorUpdateRecipeConversionTagAddressesFail_SettingTagDataItemIdFailed);

            return UpdateArrayTagAddressPart(newDataItem, outDataItem, dataSourceContainer, recipeFileData);
        }

        /// <summary>
        /// Here the index alone decides, with no group lookup, unlike the import helper.
        /// </summary>
        private static bool IsFirstArrayItem(ArrayItemRecipeFileData recipeFileData)
            => recipeFileData.ArrayIndex == 0;

        private void ResolveCircularIdDependency(ArrayItemRecipeFileData recipeFileData, IDataItem newDataItem)
        {
            var firedRecipeFileData = this.recipeArrays.First(x => x.Array.Contains(recipeFileData));
            firedRecipeFileData.FirstDataItem = newDataItem;
        }

        private readonly List<RecipeArray> recipeArrays = new List<RecipeArray>();

        private class RecipeArray
        {
            public ArrayItemRecipeFileData[] Array { get; set; }

            public IDataItem FirstDataItem { get; set; }
        }
    }
}
