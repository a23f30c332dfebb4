// Stand-in for the native data source (COM coclass BEDataSourceClass): keeps the controller items and reads/writes them through the Modbus driver.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;

namespace Peldevio.ApplicationFramework.Interop.DataSource
{
    /// <summary>
    /// The data source. Items are given as Modbus addresses: "4xxxx" (or "4xxxxx") is holding
    /// register xxxx, and "n:4xxxx" the same on station n. While the data source is active, a
    /// thread polls the active items at their update rate and reports changed values and qualities
    /// to the sink advised on its connection point (DBeDataSource.ValuesChange); writes go to the
    /// device at once and are reported back the same way. A device that can not be reached gives
    /// its items bad quality.
    /// </summary>
    public class BEDataSourceClass : BEDataSource, IConnectionPointContainer, IDisposable
    {
        private const int InvalidArgument = unchecked((int)0x80070057);
        private const int ClassNotRegistered = unchecked((int)0x80040154);
        private const short QualityGood = 0xC0;
        private const short QualityUncertain = 0x40;
        private const short QualityCommunicationFailure = 0x18;
        private const int DefaultUpdateRate = 500;
        private const int MaxRegistersPerRead = 125;

        private readonly object sync = new object();
        private readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
        private readonly Dictionary<short, short> indexValues = new Dictionary<short, short>();
        private readonly List<Action> batch = new List<Action>();
        private readonly AutoResetEvent wakeUp = new AutoResetEvent(false);
        private readonly ConnectionPoint connectionPoint;
        private ModbusDriver driver;
        private Thread pollThread;
        private int nextCookie = 1;
        private uint transactionId;
        private bool active;
        private bool batching;
        private volatile bool disposed;

        public BEDataSourceClass()
        {
            connectionPoint = new ConnectionPoint(this);
            DataItems = new ItemCollection(this);
        }

        #region Data source

        public bool Active
        {
            get { return active; }
            set
            {
                active = value;
                if (active && pollThread == null && !disposed)
                {
                    pollThread = new Thread(PollLoop) { Name = "BEDataSource_Poll", IsBackground = true };
                    pollThread.Start();
                }

                wakeUp.Set();
            }
        }

        public string ServerName { get; set; }

        public string ServerNode { get; set; }

        public bool ExpandCab { private get; set; }

        public bool EnableCertificateVerification { private get; set; }

        public bool IsAlarmEventsSupported
        {
            get { return false; }
        }

        public object Driver
        {
            get { return driver; }
        }

        public string Configuration { get; set; }

        public BEDataItems DataItems { get; private set; }

        public string ProjectPath { get; private set; }

        public int DriverNumber { get; private set; }

        public string TargetSystemInformation { get; private set; }

        public int WaitMode { get; private set; }

        public void SetServerNameAndServerNode(string serverName, string serverNode)
        {
            ServerName = serverName;
            ServerNode = serverNode;
        }

        /// <summary>
        /// The data source runs in this process, so it is always there; whether the device answers
        /// shows in the qualities of the items.
        /// </summary>
        public bool ControllerAccessible()
        {
            return true;
        }

        public void LoadDriver(string progId)
        {
            var loaded = (ModbusDriver)LoadRawDriver(progId);
            lock (sync)
            {
                if (driver != null)
                {
                    driver.Dispose();
                }

                driver = loaded;
            }
        }

        public void LoadDriverWithInitializationString(string progId, string initializationString)
        {
            LoadDriver(progId);
        }

        /// <summary>
        /// Only Modbus drivers are at hand: any other driver is not found.
        /// </summary>
        public object LoadRawDriver(string progId)
        {
            if (progId == null || progId.IndexOf("Modbus", StringComparison.OrdinalIgnoreCase) < 0)
            {
                throw new COMException("Driver not found: " + progId, ClassNotRegistered);
            }

            return new ModbusDriver();
        }

        public void PutProjectPath(string path)
        {
            ProjectPath = path;
        }

        public void PutDriverNumber(int driverNumber)
        {
            DriverNumber = driverNumber;
        }

