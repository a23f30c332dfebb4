/*
 * Runs batches on data source containers: controllers are registered, then batches are started and
 * committed, synchronously or asynchronously, for one controller or many.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces.Tag;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IBatchService
    {
        void RegisterController(IDataSourceContainer controller);
        void RegisterControllers(IEnumerable<IDataSourceContainer> controllers);

        void BatchStart(IDataSourceContainer controller);
        void BatchCommit(IDataSourceContainer controller);
        void BatchAsyncCommit (IDataSourceContainer controller);

        void BatchStart(IEnumerable<IDataSourceContainer> controllers);
        void BatchCommit(IEnumerable<IDataSourceContainer> controllers);
        void BatchAsyncCommit(IEnumerable<IDataSourceContainer> controllers);

        /// <summary>
        /// Finds the containers that the given connectable tags use; the second method narrows the
        /// result to writable ones.
        /// </summary>
        IEnumerable<IDataSourceContainer> GetControllersInUse(IEnumerable<IConnectableTag> connectableTags);
        IEnumerable<IDataSourceContainer> GetWritableControllersInUse(IEnumerable<IConnectableTag> connectableTags);
    }
}
