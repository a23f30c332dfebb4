namespace TransferGUI.ViewModels.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using ReduiX;
    using TransferGUI.Utilities.Enums;

    /// <summary>
    /// One panel's row in the transfer status list: its progress, outcome and log. Showing or
    /// hiding the log goes through the store; a retry goes to the callback the list gave.
    /// </summary>
    internal class PanelTransferStatus : ObservableBase
    {
        private readonly Dispatch m_Dispatch;
        private readonly Action<string> m_Retry;
        private string m_IpAddress;
        private string m_TerminalType;
        private string m_Project;
        private bool m_ShowLog;
        private PanelTransferLogStatus m_LogStatus;
        private int m_ProgressPercentage;
        private int m_FirstLogItemExceptionIndex = -1;
        private string m_LogFilePath;

        public PanelTransferStatus(Dispatch dispatch, Action<string> retry)
        {
            m_Dispatch = dispatch;
            m_Retry = retry;
            LogEntries = new ObservableCollection<LogEntry>();
            ToggleLogCommand = new RelayCommand(_ => m_Dispatch(new LogVisibilityChangedAction { IpAddress = IpAddress, IsLogVisible = !ShowLog }));
            RetryCommand = new RelayCommand(_ => m_Retry(IpAddress), _ => m_Retry != null);
        }

        public ObservableCollection<LogEntry> LogEntries { get; }

        public ICommand ToggleLogCommand { get; }

        public ICommand RetryCommand { get; }

        public string IpAddress
        {
            get => m_IpAddress;
            set => Set(ref m_IpAddress, value);
        }

        public string TerminalType
        {
            get => m_TerminalType;
            set => Set(ref m_TerminalType, value);
        }

        public string Project
        {
            get => m_Project;
            set => Set(ref m_Project, value);
        }

        public bool ShowLog
        {
            get => m_ShowLog;
            set => Set(ref m_ShowLog, value);
        }

        public PanelTransferLogStatus LogStatus
        {
            get => m_LogStatus;
            set => Set(ref m_LogStatus, value);
        }

        public int ProgressPercentage
        {
            get => m_ProgressPercentage;
            set => Set(ref m_ProgressPercentage, value);
        }

        /// <summary>
        /// The index of the first log entry that tells of an exception; -1 for none.
        /// </summary>
        public int FirstLogItemExceptionIndex
        {
            get => m_FirstLogItemExceptionIndex;
            set => Set(ref m_FirstLogItemExceptionIndex, value);
        }

        public string LogFilePath
        {
            get => m_LogFilePath;
            set => Set(ref m_LogFilePath, value);
        }

        /// <summary>
        /// Makes the row's log hold <paramref name="entries"/>: the entries both lists start with stay,
        /// the rest are replaced.
        /// </summary>
        public void SyncLogEntries(IEnumerable<LogEntry> entries)
        {
            List<LogEntry> wanted = entries.ToList();
            int kept = 0;
            while (kept < LogEntries.Count && kept < wanted.Count && LogEntries[kept].Equals(wanted[kept]))
            {
                kept++;
            }

            while (LogEntries.Count > kept)
            {
                LogEntries.RemoveAt(LogEntries.Count - 1);
            }

            foreach (LogEntry entry in wanted.Skip(kept))
            {
                LogEntries.Add(entry);
            }
        }

        private void Set<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            RaisePropertyChanged(propertyName);
        }
    }
}
