/*
 * Holds reflection data for one persisted property: either a scalar column whose key, index and
 * auto-increment settings come from a StoragePersistAttribute, or a collection of child items with
 * all those settings off.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
namespace Storage.Common
{
	public sealed class PersistentPropertyInfo
	{
		private readonly PropertyInfo propertyInfo;
		private readonly bool isPrimaryKey;
		private readonly bool isCollection;
		private readonly bool isAutoIncrement;
		private readonly IndexDirection indexDirection;

		public PropertyInfo PropertyInfo
		{
			get
			{
				return this.propertyInfo;
			}
		}
		public bool IsPrimaryKey
		{
			get
			{
				return this.isPrimaryKey;
			}
		}

		public bool IsCollection
		{
			get
			{
				return this.isCollection;
			}
		}


		public bool IsAutoIncremented
		{
			get
			{
				return this.isAutoIncrement;
			}
		}

		public IndexDirection Index
		{
			get
			{
				return this.indexDirection;
			}
		}
		/// <summary>
		/// Marks a scalar property; a null attribute leaves primary key and auto-increment false
		/// and the index at the IndexDirection default value.
		/// </summary>
		public PersistentPropertyInfo(PropertyInfo propertyInfo, StoragePersistAttribute spa)
		{
			this.propertyInfo = propertyInfo;
			this.isCollection = false;
			if (spa == null)
			{
				return;
			}
			this.isPrimaryKey = spa.PrimaryKey;
			this.indexDirection = spa.Indexed;
			this.isAutoIncrement = spa.AutoIncrement;
		}
		/// <summary>
		/// Marks a collection property, which the helper skips when building columns and descends
		/// into when counting.
		/// </summary>
		public PersistentPropertyInfo(PropertyInfo propertyInfo)
		{
			this.propertyInfo = propertyInfo;
			this.isAutoIncrement = false;
			this.isCollection = true;
			this.isPrimaryKey = false;
			this.indexDirection = IndexDirection.None;
		}
	}
}
