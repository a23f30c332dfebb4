/*
 * Wraps the DotNetRemoting SyncClient so callers can hold it as an IPeldevioSyncClient. Every
 * interface member is implemented explicitly and forwards straight to the base member of the same
 * name, adding no state or checks of its own. Because the implementations are explicit, these
 * forwarding members can only be reached through an IPeldevioSyncClient reference. Connection
 * settings, connect, send, disconnect and dispose all act on the single underlying base client.
 */
namespace Peldevio.ApplicationFramework.Tools.Alarm.Remoting
{
    using DotNetRemoting;

    public class PeldevioSyncClient : SyncClient, IPeldevioSyncClient
    {
        public PeldevioSyncClient()
        {
        }

        int IPeldevioSyncClient.KeepConnectionAliveTime
        {
            get
            {
                return base.KeepConnectionAliveTime;
            }
            set
            {
                base.KeepConnectionAliveTime = value;
            }
        }

        int IPeldevioSyncClient.TimeBetweenReconnectAttempsMs
        {
            get
            {
                return base.TimeBetweenReconnectAttempsMs;
            }
            set
            {
                base.TimeBetweenReconnectAttempsMs = value;
            }
        }

        int IPeldevioSyncClient.MaxReconnectionAttemps
        {
            get
            {
                return base.MaxReconnectionAttemps;
            }
            set
            {
                base.MaxReconnectionAttemps = value;
            }
        }

        bool IPeldevioSyncClient.AutoReconnect
        {
            get
            {
                return base.AutoReconnect;
            }
            set
            {
                base.AutoReconnect = value;
            }
        }

        /// <summary>
        /// Named values are read and written through the base indexer, so both access paths share
        /// the same storage.
        /// </summary>
        object IPeldevioSyncClient.this[string name]
        {
            get
            {
                return base[name];
            }
            set
            {
                base[name] = value;
            }
        }

        /// <summary>
        /// Handlers are added directly to the base event, so a handler added through the interface
        /// can also be removed through the base class with the same delegate instance, and the
        /// other way round.
        /// </summary>
        event ObjDelegate IPeldevioSyncClient.DataReceivedHandler
        {
            add
            {
                base.DataReceivedHandler += value;
            }
            remove
            {
                base.DataReceivedHandler -= value;
            }
        }

        event StatDelegate IPeldevioSyncClient.StatusHandler
        {
            add
            {
                base.StatusHandler += value;
            }
            remove
            {
                base.StatusHandler -= value;
            }
        }

        void IPeldevioSyncClient.RegisterLicenseCode(string serializerLicenseCode)
        {
            base.RegisterLicenseCode(serializerLicenseCode);
        }

        void IPeldevioSyncClient.Connect()
        {
            base.Connect();
        }

        void IPeldevioSyncClient.Send(object outObject)
        {
            base.Send(outObject);
        }

        void IPeldevioSyncClient.Disconnect()
        {
            base.Disconnect();
        }

        /// <summary>
        /// Calls the base Dispose, so disposing through the interface releases the same underlying
        /// client as disposing it directly.
        /// </summary>
        void IPeldevioSyncClient.Dispose()
        {
            base.Dispose();
        }
    }
}
