/*
 * Holds the TCP address, port and connection timeout used by SocketClient, starting at port 9999
 * and a timeout of 5000. It writes itself back through the file settings service whenever Address
 * or Port is set to a value different from the current one.
 */
using System;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Transfer
{
    public class SocketClientSettings
    {
        private const int DefaultPort = 9999;

        private int m_Port;
        private string m_Address;
        private int m_ConnectTimeout;

        public SocketClientSettings()
        {
            m_Port = DefaultPort;
            m_ConnectTimeout = 5000;
        }

        public string Address
        {
            get { return m_Address; }
            set
            {
                // avoid resaving the same state
                if (m_Address == value)
                    return;

                m_Address = value;
                TrySaveUserSettings();
            }
        }

        public int Port
        {
            get { return m_Port; }
            set
            {
                // avoid resaving the same state
                if (m_Port == value)
                    return;

                m_Port = value;
                TrySaveUserSettings();
            }
        }

        public int ConnectionTimeout
        {
            get { return m_ConnectTimeout; }
            set { m_ConnectTimeout = value; }
        }

        // This is needed to make it so that this object can automagically save its settings
        private void TrySaveUserSettings()
        {
            // All failures are ignored, including a service that cannot be resolved, so the
            // Address and Port setters never throw. ConnectionTimeout does not call this, so
            // changing only the timeout is not saved.
            try
            {
                ServiceContainerCF.GetServiceSafe<IFileSettingsService>().SaveUserSettings(this);
            }
            catch (Exception)
            {
            }
        }
    }
}
