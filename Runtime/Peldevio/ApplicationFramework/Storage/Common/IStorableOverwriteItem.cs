using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Storage.Common
{
    /// <summary>
    /// Represents the interface needed to overwrite an uninitialized storage table row.
    /// </summary>
    public interface IStorableOverwriteItem : IStorableItem
    {
        #region Properties

        /// <summary>
        /// Gets the object overwriting the existing row.
        /// </summary>
        IStorableItem StorableItem { get; }

        /// <summary>
        /// Gets the value of the column used to overwrite a row.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        object OverwriteKey { get; }

        /// <summary>
        /// Gets a value indicating whether to overwrite the primary key.
        /// </summary>
        bool OverwritePrimaryKey { get; }
        #endregion
    }
}
