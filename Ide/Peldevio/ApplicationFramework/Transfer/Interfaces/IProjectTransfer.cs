/*
 * Project transfer session with a terminal at Address. Open and Close handle the link. The session
 * can send the project, back up a file, send a command, or cancel with a reason, while Status,
 * ProgressPercent and TransferState report how it is going.
 */
using System;
using System.ComponentModel;
using CommunicationServer.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Transfer.Interfaces
{
    public interface IProjectTransfer : INotifyPropertyChanged
    {
        string Address { get; set;}
        string Status { get;set;}
        int ProgressPercent { get;set;}
        string OutputPath { get;set;}
        TransferState TransferState { get; }

        void RequestConnectedTerminals();
        void BeginSendProject();
        void BeginBackupFile(string fileName);
        void SendCommand(string command);
        void Cancel(string reason);

        event EventHandler ConnectedTerminalReply;
        event EventHandler<MessageEventArgs> FileRecived;

        void Open();
        void Close();
    }
}
