// Stand-in for the COM interfaces of the native data source (Peldevio.ApplicationFramework.Interop.DataSource): the members the runtime calls.
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interop.DataSource
{
    /// <summary>
    /// The native data source: holds the controller items (by cookie), loads a controller driver and
    /// reads and writes the items through it.
    /// </summary>
    public interface IBeDataSource
    {
        bool Active { get; set; }
        string ServerName { get; set; }
        string ServerNode { get; set; }
        bool ExpandCab { set; }
        bool EnableCertificateVerification { set; }
        bool IsAlarmEventsSupported { get; }
        object Driver { get; }
        string Configuration { get; set; }
        BEDataItems DataItems { get; }

        void SetServerNameAndServerNode(string serverName, string serverNode);
        bool ControllerAccessible();
        void LoadDriver(string progId);
        void LoadDriverWithInitializationString(string progId, string initializationString);
        object LoadRawDriver(string progId);
        void PutProjectPath(string path);
        void PutDriverNumber(int driverNumber);
        void PutTargetSystemInformation(string targetSystemInformation);
        void SetWaitMode(int waitMode);
        void SystemTimeChanged();
        bool SupportsShowDriverSettings(object driver);
        bool ShowDriverSettings(object driver);
        bool ShowDriverSettingsParent(object driver, int parentWindowHandle);

        void AddDataItems(object names, object itemIds, object indexRegisters, object updateRates, object sizes, object dataTypes, object active, object deadBands, ref object cookies);
        int AddDataItem(string name, ref string itemId, short size, int indexRegister, short updateRate, BEDATATYPE dataType, object active, object deadBand);
        bool ValidateIO(string io, out string validIo);
        bool GetDefaultDataType(string address, out BEDATATYPE dataType);
        bool AddAddress(string itemId, short size, ushort dataType, short offset, out uint newOffset, out string nextItemId);
        void Remove(int cookie);
        void PutIndexValue(short index, short value);

        object GetValue(int cookie);
        short GetQuality(int cookie);
        BEDATATYPE GetDataType(int cookie);
        void SetDataType(int cookie, BEDATATYPE dataType);
        BEACTIVETYPE GetActive(int cookie);
        void SetActive(int cookie, BEACTIVETYPE active);
        bool GetOffline(int cookie);
        void SetOffline(int cookie, bool offline);
        int GetUpdateRate(int cookie);
        void SetUpdateRate(int cookie, int updateRate);
        void Read(int cookie);
        void Write(int cookie, object value);
        void SetValue(int cookie, object value);

        void BatchActivationStart();
        uint BatchActivationCommitTransaction();
        void BatchActivationAbortTransaction(uint transactionId);
        bool BatchActivate(object cookies, BEACTIVETYPE active);
        void BatchStart();
        void BatchRead(int cookie);
        void BatchWrite(int cookie, object value);
        void BatchCommit();
        void BatchCommitAsync();
    }

    /// <summary>
    /// The coclass interface of the native data source.
    /// </summary>
    public interface BEDataSource : IBeDataSource
    {
    }

    /// <summary>
    /// Events of the native data source, delivered to the sink given to its connection point.
    /// </summary>
    [Guid("0f821751-f02a-4dd3-81b7-c3c500f9b0fc")]
    public interface DBeDataSource
    {
        /// <summary>
        /// Values of items changed: values is object[], cookies int[], qualities short[] (OPC qualities).
        /// </summary>
        void ValuesChange(object values, object cookies, object qualities);

        void ServerError(int errorCode, string errorMsg);

        void BatchCommitAsyncComplete();
    }

    /// <summary>
    /// The items of a native data source.
    /// </summary>
    public interface BEDataItems
    {
        void Clear();
    }
}
