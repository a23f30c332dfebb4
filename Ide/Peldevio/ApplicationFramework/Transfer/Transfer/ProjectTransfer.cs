using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CommunicationServer.Interfaces;
using CommunicationServer.Interfaces.Events;
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Transfer.Interfaces;
using Transfer;
using Transfer.Communication;

namespace Peldevio.ApplicationFramework.Transfer.Transfer
{
    /// <summary>
    /// The transfer client's project transfer: finds the terminals, changes their IP settings, sends
    /// the project and backs up files, through the transfer library's device client. Terminals are
    /// found at the library's discovery address; each reply is handed on in the
    /// "reply=getip;name=value;..." form the transfer window reads. Work runs on the thread pool and
    /// is reported through Status, ProgressPercent and TransferState.
    /// </summary>
    public class ProjectTransfer : IProjectTransfer
    {
        private static readonly ILog m_Log = LogManager.GetLogger(typeof(ProjectTransfer));

        /// <summary>
        /// How long one poll waits for replies; the transfer window polls once a second.
        /// </summary>
        private const int DiscoveryTimeout = 900;
        private const int AwaitResponseTimeout = 5000;

        private readonly Dictionary<string, ITerminalInfo> m_Terminals = new Dictionary<string, ITerminalInfo>();
        private readonly List<TransferDeploymentCommand> m_PreTransferCommands = new List<TransferDeploymentCommand>();
        private readonly List<TransferDeploymentCommand> m_PostTransferCommands = new List<TransferDeploymentCommand>();
        private IProgress<TransferResult> m_Progress;
        private CancellationTokenSource m_Cancel;
        private bool m_IsOpen;
        private string m_Address;
        private string m_Status;
        private int m_ProgressPercent;
        private string m_OutputPath;
        private TransferState m_TransferState = TransferState.Idle;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler ConnectedTerminalReply;
        public event EventHandler<MessageEventArgs> FileRecived;

        /// <summary>
        /// Makes the transfer ready for use: idle, reporting the library's progress into Status and
        /// ProgressPercent.
        /// </summary>
        public void Init()
        {
            m_Progress = new ProgressRelay(OnProgress);
            TransferState = TransferState.Idle;
        }

        #region settings

        /// <summary>
        /// The transfer settings (name, value) of the client's configuration.
        /// </summary>
        public Dictionary<string, string> TransferSettings { get; set; }

        public List<TransferDeploymentCommand> PreTransferCommands
        {
            get { return m_PreTransferCommands; }
        }

        public List<TransferDeploymentCommand> PostTransferCommands
        {
            get { return m_PostTransferCommands; }
        }

        /// <summary>
        /// The "IsTargetWindowsCE" transfer setting; without it the project is for Windows CE, as for
        /// the library's device service.
        /// </summary>
        public bool IsTargetWindowsCE
        {
            get
            {
                string value;
                bool isTargetWindowsCE;
                if (TransferSettings != null && TransferSettings.TryGetValue("IsTargetWindowsCE", out value) && bool.TryParse(value, out isTargetWindowsCE))
                {
                    return isTargetWindowsCE;
                }
                return true;
            }
        }

        #endregion

        #region IProjectTransfer

        public string Address
        {
            get { return m_Address; }
            set { SetAndNotify(ref m_Address, value, "Address"); }
        }

        public string Status
        {
            get { return m_Status; }
            set { SetAndNotify(ref m_Status, value, "Status"); }
        }

        public int ProgressPercent
        {
            get { return m_ProgressPercent; }
            set
            {
                if (m_ProgressPercent == value)
                {
                    return;
                }
                m_ProgressPercent = value;
                OnPropertyChanged("ProgressPercent");
            }
        }

        /// <summary>
        /// The folder of the project's output files; where none is set, the "OutputPath" transfer
        /// setting.
        /// </summary>
        public string OutputPath
        {
            get
            {
                string value;
                if (m_OutputPath == null && TransferSettings != null && TransferSettings.TryGetValue("OutputPath", out value))
                {
                    return value;
                }
                return m_OutputPath;
            }
            set { SetAndNotify(ref m_OutputPath, value, "OutputPath"); }
        }

