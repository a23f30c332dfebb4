/*
 * Holds an alarm event list, a group list and two change events for alarm clients, and implements
 * IAlarmClient explicitly by forwarding to protected members. Derived classes supply Clear and
 * Acknowledge and may replace the event list or the group list by overriding the virtual
 * properties. The list helpers all lock one shared object and act on whatever list AlarmEvents
 * returns. Each change event is backed by one delegate field shared by the interface event and the
 * protected event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using log4net;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;


namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    public abstract class AlarmClientBase : IDisposable, IAlarmClient
    {
        private static readonly log4net.ILog m_logger = LogManager.GetLogger( typeof( RemoteAlarmClient ) );

        /// <summary>
        /// Local list used when a derived class does not override AlarmEvents; it is created in the
        /// constructor.
        /// </summary>
        protected AlarmEventList m_AlarmEvents;
        /// <summary>
        /// Static, so one lock is shared by every client instance. The list helpers here lock it,
        /// but it only guards access that goes through these helpers.
        /// </summary>
        private static readonly object m_syncObj = new object();
        /// <summary>
        /// Backing delegate shared by the explicit interface event and the protected event, so
        /// subscribers added either way are raised together.
        /// </summary>
        private EventHandler m_alarmEventsChanged;
        private EventHandler m_alarmGroupsChanged;
        #region AlarmEvents methods
        /// <summary>
        /// Counts whichever list AlarmEvents returns, which a subclass may replace with a server
        /// list.
        /// </summary>
        protected int AlarmEventsCount { get { lock ( m_syncObj ) { return AlarmEvents.Count; } } }

        protected abstract void Clear();

        protected abstract void Clear( IList<IAlarmEventLight> alarmEvents );

        protected abstract void Acknowledge();

        protected abstract void Acknowledge( Guid id );

        #endregion

        #region IAlarmClient method delegates

        int IAlarmClient.AlarmEventsCount { get { return AlarmEventsCount; } }
        void IAlarmClient.Clear() { Clear(); }
        void IAlarmClient.Clear( IList<IAlarmEventLight> alarms ) { Clear( alarms ); }
        void IAlarmClient.Acknowledge() { Acknowledge(); }
        void IAlarmClient.Acknowledge( Guid id ) { Acknowledge( id ); }

        event EventHandler IAlarmClient.AlarmEventsChanged
        {
            add { m_alarmEventsChanged += value; }
            remove { m_alarmEventsChanged -= value; }
        }

        event EventHandler IAlarmClient.AlarmGroupsChanged
        {
            add { m_alarmGroupsChanged += value; }
            remove { m_alarmGroupsChanged -= value; }
        }

        /// <summary>
        /// Returns a normal List that can be safely enumerated.
        /// </summary>
        IList<IAlarmEventLight> IAlarmClient.GetAllAlarmEvents()
        {
            // Copies under the lock so callers can enumerate the snapshot while other threads
            // change the live list.
            var list = new List<IAlarmEventLight>();
            lock ( m_syncObj )
            {
                list.AddRange( AlarmEvents as IList<IAlarmEventLight> );
            }
            return list;
        }
        IBindingList IAlarmClient.AlarmEvents { get { return AlarmEvents; } }
        IList<IAlarmGroupInfo> IAlarmClient.AlarmGroups { get { return AlarmGroups; } }

        #endregion

        public AlarmClientBase()
        {
            m_AlarmEvents = new AlarmEventList();
        }

        protected virtual event EventHandler AlarmEventsChanged
        {
            add { m_alarmEventsChanged += value; }
            remove { m_alarmEventsChanged -= value; }
        }

        protected virtual event EventHandler AlarmGroupsChanged
        {
            add { m_alarmGroupsChanged += value; }
            remove { m_alarmGroupsChanged -= value; }
        }

        /// <summary>
        /// Subscribers run synchronously on the thread that calls this method; with none attached
        /// nothing happens.
        /// </summary>
        protected virtual void FireAlarmEventsChanged()
        {
            if ( m_alarmEventsChanged == null )
            {
                return;
            }

            m_alarmEventsChanged( this, EventArgs.Empty );
        }

        protected virtual void FireAlarmGroupsChanged()
        {
            if ( m_alarmGroupsChanged == null )
            {
                return;
            }

            m_alarmGroupsChanged( this, EventArgs.Empty );
        }

        #region IDisposable Members
        /// <summary>
        /// Does nothing here; IDisposable.Dispose forwards to it, so subclasses release resources
        /// by overriding this method.
        /// </summary>
        protected virtual void Dispose()
        {
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }
        #endregion

        protected virtual IBindingList AlarmEvents
        {
            get
            {
                return m_AlarmEvents;
            }
        }

        IList<IAlarmGroupInfo> alarmGroupInfo;

        /// <summary>
        /// Created lazily on first read without locking; the same list instance is then returned on
        /// every read and filled by subclasses.
        /// </summary>
        protected virtual IList<IAlarmGroupInfo> AlarmGroups
        {
            get
            {
                if ( alarmGroupInfo == null )
                {
                    alarmGroupInfo = new List<IAlarmGroupInfo>();
                }
                return alarmGroupInfo;
            }
        }

        protected void RemoveFromAlarmEvents( int index )
        {
            lock ( m_syncObj )
            {
                AlarmEvents.RemoveAt( index );
            }
        }

        protected void InsertToAlarmEvents( int index, IAlarmEventLight item )
        {
            lock ( m_syncObj )
            {
                AlarmEvents.Insert( index, item );
            }
        }

        /// <summary>
        /// Linear scan under the lock that returns the first item with the id, or null if none
        /// matches.
        /// </summary>
        protected IAlarmEventLight GetAlarm( Guid alarmId )
        {
            IAlarmEventLight alarm = null;
            lock ( m_syncObj )
            {
                foreach ( IAlarmEventLight item in AlarmEvents )
                {
                    if ( item.Id == alarmId )
                    {
                        alarm = item;
                        break;
                    }
                }
            }
            return alarm;
        }

        /// <summary>
        /// Checks each item against every id, so the result follows list order. An id given twice
        /// adds the same item twice, and ids with no matching item are ignored.
        /// </summary>
        protected List<IAlarmEventLight> GetAlarms( Guid[] alarmIds )
        {
            var activeAlarms = new List<IAlarmEventLight>();
            lock ( m_syncObj )
            {
                foreach ( IAlarmEventLight item in AlarmEvents )
                {
                    foreach ( Guid alarmId in alarmIds )
                    {
                        if ( item.Id == alarmId )
                        {
                            activeAlarms.Add( item );
                        }
                    }
                }
            }
            return activeAlarms;
        }

        protected void RemoveAlarm( IAlarmEventLight item )
        {
            lock ( m_syncObj )
            {
                AlarmEvents.Remove( item );
            }
        }

        protected void ClearAlarmEvents()
        {
            m_logger.Debug( "ClearAlarmEvents" );

            lock ( m_syncObj )
            {
                AlarmEvents.Clear();
            }
        }
    }
}
