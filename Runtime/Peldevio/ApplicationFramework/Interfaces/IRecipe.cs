/*
 * Describes a recipe held in a DataTable, with a table name, a list of fields and recipe items
 * that carry the values. LoadRecipe and SaveRecipe each take the name of a recipe field. Schema
 * and data version numbers, together with events for table name changes, column type changes and
 * loads, let other code follow changes.
 */
using System.Collections.Generic;
using System.Data;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRecipe
    {
        System.Guid Guid { get; set; }
        string Name { get; set; }
        string TableName { get; set; }
        List<string> ColumnNames { get; }
        /// <summary>
        /// ColumnNames is read-only, while FieldNames can be replaced as a whole.
        /// </summary>
        List<string> FieldNames { get; set; }
        string LoadedRecipeField { get; }
        IRecipeItems RecipeItems { get; }
        DataTable DataTable { get; }
        long SchemaVersion { get; set; }
        long DataVersion { get; set; }

        IEnumerable<IStorageColumnType> StorageColumnTypes { get; }
        bool Online { get; set; }

        event System.EventHandler TableNameChanged;
        event System.EventHandler<LoadedRecipeEventArgs> LoadedRecipe;
        event System.EventHandler ColumnDataTypeChanged;

        void LoadRecipe(string recipeFieldName);
        void SaveRecipe(string recipeFieldName);
        int GetNextVisualSortOrder();
        /// <summary>
        /// A column's data type is changed by column name, using the same BEDATATYPE that
        /// RenameRecipeFieldsColumn takes.
        /// </summary>
        void ChangeColumnDataType(string columnName, BEDATATYPE dataType);
        void AddFieldName(string fieldName, bool addToRecipeItems);
        void SetFieldName(int rowIndex, string name);
        void RenameRecipeFieldsColumn(string oldColumnName, string newColumnName, BEDATATYPE recipeDataType);
        void DeleteRuntimeData(string recipeTitleName);

        /// <summary>
        /// Unlike the other runtime data methods, which return void, SetNewRuntimeData returns a
        /// bool for the item and recipe title it targets.
        /// </summary>
        bool SetNewRuntimeData(string recipeItemName, string recipeTitleName, object runtimeData);
        void UpdateDataRowWithRuntimeData(DataRow row, string recipeTitleName);


        void RefreshAfterImport();
    }
}
