using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// EXTERNAL ACCESS IMPLEMENTED BY
    /// SystemTagServiceCF
    /// </summary>
    public interface ISystemSettings
    {
        Guid ProjectGuid { get; set; }

        /// <summary>
        /// The user logged in on the panel, as the audit trail records who acted.
        /// </summary>
        string OperatorName { get; }

        /// <summary>
        /// The name of this panel on the network, as the audit trail records where an action was taken.
        /// </summary>
        string NodeName { get; }

        /// <summary>
        /// Right after a new project is download, the data much be reinitialized
        /// this is when the Config.xsys file is different from the installed version
        /// </summary>
        bool IsStartupAfterNewProjectDownload { get; }

        bool AutomaticallyTurnOfBacklight { get; set; }

        double BacklightTimeout { get; set; }

        bool KeepBacklightOnIfNotifierWindowIsVisible { get; set; }

        /// <summary>
        /// Maps each COM port to its electrical mode, such as rs232 or rs485.
        /// </summary>
        IDictionary<ComPort, PortMode> ComPortModes { get; set; }

        bool KeyBeep { get; set; }

        string TimeZoneDisplayName { get; set; }

        int TimeZoneId { get; set; }

        /// <summary>
        /// This is a Windows locale identifier, for example 1033 for English (United States).
        /// </summary>
        int RegionLCID { get; set; }

        bool AdjustForDaylightSaving { get; set; }
        
        bool FtpServerEnabled { get; set; }

        bool FtpServerFriendlyNamesEnabled { get; set; }
        
        bool FtpServerAllowAnonymous { get; set; }

        bool FtpServerSdCardAccess { get; set; }

        bool FtpServerUsbAccess { get; set; }

        string FtpServerDefaultDir { get; set; }
        
        string NTLMUser { get; set; }
        
        string NTLMPassword { get; set; }

        /// <summary>
        /// These Vnc members repeat the six members of IVncServerSettings.
        /// </summary>
        bool VncServerEnabled { get; set; }

        /// <summary>
        /// These are typed int, but only 0 to 65535 is a valid TCP port.
        /// </summary>
        int VncTcpPort { get; set; }

        int VncHttpTcpPort { get; set; }

        string VncViewOnlyPassword { get; set; }

        string VncFullAccessPassword { get; set; }

        bool VncActiveConnectionNotification { get; set; }

        bool IsKeyPanel { get; set; }

        bool IsHeadless { get; set; }

        string AlarmButtonShowScreenTarget { get; set; }

        int ScreenRotationAngle { get; set; }

        string BeShellMenuPassword { get; set; }
    }
}
