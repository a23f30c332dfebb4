/*
 * Holds target-level system settings that are reachable only through the explicitly implemented
 * ISystemSettings interface. Most members just store and return a backing field, but a few derive
 * their value: the operator name comes from the security service, the node name from the machine
 * name, and on WinCE the key-panel flag comes from the hardware API. Setting ProjectGuid on WinCE
 * compares the new GUID with the one persisted in the registry under
 * LocalMachine\ApplicationFramework, records whether they differ, and writes the new value back.
 * So IsStartupAfterNewProjectDownload is only meaningful after ProjectGuid has been assigned, and
 * it stays false on other platforms.
 */
using System;
using System.Collections.Generic;
using BeHwApiProvider.LegacyToBeIncorporatedWithinIBeHwApiInTheLongRun;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Runtime
{
    /// <summary>
    /// Implements system settings for the target.
    /// </summary>
    public class SystemSettings : ISystemSettings
    {
        #region Instance and static fields
        /// <summary>
        /// Name of the registry value that holds the project GUID as text; the getter and setter of
        /// ProjectGuidInRegistry both use it, so they read and write the same entry.
        /// </summary>
        private const string ProjectGuidTag = "ProjectGuid";

        private Guid projectGuid;
        /// <summary>
        /// Written only by the ProjectGuid setter on WinCE; until then, and on every other
        /// platform, it keeps its default of false.
        /// </summary>
        private bool isStartupAfterNewProjectDownload;
        private bool ftpServerFriendlyNamesEnabled;
        private string alarmButtonShowScreenTarget;
        private int screenRotationAngle;
        private bool isKeyPanel;
        private bool isHeadless;
        private bool automaticallyTurnOfBacklight;
        private double backlightTimeout;
        private bool keepBacklightOnIfNotifierWindowIsVisible;
        /// <summary>
        /// Has no default, so it is null until the setter runs; the getter returns the same
        /// dictionary instance that was stored, so changes made through it by a caller are seen by
        /// every later reader.
        /// </summary>
        private IDictionary<ComPort, PortMode> comPortModes;
        private bool keyBeep;
        private string timeZoneDisplayName;
        private int timeZoneId;
        private int regionLCID;
        private bool adjustForDaylightSaving;
        private bool ftpServerEnabled;
        private bool ftpServerAllowAnonymous;
        private bool ftpServerSdCardAccess;
        private bool ftpServerUsbAccess;
        private string ftpServerDefaultDir;
        private string ntlmUser;
        private string ntlmPassword;
        private bool vncServerEnabled;
        private int vncTcpPort;
        private int vncHttpTcpPort;
        private string vncViewOnlyPassword;
        private string vncFullAccessPassword;
        private bool vncActiveConnectionNotification;
        private string beShellMenuPassword;
        #endregion

        #region ISystemSettings Members

        string ISystemSettings.OperatorName
        {
            get
            {
                // When no security service is resolved, the property returns an empty string
                // instead of null, so callers need no null check.
                var security = Core.Api.Service.ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
                return security == null ? string.Empty : security.CurrentUser;
            }
        }

        string ISystemSettings.NodeName
        {
            // Read from the environment on each access rather than cached in a field.
            get { return Environment.MachineName; }
        }

        Guid ISystemSettings.ProjectGuid
        {
            get { return this.projectGuid; }
            set
            {
                // The field is assigned before the platform check, so the value is kept on every
                // platform; only the registry comparison is limited to WinCE.
                this.projectGuid = value;

                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    return;
                }

                // Example: if the registry holds GUID A, setting A leaves the flag false and skips
                // the write, while setting B sets the flag true and stores B, so setting B again
                // on the next start yields false. A missing key or an unparsable value reads as
                // Guid.Empty, so any non-empty GUID then counts as new, whereas setting Guid.Empty
                // against it gives false.
                var previousValue = ProjectGuidInRegistry;
                this.isStartupAfterNewProjectDownload = this.projectGuid != previousValue;

                if (this.isStartupAfterNewProjectDownload)
                {
                    ProjectGuidInRegistry = value;
                }
            }
        }

        bool ISystemSettings.IsStartupAfterNewProjectDownload
        {
            get
            {
                // Reflects only the most recent ProjectGuid assignment; read before any
                // assignment, it returns false.
                return this.isStartupAfterNewProjectDownload;
            }
            // There is no property setter here because this property must not be serialized to the resource file,
            // it is merely an acquired property disclosing internal state to the main host
        }

        bool ISystemSettings.FtpServerFriendlyNamesEnabled
        {
            get { return this.ftpServerFriendlyNamesEnabled; }
            set { this.ftpServerFriendlyNamesEnabled = value; }
        }

        string ISystemSettings.AlarmButtonShowScreenTarget
        {
            get { return this.alarmButtonShowScreenTarget; }
            set { this.alarmButtonShowScreenTarget = value; }
        }

        int ISystemSettings.ScreenRotationAngle
        {
            get { return this.screenRotationAngle; }
            set { this.screenRotationAngle = value; }
        }

        bool ISystemSettings.IsKeyPanel
        {
            get
            {
                return this.isKeyPanel;
            }
            set
            {
                this.isKeyPanel = value;

                // On WinCE the value passed in is immediately replaced by BeHwApiEx.HasKeys(), so
                // the getter returns the hardware result there, and the caller's value only
                // persists on other platforms.
                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    // force value from check over API call, just to be sure device settings wont be messed up because of 
                    // NAB wrongdoings
                    this.isKeyPanel = BeHwApiEx.HasKeys();
                }
            }
        }

        bool ISystemSettings.IsHeadless
        {
            get { return this.isHeadless; }
            set { this.isHeadless = value; }
        }

        bool ISystemSettings.AutomaticallyTurnOfBacklight
        {
            get { return this.automaticallyTurnOfBacklight; }
            set { this.automaticallyTurnOfBacklight = value; }
        }

        double ISystemSettings.BacklightTimeout
        {
            get { return this.backlightTimeout; }
            set { this.backlightTimeout = value; }
        }

        bool ISystemSettings.KeepBacklightOnIfNotifierWindowIsVisible
        {
            get { return this.keepBacklightOnIfNotifierWindowIsVisible; }
            set { this.keepBacklightOnIfNotifierWindowIsVisible = value; }
        }

        IDictionary<ComPort, PortMode> ISystemSettings.ComPortModes
        {
            get { return this.comPortModes; }
            set { this.comPortModes = value; }
        }

        bool ISystemSettings.KeyBeep
        {
            get { return this.keyBeep; }
            set { this.keyBeep = value; }
        }

        string ISystemSettings.TimeZoneDisplayName
        {
            get { return this.timeZoneDisplayName; }
            set { this.timeZoneDisplayName = value; }
        }

        int ISystemSettings.TimeZoneId
        {
            get { return this.timeZoneId; }
            set { this.timeZoneId = value; }
        }

        int ISystemSettings.RegionLCID
        {
            get { return this.regionLCID; }
            set { this.regionLCID = value; }
        }

        bool ISystemSettings.AdjustForDaylightSaving
        {
            get { return this.adjustForDaylightSaving; }
            set { this.adjustForDaylightSaving = value; }
        }

        bool ISystemSettings.FtpServerEnabled
        {
            get { return this.ftpServerEnabled; }
            set { this.ftpServerEnabled = value; }
        }

        bool ISystemSettings.FtpServerAllowAnonymous
        {
            get { return this.ftpServerAllowAnonymous; }
            set { this.ftpServerAllowAnonymous = value; }
        }

        bool ISystemSettings.FtpServerSdCardAccess
        {
            get { return this.ftpServerSdCardAccess; }
            set { this.ftpServerSdCardAccess = value; }
        }

        bool ISystemSettings.FtpServerUsbAccess
        {
            get { return this.ftpServerUsbAccess; }
            set { this.ftpServerUsbAccess = value; }
        }

        string ISystemSettings.FtpServerDefaultDir
        {
            get { return this.ftpServerDefaultDir; }
            set { this.ftpServerDefaultDir = value; }
        }

        string ISystemSettings.NTLMUser
        {
            get { return this.ntlmUser; }
            set { this.ntlmUser = value; }
        }

        string ISystemSettings.NTLMPassword
        {
            get { return this.ntlmPassword; }
            set { this.ntlmPassword = value; }
        }

        bool ISystemSettings.VncServerEnabled
        {
            get { return this.vncServerEnabled; }
            set { this.vncServerEnabled = value; }
        }

        int ISystemSettings.VncTcpPort
        {
            // No range check is made, so any int is stored and returned unchanged.
            get { return this.vncTcpPort; }
            set { this.vncTcpPort = value; }
        }

        int ISystemSettings.VncHttpTcpPort
        {
            get { return this.vncHttpTcpPort; }
            set { this.vncHttpTcpPort = value; }
        }

        string ISystemSettings.VncViewOnlyPassword
        {
            get { return this.vncViewOnlyPassword; }
            set { this.vncViewOnlyPassword = value; }
        }

        string ISystemSettings.VncFullAccessPassword
        {
            get { return this.vncFullAccessPassword; }
            set { this.vncFullAccessPassword = value; }
        }

        bool ISystemSettings.VncActiveConnectionNotification
        {
            get { return this.vncActiveConnectionNotification; }
            set { this.vncActiveConnectionNotification = value; }
        }

        string ISystemSettings.BeShellMenuPassword
        {
            get { return this.beShellMenuPassword; }
            set { this.beShellMenuPassword = value; }
        }

        #endregion

        /// <summary>
        /// Persists the project GUID across restarts so that the ProjectGuid setter can tell a
        /// newly downloaded project from the one that ran before; it is used only on WinCE.
        /// </summary>
        private static Guid ProjectGuidInRegistry
        {
            get
            {
                using (var regRoot = Registry.LocalMachine.OpenSubKey("ApplicationFramework"))
                {
                    // OpenSubKey returns null when the key does not exist yet, as on first start,
                    // which reads as Guid.Empty.
                    if (regRoot == null)
                    {
                        return Guid.Empty;
                    }

                    // The as cast yields null both when the value is absent and when it is stored
                    // with a non-string type, and both cases fall back to Guid.Empty.
                    var uuidAsText = regRoot.GetValue(ProjectGuidTag) as string;
                    if (uuidAsText == null)
                    {
                        return Guid.Empty;
                    }

                    // Malformed text makes the Guid constructor throw FormatException; catching it
                    // makes a corrupt entry behave like a missing one, so the next assignment
                    // overwrites it.
                    try
                    {
                        return new Guid(uuidAsText);
                    }
                    catch (FormatException)
                    {
                        return Guid.Empty;
                    }
                }
            }

            set
            {
                // CreateSubKey opens the key or creates it if absent; ToString writes the default
                // hyphenated format, which the getter's Guid(string) parses back, so a value
                // survives the round trip.
                using (var regRoot = Registry.LocalMachine.CreateSubKey("ApplicationFramework"))
                {
                    regRoot.SetValue(ProjectGuidTag, value.ToString(), RegistryValueKind.String);
                }
            }
        }
    }
}
