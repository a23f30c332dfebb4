/*
 * Wraps one named value as a recipe item that the storage layer can persist. The constructor's
 * column name becomes the storage table name. The value is kept in RuntimeData, the property
 * marked with StoragePersist, and IRecipeItem.Value reads and writes that same field. No primary
 * key is supplied, since IStorableItem.PrimaryKey always returns null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    public class TemporaryRecipeItem : IRecipeItem, IStorableItem
    {
        /// <summary>
        /// Set once from the constructor's columnName and exposed only as IStorableItem.TableName.
        /// </summary>
        private readonly string _dbTableName;
        private object _value;

        public TemporaryRecipeItem(string columnName, object value)
        {
            _dbTableName = columnName;
            RuntimeData = value;
        }

        
        private string TableName => _dbTableName;
        
        /// <summary>
        /// The value the StoragePersist attribute marks for storage. The setter stores whatever it
        /// gets, including null, with no type check.
        /// </summary>
        [StoragePersist]
        private object RuntimeData
        {
            get { return _value; }
            set
            {
                _value = value;
            }
        }

        object IRecipeItem.Value { get { return RuntimeData; } set { RuntimeData = value; } }
        string IStorableItem.TableName
        {
            get
            {
                return TableName;
            }
        }
        /// <summary>
        /// Returns null on every read, so the item offers no key to identify it in its table.
        /// </summary>
        object IStorableItem.PrimaryKey
        {
            get
            {
                return null;
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Empty, because the item holds only a string and an object reference.
        /// </summary>
        void IDisposable.Dispose()
        { }
        #endregion

        #region not implemented

        /// <summary>
        /// Recipe and Name always read as null, and their setters discard the assigned value.
        /// </summary>
        IRecipe IRecipeItem.Recipe { get { return null; } set { } }
        string IRecipeItem.Name { get { return null; } set { } }
        /// <summary>
        /// Handlers are neither stored nor called, so subscribers never receive PropertyChanged,
        /// even when Value is set.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged { add { } remove { } }
        string IRecipeItem.ColumnName { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        IBasicTag IRecipeItem.DataItem => throw new NotImplementedException();
        string IRecipeItem.DataConnection { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        BEDATATYPE IRecipeItem.DataType => throw new NotImplementedException();
        bool IRecipeItem.UseInternalValue { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        int IRecipeItem.VisualSortOrder { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        IList<IRecipeDataItem> IRecipeItem.GetRecipeDataItems()
        {
            throw new NotImplementedException();
        }

        void IRecipeItem.SetRecipeDataItems(IEnumerable<IRecipeDataItem> a, bool b)
        {
            throw new NotImplementedException();
        }

        void IRecipeItem.SetRuntimeData(string a, object b)
        {
            throw new NotImplementedException();
        }

        public void SetRuntimeData(string recipeTitleName, object runtimeData, BEDATATYPE type)
        {
            throw new NotImplementedException();
        }

        object IRecipeItem.GetRuntimeData(string a)
        {
            throw new NotImplementedException();
        }

        void IRecipeItem.RenameRuntimeData(string a, string b)
        {
            throw new NotImplementedException();
        }

        event EventHandler IComponent.Disposed { add => throw new NotImplementedException(); remove => throw new NotImplementedException(); }

        ISite IComponent.Site { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        object ICloneable.Clone()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
