/*
 * Wraps a storable item together with an overwrite key and a flag saying whether the primary key
 * is to be overwritten; table name and primary key pass straight through to the wrapped item.
 */
namespace Storage.Common
{
	public sealed class StorableOverwriteItem : IStorableOverwriteItem, IStorableItem
	{
		private readonly IStorableItem storableItem;
		private readonly object overwriteKey;
		private readonly bool overwritePrimaryKey;
		/// <summary>
		/// Members are implemented explicitly, so they are reachable only through IStorableItem or
		/// IStorableOverwriteItem references.
		/// </summary>
		string IStorableItem.TableName
		{
			get
			{
				return this.StorableItem.TableName;
			}
		}

		object IStorableItem.PrimaryKey
		{
			get
			{
				return this.StorableItem.PrimaryKey;
			}
		}

		IStorableItem IStorableOverwriteItem.StorableItem
		{
			get
			{
				return this.StorableItem;
			}
		}

		object IStorableOverwriteItem.OverwriteKey
		{
			get
			{
				return this.OverwriteKey;
			}
		}

		bool IStorableOverwriteItem.OverwritePrimaryKey
		{
			get
			{
				return this.OverwritePrimaryKey;
			}
		}
		/// <summary>
		/// The flag defaults to false when omitted.
		/// </summary>
		public StorableOverwriteItem(IStorableItem storableItem, object overwriteKey, bool overwritePrimaryKey = false)
		{
			this.storableItem = storableItem;
			this.overwritePrimaryKey = overwritePrimaryKey;
			this.overwriteKey = overwriteKey;
		}
		private IStorableItem StorableItem
		{
			get
			{
				return this.storableItem;
			}
		}
		private object OverwriteKey
		{
			get
			{
				return this.overwriteKey;
			}
		}
		private bool OverwritePrimaryKey
		{
			get
			{
				return this.overwritePrimaryKey;
			}
		}
	}
}