        public void PutTargetSystemInformation(string targetSystemInformation)
        {
            TargetSystemInformation = targetSystemInformation;
        }

        public void SetWaitMode(int waitMode)
        {
            WaitMode = waitMode;
        }

        /// <summary>
        /// A Modbus device has no clock of the panel to follow.
        /// </summary>
        public void SystemTimeChanged()
        {
        }

        /// <summary>
        /// The driver has no settings dialog of its own; its settings are in its settings file.
        /// </summary>
        public bool SupportsShowDriverSettings(object driverObject)
        {
            return false;
        }

        public bool ShowDriverSettings(object driverObject)
        {
            return false;
        }

        public bool ShowDriverSettingsParent(object driverObject, int parentWindowHandle)
        {
            return false;
        }

        #endregion

        #region Items

        public void AddDataItems(object names, object itemIds, object indexRegisters, object updateRates, object sizes, object dataTypes, object active, object deadBands, ref object cookies)
        {
            var nameArray = (string[])names;
            var idArray = (string[])itemIds;
            var indexArray = (int[])indexRegisters;
            var rateArray = (int[])updateRates;
            var sizeArray = (int[])sizes;
            var typeArray = (int[])dataTypes;
            var activeArray = (double[])active;
            var result = new int[idArray.Length];
            for (var i = 0; i < idArray.Length; i++)
            {
                result[i] = Add(nameArray[i], idArray[i], (short)sizeArray[i], indexArray[i], rateArray[i], (BEDATATYPE)typeArray[i],
                    activeArray[i] != 0 ? BEACTIVETYPE.ACTIVE : BEACTIVETYPE.INACTIVE);
            }

            cookies = result;
            wakeUp.Set();
        }

        public int AddDataItem(string name, ref string itemId, short size, int indexRegister, short updateRate, BEDATATYPE dataType, object active, object deadBand)
        {
            string validId;
            if (!ValidateIO(itemId, out validId))
            {
                return 0;
            }

            itemId = validId;
            return Add(name, itemId, size, indexRegister, updateRate, dataType,
                Convert.ToDouble(active ?? 0, CultureInfo.InvariantCulture) != 0 ? BEACTIVETYPE.ACTIVE : BEACTIVETYPE.INACTIVE);
        }

        public bool ValidateIO(string io, out string validIo)
        {
            Address address;
            validIo = Address.TryParse(io, out address) ? address.ToString() : io;
            return address != null;
        }

        public bool GetDefaultDataType(string address, out BEDATATYPE dataType)
        {
            Address parsed;
            dataType = BEDATATYPE.INT16;
            return Address.TryParse(address, out parsed);
        }

        public bool AddAddress(string itemId, short size, ushort dataType, short offset, out uint newOffset, out string nextItemId)
        {
            Address address;
            newOffset = 0;
            nextItemId = string.Empty;
            if (!Address.TryParse(itemId, out address))
            {
                return false;
            }

            newOffset = (uint)(offset * RegisterCount((BEDATATYPE)dataType) * Math.Max((int)size, 1));
            nextItemId = new Address(address.Station, (ushort)(address.Register + newOffset)).ToString();
            return true;
        }

        public void Remove(int cookie)
        {
            lock (sync)
            {
                items.Remove(cookie);
            }
        }

        public void PutIndexValue(short index, short value)
        {
            lock (sync)
            {
                indexValues[index] = value;
            }
        }

        public object GetValue(int cookie)
        {
            lock (sync)
            {
                return GetItem(cookie).Value;
            }
        }

        public short GetQuality(int cookie)
        {
            lock (sync)
            {
                return GetItem(cookie).Quality;
            }
        }

        public BEDATATYPE GetDataType(int cookie)
        {
            lock (sync)
            {
                return GetItem(cookie).DataType;
            }
        }

        public void SetDataType(int cookie, BEDATATYPE dataType)
        {
            lock (sync)
            {
                GetItem(cookie).DataType = dataType;
            }
        }

        public BEACTIVETYPE GetActive(int cookie)
        {
            lock (sync)
            {
                return GetItem(cookie).Active;
            }
        }

