/*
 * Holds one alarm item's enabled state together with the times it was last enabled and disabled.
 * An entry is either created in code from a key or read from a data record row. Changing IsEnabled
 * to a new value marks the entry dirty, stamps the matching time from the date-time service's
 * local time and raises PropertyChanged. The properties marked with StoragePersist are the ones
 * the storage layer uses.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.ComponentModel;
using System.Data;
using Peldevio.ApplicationFramework.Storage.Common;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Tools.Database;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    public class AlarmItemEntry : IAlarmItemEntry
	{
        private readonly ILazy<IDateTimeEditService> m_DateTimeEditLazy;
        private bool m_isDirty;

		internal AlarmItemEntry(string primaryKey, bool isDirty,ILazy<IDateTimeEditService> dateTimeService)
        {
            // The service must be stored before IsEnabled is set, because the setter reads it.
            // Setting IsEnabled to true fires the setter, since the field starts false, and that
            // stamps EnabledTime. Assigning IsDirty afterwards means the caller's flag replaces
            // the dirty mark the setter left.
            m_DateTimeEditLazy = dateTimeService;
            PrimaryKey = primaryKey;
            IsEnabled = true;
            IsDirty = isDirty;
            s_logger.Debug("created alarm item entry - " + PrimaryKey?.ToString()); 
        }
        
		/// <summary>
		/// Resolves the date-time service lazily from the service container.
		/// </summary>
		internal AlarmItemEntry(IDataRecord dr)
            :this(dr,ServiceContainerCF.GetServiceLazy<IDateTimeEditService>())
        { 
        }

        internal AlarmItemEntry(IDataRecord dr,ILazy<IDateTimeEditService> dateTimeService)
        {
            m_DateTimeEditLazy = dateTimeService;
            IsDirty = false;
            int primaryKeyOrdinal = dr.GetOrdinal(SchemaConstants.PRIMARY_KEY_COLUMN_NAME);
            int isEnabledOrdinal = dr.GetOrdinal(SchemaConstants.IS_ENABLED_COLUMN_NAME);
            int enabledTimeOrdinal = dr.GetOrdinal(SchemaConstants.ENABLED_TIME_COLUMN_NAME);
            int disabledTimeOrdinal = dr.GetOrdinal(SchemaConstants.DISABLED_TIME_COLUMN_NAME);

            PrimaryKey = DBNullHelper.ToStr(dr[primaryKeyOrdinal]);
            IsEnabled = DBNullHelper.ToBoolean(dr[isEnabledOrdinal], false);
            DisabledTime = DBNullHelper.ToDateTime(dr[disabledTimeOrdinal]);
            // EnabledTime is assigned after IsEnabled, so the record's value replaces any time the
            // setter stamped while the row was loaded.
            EnabledTime = DBNullHelper.ToDateTime(dr[enabledTimeOrdinal]);
            s_logger.Debug("created alarm item entry - " + PrimaryKey?.ToString()); 
        }

		public bool IsDirty
		{
			get
			{
				return m_isDirty;
			}
			set
			{
				m_isDirty = value;
			} 
		}

        public string TableName
        {
            get
            { 
                 // Every entry reports the same table, taken from the repository.
                 return AlarmItemRepository.DisabledAlarmItemTableName;
            }
        }


        private object m_primaryKey;
        
        [StoragePersist(true)]
        public object PrimaryKey
        {
            get
            {
                return m_primaryKey;
            }
            private set
            {
                m_primaryKey = value;
            }
        }

		private bool m_isEnabled = false;

		[StoragePersist()]
		public bool IsEnabled
		{
			get
			{
				return m_isEnabled;
			}
			set
			{
                // Setting the current value returns here, with no dirty mark, timestamp or event.
                if (m_isEnabled == value)
                    return;
                
				m_isEnabled = value;
                IsDirty = true;

				// Only the timestamp for the new state is overwritten, and the other one keeps its
				// last value.
				if (!value)
				{
                    DisabledTime=m_DateTimeEditLazy.Value.LocalTime;
				}
				else
				{
				    EnabledTime = m_DateTimeEditLazy.Value.LocalTime;
				}

				OnPropertyChanged("IsEnabled");
			}
		}

	    private DateTime? m_disabledTime;

	    [StoragePersist()]
	    public DateTime? DisabledTime
	    {
	        get
	        {
	            return m_disabledTime;
	        }
	        private set
	        {
	            m_disabledTime = value;
	        }
	    }

	    private DateTime? m_enabledTime;

	    [StoragePersist()]
	    public DateTime? EnabledTime
	    {
	        get
	        {
	            return m_enabledTime;
	        }
	        private set
	        {
	            m_enabledTime = value;
	        }
	    }

	    public event PropertyChangedEventHandler PropertyChanged;
        private static readonly log4net.ILog s_logger = log4net.LogManager.GetLogger(typeof(AlarmItemEntry));

        private void OnPropertyChanged(string propName)
	    {
	        if (PropertyChanged != null)
	        {
	            PropertyChanged(this, new PropertyChangedEventArgs(propName));
	        }
	    }
	}
}
