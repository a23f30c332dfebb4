using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A write queue data source that reads and writes asynchronously.
    /// </summary>
    public interface IWriteQueueDataSourceAsync : IWriteQueueDataSource
    {
        /// <summary>
        /// Reads the item from the controller: whether that succeeded, and the value as a double.
        /// </summary>
        Task<(bool, double)> ReadValueAsync(int cookie);

        Task<bool> SetValuesAsync(int[] cookies, object[] values);

        Task<bool> WriteValuesAsync(int[] cookies, object[] values);

        /// <summary>
        /// Sends what is queued.
        /// </summary>
        Task WriteQueueAsync();
    }
}
