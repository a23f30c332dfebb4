/*
 * A recipe item is a cloneable component that raises property change notifications. It ties a
 * column name, a tag and a value to its owning IRecipe, and it keeps runtime values per recipe
 * title.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRecipeItem : IComponent, System.ICloneable, INotifyPropertyChanged
    {
        string ColumnName { get; set; }
        IBasicTag DataItem { get; }
        string Name { get; set; }
        string DataConnection { get; set; }
        IRecipe Recipe { get; set; }
        object Value { get; set; }
        BEDATATYPE DataType { get; }
        bool UseInternalValue { get; set; }
        int VisualSortOrder { get; set; }

        IList<IRecipeDataItem> GetRecipeDataItems();
        /// <summary>
        /// makeCopies decides whether the given items themselves or copies of them are kept.
        /// </summary>
        void SetRecipeDataItems(IEnumerable<IRecipeDataItem> recipeDataItems, bool makeCopies);
        void SetRuntimeData(string recipeTitleName, object runtimeData);
        object GetRuntimeData(string recipeTitleName);
        void RenameRuntimeData(string oldRecipeTitleName, string newRecipeTitleName);

        /// <summary>
        /// This overload also takes the data type of the value.
        /// </summary>
        void SetRuntimeData(string recipeTitleName, object value, BEDATATYPE dataType);
    }
}
