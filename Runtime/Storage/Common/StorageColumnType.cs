/*
 * Describes one table column by name, type, primary key, auto-increment and index direction,
 * keeping the type as its full name string and turning it back into a Type only when DataType is
 * read.
 */
using System.ComponentModel;
namespace Storage.Common
{
	public sealed class StorageColumnType : IStorageColumnType
	{
		private string name;
		private string typeName;
		private bool isPrimaryKey;
		private bool isAutoIncrement;
		private IndexDirection indexDirection;
		/// <summary>
		/// Leaves every field at its default; the public setters fill them in afterwards.
		/// </summary>
		public StorageColumnType()
		{
		}
		public StorageColumnType(string name, System.Type type, bool isPrimaryKey = false, bool isAutoIncrement = false, IndexDirection indexDirection = IndexDirection.None)
		{
			this.Name = name;
			this.IndexDirection = indexDirection;
			this.DataType = type;
			this.IsPrimaryKey = isPrimaryKey;
			this.IsAutoIncrement = isAutoIncrement;
		}
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public string TypeName
		{
			get
			{
				return this.typeName;
			}
			set
			{
				this.typeName = value;
			}
		}

		/// <summary>
		/// DefaultValue is metadata for designers and serializers and does not set the field, which
		/// starts false anyway.
		/// </summary>
		[DefaultValue(false)]
		public bool IsPrimaryKey
		{
			get
			{
				return this.isPrimaryKey;
			}
			set
			{
				this.isPrimaryKey = value;
			}
		}
		[DefaultValue(false)]
		public bool IsAutoIncrement
		{
			get
			{
				return this.isAutoIncrement;
			}
			set
			{
				this.isAutoIncrement = value;
			}
		}
		[DefaultValue(IndexDirection.None)]
		public IndexDirection IndexDirection
		{
			get
			{
				return this.indexDirection;
			}
			set
			{
				this.indexDirection = value;
			}
		}

		private System.Type DataType
		{
			get
			{
				// Type.GetType with a name lacking the assembly searches only the calling assembly
				// and the core library, returning null when the type is not found there.
				return System.Type.GetType(this.TypeName);
			}
			set
			{
				this.TypeName = value.FullName;
			}
		}
        System.Type IStorageColumnType.DataType
        {
            get
            {
                return this.DataType;
            }
            set
            {
                this.DataType = value;
            }
        }
    }
}
