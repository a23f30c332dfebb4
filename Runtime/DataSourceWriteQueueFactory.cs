/*
 * Chooses the write queue for a data source: a source that also implements
 * IWriteQueueDataSourceAsync gets the async queue, and any other source gets the synchronous
 * DataSourceWriteQueue.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient;

internal static class DataSourceWriteQueueFactory
{
    internal static IDataSourceWriteQueue CreateDataSourceWriteQueue(IWriteQueueDataSource dataSource)
    {
        var dataSourceAsync = dataSource as IWriteQueueDataSourceAsync;
        if (dataSourceAsync != null)
        {
            return new DataSourceAsyncWriteQueue(dataSourceAsync);
        }

        return new DataSourceWriteQueue(dataSource);
    }
}
