using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The runtime OPC client: the tags' controller, the controllers (data sources) and the
    /// connection of tags to controller items.
    /// </summary>
    public interface IOpcClientServiceCF
    {
        IGlobalController GlobalController { get; }

        IExtendedBindingList<IDataSourceContainer> Controllers { get; }

        IDataItemBase AddNewDataItem(string name, string id, IControllerBase controller);

        IDataItemBase AddNewDataItem<T>(string name, string id, IControllerBase controller) where T : IDataItemBase, new();

        IDataItemBase AddNewDataItem(Type itemType, string name, string id, IControllerBase controller);

        IDataItemBase AddNewDataItem(IGlobalDataItem globalDataItem, string id, string controllerName);

        IDataItemBase AddNewDataItem(string name, string id, IControllerBase controller, bool logToAuditTrail, double offset, double gain, BEDATATYPE beDataType, short size);

        SortedList<string, ControllerRunTimeSetting> LoadControllerRunTimeSettings(string folderPath);

        void SaveControllerRunTimeSettings(SortedList<string, ControllerRunTimeSetting> controllerRunTimeSettings, string folderPath);

        IBasicTag FindTag(string name);

        IEnumerable<string> GetTagNames(bool includeInstances);

        /// <summary>
        /// Raised once the controllers are collected and the tags connected to their items.
        /// </summary>
        event EventHandler ControllersInitialized;

        event EventHandler RunTimeDriverSettingsClosed;

        bool ShowRunTimeDriverSettings(string cmdLine, IntPtr mainWindowHandle);

        bool ShowRunTimeDriverSettings(string cmdLine, IntPtr mainWindowHandle, Func<bool> showWithoutDiscover);

        void SetExternalOpcTimeoutCounter(string controllerName, uint count);

        void ForceReconnectExternalOpcServer(string controllerName);

        int GetDriverNumber();

        /// <summary>
        /// Connects the tags to the given items of the named controller.
        /// </summary>
        void ConnectDataItems(string dataSourceContainerName, IEnumerable<IDataItem> dataItems);

        void DisconnectDataItems(string dataSourceContainerName, IEnumerable<IDataItem> dataItems);
    }
}
