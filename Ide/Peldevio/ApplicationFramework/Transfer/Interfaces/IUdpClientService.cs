using System;

namespace Peldevio.ApplicationFramework.Transfer.Interfaces
{
    /// <summary>
    /// The terminals' UDP channel: discovery (each reply raises ConnectedTerminalReply with the reply
    /// text as the event's object) and the commands sent to one terminal's address.
    /// </summary>
    public interface IUdpClientService
    {
        event EventHandler ConnectedTerminalReply;

        bool IsOpen { get; }

        void Open();
        void Close();

        void RequestConnectedTerminals();
        void BroadcastCommand(string command);
        void SendCommand(string command, string IpAddress);
        void SendDateTime(string IpAddress, DateTime dateTime);
        void SendCloseProject(string IpAddress);
        void SendStartProject(string IpAddress, string path);
        void SendStartProjectUnicode(string IpAddress, string path);
        void SendIsUnicodeProjectNameSupported(string IpAddress);
        void SendRebootTerminal(string IpAddress, bool startProject);
        void SendIMEFontFileName(string IpAddress, string fontFileName);
    }
}
