using System.Data.SqlServerCe;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Creates a database save strategy for list based data
    /// </summary>
    public interface IDatabaseListItemCollection
    {
        /// <summary>
        /// Gets or sets the minimum items to save.  This ensures these items are not deleted
        /// </summary>
        /// <value>The minimum items to save.</value>
        int MinimumItemsToSave { get; set; }
    }
}
