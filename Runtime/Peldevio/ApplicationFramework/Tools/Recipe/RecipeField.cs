/*
 * RecipeField holds one recipe row: a table name, a field name that serves as its primary key, and
 * a collection of recipe items. Create reads every row of a data reader and builds one RecipeField
 * per row, turning each column other than "FieldName" into an item. Property setters raise change
 * notifications through a shared helper only when the value actually changes. Values flattens the
 * name and item values into an array for storage, and disposing the field disposes each item.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Storage.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

using Peldevio.ApplicationFramework.PropertyChangeHelpers;


namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    using Resources = RecipeFieldResources;

	/// <summary>
	/// This is a serializable class that stores Field name and Alias name
	/// Properties encapsulate the fields.
	/// Also implements INotifyPropertyChanged
	/// </summary>
    public class RecipeField : IStorableItem, INotifyPropertyChanged, IDisposable
    {
        #region Member Variables

        private RecipeItems fieldValues;
        private string tableName;
        private string fieldName;
        private readonly NotifyPropertyChangedHelperCF propertyChange;

        #endregion

        #region Constructors

        private RecipeField()
        {
            // Every public constructor chains here, so the helper exists before any setter raises
            // a notification.
            propertyChange = new NotifyPropertyChangedHelperCF(this);
        }

        public RecipeField(string tableName) : this(tableName, string.Empty)
        {
        }

        public RecipeField(string tableName, string fieldName) : this()
        {
            FieldName = fieldName;
            TableName = tableName;
        }

        public RecipeField(string tableName, string fieldName, RecipeItems fieldValues) : this(tableName, fieldName)
        {
            FieldValues = fieldValues;
        }

        #endregion

        #region Properties

        public string TableName
        {
            get { return tableName; }
            set
            {
                if (tableName == value)
                { return; }
                tableName = value;
                // TableName and FieldName both notify under the same Resources.VALUES name.
                propertyChange.FirePropertyChanged(Resources.VALUES);
            }
        }

        /// <summary>
        /// Is updated version of Alias
        /// </summary>
        [StoragePersist(true)]
        public string FieldName
        {
            get { return fieldName; }
            set
            {
                if (fieldName == value)
                { return; }
                fieldName = value;
                propertyChange.FirePropertyChanged(Resources.VALUES);
            }
        }

        protected virtual object PrimaryKey
        {
            // Virtual, so a subclass can key storage on something other than the field name.
            get { return FieldName; }
        }

        [StorageCollectionPersist]
        public RecipeItems FieldValues
        {
            get { return fieldValues; }
            set
            {
                // Comparison is by reference: assigning a different collection with equal contents
                // still notifies, while reassigning the same instance does not.
                if (ReferenceEquals(fieldValues, value))
                { return; }
                fieldValues = value;
                propertyChange.FirePropertyChanged(Resources.RECIPE_ITEM_VALUES);
            }
        }

        /// <summary>
        /// Returns Storable Values in an array
        /// </summary>
        public object[] Values
        {
            get
            {
                // The field name always comes first, then item values in collection order; for
                // example "Speed" with items 10 and 20 gives ["Speed", 10, 20], and with null
                // FieldValues just ["Speed"].
                var list = new List<object>();
                list.Add(fieldName);
                if (fieldValues != null)
                {foreach (IRecipeItem @field in fieldValues){list.Add(@field.Value);}}
                return list.ToArray();
            }
        }

        #endregion

        protected virtual void Dispose()
        {
            if (FieldValues is null)
            {return;}
            // The cast requires every item to implement IDisposable; otherwise it throws
            // InvalidCastException.
            foreach (IRecipeItem item in FieldValues)
            {((IDisposable)item).Dispose();}
        }

        #region From Interface IStorableItem

	    string IStorableItem.TableName
	    {
		    [System.Diagnostics.DebuggerStepThrough] get => this.TableName;
	    }

	    object IStorableItem.PrimaryKey
	    {
		    [System.Diagnostics.DebuggerStepThrough] get => this.PrimaryKey;
	    }

        // Public event which we fire
	    event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged {
		    // Subscriptions are kept by the helper, which is what the setters fire through.
		    add => this.propertyChange.PropertyChanged += value;
		    remove => this.propertyChange.PropertyChanged -= value;
	    }

        void IDisposable.Dispose()
        {
            // Delegates to the protected virtual Dispose so subclasses can extend cleanup.
            this.Dispose();
        }

        #endregion

        public static IEnumerable<RecipeField> Create(IDataReader reader, string tableName)
        {
            string[] readerColumns = new string[reader.FieldCount];
            IList<RecipeField> fieldList = new List<RecipeField>();
            int i;

            for (i = 0; i < readerColumns.Length; i++)
            {
                // Column names are read once, before any row, and reused for every row.
                readerColumns[i] = reader.GetName(i);
            }

            while (reader.Read())
            {
                RecipeItems items = new RecipeItems(null);
                object[] values = new object[reader.FieldCount];

                reader.GetValues(values);
                for (i = 0; i < readerColumns.Length; i++)
                {
                    var columnName = readerColumns[i];
                    // Exact, case-sensitive match; for columns FieldName, Min and Max, each row
                    // gets items Min and Max, while FieldName becomes the field's name.
                    if (!columnName.Equals("FieldName"))
                    {
                        var fieldValue = new RecipeItem { ColumnName = columnName, Value = values[i] };
                        items.Add(fieldValue);
                    }
                }
                fieldList.Add(
                    new RecipeField
                    {
                        TableName = tableName,
                        FieldName = (string)reader["FieldName"],
                        FieldValues = items
                    });
            }
            // The list is fully built before returning, so the reader has been read to its end.
            return fieldList;
        }
    }
}
