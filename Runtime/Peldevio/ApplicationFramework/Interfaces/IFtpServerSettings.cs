/*
 * Change-notifying FTP server settings: enabled state, anonymous access, SD card and USB access,
 * default directory, and NTLM user name and password.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IFtpServerSettings : INotifyPropertyChanged
  {
    bool FtpServerEnabled { get; set; }

    bool FtpServerAllowAnonymous { get; set; }

    bool FtpServerSdCardAccess { get; set; }

    bool FtpServerUsbAccess { get; set; }

    string FtpServerDefaultDir { get; set; }

    string NTLMUser { get; set; }

    string NTLMPassword { get; set; }
  }
}
