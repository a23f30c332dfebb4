using Peldevio.ApplicationFramework.Storage.Common;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
	/// <summary>
	/// This is a serializable class that stores Field name and Alias name
	/// Properties encapsulate the fields.
	/// </summary>
	public class RecipeFieldInfo : IStorableItem
	{
		#region Member Variables

		private string fieldName;
		private List<RecipeItemInfo> fieldValues;
		private readonly string tableName;

		#endregion


		#region Constructors

		public RecipeFieldInfo(string tableName, string fieldName)
		{
			this.tableName = tableName;
			this.FieldName = fieldName;
		}

		#endregion

		#region Properties
		/// <summary>
		/// Is updated version of Alias
		/// </summary>
		[StoragePersist(true)]
		public string FieldName
		{
			get { return fieldName; }
			set { fieldName = value; }
		}

		[StorageCollectionPersist]
		public List<RecipeItemInfo> FieldValues
		{
			get { return fieldValues; }
			set { fieldValues = value; }
		}

		#endregion

		#region From Interface IStorableItem

		public string TableName
		{
			get { return this.tableName; }
		}

		public object PrimaryKey
		{
			get { return this.FieldName; }
		}

		#endregion

	}
}
