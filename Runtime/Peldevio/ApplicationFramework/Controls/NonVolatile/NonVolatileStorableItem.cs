using System.Collections.Generic;
using System.Data;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Database;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Controls.NonVolatile
{
	/// <summary>IStorableItem implementation for IStorableItem storage</summary>
	public class NonVolatileStorableItem : INonVolatileStorableItem, IStorableItem
	{
		/// <summary>Column name for Tag</summary>
		public const string TagColumnName = "Tag";

		/// <summary>Column name for Type</summary>
		public const string TypeColumnName = "Type";

		/// <summary>Column name for Value</summary>
		public const string ValueColumnName = "Value";

		public const string StorageTableName = "NonVolatileStorageTable";

		/// <summary>NonVolatileStorableItem - constructor to create new item</summary>
		/// <param name="nonVolatileStorableItem">a NonVolatileStorableItem</param>		
		public NonVolatileStorableItem(INonVolatileStorableItem nonVolatileStorableItem) : this(nonVolatileStorableItem.DataItem, nonVolatileStorableItem.DataTypeName, nonVolatileStorableItem.Value)
		{
		}

		/// <summary>Nonvolatile Storable Item - constructor to create new item</summary>
		/// <param name="dataItem">Data item name</param>		
		/// <param name="dataTypeName">Datatype name</param>
		/// <param name="value">the new value to save as string</param>
		public NonVolatileStorableItem(string dataItem, string dataTypeName, string value)
		{
			Tag = dataItem;
			Type = dataTypeName;
			Value = value;
		}

		/// <summary>The data tag name, primary key</summary>					
		[StoragePersist(true)]
		public string Tag { get; set; }

		/// <summary>Datatype of Data Item</summary>
		[StoragePersist]
		public string Type { get; set; }

		/// <summary>The Value</summary>
		[StoragePersist]
		public string Value { get; set; }

		/// <summary>Table name</summary>
		protected string TableName => StorageTableName;

		/// <summary>Primary key</summary>
		protected virtual object PrimaryKey => Tag;

		/// <summary>Create a collection of items from reader</summary>
		/// <param name="reader">Database reader with colum names as specified in ColumnName... constants</param>
		public static IEnumerable<INonVolatileStorableItem> Create(IDataReader reader)
		{
			int tagOrdinal = reader.GetOrdinal("Tag");
			int typeOrdinal = reader.GetOrdinal("Type");
			int valueOrdinal = reader.GetOrdinal("Value");

			List<INonVolatileStorableItem> retVal = new List<INonVolatileStorableItem>();

			while (reader.Read())
			{
				string tag = DBNullHelper.ToStr(reader[tagOrdinal]);
				string type = DBNullHelper.ToStr(reader[typeOrdinal]);
				string value = DBNullHelper.ToStr(reader[valueOrdinal]);
				retVal.Add(new NonVolatileStorableItem(tag, type, value));
			}
			return retVal;
		}

		#region IStorableItem Members

		string IStorableItem.TableName => TableName;

		object IStorableItem.PrimaryKey => PrimaryKey;
		#endregion

		#region INonVolatileStorableItem Members

		string INonVolatileStorableItem.DataItem
		{
			get { return Tag; }
			set { Tag = value; }
		}

		string INonVolatileStorableItem.DataTypeName
		{
			get { return Type; }
			set { Type = value; }
		}

		string INonVolatileStorableItem.Value
		{
			get { return Value; }
			set { Value = value; }
		}
		#endregion
	}
}
