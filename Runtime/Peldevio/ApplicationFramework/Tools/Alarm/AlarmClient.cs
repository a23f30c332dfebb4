/*
 * Connects to an alarm server looked up by name in the global reference service and exposes its
 * event list, groups and commands through the base client. The named constructor resolves the
 * server, copies its groups into the base group list and subscribes to its change events. From
 * then on the AlarmEvents override points every base list helper at the server's list. Without a
 * server the base's local list is used and each command throws.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

using Core.Api.GlobalReference;
using Core.Api.Service;

using Peldevio.ApplicationFramework.Common.Alarm;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using System.Collections.Generic;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    public class AlarmClient : AlarmClientBase
    {
        private IAlarmServer m_alarmServer;

        /// <summary>
        /// Leaves the client unconnected, so AlarmEvents returns the base list and Clear and
        /// Acknowledge throw.
        /// </summary>
        public AlarmClient()
        {
        }

        public AlarmClient( string serverName )
        {
            ConnectToAlarmServer( serverName );
        }

        protected override IBindingList AlarmEvents
        {
            get
            {
                return m_alarmServer != null
                    ? m_alarmServer.EventList
                    : base.AlarmEvents;
            }
        }


        protected override void Clear()
        {
            if ( m_alarmServer == null )
            {
                throw new ArgumentNullException( TextsCF.ServerNotConnected );
            }

            m_alarmServer.ClearNormalAlarms();
        }


        /// <summary>
        /// Only items that also implement IAlarmEvent are passed on, so an entry that is only an
        /// IAlarmEventLight is left out of the delete request.
        /// </summary>
        protected override void Clear( IList<IAlarmEventLight> alarmEvents )
        {
            if ( m_alarmServer == null )
            {
                throw new ArgumentNullException( TextsCF.ServerNotConnected );
            }
            m_alarmServer.DeleteAlarms( alarmEvents.OfType<IAlarmEvent>().ToList() );
        }

        protected override void Acknowledge()
        {
            if ( m_alarmServer == null )
            {
                throw new ArgumentNullException( TextsCF.ServerNotConnected );
            }

            ( (IAlarmBase)m_alarmServer ).Acknowledge();
        }

        protected override void Acknowledge( Guid id )
        {
            if ( m_alarmServer == null )
            {
                throw new ArgumentNullException( TextsCF.ServerNotConnected );
            }

            m_alarmServer.Acknowledge( id );
        }

        private void ConnectToAlarmServer( string serverName )
        {
            IGlobalReferenceService globalReferenceService = ServiceContainerCF.GetService<IGlobalReferenceService>();
            // The lookup result may be null; the two following steps then return early and leave
            // the client unconnected.
            m_alarmServer = globalReferenceService.GetObject<IAlarmServer>( serverName );
            // Groups are copied only here, once per connection, so the base group list holds what
            // the server reported at connect time.
            LoadAlarmGroups();
            RegisterAlarmEvents();
        }

        private void LoadAlarmGroups()
        {
            if ( m_alarmServer == null )
            {
                return;
            }

            foreach ( IAlarmGroup group in m_alarmServer.AlarmGroups )
            {
                AlarmGroups.Add( new AlarmGroupInfo( group ) );
            }
        }

        private void RegisterAlarmEvents()
        {
            if ( m_alarmServer == null )
            {
                return;
            }

            m_alarmServer.AlarmsChanged += new EventHandler<AlarmEventsEventArgs>( AddRemove );
            m_alarmServer.AlarmsDeleted += new EventHandler<AlarmEventsEventArgs>( AddRemove );
        }

        /// <summary>
        /// Both subscribed server events land here. The event arguments are discarded, so
        /// subscribers get only a parameterless change notification.
        /// </summary>
        private void AddRemove( object sender, AlarmEventsEventArgs e )
        {
            FireAlarmEventsChanged();
        }
    }
}
