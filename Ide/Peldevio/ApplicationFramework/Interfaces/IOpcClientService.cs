/*
 * Creates, finds and adds OPC data items for a controller, imports and exports its tags, and
 * raises BeginDataUpdate and EndDataUpdate events. TryAddDataItem returns a bool and hands the
 * item back through an out parameter.
 */
using System;
using System.Collections.Generic;
using Opc;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IOpcClientService : IOpcClientServiceCF
    {
        IDataItemBase CreateDataItem(IControllerBase controller);
        /// <summary>
        /// T must implement IDataItemBase and have a parameterless constructor.
        /// </summary>
        IDataItemBase CreateDataItem<T>(IControllerBase controller) where T : IDataItemBase, new();

        IDataItemBase GetNextDataItem(string fullName);
        bool TryAddDataItem(string dataConnection, IControllerBase controller, out IDataItemBase dataItem);

        void ImportTags(IControllerBase dataSourceContainer);
        void ImportTags(IDataSourceContainer dataSourceContainer, IList<string> tagItemIDs);
        void ExportTags(IControllerBase dataSourceContainer);

        event EventHandler BeginDataUpdate;
        event EventHandler EndDataUpdate;

        /// <summary>
        /// Return index of controller dependent of the list of ControllerName.
        /// </summary>
        /// <param name="controllerName"></param>
        /// <returns></returns>
        int GetIndexOfController(string controllerName);

        IDataSourceContainer ShowControllerSelectionWindowAndSetController(IDataSourceContainer controller);

        void RefreshTargetInfoString();
    }
}
