/*
 * Holds one recipe column name with its value as a storable item; only Value is marked with
 * StoragePersist, the column name is returned again as TableName, and PrimaryKey is always null.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    public class RecipeItemInfo : IStorableItem
    {
        private string _tagName;

        private object _value;

        public string ColumnName
        {
            get { return _tagName; }
            set { _tagName = value; }
        }

        [StoragePersist]
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public string TableName { get { return ColumnName; } }

        public object PrimaryKey { get { return null; } }
    }
}