        public void SetActive(int cookie, BEACTIVETYPE activeType)
        {
            lock (sync)
            {
                SetItemActive(GetItem(cookie), activeType);
            }

            wakeUp.Set();
        }

        public bool GetOffline(int cookie)
        {
            lock (sync)
            {
                return GetItem(cookie).Offline;
            }
        }

        public void SetOffline(int cookie, bool offline)
        {
            lock (sync)
            {
                GetItem(cookie).Offline = offline;
            }
        }

        public int GetUpdateRate(int cookie)
        {
            lock (sync)
            {
                return GetItem(cookie).UpdateRate;
            }
        }

        public void SetUpdateRate(int cookie, int updateRate)
        {
            lock (sync)
            {
                GetItem(cookie).UpdateRate = updateRate;
            }

            wakeUp.Set();
        }

        /// <summary>
        /// Reads the item from the device now and reports its value.
        /// </summary>
        public void Read(int cookie)
        {
            Item item;
            lock (sync)
            {
                item = GetItem(cookie);
            }

            ReadItems(new List<Item> { item }, true);
        }

        /// <summary>
        /// Writes the value to the device; once written, the item holds it and reports it.
        /// </summary>
        public void Write(int cookie, object value)
        {
            Item item;
            ushort[] registers;
            ModbusDriver currentDriver;
            Address address;
            lock (sync)
            {
                item = GetItem(cookie);
                registers = Encode(value, item.DataType);
                currentDriver = RequireDriver();
                address = EffectiveAddress(item);
            }

            try
            {
                currentDriver.WriteRegisters(Station(address, currentDriver), address.Register, registers);
            }
            catch (COMException exception)
            {
                if (exception.ErrorCode == ModbusDriver.CommunicationFailure)
                {
                    Report(SetQuality(new List<Item> { item }, QualityCommunicationFailure));
                }

                throw;
            }

            List<Item> changed;
            lock (sync)
            {
                changed = SetValue(item, Decode(registers, item.DataType), QualityGood);
            }

            Report(changed);
        }

        public void SetValue(int cookie, object value)
        {
            Write(cookie, value);
        }

        #endregion

        #region Batches

        public void BatchActivationStart()
        {
        }

        public uint BatchActivationCommitTransaction()
        {
            lock (sync)
            {
                return ++transactionId;
            }
        }

        /// <summary>
        /// Activations take effect when they are made, so there is nothing to take back.
        /// </summary>
        public void BatchActivationAbortTransaction(uint transaction)
        {
        }

        public bool BatchActivate(object cookies, BEACTIVETYPE activeType)
        {
            lock (sync)
            {
                foreach (var cookie in (int[])cookies)
                {
                    Item item;
                    if (items.TryGetValue(cookie, out item))
                    {
                        SetItemActive(item, activeType);
                    }
                }
            }

            wakeUp.Set();
            return true;
        }

        public void BatchStart()
        {
            lock (sync)
            {
                batching = true;
                batch.Clear();
            }
        }

        public void BatchRead(int cookie)
        {
            AddToBatch(() => Read(cookie));
        }

        public void BatchWrite(int cookie, object value)
        {
            AddToBatch(() => Write(cookie, value));
        }

        public void BatchCommit()
        {
            Action[] actions;
            lock (sync)
            {
                batching = false;
                actions = batch.ToArray();
                batch.Clear();
            }

            foreach (var action in actions)
            {
                try
                {
                    action();
                }
                catch (COMException)
                {
                    // A failed item shows in its quality; the rest of the batch goes on.
                }
            }
        }