        public TransferState TransferState
        {
            get { return m_TransferState; }
            private set
            {
                if (m_TransferState == value)
                {
                    return;
                }
                m_TransferState = value;
                OnPropertyChanged("TransferState");
            }
        }

        public void Open()
        {
            if (m_Progress == null)
            {
                Init();
            }
            m_Cancel = new CancellationTokenSource();
            m_IsOpen = true;
        }

        public void Close()
        {
            m_IsOpen = false;
            if (m_Cancel != null)
            {
                m_Cancel.Cancel();
            }
        }

        /// <summary>
        /// Asks the terminals for their settings; each reply raises ConnectedTerminalReply with the
        /// reply text as the event's object.
        /// </summary>
        public void RequestConnectedTerminals()
        {
            if (!m_IsOpen)
            {
                return;
            }
            CancellationToken token = m_Cancel.Token;
            Task.Run(async () =>
            {
                try
                {
                    await new DeviceService(m_Progress, AwaitResponseTimeout, IsTargetWindowsCE)
                        .RequestConnectedTerminalsAsync(OnTerminalReply, token, m_Progress, DiscoveryTimeout).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    m_Log.Warn("Request for connected terminals failed", ex);
                }
            });
        }

        /// <summary>
        /// Sends a terminal command. "request=setip;dest=MAC;name=value;..." changes the given IP
        /// settings of the terminal with that MAC address, which must have replied before.
        /// </summary>
        public void SendCommand(string command)
        {
            string[] parts = command.Split(';');
            if (GetValue(parts, "request") != "setip")
            {
                m_Log.Warn("Unknown terminal command: " + command);
                return;
            }

            ITerminalInfo terminal;
            lock (m_Terminals)
            {
                m_Terminals.TryGetValue(GetValue(parts, "dest") ?? string.Empty, out terminal);
            }
            if (terminal == null)
            {
                m_Log.Warn("No terminal has replied with the MAC address of the command: " + command);
                return;
            }

            string targetAddress = terminal.IpAddress;
            ITerminalInfo changed = new global::Transfer.Communication.TerminalInfo
            {
                MacAddress = terminal.MacAddress,
                Dhcp = GetValue(parts, "dhcp") != null ? GetValue(parts, "dhcp") == "Yes" : terminal.Dhcp,
                IpAddress = GetValue(parts, "ip") ?? terminal.IpAddress,
                SubnetMask = GetValue(parts, "mask") ?? terminal.SubnetMask,
                DefaultGateway = GetValue(parts, "gateway") ?? terminal.DefaultGateway,
                Dns1 = GetValue(parts, "dns1") ?? terminal.Dns1,
                Dns2 = GetValue(parts, "dns2") ?? terminal.Dns2,
                Description = GetValue(parts, "desc") ?? terminal.Description,
                TerminalType = terminal.TerminalType,
                Project = terminal.Project
            };
            Task.Run(async () =>
            {
                try
                {
                    var client = new DeviceClient(targetAddress, m_Progress, AwaitResponseTimeout, string.Empty);
                    TransferResult result = await client.SendIpSettingsAsync(changed).ConfigureAwait(false);
                    Report(result);
                }
                catch (Exception ex)
                {
                    m_Log.Error("Sending the IP settings failed", ex);
                    Status = ex.Message;
                }
            });
        }

        /// <summary>
        /// Sends the project in OutputPath to the terminal at Address.
        /// </summary>
        public void BeginSendProject()
        {
            CancellationToken token = StartJob();
            string address = Address;
            var service = new TransferService
            {
                OutputPath = OutputPath,
                IsTargetWindowsCE = IsTargetWindowsCE
            };
            Task.Run(async () =>
            {
                try
                {
                    TransferState = TransferState.Sending;
                    bool sent = await service.TransferToPanelAsync(address, AwaitResponseTimeout, m_Progress, token).ConfigureAwait(false);
                    if (sent)
                    {
                        ProgressPercent = 100;
                    }
                }
                catch (Exception ex)
                {
                    m_Log.Error("Project transfer failed", ex);
                    Status = ex.Message;
                }
                finally
                {
                    TransferState = TransferState.Idle;
                }
            });
        }

