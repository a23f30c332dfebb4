/*
 * Discovers terminals on the network, lets the user change their IP settings, and sends a project
 * to a chosen terminal or backs up its database through an IProjectTransfer. The constructor
 * checks for a network, opens the transfer (offering retries), subscribes to its events and starts
 * a timer. Each tick ages the known terminals and broadcasts a request; replies are parsed by
 * DecodeReply and merged by MAC address into TerminalInfos, and entries that stop replying are
 * removed. Events from the transfer and the timer arrive off the UI thread and are marshalled
 * through the Dispatcher before touching controls. OnClosed disposes the timer, closes the
 * transfer and unhooks the handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using CommunicationServer.Interfaces;
using CommunicationServer.Interfaces.Events;

using log4net;

using Microsoft.Win32;

using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Transfer.Interfaces;
using Peldevio.ApplicationFramework.Transfer.Resources.Texts;

using Timer = System.Threading.Timer;

namespace Peldevio.ApplicationFramework.Transfer.Wizards.ProjectTransfer
{

  /// <summary>
  /// Interaction logic for ProjectTransferWindow.xaml
  /// </summary>

  public partial class ProjectTransferWindow
  {
    #region members

    /// <summary>
    /// Used only by OpenProjectTransfer to record socket failures while opening the transfer.
    /// </summary>
    private readonly static ILog m_Log = LogManager.GetLogger(typeof(ProjectTransferWindow));
    /// <summary>
    /// Name used for the mutex.
    /// </summary>
    public static string MutexName = "Peldevio.ApplicationFramework.Transfer.Wizards.ProjectTransfer.ProjectTransferWindow";

    /// <summary>Readonly DependencyProperty for TextBoxAddress.</summary>
    public static readonly DependencyProperty TextBoxAddressReadOnlyProperty = DependencyProperty.Register(
        "TextBoxAddressReadOnly", typeof(bool), typeof(ProjectTransferWindow), new UIPropertyMetadata(true));

    /// <summary>Readonly DependencyProperty for CanTransferToSelectedTarget.</summary>
    public static readonly DependencyProperty CanTransferToSelectedTargetProperty = DependencyProperty.Register(
        "CanTransferToSelectedTarget", typeof(bool), typeof(ProjectTransferWindow), new UIPropertyMetadata(false));

    /// <summary>
    /// Either injected or created and initialised in the constructor. Several members cast it to
    /// Transfer.ProjectTransfer, so an injected object of another type fails with
    /// InvalidCastException on those paths (DecodeReply, the table-driven constructor).
    /// </summary>
    private IProjectTransfer m_ProjectTransfer;
    /// <summary>
    /// Non-null only while the log window is open; OnLogButtonClick uses it to avoid opening a
    /// second one, and OnTransferLogClosed resets it.
    /// </summary>
    private TransferLog m_TransferLogWindow;
    /// <summary>
    /// Backing field for the lazily created TransferLog property.
    /// </summary>
    private ObservableCollection<string> m_TransferLog;
    /// <summary>
    /// Drives terminal discovery. It is created in the constructor and disposed in OnClosed, and
    /// its callback runs on a thread-pool thread, which is why the methods it reaches marshal to
    /// the Dispatcher.
    /// </summary>
    private Timer m_Timer;

    #endregion members

    #region dependency property

    /// <summary>DependencyProperty for TerminalInfos.</summary>
    public static readonly DependencyProperty TerminalInfosProperty = DependencyProperty.Register(
        "TerminalInfos", typeof(ObservableCollection<TerminalInfo>), typeof(ProjectTransferWindow), new UIPropertyMetadata(new ObservableCollection<TerminalInfo>()));


    /// <summary>
    /// Defaults to true. UpdateControlStatesFromSelectedTerminalInfo sets it false while the
    /// transfer is Idle or Finished and true in any other state.
    /// </summary>
    public bool TextBoxAddressReadOnly
    {
      get
      {
        return (bool)GetValue(TextBoxAddressReadOnlyProperty);
      }
      set { SetValue(TextBoxAddressReadOnlyProperty, value); }
    }

    /// <summary>
    /// Defaults to false. It becomes true when the transfer is Idle or Finished and the selected
    /// terminal has a black foreground, or when the address text changes in those states.
    /// </summary>
    public bool CanTransferToSelectedTarget
    {
      get { return (bool)GetValue(CanTransferToSelectedTargetProperty); }
      set { SetValue(CanTransferToSelectedTargetProperty, value); }
    }

    /// <summary>
    /// The default value registered in the metadata is a single collection instance, so every
    /// window of this type that never assigns this property works on that same collection.
    /// </summary>
    public ObservableCollection<TerminalInfo> TerminalInfos
    {
      get { return (ObservableCollection<TerminalInfo>)GetValue(TerminalInfosProperty); }
      set { SetValue(TerminalInfosProperty, value); }
    }

    #endregion

    #region constructor

    /// <summary>
    /// Constructor.
    /// </summary>

    public ProjectTransferWindow(IProjectTransfer projectTransfer = null)
    {
      // Must run first: the lines below write to m_TextBoxAddress, which exists only after the
      // XAML is loaded.
      InitializeComponent();
      if (projectTransfer != null)
      {
        m_ProjectTransfer = projectTransfer;
      }
      else
      {
        // Without an injected transfer, the concrete one is created and Init is called before Open
        // is attempted below.
        m_ProjectTransfer = new Transfer.ProjectTransfer();
        ((Transfer.ProjectTransfer)m_ProjectTransfer).Init();
      }

      // Throwing here means the window is never constructed, so callers must catch
      // InvalidOperationException for both the network check and the open failure.
      if (IsNetworkAvailable() == false)
      {
        throw new InvalidOperationException(TransferClientTextsIde.NoNetworkFoundErrorMessage);
      }

      // Returns false only when the user answers No to the retry prompt. Exceptions other than
      // SocketException from Open propagate out of the constructor.
      if (OpenProjectTransferWithRetry() == false)
      {
        throw new InvalidOperationException(TransferClientTextsIde.ProjectTransferOpenFAILED);
      }
      // Handlers are attached only after Open succeeded, so a failed constructor leaves no
      // subscriptions behind.
      ConnectTerminalEventHandlers();

      m_TextBoxAddress.Text = m_ProjectTransfer.Address;

      // Created without a schedule, so OnTimer cannot fire before the handlers and the address box
      // are ready.
      m_Timer = new Timer(OnTimer);
      // First tick after 300 ms, then every 1000 ms. Each tick ages the terminals and sends a new
      // discovery request.
      m_Timer.Change(300, 1000);
    }

    /// <summary>
    /// Chains to this(null), so it always uses the concrete ProjectTransfer, which is already open
    /// when the pre- and post-transfer commands and the offline settings are assigned.
    /// </summary>
    public ProjectTransferWindow(DataTable preTransfer, Dictionary<string,string> offlineSettings, DataTable postTransfer)
      :this(null)
    {
      GetPreTransferSettings(preTransfer);
      ((Transfer.ProjectTransfer)m_ProjectTransfer).TransferSettings = offlineSettings;
      GetPostTransferSettings(postTransfer);
    }

    #endregion

    #region pre and post commands

    /// <summary>
    /// Each row needs a CommandType column naming a TransferCommandTypeEnum member (matched
    /// case-sensitively by Enum.Parse) and an Arguments column. The first bad row aborts with a
    /// wrapped exception, leaving the rows before it already added.
    /// </summary>
    private void GetPreTransferSettings(DataTable preTransfer)
    {
      foreach (DataRow row in preTransfer.Rows)
      {
        try
        {
          var type = (TransferCommandTypeEnum)Enum.Parse(typeof(TransferCommandTypeEnum), row["CommandType"].ToString());
          var transferCommandType = new TransferCommandType(type);
          var transferCommand = new TransferDeploymentCommand( transferCommandType, row["Arguments"].ToString() );
          
          ((Transfer.ProjectTransfer)m_ProjectTransfer).PreTransferCommands.Add(transferCommand);
        }
        catch(Exception ex)
        {
          throw new Exception("Could not parse PreTransfer commands.", ex);
        }
      }
    }

    /// <summary>
    /// Same row format and failure behaviour as GetPreTransferSettings, but fills
    /// PostTransferCommands.
    /// </summary>
    private void GetPostTransferSettings(DataTable postTransfer)
    {
      foreach (DataRow row in postTransfer.Rows)
      {
        try
        {
          var type = (TransferCommandTypeEnum)Enum.Parse(typeof(TransferCommandTypeEnum), row["CommandType"].ToString());
          var transferCommandType = new TransferCommandType(type);
          var transferCommand = new TransferDeploymentCommand(transferCommandType, row["Arguments"].ToString());

          ((Transfer.ProjectTransfer)m_ProjectTransfer).PostTransferCommands.Add(transferCommand);
        }
        catch (Exception ex)
        {
          throw new Exception("Could not parse PostTransfer commands.", ex);
        }
      }
    }

    #endregion

    #region network

    /// <summary>
    /// Returns the framework's answer from NetworkInterface.GetIsNetworkAvailable unchanged.
    /// </summary>
    private bool IsNetworkAvailable()
    {
      if (NetworkInterface.GetIsNetworkAvailable())
      {
        return true;
      }
      return false;
    }

    #endregion // network

    #region project transfer

    /// <summary>
    /// The same instance is handed to the log window, so statuses added by StatusChanged appear
    /// there as they arrive. OnSendButtonClick clears it at the start of each send.
    /// </summary>
    private ObservableCollection<string> TransferLog
    {
      get
      {
        if (m_TransferLog == null)
        {
          m_TransferLog = new ObservableCollection<string>();
        }
        return m_TransferLog;
      }
    }

    /// <summary>
    /// The cast requires the transfer object to implement INotifyPropertyChanged; otherwise it
    /// throws InvalidCastException.
    /// </summary>
    private void ConnectTerminalEventHandlers()
    {
      m_ProjectTransfer.FileRecived += OnFileReceived;
      m_ProjectTransfer.ConnectedTerminalReply += OnConnectedTerminalReply;
      ((System.ComponentModel.INotifyPropertyChanged)m_ProjectTransfer).PropertyChanged += OnProjectTransferPropertyChanged;
    }

    /// <summary>
    /// Mirror of ConnectTerminalEventHandlers, called from OnClosed after the transfer is closed.
    /// </summary>
    private void DisconnectTerminalEventHandlers()
    {
      m_ProjectTransfer.FileRecived -= OnFileReceived;
      m_ProjectTransfer.ConnectedTerminalReply -= OnConnectedTerminalReply;
      ((System.ComponentModel.INotifyPropertyChanged)m_ProjectTransfer).PropertyChanged -= OnProjectTransferPropertyChanged;
    }

    /// <summary>
    /// Null arguments are reported as a missing database. A transfer object that is not an
    /// ITransferMemoryStreamFile is ignored without a message.
    /// </summary>
    private void OnFileReceived(object sender, MessageEventArgs e)
    {
      if (e == null)
      {
        ServiceContainerCF.GetService<global::Peldevio.ApplicationFramework.Interfaces.IMessageBoxServiceCF>().Show("There is no database on the terminal.");
        return;
      }
      var received = e.transferObject as ITransferMemoryStreamFile;
      if (received != null)
      {
        SaveStreamToDisk(received);
      }
    }

    /// <summary>
    /// The save dialog must run on the UI thread, so the file name is fetched through a synchronous
    /// Dispatcher.Invoke. An empty result (cancelled dialog) writes nothing.
    /// </summary>
    private void SaveStreamToDisk(ITransferMemoryStreamFile transferMemoryStreamFile)
    {
      if (transferMemoryStreamFile == null || transferMemoryStreamFile.FileInMemory == null)
      {
        ServiceContainerCF.GetService<global::Peldevio.ApplicationFramework.Interfaces.IMessageBoxServiceCF>().Show("Did not recieve database file from terminal");
        return;
      }
      var databaseFileName = (string)Dispatcher
          .Invoke(DispatcherPriority.Normal, new GetFileNameFromUserDelegate(GetFileNameFromUser), transferMemoryStreamFile.Name);
      
      if (!string.IsNullOrEmpty(databaseFileName))
      {
        // Write the bytes of the file in memory to the file specified by the save dialog.
        using (var fileStream = new FileStream(databaseFileName, FileMode.Create, FileAccess.Write))
        {
          MemoryStream memoryStream = transferMemoryStreamFile.FileInMemory;
          // GetBuffer exposes the whole underlying array, which can be longer than the data, so
          // Length bounds the write. For example, a 256-byte buffer holding 100 bytes writes 100.
          // FileMode.Create overwrites an existing file.
          fileStream.Write(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
        }
      }
    }

    /// <summary>
    /// Lets SaveStreamToDisk call GetFileNameFromUser through Dispatcher.Invoke.
    /// </summary>
    private delegate string GetFileNameFromUserDelegate(string databaseFileName);

    /// <summary>
    /// ShowDialog returns a nullable bool; only an explicit true (the user confirmed) yields the
    /// chosen path, and anything else yields an empty string.
    /// </summary>
    private string GetFileNameFromUser(string databaseFileName)
    {
      var saveDialog = new SaveFileDialog()
        {
          Title = TransferClientTextsIde.SaveDatabase,
          FileName = databaseFileName,
          Filter = TransferClientTextsIde.DatabaseFilesWithSdfExtension,
        };
      
      var result = saveDialog.ShowDialog(this);
      if (result.HasValue && result.Value)
      {
        return saveDialog.FileName;
      }
      return string.Empty;
    }


    #endregion // project transfer

    #region databindings

    /// <summary>
    /// Write-only. Exactly one of the Send and Backup buttons is visible, so the window works
    /// either in send mode or in backup mode.
    /// </summary>
    public bool SendButtonVisible
    {
      set
      {
        if (value)
        {
          m_SendButton.Visibility = Visibility.Visible;
          m_BackupButton.Visibility = Visibility.Collapsed;
        }
        else
        {
          m_SendButton.Visibility = Visibility.Collapsed;
          m_BackupButton.Visibility = Visibility.Visible;
        }
      }

    }

    /// <summary>
    /// Hides Window.Title: setting it writes the m_Title text element. A reference typed as Window
    /// still reaches the base caption.
    /// </summary>
    public string Title
    {
      set { m_Title.Text = value; }
    }

    public string Description
    {
      set { m_Description.Text = value; }
    }

    #endregion databindings

    #region startup

    /// <summary>
    /// Loops while Open fails and the user keeps answering Yes. Answering No returns false, and the
    /// first successful Open returns true.
    /// </summary>
    private bool OpenProjectTransferWithRetry()
    {
      MessageBoxResult result = MessageBoxResult.Yes;
      while (OpenProjectTransfer() == false && result == MessageBoxResult.Yes)
      {
        result = MessageBox.Show(this, TransferClientTextsIde.PortAlreadyOpenedErrorMessage, TransferClientTextsIde.ProjectTransfer, MessageBoxButton.YesNo);
        if (result == MessageBoxResult.No)
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Only SocketException counts as a failure that can be retried; it is logged and turned into
    /// false.
    /// </summary>
    private bool OpenProjectTransfer()
    {
      try
      {
        m_ProjectTransfer.Open();
        return true;
      }
      catch (SocketException ex)
      {
        m_Log.Error(TransferClientTextsIde.ProjectTransferOpenFAILED, ex);
      }
      return false;
    }

    #endregion // startup

    /// <summary>
    /// The timer is disposed first so no new ticks start while the transfer is being closed. If no
    /// transfer exists, nothing else needs undoing.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
      if (m_Timer != null)
      {
        m_Timer.Dispose();
      }

      if (m_ProjectTransfer == null)
      {
        return;
      }
      
      m_ProjectTransfer.Close();
      DisconnectTerminalEventHandlers();

    }

    #region events

    private delegate void PropertyChangedInvoker(object sender, System.ComponentModel.PropertyChangedEventArgs args);

    /// <summary>
    /// Calls from other threads are re-sent synchronously to the UI thread at DataBind priority
    /// with the same arguments, and the caller blocks until they are handled. Property names other
    /// than the three below are ignored.
    /// </summary>
    private void OnProjectTransferPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (Dispatcher.Thread != Thread.CurrentThread)
      {
        Dispatcher
            .Invoke(
                DispatcherPriority.DataBind, new PropertyChangedInvoker(OnProjectTransferPropertyChanged), sender, new object[] { e });
        return;
      }

      switch (e.PropertyName)
      {
        case "ProgressPercent":
          ProgressPercentChanged();
          break;
        case "Status":
          StatusChanged();
          break;
        case "TransferState":
          TrasferStateChanged();
          break;
        default:
          break;
      }
    }

    private void ProgressPercentChanged()
    {
      m_ProgressBar.Value = m_ProjectTransfer.ProgressPercent;
    }

    /// <summary>
    /// Every status change is appended to the log, repeats included.
    /// </summary>
    private void StatusChanged()
    {
      m_StatusTextBox.Text = m_ProjectTransfer.Status;
      TransferLog.Add(m_ProjectTransfer.Status);
    }

    /// <summary>
    /// Returning to Idle restores the Send caption. Control states are recomputed on every state
    /// change so the buttons and the address box follow the transfer.
    /// </summary>
    private void TrasferStateChanged()
    {
      if (m_ProjectTransfer.TransferState == TransferState.Idle)
      {
        // change the title back to the "Send" button
        m_SendButton.Content = TransferClientTextsIde.ProjectTransferWindow_Send;
      }
      UpdateControlStatesFromSelectedTerminalInfo();
    }

    private delegate void OnConnectedTerminalReplyInvoker(object sender, EventArgs args);

    /// <summary>
    /// The arguments must be an ObjectEventArgs carrying the reply string, which is then parsed on
    /// the UI thread.
    /// </summary>
    private void OnConnectedTerminalReply(object sender, EventArgs args)
    {
      if (Dispatcher.Thread != Thread.CurrentThread)
      {
        Dispatcher
            .Invoke(
                DispatcherPriority.DataBind, new OnConnectedTerminalReplyInvoker(OnConnectedTerminalReply), sender, new object[] { args });
        return;
      }

      ObjectEventArgs eventArgs = args as ObjectEventArgs;
      string reply = eventArgs.Object as string;
      DecodeReply(reply);
    }

    private void DecodeReply(string reply)
    {
      // sample reply that we are processing here:

      // reply=getip;mac=00:0C:FC:13:00:37;dhcp=Yes;ip=192.168.0.112;mask=255.255.255.0;gateway=192.168.0.1;dns1=127.0.0.1;dns2=;desc=Microsoft Virtual Machine Bus Network Adapter;terminal=Peldevio Panel 500;brand=PELDEVIO;project=WinCe700Project1;
      // reply=getip;mac=00:0C:FC:13:00:37;dhcp=Yes;ip=192.168.0.112;mask=255.255.255.0;gateway=192.168.0.1;dns1=127.0.0.1;dns2=;desc=Microsoft Virtual Machine Bus Network Adapter;terminal=Peldevio Panel 500;brand=PELDEVIO;project=WinCe700Project1;unicode;uproject=Unicode - WCTP Unicode;

      string[] parts = reply.Split(';');
      // Looks for the bare token "unicode" between two semicolons, as in the second sample reply.
      // It decides whether the project name is taken from "uproject" instead of "project".
      bool unicode = reply.IndexOf(";unicode;") >= 0;

      // A reply without any ';' cannot hold name=value fields and is dropped.
      if (parts.Length <= 1)
      {
        return;
      }

      string[] params1 = parts[0].Split('=');
      // The first field must be exactly "reply=<kind>"; for the samples it splits into "reply" and
      // "getip". Only "getip" is handled below.
      if (params1.Length != 2 || params1[0] != "reply")
      {
        return;
      }
      switch (params1[1])
      {
        case "getip":
          TerminalInfo terminalInfo = new TerminalInfo();
          terminalInfo.MacAddress = GetValueFromReply(parts, "mac");
          // Only the exact text "Yes" counts as DHCP enabled; anything else, including a missing
          // field, gives false.
          terminalInfo.Dhcp = GetValueFromReply(parts, "dhcp") == "Yes";
          terminalInfo.IpAddress = GetValueFromReply(parts, "ip");
          terminalInfo.SubnetMask = GetValueFromReply(parts, "mask");
          terminalInfo.DefaultGateway = GetValueFromReply(parts, "gateway");
          terminalInfo.Dns1 = GetValueFromReply(parts, "dns1");
          terminalInfo.Dns2 = GetValueFromReply(parts, "dns2");
          terminalInfo.Description = GetValueFromReply(parts, "desc");
          // Black marks a terminal that can receive a transfer;
          // UpdateControlStatesFromSelectedTerminalInfo compares against Colors.Black. It is
          // greyed when a brand is present and the target is Windows CE, or when no brand is
          // present and the target is not Windows CE.
          terminalInfo.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));

          var brand = GetValueFromReply(parts, "brand");
          if (!string.IsNullOrEmpty(brand))
          {
            // With a brand the type reads "<terminal> (<brand>)"; without one it is the terminal
            // field alone.
            terminalInfo.TerminalType = string.Format("{0} ({1})", GetValueFromReply(parts, "terminal"), brand);
            if (((Transfer.ProjectTransfer)m_ProjectTransfer).IsTargetWindowsCE)
            {
              terminalInfo.Foreground = new SolidColorBrush(Color.FromRgb(0xbd, 0xbd, 0xbd));
            }
          }
          else
          {
            terminalInfo.TerminalType = GetValueFromReply(parts, "terminal");
            if (!((Transfer.ProjectTransfer)m_ProjectTransfer).IsTargetWindowsCE)
            {
              terminalInfo.Foreground = new SolidColorBrush(Color.FromRgb(0xbd, 0xbd, 0xbd));
            }
          }

          string project;

          if (!unicode)
          {
            project = GetValueFromReply(parts, "project");
          }
          else
          {
            project = GetValueFromReply(parts, "uproject");
          }

          // Strips any directory and extension, so "Folder\Proj1.ext" becomes "Proj1". A missing
          // field stays empty.
          terminalInfo.Project = Path.GetFileNameWithoutExtension(project);
          AddTerminalToCollection(terminalInfo);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Returns the value of the first field whose name matches exactly, or an empty string. A field
    /// whose value itself contains '=' splits into more than two pieces and is skipped. An empty
    /// value such as "dns2=" yields an empty string.
    /// </summary>
    private string GetValueFromReply(string[] commands, string match)
    {
      foreach (string command in commands)
      {
        string[] nameValuePair = command.Split('=');
        if (nameValuePair.Length == 2 && nameValuePair[0] == match)
        {
          return nameValuePair[1];
        }
      }
      return string.Empty;
    }

    /// <summary>
    /// Double-clicking a terminal behaves like the Edit button.
    /// </summary>
    private void m_Terminals_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      OnEditButtonClick(sender, new RoutedEventArgs());
    }

    /// <summary>
    /// After the dialog is confirmed, builds a setip request addressed by the selected MAC that
    /// carries only the fields where the returned TerminalInfo differs from the selected one. For
    /// example, changing only the IP gives "request=setip;dest=&lt;mac&gt;;ip=&lt;new ip&gt;". The
    /// list itself changes only when a later getip reply arrives.
    /// </summary>
    private void OnEditButtonClick(object sender, RoutedEventArgs e)
    {

      TerminalInfo terminalInfo = m_Terminals.SelectedItem as TerminalInfo;
      if (terminalInfo != null)
      {
        IpSettings ipSettings = new IpSettings();
        if (ipSettings != null)
        {
          ipSettings.Owner = this;
          ipSettings.TerminalInfo = terminalInfo;
          ipSettings.WindowStartupLocation = WindowStartupLocation.CenterScreen;
          if (ipSettings.ShowDialog() == true)
          {
            TerminalInfo newTerminalInfo = ipSettings.TerminalInfo;

            StringBuilder command = new StringBuilder();
            command.Append("request=setip");
            command.Append(";dest=");
            command.Append(newTerminalInfo.MacAddress);

            if (terminalInfo.Dhcp != newTerminalInfo.Dhcp)
            {
              command.Append(";dhcp=");
              command.Append(newTerminalInfo.Dhcp ? "Yes" : "No");
            }
            if (terminalInfo.IpAddress != newTerminalInfo.IpAddress)
            {
              command.Append(";ip=");
              command.Append(newTerminalInfo.IpAddress);
            }
            if (terminalInfo.SubnetMask != newTerminalInfo.SubnetMask)
            {
              command.Append(";mask=");
              command.Append(newTerminalInfo.SubnetMask);
            }
            if (terminalInfo.DefaultGateway != newTerminalInfo.DefaultGateway)
            {
              command.Append(";gateway=");
              command.Append(newTerminalInfo.DefaultGateway);
            }
            if (terminalInfo.Dns1 != newTerminalInfo.Dns1)
            {
              command.Append(";dns1=");
              command.Append(newTerminalInfo.Dns1);
            }
            if (terminalInfo.Dns2 != newTerminalInfo.Dns2)
            {
              command.Append(";dns2=");
              command.Append(newTerminalInfo.Dns2);
            }
            if (terminalInfo.Description != newTerminalInfo.Description)
            {
              command.Append(";desc=");
              command.Append(newTerminalInfo.Description);
            }

            // With no differing field, the request still goes out with only the destination.
            m_ProjectTransfer.SendCommand(command.ToString());
          }
        }
      }
    }

    /// <summary>
    /// Adds a terminal that responded to connectedTerminalRequest.
    /// </summary>
    /// <param name="terminalInfo">Contains informationa about the terminal.</param>
    private void AddTerminalToCollection(TerminalInfo terminalInfo)
    {
      // Only a 17-character MAC (six two-digit groups with five separators) is accepted. A reply
      // without a mac field gives an empty string and is dropped here.
      if (terminalInfo.MacAddress.Length != 17)
      {
        return;
      }

      bool foundTerminalInfo = false;
      // Matching is by MAC and the loop does not stop early, so every entry with that MAC is
      // updated. Fields are copied only when any of them differs, then the list is refreshed to
      // redraw. Age is reset to 0 on every reply, which keeps the entry alive.
      foreach (TerminalInfo currentTerminalInfo in TerminalInfos)
      {
        if (currentTerminalInfo.MacAddress == terminalInfo.MacAddress)
        {
          // This terminal's mac address is already in the list 
          foundTerminalInfo = true;

          // the info may have changed so we will update it.
          if (currentTerminalInfo.Description != terminalInfo.Description ||
              currentTerminalInfo.Dhcp != terminalInfo.Dhcp ||
              currentTerminalInfo.IpAddress != terminalInfo.IpAddress ||
              currentTerminalInfo.SubnetMask != terminalInfo.SubnetMask ||
              currentTerminalInfo.DefaultGateway != terminalInfo.DefaultGateway ||
              currentTerminalInfo.Dns1 != terminalInfo.Dns1 ||
              currentTerminalInfo.Dns2 != terminalInfo.Dns2 ||
              currentTerminalInfo.TerminalType != terminalInfo.TerminalType ||
              currentTerminalInfo.Project != terminalInfo.Project ||
              ((SolidColorBrush)currentTerminalInfo.Foreground).Color != ((SolidColorBrush)terminalInfo.Foreground).Color)
          {
            currentTerminalInfo.Description = terminalInfo.Description;
            currentTerminalInfo.Dhcp = terminalInfo.Dhcp;
            currentTerminalInfo.IpAddress = terminalInfo.IpAddress;
            currentTerminalInfo.SubnetMask = terminalInfo.SubnetMask;
            currentTerminalInfo.DefaultGateway = terminalInfo.DefaultGateway;
            currentTerminalInfo.Dns1 = terminalInfo.Dns1;
            currentTerminalInfo.Dns2 = terminalInfo.Dns2;
            currentTerminalInfo.TerminalType = terminalInfo.TerminalType;
            currentTerminalInfo.Project = terminalInfo.Project;
            currentTerminalInfo.Foreground = terminalInfo.Foreground;
            m_Terminals.Items.Refresh();
          }
          currentTerminalInfo.Age = 0;
        }
      }

      if (!foundTerminalInfo)
      {
        // this is a new terminal
        TerminalInfos.Add(terminalInfo);
      }
    }

    private delegate void RemoveTerminalFromTerminalInvoker(TerminalInfo terminalInfo);

    /// <summary>
    /// Removes a Terminal from the list because it timed out.
    /// </summary>
    /// <param name="terminalInfo">contains infor about the terminal.</param>
    private void RemoveTerminalFromTerminal(TerminalInfo terminalInfo)
    {
      if (Dispatcher.Thread != Thread.CurrentThread)
      {
        Dispatcher
            .Invoke(
                DispatcherPriority.DataBind, new RemoveTerminalFromTerminalInvoker(RemoveTerminalFromTerminal), terminalInfo);
        return;
      }
      TerminalInfos.Remove(terminalInfo);
    }

    private delegate void CheckAgeOfTerminalsInvoker();

    /// <summary>
    /// Checks all terminals to see if they are too old and need to be removed.
    /// </summary>
    private void CheckAgeOfTerminals()
    {
      if (Dispatcher.Thread != Thread.CurrentThread)
      {
        Dispatcher.Invoke(DispatcherPriority.DataBind, new CheckAgeOfTerminalsInvoker(CheckAgeOfTerminals));
        return;
      }

      lock (TerminalInfos)
      {
        for (int i = TerminalInfos.Count - 1; i > -1; i--)
        {
          TerminalInfo terminalInfo = TerminalInfos[i];
          terminalInfo.Age++;
          // If the terminal is too old we need to remove it
          if (terminalInfo.Age > 3)
          {
            RemoveTerminalFromTerminal(terminalInfo);
          }
        }
      }
    }

    /// <summary>
    /// Handles the timer callback.
    /// </summary>
    /// <param name="state">Transparent state.</param>
    private void OnTimer(object state)
    {
      // Aging runs before the new request, so a terminal that answers each second is reset to 0
      // before its Age can exceed 3.
      CheckAgeOfTerminals();
      m_ProjectTransfer.RequestConnectedTerminals();
    }

    /// <summary>
    /// Selection changes during a transfer do not alter the buttons or the address.
    /// </summary>
    private void OnTerminalsSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (m_ProjectTransfer.TransferState != TransferState.Idle && 
          m_ProjectTransfer.TransferState != TransferState.Finished)
      {
        return;
      }
      UpdateControlStatesFromSelectedTerminalInfo();
    }

    /// <summary>
    /// The Edit button is enabled even when nothing is selected.
    /// </summary>
    private void UpdateControlStatesFromSelectedTerminalInfo()
    {
      m_EditButton.IsEnabled = true;
      TerminalInfo terminalInfo = m_Terminals.SelectedItem as TerminalInfo;

      if (m_ProjectTransfer.TransferState == TransferState.Idle ||
          m_ProjectTransfer.TransferState == TransferState.Finished)
      {
        // FromRgb(0,0,0) in DecodeReply has full alpha and so equals Colors.Black; the grey brush
        // does not match.
        CanTransferToSelectedTarget = terminalInfo != null && ((SolidColorBrush)terminalInfo.Foreground).Color == Colors.Black ? true : false;
        TextBoxAddressReadOnly = false;
      }
      else
      {
        CanTransferToSelectedTarget = false;
        TextBoxAddressReadOnly = true;
      }
      // Runs after CanTransferToSelectedTarget is set. Writing a different address raises
      // OnTextBoxAddressTextChanged, which sets it to true again while the transfer is Idle or
      // Finished.
      SetIpAddressOnSenderTextboxFromSelectedItem(terminalInfo);
    }

    /// <summary>
    /// The preview event fires before the selection changes, so the clicked row's address is shown
    /// at once.
    /// </summary>
    private void OnTerminalsPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // If you mouse down on the terminal, update the address to send.
      TerminalInfo terminalInfo = GetElementFromPoint(e.GetPosition(m_Terminals));
      SetIpAddressOnSenderTextboxFromSelectedItem(terminalInfo);
    }

    /// <summary>
    /// Gets the data context for an object at a point during a preview mouse event.
    /// </summary>
    /// <param name="point">Point where test should occur.</param>
    /// <returns>Return the data context for the item at the point point.</returns>
    private TerminalInfo GetElementFromPoint(Point point)
    {
      UIElement element = m_Terminals.InputHitTest(point) as UIElement;

      while (true)
      {
        if (element == m_Terminals)
        {
          return null;
        }

        object item = m_Terminals.ItemContainerGenerator.ItemFromContainer(element);
        bool isItem = !item.Equals(DependencyProperty.UnsetValue);// If this parent is not one I want, keep going up
        if (isItem)
        {
          return item as TerminalInfo;
        }
        element = VisualTreeHelper.GetParent(element) as UIElement;
      }
    }

    /// <summary>
    /// A null terminal leaves the current address text untouched.
    /// </summary>
    private void SetIpAddressOnSenderTextboxFromSelectedItem(TerminalInfo terminalInfo)
    {
      if (terminalInfo != null)
      {
        m_TextBoxAddress.Text = terminalInfo.IpAddress;
      }
    }

    #region events

    /// <summary>
    /// Prepares the window for dragging.
    /// </summary>
    /// <param name="sender">Object that sent the event.</param>
    /// <param name="mouseButtonEventArgs">Event arguments.</param>
    private void OnDragStart(object sender, MouseButtonEventArgs mouseButtonEventArgs)
    {
      // Process the mouse down only if the left button is pressed
      if (Mouse.PrimaryDevice.LeftButton == MouseButtonState.Pressed)
      {
        // DragMove throws unless the left button is down, hence the check above.
        DragMove();
      }
    }

    /// <summary>
    /// Close the window and cancel the copy progress.
    /// </summary>
    /// <param name="sender">Parameter is not used.</param>
    /// <param name="e">Parameter is not used.</param>
    private void OnCancelButtonClick(object sender, RoutedEventArgs e)
    {
      // A running transfer is cancelled before the window closes. Closing then triggers OnClosed,
      // which closes the transfer and unhooks its events.
      if (m_ProjectTransfer.TransferState != TransferState.Idle &&
          m_ProjectTransfer.TransferState != TransferState.Finished)
      {
        m_ProjectTransfer.Cancel(TransferClientTextsIde.Aborted);
      }
      if (m_TransferLogWindow != null)
      {
        m_TransferLogWindow.Close();
        m_TransferLogWindow = null;
      }
      TerminalInfos.Clear();
      Close();
    }

    /// <summary>
    /// Starts sending the project, or cancels a transfer in progress.
    /// </summary>
    /// <param name="sender">Parameter is not used.</param>
    /// <param name="e">Parameter is not used.</param>
    private void OnSendButtonClick(object sender, RoutedEventArgs e)
    {
      m_ProgressBar.Value = 0;
      // The same button starts or cancels. Any state other than Idle, including Finished, takes
      // the cancel branch.
      if (m_ProjectTransfer.TransferState == TransferState.Idle)
      {
        TransferLog.Clear();
        // The typed address is handed to the transfer just before sending, so manual edits
        // override the selected terminal.
        m_ProjectTransfer.Address = m_TextBoxAddress.Text;
        m_ProjectTransfer.BeginSendProject();
      }
      else
      {
        m_ProjectTransfer.Cancel(TransferClientTextsIde.Aborted);
      }
    }

    /// <summary>
    /// Only one log window exists at a time; it shows the shared TransferLog collection.
    /// </summary>
    private void OnLogButtonClick(object sender, RoutedEventArgs e)
    {
      if (m_TransferLogWindow != null)
      {
        return;
      }

      m_TransferLogWindow = new TransferLog();
      m_TransferLogWindow.Log = TransferLog;
      m_TransferLogWindow.Closed += OnTransferLogClosed;
      m_TransferLogWindow.Owner = this;
      m_TransferLogWindow.Show();
    }

    private void OnTransferLogClosed(object sender, EventArgs e)
    {
      // Clearing the reference lets the Log button open a fresh window later.
      m_TransferLogWindow.Closed -= OnTransferLogClosed;
      m_TransferLogWindow = null;
    }

    private void OnBackupButtonClick(object sender, RoutedEventArgs e)
    {
      m_ProgressBar.Value = 0;
      if (m_ProjectTransfer.TransferState == TransferState.Idle)
      {
        m_ProjectTransfer.Address = m_TextBoxAddress.Text;
        // The fixed name is requested from the terminal. The file comes back through FileRecived
        // and is saved by SaveStreamToDisk. Unlike sending, the transfer log is not cleared.
        m_ProjectTransfer.BeginBackupFile("Database.sdf");
      }
      else
      {
        m_ProjectTransfer.Cancel(TransferClientTextsIde.Aborted);
      }
    }

    #endregion // events

    private void OnTextBoxAddressTextChanged(object sender, TextChangedEventArgs e)
    {
      // Any address change while Idle or Finished enables the transfer, whether or not a terminal
      // is selected.
      if (m_ProjectTransfer.TransferState == TransferState.Idle ||
          m_ProjectTransfer.TransferState == TransferState.Finished)
      {
        CanTransferToSelectedTarget = true;
      }
    }
    #endregion // events

  }

}
