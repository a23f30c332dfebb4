/*
 * Connects to a terminal over TCP on a background thread and passes the stream to the inherited
 * SetupBinaryWriter and ReceiveMessage. Connect starts Processor, which tries the configured
 * address and port, fires Connected and then blocks in ReceiveMessage until the session ends.
 * After repeated socket failures, Processor fires an error and Disconnected and shows a message
 * box. Disconnecting sets Abort, closes the TcpClient it shares with that thread and fires
 * Disconnected. Address and port come from a SocketClientSettings instance that is loaded once, on
 * first use.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using log4net;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Transfer.Interfaces;
using CommunicationServer.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Transfer
{
    public class SocketClient : CommunicationServer.Protocols.MessageReceiverBase, ITransferClientService 
    {
        private static readonly ILog m_Log = LogManager.GetLogger(typeof(SocketClient));
        private TcpClient m_Client;
        private Thread m_Thread;
        private SocketClientSettings m_Settings;

        /// <summary>
        /// Provides access to the FileSettingsService impl. Will return null if the service is not present.
        /// </summary>
        private IFileSettingsService FileSettingsService
        {
            get
            {
                // Any exception from resolving the service is swallowed, so callers only need to
                // test for null.
                try
                {
                    return ServiceContainerCF.GetServiceSafe<IFileSettingsService>();
                }
                catch (Exception)
                {
                    // just return null;
                }
                return null;
            }
        }

        // We need a property here so that we can access the member variable even though
        // it is null or the settings needs to be reloaded.
        public SocketClientSettings Settings
        {
            get
            {
                // Loaded only once. Later changes go to this same instance, whose Address and Port
                // setters save themselves.
                if (m_Settings == null)
                {
                    m_Settings = GetSettings();
                }
                return m_Settings;
            }
        }

        // The standard GetSettings method.
        private SocketClientSettings GetSettings()
        {
            // The property is read twice and the service is resolved each time. Without a service,
            // a new instance with the default values is returned.
            if (FileSettingsService != null)
            {
                return FileSettingsService.LoadUserSettings<SocketClientSettings>();
            }
            return new SocketClientSettings();
        }

        protected string Address
        {
            get
            {
                var address = Settings.Address;
                // Null becomes an empty string, so the connect call and the error message always
                // receive a string.
                if(address == null)
                {
                    return string.Empty;
                }
                return address;
            }
            set
            {
                // Assigning through Settings triggers a save only when the value differs from the
                // stored one.
                Settings.Address = value;
            }
        }

        /// <summary>
        /// Connect throws while a client from an earlier session is still held. Disconnecting
        /// clears that client, after which Connect can be called again. The connection is made on
        /// the new thread, so this method returns before the client exists.
        /// </summary>
        protected void Connect()
        {
            // Abort has NOT been called, we are already connected.
            if (m_Client != null)
            {
                throw new InvalidOperationException(
                    Resources.Texts.TransferClientTextsIde.DoesNotYetHandleDisconnectOrRepeatedConnects);
            }

            Abort = false;

            m_Thread = new Thread(Processor);
            m_Thread.Name = "SocketClientBackground";
            m_Thread.TrySetApartmentState(ApartmentState.STA);
            // A background thread does not keep the process alive if the client is never
            // disconnected.
            m_Thread.IsBackground = true;

            m_Thread.Start();
        }

        protected void Disconnecting(string reason)
        {
            try
            {
                // The thread is not joined; Abort is set and the reference is dropped.
                if (m_Thread != null)
                {
                    Abort = true;
                    m_Thread = null;
                }
            }
            finally
            {
                // This runs in finally, so the socket is closed and Disconnected is fired even if
                // the block above throws.
                if (m_Client != null)
                {
                    m_Client.Close();
                    m_Client = null;
                }

                FireDisconnected(reason);
            }
        }

        private IMessageBoxServiceCF MessageBoxService
        {
            get
            {
                try
                {
                    return ServiceContainerCF.GetServiceSafe <IMessageBoxServiceCF>();
                }
                catch (Exception)
                {
                    // just return null;
                }
                return null;
            }
        }

        private void Processor()
        {
            // Up to three attempts one second apart; only SocketException triggers a retry, a
            // client closed by Disconnecting ends the thread, any other exception escapes it.
            int retryCount = 3;
            SocketException error = null;
            while (retryCount > 0)
            {
                try
                {
                    var client = new TcpClient();
                    // m_Client is published before Connect, so Disconnecting can close a client
                    // that is still connecting.
                    m_Client = client;
                    client.Connect(Address, Settings.Port);

                    SetupBinaryWriter(client.GetStream());
                    FireConnected();

                    m_Log.Debug("OnConnected");
                    // read send to downloader
                    ReceiveMessage(client.GetStream());
                    // Reached when ReceiveMessage returns. The session ended without a socket
                    // error, so nothing is reported.
                    error = null;
                    break;
                }
                catch (SocketException ex)
                {
                    error = ex;
                    m_Log.Error(error.Message, error);
                    
                    // Cleared so that a failed attempt does not leave behind a client that would
                    // make a later Connect throw.
                    m_Client = null;
                    retryCount--;

                    Thread.Sleep(1000);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
            }

            // Set only when all three attempts failed. Each failure is followed by a one-second
            // sleep, so the message appears after at least three seconds.
            if (error != null)
            {
                FireError(new ErrorEventArgs(error));

                string errorMessage = string.Format(Resources.Texts.TransferClientTextsIde.FailedToConnectToError,  		  Address, error.Message);
                FireDisconnected(errorMessage);

                // Falls back to the WinForms MessageBox when the service cannot be resolved.
                // Either box is shown from the background thread.
                if(MessageBoxService != null)
                {
                    MessageBoxService.Show(errorMessage, Resources.Texts.TransferClientTextsIde.SocketClient);
                }
                else
                {
                    MessageBox.Show(errorMessage, Resources.Texts.TransferClientTextsIde.SocketClient);
                }
            }
        }

        #region ITransferClientService Members

        void ITransferClientService.Connect()
        {
            Connect();
        }

        void ITransferClientService.Disconnect(string reason)
        {
            Disconnecting(reason);
        }

        string ITransferClientService.Address
        {
            get  { return Address; }
            set { Address = value; }
        }
        #endregion
    }
}