        /// <summary>
        /// Fetches the file from the terminal at Address; FileRecived carries it, or no event data
        /// where the terminal sent no file.
        /// </summary>
        public void BeginBackupFile(string fileName)
        {
            StartJob();
            string address = Address;
            Task.Run(async () =>
            {
                try
                {
                    ITerminalFileService files = new TerminalFileService(address, m_Progress);
                    ITerminalResponse response = await files.GetFileAsync(fileName, AwaitResponseTimeout).ConfigureAwait(false);
                    if (response != null && response.ResponseMessageType == MessageType.TransferMemoryStreamFile && response.FileInMemory != null)
                    {
                        OnFileReceived(new MessageEventArgs(new TransferMemoryStreamFile(fileName, response.FileInMemory)));
                    }
                    else
                    {
                        OnFileReceived(null);
                    }
                }
                catch (Exception ex)
                {
                    m_Log.Error("Backup failed", ex);
                    Status = ex.Message;
                }
                finally
                {
                    TransferState = TransferState.Idle;
                }
            });
        }

        public void Cancel(string reason)
        {
            if (m_Cancel != null)
            {
                m_Cancel.Cancel();
                m_Cancel = new CancellationTokenSource();
            }
            Status = reason;
        }

        #endregion

        #region helpers

        private CancellationToken StartJob()
        {
            if (m_Cancel == null || m_Cancel.IsCancellationRequested)
            {
                m_Cancel = new CancellationTokenSource();
            }
            ProgressPercent = 0;
            TransferState = TransferState.Connecting;
            return m_Cancel.Token;
        }

        /// <summary>
        /// Keeps the terminal by its MAC address (for later commands) and hands its reply on.
        /// </summary>
        private void OnTerminalReply(ITerminalInfo terminal)
        {
            if (terminal == null || string.IsNullOrEmpty(terminal.MacAddress))
            {
                return;
            }
            lock (m_Terminals)
            {
                m_Terminals[terminal.MacAddress] = terminal;
            }
            var reply = new StringBuilder("reply=getip");
            reply.Append(";mac=").Append(terminal.MacAddress);
            reply.Append(";dhcp=").Append(terminal.Dhcp ? "Yes" : "No");
            reply.Append(";ip=").Append(terminal.IpAddress);
            reply.Append(";mask=").Append(terminal.SubnetMask);
            reply.Append(";gateway=").Append(terminal.DefaultGateway);
            reply.Append(";dns1=").Append(terminal.Dns1);
            reply.Append(";dns2=").Append(terminal.Dns2);
            reply.Append(";desc=").Append(terminal.Description);
            reply.Append(";terminal=").Append(terminal.TerminalType);
            reply.Append(";project=").Append(terminal.Project);
            reply.Append(';');
            EventHandler handler = ConnectedTerminalReply;
            if (handler != null)
            {
                handler(this, new ObjectEventArgs(reply.ToString()));
            }
        }

        /// <summary>
        /// The value of the first "name=value" part with that name; null where there is none.
        /// </summary>
        private static string GetValue(string[] parts, string name)
        {
            foreach (string part in parts)
            {
                int index = part.IndexOf('=');
                if (index > 0 && part.Substring(0, index) == name)
                {
                    return part.Substring(index + 1);
                }
            }
            return null;
        }

        private void OnProgress(TransferResult result)
        {
            if (result.Status == TransferStatus.Percentage)
            {
                ProgressPercent = result.ProgressPercentage;
                return;
            }
            if (!string.IsNullOrEmpty(result.Message))
            {
                Status = result.Message;
            }
        }

        private void Report(TransferResult result)
        {
            if (result.Status == TransferStatus.Failure)
            {
                Status = result.Message;
            }
        }

        private void OnFileReceived(MessageEventArgs e)
        {
            EventHandler<MessageEventArgs> handler = FileRecived;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void SetAndNotify(ref string field, string value, string propertyName)
        {
            if (field == value)
            {
                return;
            }
            field = value;
            OnPropertyChanged(propertyName);
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Hands each progress report on at once, on the reporting thread.
        /// </summary>
        private sealed class ProgressRelay : IProgress<TransferResult>
        {
            private readonly Action<TransferResult> m_Report;

            public ProgressRelay(Action<TransferResult> report)
            {
                m_Report = report;
            }

            public void Report(TransferResult value)
            {
                m_Report(value);
            }
        }
    }
}
