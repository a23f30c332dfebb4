/*
 * Turns import records into global data items, each holding data items created on controllers.
 * CreateDataItemsFromDataItemInfo goes through the records and skips those that modify existing
 * items. For each other record it copies the record's settings onto the record's prepared global
 * data item, then creates one data item per non-empty address through the OPC client service. A
 * record that throws is dropped from the result and described in the returned message list. The
 * service is looked up from the service container on every use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    public class DataItemImportExportHelper
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DataItemImportExportHelper));

        /// <summary>
        /// Resolved from the service container on each access, not cached.
        /// </summary>
        private static IOpcClientServiceIde OpcClientServiceIde => ServiceContainerCF.GetServiceSafe<IOpcClientServiceIde>();

        public static DataItemImportInfo CreateDataItemImportInfo(IGlobalDataItem globalDataItem, IDataItem dataItem)
        {
            // Key 0 matters: GetDataSourceContainerForAddress uses the dictionary keys as indexes
            // into the service's controller list.
            var dataItems = new Dictionary<int, IDataItem> { { 0, dataItem } };
            return CreateDataItemImportInfo(globalDataItem, dataItems);
        }

        public static DataItemImportInfo CreateDataItemImportInfo(IGlobalDataItem globalDataItem, IDictionary<int, IDataItem> dataItems)
        {
            return new DataItemImportInfo(globalDataItem, dataItems);
        }

        /// <summary>
        /// Returns the created global data items plus readable messages for the records that
        /// failed.
        /// </summary>
        public static (IList<IDataItemBase> dataItems, IList<string> invalidDataItems) CreateDataItemsFromDataItemInfo(IList<DataItemImportInfo> dataItemImportInfos, Dictionary<string, IList<IDataItemBase>> controllerItems, IControllerBase controllerBase)
        {
            IList<IDataItemBase> dataItems = new List<IDataItemBase>();
            IList<string> invalidDataItems = new List<string>();

            foreach (var dataItemImportInfo in dataItemImportInfos)
            {
                // Records marked as modifying an existing item are neither added nor reported
                // here.
                if (IsModifyingExistingItem(dataItemImportInfo))
                {
                    continue;
                }

                var globalDataItem = CreateNewGlobalDateItem(dataItemImportInfo);
                // Added before its data items are built, so on failure the item just added is the
                // last entry and can be removed in the catch block.
                dataItems.Add(globalDataItem);
                try
                {
                    CreateDataItemsInGlobalDataItem(controllerBase, dataItemImportInfo, globalDataItem, controllerItems, true);
                }
                catch (Exception e)
                {
                    invalidDataItems.Add(string.Format(TextsIde.InvalidTagImportItemRemoved, e.Message, globalDataItem.DisplayName));

                    logger.Error($"Error while import the data item {globalDataItem.DisplayName}", e);
                    // The global data item is dropped from the result, but the exception message
                    // stays in invalidDataItems.
                    dataItems.Remove(dataItems.Last());
                }
            }

            return (dataItems, invalidDataItems);
        }

        /// <summary>
        /// Clears every sub item of its current data items, removing each from its owning
        /// controller, then adds one data item per non-empty address to sub item 0. fromController
        /// is true when controllerBase is not an IDataSourceContainer, including when it is null.
        /// </summary>
        public static void CreateDataItemsInGlobalDataItem(IControllerBase controllerBase, DataItemImportInfo dataItemImportInfo, GlobalDataItem globalDataItem, Dictionary<string, IList<IDataItemBase>> controllerItems, bool resetGlobalDataItemsDataType)
        {
            var dataSourceContainer = controllerBase as IDataSourceContainer;
            bool fromController = dataSourceContainer == null;
            foreach (GlobalDataSubItem globalDataSubItem in globalDataItem.GlobalDataSubItems)
            {
                if (globalDataSubItem.DataItems.Count > 0)
                {
                    foreach (var dataItem in globalDataSubItem.DataItems)
                    {
                        ((IControllerBase)dataItem.DataSourceContainer).RemoveDataItem(dataItem);
                    }
                    globalDataSubItem.DataItems.Clear();

                    var globalDataItemLogic = new DataItemLogic();
                    // The flag decides whether the global item's data type is reset once its items
                    // are removed.
                    globalDataItemLogic.ItemRemovedFromGlobalDataItem(globalDataItem, resetGlobalDataItemsDataType);
                }
            }

            for (int i = 0; i < dataItemImportInfo.Addresses.Count; i++)
            {
                var address = dataItemImportInfo.Addresses[i];

                if (!string.IsNullOrEmpty(address))
                {
                    if (address.Length <= 0 && !controllerItems.ContainsKey(dataItemImportInfo.Name))
                    {
                        continue;
                    }

                    // With several addresses, or no usable container passed in, the container
                    // comes from the address index. An address whose index maps to no controller
                    // is skipped without a log entry.
                    if (fromController || dataItemImportInfo.Addresses.Count > 1)
                    {
                        dataSourceContainer = GetDataSourceContainerForAddress(dataItemImportInfo, i);
                        if (dataSourceContainer == null)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        dataSourceContainer = controllerBase as IDataSourceContainer;
                    }

                    // A null result means the service created no compatible data item for this
                    // address and container, so the address is only logged.
                    var dataItem = AddDataItemFromImport(dataSourceContainer, dataItemImportInfo, address, fromController);
                    if (dataItem != null)
                    {
                        // Every new data item goes into the first sub item, whichever controller
                        // it belongs to.
                        globalDataItem[0].AddDataItem(dataItem);
                    }
                    else
                    {
                        logger.ErrorFormat("Address {0} ignored because it is not compatible with the driver of the selected target controller!", address);
                    }
                }
            }
        }

        /// <summary>
        /// True only for the two ModifyExisting actions. Records that are not IImportMergeInfo, and
        /// New records, count as new.
        /// </summary>
        public static bool IsModifyingExistingItem(DataItemImportInfo dataItemImportInfo)
        {
            var mergeInfo = dataItemImportInfo as IImportMergeInfo;
            if (mergeInfo == null)
            {
                return false;
            }

            if (mergeInfo.MergeAction != MergeAction.New)
            {
                return mergeInfo.MergeAction == MergeAction.ModifyExisting || mergeInfo.MergeAction == MergeAction.ModifyExistingAndOverwriteType;
            }

            return false;
        }

        private static GlobalDataItem CreateNewGlobalDateItem(DataItemImportInfo dataItemImportInfo)
        {
            // Uses the object the record already holds, so sub item 0 is emptied first to start
            // without data items from an earlier run.
            GlobalDataItem globalDataItem = dataItemImportInfo.NewGlobalDataItem;

            if (globalDataItem[0].DataItems.Count > 0)
            {
                globalDataItem[0].DataItems.Clear();
            }

            globalDataItem.AccessRight = dataItemImportInfo.AccessRight;
            globalDataItem.DataType = dataItemImportInfo.DataType;
            globalDataItem.GlobalDataType = dataItemImportInfo.GlobalDataType;
            globalDataItem.Description = dataItemImportInfo.Description;
            globalDataItem.Gain = dataItemImportInfo.Gain;
            globalDataItem.IndexRegisterNumber = dataItemImportInfo.IndexRegisterNumber;
            globalDataItem.LogToAuditTrail = dataItemImportInfo.LogToAuditTrail;
            globalDataItem.Name = dataItemImportInfo.Name;
            globalDataItem.Offset = dataItemImportInfo.Offset;
            globalDataItem.Size = dataItemImportInfo.Size;
            globalDataItem.ArraySize = dataItemImportInfo.ArraySize;
            // Matched by name among the global controller's poll groups; null when none matches.
            globalDataItem.PollGroup = OpcClientServiceIde.GlobalController.PollGroups.Where(p => p.Name == dataItemImportInfo.PollGroupName).FirstOrDefault();
            globalDataItem.AlwaysActive = dataItemImportInfo.AlwaysActive;
            globalDataItem.InitialValue = dataItemImportInfo.InitialValue;
            globalDataItem.IsPublic = dataItemImportInfo.IsPublic;
            globalDataItem.ReadExpression = dataItemImportInfo.ReadExpression;
            globalDataItem.WriteExpression = dataItemImportInfo.WriteExpression;
            return globalDataItem;
        }

        private static IDataSourceContainer GetDataSourceContainerForAddress(DataItemImportInfo dataItemImportInfo, int messageItemIndex)
        {
            // With one key, that key is used for every address. With keys {0, 2}, index 1 gives
            // key 2 and so Controllers[2]. If the index is past the last key, ElementAt throws,
            // and the caller's catch turns that into an invalid item message.
            var controllerItemIndex = Enumerable.Count(dataItemImportInfo.DataItems.Keys) > 1 ? Enumerable.ElementAt(dataItemImportInfo.DataItems.Keys, messageItemIndex) : Enumerable.ElementAt(dataItemImportInfo.DataItems.Keys, 0);

            // The key is treated as a position in Controllers; a key beyond the list gives null.
            if (Enumerable.Count(OpcClientServiceIde.Controllers) > controllerItemIndex)
            {
                return OpcClientServiceIde.Controllers[controllerItemIndex];
            }

            return null;
        }

        private static IDataItem AddDataItemFromImport(IDataSourceContainer dataSourceContainer, DataItemImportInfo dataItemImportInfo, string address, bool fromController)
        {
            // Created with an empty name. The `as` cast yields null when the service returns no
            // IDataItem.
            var dataItem = OpcClientServiceIde.AddNewDataItem(string.Empty, address, (IControllerBase)dataSourceContainer, dataItemImportInfo.LogToAuditTrail, dataItemImportInfo.Offset, dataItemImportInfo.Gain, dataItemImportInfo.DataType, dataItemImportInfo.Size) as IDataItem;

            if (dataItem != null)
            {
                // The service may choose a different type for the address, so the imported type is
                // applied afterwards.
                if (dataItem.DataType != dataItemImportInfo.DataType)
                {
                    dataItem.DataType = dataItemImportInfo.DataType;
                }
            }

            return dataItem;
        }
    }
}
