/*
 * Keeps a list of IDataItem entries owned by a component, refusing items that have no ItemID and
 * giving each accepted item the owner as its data source container. Refusals are logged and
 * counted on that container.
 */
using System;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public class DataItems : DataItemsBase<IDataItem>, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DataItems));
        IDataSourceContainer container;
        public DataItems(System.ComponentModel.IComponent owner) : base(owner, typeof(DataItem))
        {
        }

        /// <summary>
        /// Caches the owner cast on first success; while the owner is not an IDataSourceContainer
        /// the result stays null and the cast is retried on each access.
        /// </summary>
        protected IDataSourceContainer DataSourceContainer => container ?? (container = Owner as IDataSourceContainer);
        protected override void InsertItem(int index, IDataItem item)
        {
            if (string.IsNullOrEmpty(item.ItemID))
            {
                if (DataSourceContainer != null)
                {
                    log.ErrorFormat("The tag {0} is not part of the {1} dataserver and therefore is unavailable in the project.", item.Name, DataSourceContainer.Name);
                    DataSourceContainer.NotConnectedDataItemsDropped += 1;
                }
                // When there is no container, an item without an ItemID is dropped with no log
                // entry and no count.
                return;
            }

            base.InsertItem(index, item);
        }
        protected override void SetController(IDataItem item)
        {
            item.DataSourceContainer = DataSourceContainer;
        }

        protected virtual void Dispose()
        {
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }
    }
}