        public void BatchCommitAsync()
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                BatchCommit();
                var sink = connectionPoint.Sink;
                if (sink != null)
                {
                    sink.BatchCommitAsyncComplete();
                }
            });
        }

        #endregion

        #region Connection point

        void IConnectionPointContainer.EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            ppEnum = null;
        }

        void IConnectionPointContainer.FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            ppCP = riid == typeof(DBeDataSource).GUID ? connectionPoint : null;
        }

        #endregion

        public void Dispose()
        {
            disposed = true;
            wakeUp.Set();
            lock (sync)
            {
                if (driver != null)
                {
                    driver.Dispose();
                }
            }
        }

        #region Polling

        private void PollLoop()
        {
            while (!disposed)
            {
                var wait = DefaultUpdateRate;
                List<Item> due = null;
                lock (sync)
                {
                    if (active && driver != null)
                    {
                        due = items.Values.Where(item => IsPolled(item)).ToList();
                        if (due.Count > 0)
                        {
                            wait = Math.Max(50, due.Min(item => item.UpdateRate > 0 ? item.UpdateRate : DefaultUpdateRate));
                        }
                    }
                }

                if (due != null && due.Count > 0)
                {
                    try
                    {
                        ReadItems(due, false);
                    }
                    catch (COMException)
                    {
                        // Shown in the qualities of the items; polling goes on.
                    }
                }

                wakeUp.WaitOne(wait);
            }
        }

        private static bool IsPolled(Item item)
        {
            return !item.Offline && (item.Active == BEACTIVETYPE.ACTIVE || item.Active == BEACTIVETYPE.BE_ACTIVETYPE_BOTH);
        }

        /// <summary>
        /// Reads the items, one request per station and span of registers, and reports what changed.
        /// A request that fails gives its items bad quality; the first failure is thrown on when
        /// throwOnFailure is set.
        /// </summary>
        private void ReadItems(List<Item> toRead, bool throwOnFailure)
        {
            ModbusDriver currentDriver;
            List<KeyValuePair<Item, Address>> addressed;
            lock (sync)
            {
                currentDriver = RequireDriver();
                addressed = toRead.Select(item => new KeyValuePair<Item, Address>(item, EffectiveAddress(item))).ToList();
            }

            COMException failure = null;
            var changed = new List<Item>();
            foreach (var station in addressed.GroupBy(pair => Station(pair.Value, currentDriver)))
            {
                foreach (var span in Spans(station.OrderBy(pair => pair.Value.Register).ToList()))
                {
                    var start = span[0].Value.Register;
                    var end = span.Max(pair => pair.Value.Register + RegisterCount(pair.Key.DataType));
                    try
                    {
                        var registers = currentDriver.ReadRegisters(station.Key, start, (ushort)(end - start));
                        lock (sync)
                        {
                            foreach (var pair in span)
                            {
                                var offset = pair.Value.Register - start;
                                var own = new ushort[RegisterCount(pair.Key.DataType)];
                                Array.Copy(registers, offset, own, 0, own.Length);
                                changed.AddRange(SetValue(pair.Key, Decode(own, pair.Key.DataType), QualityGood));
                            }
                        }
                    }
                    catch (COMException exception)
                    {
                        failure = failure ?? exception;
                        changed.AddRange(SetQuality(span.Select(pair => pair.Key).ToList(), QualityCommunicationFailure));
                    }
                }
            }

            Report(changed);
            if (failure != null && throwOnFailure)
            {
                throw failure;
            }
        }

        private static IEnumerable<List<KeyValuePair<Item, Address>>> Spans(List<KeyValuePair<Item, Address>> sorted)
        {
            var span = new List<KeyValuePair<Item, Address>>();
            foreach (var pair in sorted)
            {
                if (span.Count > 0 && pair.Value.Register + RegisterCount(pair.Key.DataType) - span[0].Value.Register > MaxRegistersPerRead)
                {
                    yield return span;
                    span = new List<KeyValuePair<Item, Address>>();
                }

                span.Add(pair);
            }

            if (span.Count > 0)
            {
                yield return span;
            }
        }

        #endregion

        #region Helpers

        private int Add(string name, string itemId, short size, int indexRegister, int updateRate, BEDATATYPE dataType, BEACTIVETYPE activeType)
        {
            Address address;
            if (!Address.TryParse(itemId, out address))
            {
                return 0;
            }

            lock (sync)
            {
                var cookie = nextCookie++;
                items[cookie] = new Item
                {
                    Address = address,
                    IndexRegister = indexRegister,
                    UpdateRate = updateRate,
                    DataType = dataType,
                    Active = activeType,
                    Value = Decode(new ushort[RegisterCount(dataType)], dataType),
                    Quality = QualityUncertain
                };
                return cookie;
            }
        }

        private Item GetItem(int cookie)
        {
            Item item;
            if (!items.TryGetValue(cookie, out item))
            {
                throw new COMException("Unknown item cookie " + cookie, InvalidArgument);
            }

            return item;
        }

        private ModbusDriver RequireDriver()
        {
            if (driver == null)
            {
                throw new COMException("No driver loaded", ClassNotRegistered);
            }

            return driver;
        }

        private void SetItemActive(Item item, BEACTIVETYPE activeType)
        {
            if (item.Active != activeType)
            {
                // A newly active item is reported on its first read, changed or not.
                item.Reported = false;
            }

            item.Active = activeType;
        }

        private Address EffectiveAddress(Item item)
        {
            short index;
            if (item.IndexRegister > 0 && indexValues.TryGetValue((short)item.IndexRegister, out index))
            {
                return new Address(item.Address.Station, (ushort)(item.Address.Register + index));
            }

            return item.Address;
        }

        private static byte Station(Address address, ModbusDriver currentDriver)
        {
            return address.Station ?? currentDriver.Station;
        }

        private List<Item> SetValue(Item item, object value, short quality)
        {
            var changed = !item.Reported || item.Quality != quality || !Equals(item.Value, value);
            item.Value = value;
            item.Quality = quality;
            item.Reported = true;
            return changed ? new List<Item> { item } : new List<Item>();
        }

        private List<Item> SetQuality(List<Item> failed, short quality)
        {
            lock (sync)
            {
                return failed.SelectMany(item => SetValue(item, item.Value, quality)).ToList();
            }
        }

        private void Report(List<Item> changed)
        {
            var sink = connectionPoint.Sink;
            if (changed.Count == 0 || sink == null)
            {
                return;
            }

            object[] values;
            int[] cookies;
            short[] qualities;
            lock (sync)
            {
                var reported = items.Where(pair => changed.Contains(pair.Value)).ToList();
                values = reported.Select(pair => pair.Value.Value).ToArray();
                cookies = reported.Select(pair => pair.Key).ToArray();
                qualities = reported.Select(pair => pair.Value.Quality).ToArray();
            }

            if (cookies.Length > 0)
            {
                try
                {
                    sink.ValuesChange(values, cookies, qualities);
                }
                catch (Exception)
                {
                    // As over COM, a failing event sink does not stop the data source.
                }
            }
        }

        private void AddToBatch(Action action)
        {
            lock (sync)
            {
                if (batching)
                {
                    batch.Add(action);
                    return;
                }
            }

            action();
        }

        private static int RegisterCount(BEDATATYPE dataType)
        {
            switch (dataType)
            {
                case BEDATATYPE.INT32:
                case BEDATATYPE.UINT32:
                case BEDATATYPE.FLOAT:
                    return 2;
                case BEDATATYPE.DOUBLE:
                    return 4;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Registers to a value of the item's type; 32- and 64-bit values have their high word first.
        /// </summary>
        private static object Decode(ushort[] registers, BEDATATYPE dataType)
        {
            ulong bits = 0;
            foreach (var register in registers)
            {
                bits = (bits << 16) | register;
            }

            switch (dataType)
            {
                case BEDATATYPE.BOOL:
                    return bits != 0;
                case BEDATATYPE.DEFAULT:
                case BEDATATYPE.INT16:
                    return (short)bits;
                case BEDATATYPE.INT32:
                    return (int)bits;
                case BEDATATYPE.UINT32:
                    return (uint)bits;
                case BEDATATYPE.FLOAT:
                    return BitConverter.ToSingle(BitConverter.GetBytes((uint)bits), 0);
                case BEDATATYPE.DOUBLE:
                    return BitConverter.Int64BitsToDouble((long)bits);
                default:
                    return (ushort)bits;
            }
        }

        private static ushort[] Encode(object value, BEDATATYPE dataType)
        {
            ulong bits;
            var culture = CultureInfo.InvariantCulture;
            try
            {
                switch (dataType)
                {
                    case BEDATATYPE.BOOL:
                        bits = Convert.ToBoolean(value, culture) ? 1UL : 0UL;
                        break;
                    case BEDATATYPE.DEFAULT:
                    case BEDATATYPE.INT16:
                        bits = (ushort)Convert.ToInt16(value, culture);
                        break;
                    case BEDATATYPE.INT32:
                        bits = (uint)Convert.ToInt32(value, culture);
                        break;
                    case BEDATATYPE.UINT32:
                        bits = Convert.ToUInt32(value, culture);
                        break;
                    case BEDATATYPE.FLOAT:
                        bits = BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToSingle(value, culture)), 0);
                        break;
                    case BEDATATYPE.DOUBLE:
                        bits = (ulong)BitConverter.DoubleToInt64Bits(Convert.ToDouble(value, culture));
                        break;
                    default:
                        bits = Convert.ToUInt16(value, culture);
                        break;
                }
            }
            catch (Exception exception)
            {
                throw new COMException("Value " + value + " does not fit " + dataType + ": " + exception.Message, InvalidArgument);
            }

            var registers = new ushort[RegisterCount(dataType)];
            for (var i = registers.Length - 1; i >= 0; i--)
            {
                registers[i] = (ushort)bits;
                bits >>= 16;
            }

            return registers;
        }

        #endregion

        private class Item
        {
            public Address Address;
            public int IndexRegister;
            public int UpdateRate;
            public BEDATATYPE DataType;
            public BEACTIVETYPE Active;
            public bool Offline;
            public object Value;
            public short Quality;
            public bool Reported;
        }

        /// <summary>
        /// A holding register address: "[station:]4xxxx" or "[station:]4xxxxx".
        /// </summary>
        private class Address
        {
            public Address(byte? station, ushort register)
            {
                Station = station;
                Register = register;
            }

            public byte? Station { get; private set; }

            public ushort Register { get; private set; }

            public static bool TryParse(string io, out Address address)
            {
                address = null;
                if (string.IsNullOrEmpty(io))
                {
                    return false;
                }

                byte? station = null;
                var text = io.Trim();
                var colon = text.IndexOf(':');
                if (colon >= 0)
                {
                    byte parsedStation;
                    if (!byte.TryParse(text.Substring(0, colon), NumberStyles.None, CultureInfo.InvariantCulture, out parsedStation))
                    {
                        return false;
                    }

                    station = parsedStation;
                    text = text.Substring(colon + 1);
                }

                uint number;
                if ((text.Length != 5 && text.Length != 6) || text[0] != '4'
                    || !uint.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out number))
                {
                    return false;
                }

                var register = number - (text.Length == 5 ? 40000u : 400000u);
                if (register > ushort.MaxValue)
                {
                    return false;
                }

                address = new Address(station, (ushort)register);
                return true;
            }

            public override string ToString()
            {
                var number = (Register < 10000 ? 40000 + Register : 400000 + Register).ToString(CultureInfo.InvariantCulture);
                return Station.HasValue ? Station.Value.ToString(CultureInfo.InvariantCulture) + ":" + number : number;
            }
        }

        private class ItemCollection : BEDataItems
        {
            private readonly BEDataSourceClass owner;

            public ItemCollection(BEDataSourceClass owner)
            {
                this.owner = owner;
            }

            public void Clear()
            {
                lock (owner.sync)
                {
                    owner.items.Clear();
                }
            }
        }

        private class ConnectionPoint : IConnectionPoint
        {
            private readonly IConnectionPointContainer container;

            public ConnectionPoint(IConnectionPointContainer container)
            {
                this.container = container;
            }

            public DBeDataSource Sink { get; private set; }

            public void Advise(object pUnkSink, out int pdwCookie)
            {
                Sink = (DBeDataSource)pUnkSink;
                pdwCookie = 1;
            }

            public void Unadvise(int dwCookie)
            {
                Sink = null;
            }

            public void GetConnectionInterface(out Guid pIID)
            {
                pIID = typeof(DBeDataSource).GUID;
            }

            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
            {
                ppCPC = container;
            }

            public void EnumConnections(out IEnumConnections ppEnum)
            {
                ppEnum = null;
            }
        }
    }
}
