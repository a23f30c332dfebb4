/*
 * Carries one alarm's state, text, grouping, timestamps, count, distribution flag and IP address
 * between storage and transfer. Properties marked StoragePersist hold the persisted values, GuiId
 * doubles as the primary key, and TableName falls back to the table given at construction. Create
 * turns the rows of an IDataReader into instances through the full-value constructor, reading
 * columns whose names match the column-name constants. Only the table-name constructor sets a
 * default table, so items built by Create have no table until TableName is set.
 */
namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.Database;
    using Peldevio.ApplicationFramework.Storage.Common;
    using System;
    using System.Collections.Generic;
    using System.Data;

    public class TransferAlarmStorableItem : ITransferAlarmStorableItem, Peldevio.ApplicationFramework.Interfaces.ITransferAlarmEventBase, Peldevio.ApplicationFramework.Interfaces.IAlarmEventBase, global::Peldevio.ApplicationFramework.Storage.Common.IStorableItem
    {
        /// <summary>
        /// The first Guid parameter goes to GuiId, which is the primary key, and the second goes to
        /// Id. No table name is set here, so TableName returns null until it is assigned.
        /// </summary>
        public TransferAlarmStorableItem(
          Guid guid,
          Guid id,
          AlarmState state,
          string text,
          string alarmGroupName,
          string alarmItemDisplayName,
          DateTime? acknowledgeTime,
          DateTime? activeTime,
          DateTime? inActiveTime,
          DateTime? normalTime,
          int count,
          bool toBeDistributed,
          string ipAddress)
        {
            GuiId = guid;
            Id = id;
            State = state;
            Text = text;
            AlarmGroupName = alarmGroupName;
            AlarmItemDisplayName = alarmItemDisplayName;
            AcknowledgeTime = acknowledgeTime;
            ActiveTime = activeTime;
            InActiveTime = inActiveTime;
            NormalTime = normalTime;
            Count = count;
            ToBeDistributed = toBeDistributed;
            IPAddress = ipAddress;
        }

        /// <summary>
        /// Every value is left at its default (Guid.Empty for GuiId and Id, nulls for text and
        /// times, zero for Count), so the properties have to be filled before the item is stored.
        /// </summary>
        public TransferAlarmStorableItem(string tableName)
        {
            this.defaultTableName = tableName;
        }

        /// <summary>
        /// This is the only property whose StoragePersist attribute is given true, and it also
        /// supplies PrimaryKey.
        /// </summary>
        [StoragePersist(true)]
        public Guid GuiId
        {
            get
            {
                return this.guiId;
            }
            set
            {
                this.guiId = value;
            }
        }

        [StoragePersist]
        public Guid Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// Returns GuiId boxed as an object. The explicit IStorableItem.PrimaryKey reads this
        /// virtual property, so a derived class that overrides it changes the key that storage
        /// sees.
        /// </summary>
        protected virtual object PrimaryKey
        {
            get
            {
                return this.GuiId;
            }
        }

        /// <summary>
        /// A non-empty assigned name wins. Setting null or an empty string falls back to the
        /// constructor's name: an item built with "Alarms" and then set to "" reports "Alarms".
        /// </summary>
        public string TableName
        {
            get
            {
                if (string.IsNullOrEmpty(this.tableName))
                {
                    return this.defaultTableName;
                }
                return this.tableName;
            }
            set
            {
                this.tableName = value;
            }
        }

        [StoragePersist]
        public AlarmState State
        {
            get
            {
                return this.state;
            }
            set
            {
                this.state = value;
            }
        }

        [StoragePersist]
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        [StoragePersist]
        public string AlarmGroupName
        {
            get
            {
                return this.alarmGroupName;
            }
            set
            {
                this.alarmGroupName = value;
            }
        }

        [StoragePersist]
        public string AlarmItemDisplayName
        {
            get
            {
                return this.alarmItemDisplayName;
            }
            set
            {
                this.alarmItemDisplayName = value;
            }
        }

        [StoragePersist]
        public DateTime? AcknowledgeTime
        {
            get
            {
                return this.acknowledgeTime;
            }
            set
            {
                this.acknowledgeTime = value;
            }
        }

        [StoragePersist]
        public DateTime? ActiveTime
        {
            get
            {
                return this.activeTime;
            }
            set
            {
                this.activeTime = value;
            }
        }

        [StoragePersist]
        public DateTime? InActiveTime
        {
            get
            {
                return this.inActiveTime;
            }
            set
            {
                this.inActiveTime = value;
            }
        }

        [StoragePersist]
        public DateTime? NormalTime
        {
            get
            {
                return this.normalTime;
            }
            set
            {
                this.normalTime = value;
            }
        }

        /// <summary>
        /// Always returns ActiveTime, whatever State is.
        /// </summary>
        public DateTime? ActualStateTime
        {
            get
            {
                return this.ActiveTime;
            }
        }

        [StoragePersist]
        public int Count
        {
            get
            {
                return this.count;
            }
            set
            {
                this.count = value;
            }
        }

        [StoragePersist]
        public bool ToBeDistributed
        {
            get
            {
                return this.toBeDistributed;
            }
            set
            {
                this.toBeDistributed = value;
            }
        }

        [StoragePersist]
        public string IPAddress
        {
            get
            {
                return this.ipAddress;
            }
            set
            {
                this.ipAddress = value;
            }
        }

        /// <summary>
        /// Column ordinals are looked up once before the loop, so a missing column fails before any
        /// row is read. All remaining rows are read into a list, and the reader is left open.
        /// </summary>
        public static IEnumerable<TransferAlarmStorableItem> Create(IDataReader reader)
        {
            List<TransferAlarmStorableItem> list = new List<TransferAlarmStorableItem>();

            int idOrdinal = reader.GetOrdinal("Id");
            int guiIdOrdinal = reader.GetOrdinal("GuiId");
            int countOrdinal = reader.GetOrdinal("Count");
            int toBeDistributedOrdinal = reader.GetOrdinal("ToBeDistributed");
            int ipAddressOrdinal = reader.GetOrdinal("IPAddress");
            int alarmItemDisplayNameOrdinal = reader.GetOrdinal("AlarmItemDisplayName");
            int alarmGroupNameOrdinal = reader.GetOrdinal("AlarmGroupName");
            int textOrdinal = reader.GetOrdinal("Text");
            int stateOrdinal = reader.GetOrdinal("State");
            int acknowledgeTimeOrdinal = reader.GetOrdinal("AcknowledgeTime");
            int inActiveTimeOrdinal = reader.GetOrdinal("InActiveTime");
            int normalTimeOrdinal = reader.GetOrdinal("NormalTime");
            int activeTimeOrdinal = reader.GetOrdinal("ActiveTime");

            while (reader.Read())
            {
                // The typed getters used for Id, GuiId, Count and ToBeDistributed expect non-null
                // values in those columns.
                Guid id = reader.GetGuid(idOrdinal);
                Guid guiId = reader.GetGuid(guiIdOrdinal);
                int count = reader.GetInt32(countOrdinal);
                bool toBeDistributed = reader.GetBoolean(toBeDistributedOrdinal);
                // Only IPAddress goes through DBNullHelper. The next three text columns are cast
                // directly, and casting DBNull.Value to string throws InvalidCastException.
                string iPAddress = DBNullHelper.ToStr(reader[ipAddressOrdinal]);
                string alarmItemDisplayName = (string)reader[alarmItemDisplayNameOrdinal];
                string alarmGroupName = (string)reader[alarmGroupNameOrdinal];
                string text = (string)reader[textOrdinal];
                // State is stored as text and parsed case-sensitively. Enum.Parse also accepts
                // numeric strings, and it throws ArgumentException for a name that AlarmState does
                // not define.
                AlarmState state = (AlarmState)Enum.Parse(typeof(AlarmState), (string)reader[stateOrdinal], false);
                DateTime? acknowledgeTime = DBNullHelper.ToDateTimeNullable(reader[acknowledgeTimeOrdinal]);
                DateTime? inActiveTime = DBNullHelper.ToDateTimeNullable(reader[inActiveTimeOrdinal]);
                DateTime? normalTime = DBNullHelper.ToDateTimeNullable(reader[normalTimeOrdinal]);
                DateTime? activeTime = DBNullHelper.ToDateTimeNullable(reader[activeTimeOrdinal]);

                // The argument order follows the constructor: guiId comes before id and activeTime
                // before inActiveTime, which differs from the order in which the values were read.
                list.Add(new TransferAlarmStorableItem(guiId, id, state, text, alarmGroupName, alarmItemDisplayName, acknowledgeTime, activeTime, inActiveTime, normalTime, count, toBeDistributed, iPAddress));
            }

            return list;
        }

        /// <summary>
        /// ToString is not overridden in this class, so this returns the type's full name rather
        /// than any alarm details.
        /// </summary>
        public string ToShortString()
        {
            return this.ToString();
        }

        /// <summary>
        /// Exposes TableName to storage as read-only. DebuggerStepThrough keeps the debugger from
        /// stepping into this getter.
        /// </summary>
        string IStorableItem.TableName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.TableName;
            }
        }

        object IStorableItem.PrimaryKey
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.PrimaryKey;
            }
        }

        /// <summary>
        /// Set only by the table-name constructor. It is the fallback when tableName is null or
        /// empty.
        /// </summary>
        private readonly string defaultTableName;

        private string tableName;

        /// <summary>
        /// Create passes its own string literals to GetOrdinal rather than these constants, so
        /// renaming a column means changing both places.
        /// </summary>
        public const string AcknowledgeTimeColumnName = "AcknowledgeTime";

        public const string ActiveTimeColumnName = "ActiveTime";

        public const string AlarmItemDisplayNameColumnName = "AlarmItemDisplayName";

        public const string AlarmGroupColumnName = "AlarmGroupName";

        public const string AlarmTextColumnName = "Text";

        public const string IdColumnName = "Id";

        public const string GuidColumnName = "GuiId";

        public const string InactiveTimeColumnName = "InActiveTime";

        public const string NormalTimeColumnName = "NormalTime";

        public const string StateColumnName = "State";

        public const string CountColumnName = "Count";

        public const string ToBeDistributedColumnName = "ToBeDistributed";

        public const string IPAddressColumnName = "IPAddress";

        private Guid guiId;

        private Guid id;

        private AlarmState state;

        private string text;

        private string alarmGroupName;

        private string alarmItemDisplayName;

        private DateTime? acknowledgeTime;

        private DateTime? activeTime;

        private DateTime? inActiveTime;

        private DateTime? normalTime;

        private int count;

        private bool toBeDistributed;

        private string ipAddress;
    }
}
