/*
 * Contract for handling array items during recipe conversion: it collects array recipe file data,
 * maps imported items onto it and recognizes array items. It also updates their tag addresses
 * against a data item and a data source container, reporting failure as a false flag with an error
 * description.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;

namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays
{
    public interface IRecipeArrayConverterHelper
    {
        void AddRecipeFileDataArray(IEnumerable<ArrayItemRecipeFileData> recipeFileData);
        void MapArrayItemToRecipeFileData(IImportDataItemLight importDataItemLight, ArrayItemRecipeFileData arrayItemRecipeFileData);
        bool IsArrayItem(object arrayItem);
        (bool success, string errorDescription) UpdateRecipeArrayTagAddress(object arrayItem, IDataItem dataItem, IDataSourceContainer dataSourceContainer);
    }
}
