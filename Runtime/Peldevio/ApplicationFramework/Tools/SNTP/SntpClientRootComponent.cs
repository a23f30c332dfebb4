/*
 * On Windows CE, at application startup, applies this component's SNTP settings to the
 * comm\timesvc+\Parms registry key and restarts the time service through DeviceIoControl calls on
 * a handle opened with CreateFile. When enabled with a server name, the steps run in a fixed
 * order: open the handle with retries, stop the service, rewrite the registry, start the service,
 * then send one more control code on OS major version 6. When disabled, it only checks whether the
 * registry still lists a non-empty server; if so, it clears the server, rewrites the registry and
 * reboots. The handle lives in a field shared by every step and is closed in a finally block, and
 * all native calls go through a lazily resolved INativeAPI.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Threading;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using log4net;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.SNTP;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.SNTP;
using Core.Api.Lifecycle;

namespace Peldevio.ApplicationFramework.Tools.SNTP
{
    [PeldevioDesigner("Peldevio.ApplicationFramework.Tools.SNTP.SntpClientRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
    [DesignerMetadata(typeof(Component), typeof(SntpClientRootComponent), AllowMultiple = false, Deletable = false, LoadOnStartup = true, Scriptable = false, AlwaysHidden = true)]
    [DesignerPresentation("Functions")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [CustomTypeCodeDomSerializerOptions(true)]
    [DesignerRuntimeInstantiation(true, true)]
    public class SntpClientRootComponent : DesignerItemBase, ISntpClientRootComponent, IStartup
    {
        private static readonly ILog log =
            LogManager.GetLogger(typeof (SntpClientRootComponent));

        private const string FailoverServerPrefix = "NTP0:";
        private const int ERROR_NOT_READY = 87;
        private const int DeviceManagerTimeout = 1000;
        private const int AdapterInitTimeout = 200;

        /// <summary>
        /// Resolved on first use of Value, so the service container is not asked for INativeAPI
        /// until a native call is made.
        /// </summary>
        private readonly ILazy<INativeAPI> nativeAPI;

        private bool isEnabled;
        private string serverName;
        private int updateInterval;

        /// <summary>
        /// Set by ProbeSntpService, used by every control call, and closed by
        /// CleanupSntpConfiguration; InvalidHandle means no handle is open.
        /// </summary>
        private IntPtr deviceManagerDriveHandle;
        /// <summary>
        /// -1 is the INVALID_HANDLE_VALUE that CreateFile returns on failure.
        /// </summary>
        private readonly IntPtr InvalidHandle = new IntPtr(-1);

        public SntpClientRootComponent()
            : this(ServiceContainerCF.GetServiceLazy<INativeAPI>())
        {
        }

        private SntpClientRootComponent(ILazy<INativeAPI> nativeAPI)
        {
            global::Core.Utilities.Assertion.Assert.IsNotNull(nativeAPI);

            // Set through the property rather than the field, so the change from 0 to 60 raises a
            // PropertyChanged notification during construction.
            UpdateInterval = 60;
            this.nativeAPI = nativeAPI;
        }

        public bool IsEnabled
        {
            get { return (isEnabled); }
            set
            {
                // An unchanged value returns early, so listeners are notified only on real
                // changes; the other two setters do the same.
                if (isEnabled == value) return;

                isEnabled = value;
                FirePropertyChanged("IsEnabled");
            }
        }

        public string ServerName
        {
            get { return (serverName); }
            set
            {
                if (serverName == value) return;

                serverName = value;
                FirePropertyChanged("ServerName");
            }
        }

        /// <summary>
        /// The value is in minutes; ConfigureSntpClient converts it to milliseconds and enforces a
        /// floor.
        /// </summary>
        [PeldevioDefaultValue(60)]
        public int UpdateInterval
        {
            get { return (updateInterval); }
            set
            {
                if (updateInterval == value) return;

                updateInterval = value;
                FirePropertyChanged("UpdateInterval");
            }
        }

        private void DoBootupSntpConfiguration()
        {
            // On any other platform nothing runs, so the registry and device calls are reached
            // only on CE.
            if (Environment.OSVersion.Platform != PlatformID.WinCE) return;
            try
            {
                if (!IsEnabled || string.IsNullOrEmpty(ServerName))
                {
                    SetWinCENTPServers_NoService();
                }
                else
                {
                    // Each step must succeed before the next one runs; the first failure logs and
                    // returns, and the finally block still runs. The service is stopped before the
                    // registry is rewritten and started afterwards, so it comes up with the new
                    // values.
                    if (!ProbeSntpService())
                    {
                        log.Error("Sntp Service Probe Fail");
                        return;
                    }

                    if (!StopSntpClient())
                    {
                        log.Error("Stop Sntp Client Fail");
                        return;
                    }

                    if (!ConfigureSntpClient())
                    {
                        log.Error("Sntp Client Config Fail");
                        return;
                    }

                    if (!StartSntpClient())
                    {
                        log.Error("Start Sntp Client Fail");
                        return;
                    }

                    // The boolean result is not used here, because ConfigureNTPServers reports its
                    // own failures to the user and the log.
                    ConfigureNTPServers();
                }
            }
            catch (Exception)
            {
                log.Error("TIMESVC+ module fail to configure due to error");
            }
            finally
            {
                // Runs on every exit path, including the early returns above.
                CleanupSntpConfiguration();
            }
        }

        private void SetWinCENTPServers_NoService()
        {
            using (var regKey = Registry.LocalMachine.OpenSubKey(@"comm\timesvc+"))
            using (var controlKey = regKey.OpenSubKey(@"Parms", true))
            {
                if (controlKey != null)
                {
                    // When the value is absent or is not a multi-string, the as cast yields null,
                    // which CheckIfItColdBoot treats as no servers.
                    var NtpServers = controlKey.GetValue("CoreNTPServers", string.Empty) as string[];

                    // A non-empty server left in the registry while the component is disabled or
                    // has no server name triggers a reset and a reboot.
                    if (CheckIfItColdBoot(NtpServers))
                        DoColdBootstrap();
                }
            }
        }

        private void DoColdBootstrap()
        {
            // Clearing ServerName makes ConfigureSntpClient write a single empty entry, so after
            // the reboot CheckIfItColdBoot finds no non-empty entry and does not reboot again.
            ServerName = string.Empty;

            ConfigureSntpClient();
            // The result of ConfigureSntpClient is ignored, and the application always reboots
            // after a one-second pause.
            Thread.Sleep(1000); // wait for 1 sec
            PeldevioApplication.ExitAndReboot();
        }

        /// <summary>
        /// Example: {"", null} gives false and {"", "pool"} gives true; a null or empty array gives
        /// false.
        /// </summary>
        private bool CheckIfItColdBoot(string[] ntpServers)
        {
            if (ntpServers == null || ntpServers.Length == 0)
                return false;

            return ntpServers.Any(entry => !string.IsNullOrEmpty(entry));
        }

        /// <summary>
        /// The assignment in the loop condition tries once at once and again after each 200 ms
        /// sleep until 1000 ms have been slept. Traced: attempts at 0, 200, 400, 600, 800 and 1000
        /// ms, so there are at most six attempts before giving up.
        /// </summary>
        private bool ProbeSntpService()
        {
            var totalWaitedTime = 0;
            deviceManagerDriveHandle = InvalidHandle;

            while ((deviceManagerDriveHandle = OpenDeviceManagerHandle()) == InvalidHandle && totalWaitedTime < DeviceManagerTimeout)
            {
                Thread.Sleep(AdapterInitTimeout);
                totalWaitedTime += AdapterInitTimeout;
            }

            return deviceManagerDriveHandle != InvalidHandle;
        }


        private void CleanupSntpConfiguration()
        {
            if (deviceManagerDriveHandle != InvalidHandle)
            {
                nativeAPI.Value.CloseHandle(deviceManagerDriveHandle);
            }
        }

        private bool StartSntpClient()
        {
            return CallIOControl(IOCTL_SERVICE.IOCTL_SERVICE_START, SERVICE_STATUS.SERVICE_RUNNING);
        }

        private bool StopSntpClient()
        {
            return CallIOControl(IOCTL_SERVICE.IOCTL_SERVICE_STOP, SERVICE_STATUS.SERVICE_STOPPED);
        }

        private bool ConfigureNTPServers()
        {
            // Only major version 6 sends the extra control code; on any other version the error
            // code is 0, which counts as success.
            var additionalErrorCode = Environment.OSVersion.Version.Major == 6? ConfigureNTPServers_ce6():0;

            if (additionalErrorCode == 0)
                return true;

            string displayText;
            // ERROR_NOT_READY gets a service-unavailable text; any other non-zero code is
            // formatted with the server name and the code.
            if (additionalErrorCode == ERROR_NOT_READY)
                displayText = TextsCF.SntpServiceIsNotAvailable;
            else
                displayText = string.Format(TextsCF.SntpConfigurationFail, ServerName, additionalErrorCode);

            ServiceContainerCF.GetService<IMessageBoxServiceCF>().Show(displayText, TextsCF.ErrorCaption, true, true);
            log.Error(displayText);
            return false;
        }

        private int ConfigureNTPServers_ce6()
        {
            const string KCallWndNTPServers = "KCallWndNTPServers";
            IntPtr nameStringPtr = System.Runtime.InteropServices.Marshal.StringToBSTR(KCallWndNTPServers);
            // Byte size of the UTF-16 string plus its terminator: "KCallWndNTPServers" has 18
            // characters, so (18 + 1) * 2 = 38 bytes.
            int inBufferSize = (KCallWndNTPServers.Length + 1) * 2;

            long additionalErrorCodeBuffer = 0;
            // The output size passed is 0, so the call is given no room to write into
            // additionalErrorCodeBuffer.
            int additionalErrorCodeBufferSize = 0;

            nativeAPI.Value.DeviceIoControl(deviceManagerDriveHandle, 17039388u,
                nameStringPtr, inBufferSize,
                ref additionalErrorCodeBuffer, (int) additionalErrorCodeBufferSize,
                ref additionalErrorCodeBufferSize, IntPtr.Zero);

            // The boolean result of DeviceIoControl is not checked; the caller judges success only
            // from this error code, with 0 meaning success.
            return System.Runtime.InteropServices.Marshal.GetLastWin32Error();
        }

        private bool CallIOControl(IOCTL_SERVICE ioctlService, SERVICE_STATUS expectedServiceStatus)
        {
            int returnBufferSize = 0;
            // If the service is already in the target state, no control is sent; for example,
            // stopping an already stopped service returns true at once.
            var serviceStatus = CurrentServiceState();

            if (serviceStatus == expectedServiceStatus)
            {
                return true;
            }

            long returnBuffer = 0;
            // The control is sent with no input or output buffers; success then depends on polling
            // until the expected status appears.
            if (nativeAPI.Value.DeviceIoControl(deviceManagerDriveHandle, (uint)ioctlService, IntPtr.Zero, 0,
                ref returnBuffer, 0,
                ref returnBufferSize, IntPtr.Zero))
            {
                return WaitForDeviceManagerToReachStatus(expectedServiceStatus);
            }

            return false;
        }

        private IntPtr OpenDeviceManagerHandle()
        {
            // Opens "DMG0:" for read and write with share mode 0, and only if it already exists.
            return nativeAPI.Value.CreateFile("DMG0:", unchecked((int)(CREATEFILE.GENERIC_READ | CREATEFILE.GENERIC_WRITE)), 0, IntPtr.Zero,
            (int)CREATEFILE.OPEN_EXISTING, 0, IntPtr.Zero);
        }

        private bool WaitForDeviceManagerToReachStatus(SERVICE_STATUS serviceStatus)
        {
            int totalWaitedTime = 0;
            // The status is read once before any wait, then again after each 200 ms sleep up to
            // 1000 ms, so there are up to six reads.
            var status = CurrentServiceState();

            while (status != serviceStatus && totalWaitedTime < DeviceManagerTimeout)
            {
                Thread.Sleep(AdapterInitTimeout);
                totalWaitedTime += AdapterInitTimeout;
                status = CurrentServiceState();
            }

            return status == serviceStatus;
        }

        private SERVICE_STATUS CurrentServiceState()
        {
            long result = 0;
            // This value is returned when no handle is open, when the call fails, or when the
            // reported value matches none of the listed cases.
            var status = unchecked((SERVICE_STATUS) (-1));
            int bufferSize = 0;

            if (deviceManagerDriveHandle == InvalidHandle)
            {
                return status;
            }

            // Asks for a 4-byte status into result; the switch below maps only known values onto
            // the enum.
            if (nativeAPI.Value.DeviceIoControl(deviceManagerDriveHandle,
                (uint)IOCTL_SERVICE.IOCTL_SERVICE_GETSTATUS, IntPtr.Zero, 0, ref result,
                4, ref bufferSize, IntPtr.Zero))
            {
                switch ((ulong)result)
                {
                    case (ulong)SERVICE_STATUS.SERVICE_STOPPED:
                        status = SERVICE_STATUS.SERVICE_STOPPED;
                        break;
                    case (ulong)SERVICE_STATUS.SERVICE_RUNNING:
                        status = SERVICE_STATUS.SERVICE_RUNNING;
                        break;
                    case (ulong)SERVICE_STATUS.SERVICE_STOPPING:
                        status = SERVICE_STATUS.SERVICE_STOPPING;
                        break;
                    case (ulong)SERVICE_STATUS.SERVICE_STARTING:
                        status = SERVICE_STATUS.SERVICE_STARTING;
                        break;
                    case (ulong)SERVICE_STATUS.SERVICE_UNINSTALLED:
                        status = SERVICE_STATUS.SERVICE_UNINSTALLED;
                        break;
                    case (ulong)SERVICE_STATUS.SERVICE_DELETED:
                        status = SERVICE_STATUS.SERVICE_DELETED;
                        break;
                }
            }

            return status;
        }

        private bool ConfigureSntpClient()
        {
            // Converts minutes to milliseconds: 60 gives 3,600,000. Convert.ToUInt32 throws
            // OverflowException for a negative UpdateInterval.
            var updateInterval = Convert.ToUInt32(UpdateInterval) * 60u * 1000u;
            // Update interval needs to be more than 5 minutes.
            if (updateInterval <= 300000u)
            {
                updateInterval = 300000u + 1;
            }

            using (var regKey = Registry.LocalMachine.OpenSubKey(@"comm\timesvc+"))
            using (var timeSvcControlKey = regKey.OpenSubKey(@"Parms", true))
            {
                // A missing Parms subkey returns false before any value is written.
                if (timeSvcControlKey == null)
                    return false;


                // Always a single-entry multi-string; an empty ServerName gives one empty entry,
                // which the reboot check relies on.
                timeSvcControlKey.SetValue("CoreNTPServers", new string[] { ServerName }, RegistryValueKind.MultiString);
                timeSvcControlKey.SetValue("fNetworkTime", 0, RegistryValueKind.DWord);
                timeSvcControlKey.SetValue("SystemTimeSync", updateInterval, RegistryValueKind.DWord);
                timeSvcControlKey.SetValue("RealTimeTimeSync", 0, RegistryValueKind.DWord);
                timeSvcControlKey.SetValue("RetryMaxInterval", 300000, RegistryValueKind.DWord);
                timeSvcControlKey.SetValue("SntpRequestTimeout", 1, RegistryValueKind.DWord);
            }
            return true;

        }

        /// <summary>
        /// Init does nothing; all work happens in Run.
        /// </summary>
        void IStartup.Init() { }

        void IStartup.Run()
        {
            // Runs synchronously, so startup waits through the probe and status polls, each up to
            // about a second, and may end in a reboot.
            DoBootupSntpConfiguration();
        }
    }
}
