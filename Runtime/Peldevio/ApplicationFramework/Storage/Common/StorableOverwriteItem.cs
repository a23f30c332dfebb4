/*
 * Wraps an existing storable item with an overwrite key and a flag. The table name and primary key
 * are forwarded to the wrapped item, so the wrapper can stand in wherever an IStorableItem is
 * expected. All members are explicit interface implementations, so they are reachable only through
 * IStorableItem or IStorableOverwriteItem.
 */
namespace Peldevio.ApplicationFramework.Storage.Common
{
    public sealed class StorableOverwriteItem : IStorableOverwriteItem, IStorableItem
    {
        public StorableOverwriteItem(IStorableItem storableItem, object overwriteKey, bool overwritePrimaryKey = false)
        {
            StorableItem = storableItem;
            OverwriteKey = overwriteKey;
            OverwritePrimaryKey = overwritePrimaryKey;
        }
        #region Properties

        /// <summary>
        /// Private setters mean the wrapped item, key and flag are fixed once the constructor has
        /// run.
        /// </summary>
        private IStorableItem StorableItem { get; set; }

        private object OverwriteKey { get; set; }

        private bool OverwritePrimaryKey { get; set; }

        string IStorableItem.TableName
        {
            get { return StorableItem.TableName; }
        }

        object IStorableItem.PrimaryKey
        {
            // The primary key still comes from the wrapped item; OverwriteKey is exposed
            // separately and does not replace it here.
            get { return StorableItem.PrimaryKey; }
        }

        IStorableItem IStorableOverwriteItem.StorableItem
        {
            get { return StorableItem; }
        }

        object IStorableOverwriteItem.OverwriteKey
        {
            get { return OverwriteKey; }
        }

        bool IStorableOverwriteItem.OverwritePrimaryKey
        {
            get { return OverwritePrimaryKey; }
        }

        #endregion
    }
}
