/*
 * Publishes device and operating-system information as system tags and serves the same figures
 * through ISystemInformationService. Init builds every tag and, outside design mode, wires
 * tag-write handlers, power-LED controller events and configuration-loading events. When
 * configuration loading reaches Finished, two one-shot timers start: the fast one refreshes
 * memory, CPU and brightness tags every 200 ms, and the slow one refreshes storage, temperature,
 * flash and screen-cache tags every minute. Each callback re-arms its own timer. Two volatile
 * flags, set by the loading handler and consumed once by the fast timer, trigger a single refresh
 * of the static device tags and an immediate disk refresh after loading finishes.
 */
using System;
using System.IO;
using System.Threading;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Screen;
using Peldevio.ApplicationFramework.Tools.SystemTag;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Api.Event;
using Core.Api.Tools;
using Core.Api.DataSource;
using Core.Component.Api.Instantiation;
using Core.Controls.Api.Designer;
using static Peldevio.ApplicationFramework.Common.Runtime.GlobalsBase;
using IDebugLoggerService = Peldevio.ApplicationFramework.Interfaces.IDebugLoggerService;
using ISecurityServiceCF = Peldevio.ApplicationFramework.Interfaces.ISecurityServiceCF;
using IScreenManager = Peldevio.ApplicationFramework.Interfaces.IScreenManager;

namespace Peldevio.ApplicationFramework.Tools.SystemInformation
{
    /// <summary>
    /// Provides operating system and hardware information of the device as system tags.
    /// </summary>
    [DependentUpon(typeof(ScreenManagerToolCF))]
    public class SystemInformationToolCF : ToolBase, ISystemInformationService
    {
        #region Constant Declarations

        /// <summary>
        /// String value describing that no connection exists.
        /// </summary>
        protected const string NotAvailable = "N/A";

        /// <summary>
        /// Only used in StorageIsCriticallyLow, where the persistent storage load percent must
        /// exceed this value.
        /// </summary>
        private const int WriteAccessForbiddenMemoryLimitInKb = 99;

        /// <summary>
        /// Only used in StorageIsCriticallyLow, where total minus used storage must fall below this
        /// value. That figure comes from PersistentStorageMemoryTotal, which is shifted right by 20
        /// bits.
        /// </summary>
        private const int WriteAccessPermittedMemoryLimitInKb = 50;

        #endregion

        #region Private Fields

        /// <summary>
        /// Wraps the same lazy device-support reference as _deviceSupport, so blink-frequency
        /// writes reach the device through that service.
        /// </summary>
        private readonly LazyServiceWriter _blinkFrequencyWriter;
        /// <summary>
        /// Lazy device-support service behind brightness, CPU load, LED colours, temperature,
        /// serial number, flash figures and OS strings. Each property below reads one of its
        /// members.
        /// </summary>
        private readonly ILazy<IChannelInfo> _deviceSupport;
        private readonly ILazy<IScreenManager> _ScreenManager;
        private readonly ILazy<ISecurityServiceCF> _securityService;
        private readonly ILazy<IRootComponentService> _rootComponentService;

        /// <summary>
        /// Set to true on the configuration-loading thread when loading reaches Finished.
        /// GetLoadingState reads and clears it on the update-timer thread, hence volatile.
        /// </summary>
        private volatile bool _configurationLoaded;
        /// <summary>
        /// Set together with _configurationLoaded. When the fast timer sees it, the disk refresh
        /// runs right away instead of waiting for the disk timer.
        /// </summary>
        private volatile bool _isInitialized;
        /// <summary>
        /// Filled in place by GlobalMemoryStatusEx on every fast-timer tick. The physical-memory
        /// properties read its byte counts and load value.
        /// </summary>
        private MEMORYSTATUSEX _memoryStatus;

        /// <summary>
        /// Added to _volatileStorageMemory in the storage total and available sums.
        /// </summary>
        private FREEDISKSPACE _persistentStorageMemory;
        /// <summary>
        /// Refilled by UpdateDiskFreeSpace on every disk refresh, from the volume holding the
        /// executable's directory.
        /// </summary>
        private FREEDISKSPACE _volatileStorageMemory;
        /// <summary>
        /// Re-arm delay of the fast update timer after each tick, so memory and CPU tags refresh
        /// about every 200 ms.
        /// </summary>
        private readonly TimeSpan _startDelay = TimeSpan.FromMilliseconds(200.0);
        /// <summary>
        /// Re-arm delay of the disk timer after each tick, so storage-related tags refresh about
        /// once a minute.
        /// </summary>
        private readonly TimeSpan _diskUpdates = TimeSpan.FromMinutes(1.0);
        /// <summary>
        /// First due time of both timers when configuration loading finishes.
        /// </summary>
        private readonly TimeSpan _statisticInterval = TimeSpan.FromSeconds(0.5);
        /// <summary>
        /// A period of -1 ms equals Timeout.Infinite, so each timer fires once per Change call and
        /// must be re-armed by its callback.
        /// </summary>
        private readonly TimeSpan _oneShot = TimeSpan.FromMilliseconds(-1.0);
        /// <summary>
        /// Holds the current red, green, blue and blink-frequency values. The LED colour sent to
        /// the device is always taken from here.
        /// </summary>
        private readonly PowerLedController _led = new PowerLedController();
        /// <summary>
        /// Created in ConfigurationLoading and disposed and cleared in Stop. UpdateSystemTagValues
        /// compares the passed timer against this field to decide which tag group to refresh.
        /// </summary>
        private Timer _updateTimer;
        private IDebugLoggerService _debugLogger;
        private INativeAPI _api;
        /// <summary>
        /// Created alongside _updateTimer, and used the same way for the storage tag group.
        /// </summary>
        private Timer _diskTimer;
        /// <summary>
        /// Caches the core count after the first query. It stays null until NumberOfCpuCores is
        /// read.
        /// </summary>
        private int? _numberOfCpuCores;

        #endregion

        #region SystemTag Properties

        /// <summary>
        /// Represents the <see cref="DebugLoggingEnabledTagInfo"/>.
        /// </summary>
        protected SystemTagInfo DebugLoggingEnabledTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="CPULoadTagInfo"/>.
        /// </summary>
        protected SystemTagInfo CPULoadTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="CpuCoreLoadTagInfo"/>.
        /// </summary>
        protected SystemTagInfo[] CpuCoreLoadTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="TotalPhysicalMemoryTagInfo"/>.
        /// </summary>
        protected SystemTagInfo TotalPhysicalMemoryTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="UsedPhysicalMemoryTagInfo"/>.
        /// </summary>
        protected SystemTagInfo UsedPhysicalMemoryTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="PhysicalMemoryLoadPercentTagInfo"/>.
        /// </summary>
        protected SystemTagInfo PhysicalMemoryLoadPercentTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="AvailablePhysicalMemoryTagInfo"/>.
        /// </summary>
        protected SystemTagInfo AvailablePhysicalMemoryTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="TotalStorageMemoryTagInfo"/>.
        /// </summary>
        protected SystemTagInfo TotalStorageMemoryTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="UsedStorageMemoryTagInfo"/>.
        /// </summary>
        protected SystemTagInfo UsedStorageMemoryTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="StorageMemoryLoadPercentTagInfo"/>.
        /// </summary>
        protected SystemTagInfo StorageMemoryLoadPercentTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="AvailableStorageMemoryTagInfo"/>.
        /// </summary>
        protected SystemTagInfo AvailableStorageMemoryTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="InternalTemperatureTagInfo"/>.
        /// </summary>
        protected SystemTagInfo InternalTemperatureTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="ImageVersionTagInfo"/>.
        /// </summary>
        protected SystemTagInfo ImageVersionTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="CurrentUserTagInfo"/>.
        /// </summary>
        protected SystemTagInfo CurrentUserTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="SerialNumberTagInfo"/>.
        /// </summary>
        protected SystemTagInfo SerialNumberTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="FlashMemoryLifeTimeUsedTagInfo"/>.
        /// </summary>
        protected SystemTagInfo FlashMemoryLifeTimeUsedTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="FlashMemoryEolInfoTagInfo"/>.
        /// </summary>
        protected SystemTagInfo FlashMemoryEolInfoTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="BacklightBrightnessLevelTagInfo"/>.
        /// </summary>
        protected SystemTagInfoDuplex BacklightBrightnessLevelTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="PowerLedBlueIntensityTagInfo"/>.
        /// </summary>
        protected SystemTagInfoDuplex PowerLedBlueIntensityTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="PowerLedRedIntensityTagInfo"/>.
        /// </summary>
        protected SystemTagInfoDuplex PowerLedRedIntensityTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="PowerLedGreenIntensityTagInfo"/>.
        /// </summary>
        protected SystemTagInfoDuplex PowerLedGreenIntensityTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="PowerLedBlinkFrequencyTagInfo"/>.
        /// </summary>
        protected SystemTagInfoDuplex PowerLedBlinkFrequencyTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="OSNameTagInfo"/>.
        /// </summary>
        protected SystemTagInfo OSNameTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="OSVersionTagInfo"/>.
        /// </summary>
        protected SystemTagInfo OSVersionTagInfo { get; private set; }

        /// <summary>
        /// Represents the <see cref="DigitalOutput1"/>.
        /// </summary>
        protected SystemTagInfoDuplex DigitalOutput1 { get; private set; }

        /// <summary>
        /// Represents the <see cref="DigitalOutput2"/>.
        /// </summary>
        protected SystemTagInfoDuplex DigitalOutput2 { get; private set; }

        /// <summary>
        /// Represents the <see cref="MaxScreenCacheMemoryLoadPercentTagInfo"/>.
        /// </summary>
        protected SystemTagInfoDuplex MaxScreenCacheMemoryLoadPercentTagInfo { get; private set; }

        #endregion

        private IDebugLoggerService DebugLoggerService
        {
            // Resolves the logger on first use and caches it. GetServiceSafe is used here instead
            // of GetService, and a null result is retried on the next access.
            get { return _debugLogger ?? (_debugLogger = ServiceContainerCF.GetServiceSafe<IDebugLoggerService>()); }
        }

        private INativeAPI Api
        {
            // Resolved and cached on first access. Memory, disk and CPU-count queries all go
            // through this native API.
            get { return _api ?? (_api = ServiceContainerCF.GetService<INativeAPI>()); }
        }

        /// <summary>
        /// Creates the <see cref="SystemInformationToolCF"/> instance.
        /// </summary>
        public SystemInformationToolCF()
            : this(ServiceContainerCF.GetServiceLazy<IRootComponentService>(),
                   ServiceContainerCF.GetServiceLazy<IScreenManager>(),
                   ServiceContainerCF.GetServiceLazy<ISecurityServiceCF>(),
                   ServiceContainerCF.GetServiceLazy<IChannelInfo>())
        {
        }

        /// <summary>
        /// Creates the <see cref="SystemInformationToolCF"/> instance.
        /// </summary>
        /// <param name="rootComponentService"></param>
        /// <param name="screenManager"></param>
        /// <param name="securityService"></param>
        /// <param name="deviceSupport"></param>
        internal SystemInformationToolCF
        (
            ILazy<IRootComponentService> rootComponentService,
            ILazy<IScreenManager> screenManager,
            ILazy<ISecurityServiceCF> securityService,
            ILazy<IChannelInfo> deviceSupport)
        {
            // The public constructor hands in lazy references, so none of these services is
            // resolved until a member first reads its Value.
            _rootComponentService = rootComponentService;
            _persistentStorageMemory = new FREEDISKSPACE();
            _deviceSupport = deviceSupport;
            // Must follow the assignment of _deviceSupport, because the writer receives that
            // field. Swapped, it would be built around null.
            _blinkFrequencyWriter = new LazyServiceWriter(_deviceSupport);
            _securityService = securityService;
            _ScreenManager = screenManager;
            _memoryStatus = new MEMORYSTATUSEX();
            _volatileStorageMemory = new FREEDISKSPACE();
        }

        /// <summary>
        /// Registers the services provided by this tool.
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();

            // Makes this instance available to other tools as ISystemInformationService after the
            // base registrations.
            RegisterService<ISystemInformationService>(this);
        }

        /// <summary>
        /// Method that is called during the system booting to initialize the tool.
        /// </summary>
        protected override void Init()
        {
            // The base initialisation runs first. Every tag below is then created before any
            // handler is attached, because AttachEventHandlers subscribes to these objects.
            base.Init();

            // Physical-memory tags hold unsigned 32-bit values. The figures written into them are
            // in KB, because the backing properties shift bytes right by 10.
            TotalPhysicalMemoryTagInfo = new SystemTagInfo(
                TextsCF.SystemTagPhysicalRAMName,
                "\\SystemInformation\\PhysicalMemoryTotal",
                TextsCF.SystemTagPhysicalRAMDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_UINT32,
                1,
                AccessRights.Read,
                0);

            UsedPhysicalMemoryTagInfo = new SystemTagInfo(
                TextsCF.SystemTagUsedRAMName,
                "\\SystemInformation\\PhysicalMemoryUsed",
                TextsCF.SystemTagUsedRAMDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_UINT32,
                1,
                AccessRights.Read,
                0);

            FlashMemoryEolInfoTagInfo = new SystemTagInfo(
                TextsCF.SystemTagFlashMemoryEolInfoName,
                "\\SystemInformation\\FlashMemoryEolInfo",
                TextsCF.SystemTagFlashMemoryEolInfoDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_BYTE_T,
                1,
                AccessRights.Read,
                (short)0);

            PhysicalMemoryLoadPercentTagInfo = new SystemTagInfo(
                TextsCF.SystemTagUsedRAMPercentName,
                "\\SystemInformation\\PhysicalMemoryLoadPercent",
                TextsCF.SystemTagUsedRAMPercentDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_BYTE_T,
                1,
                AccessRights.Read,
                (short)0);

            AvailablePhysicalMemoryTagInfo = new SystemTagInfo(
                TextsCF.SystemTagAvailableRAMName,
                "\\SystemInformation\\PhysicalMemoryAvailable",
                TextsCF.SystemTagAvailableRAMDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_UINT32,
                1,
                AccessRights.Read,
                0);

            // Queries the core count through the native API before the design-mode check below, so
            // it runs in the designer too.
            InitializeCpuLoadInfoTags();

            CPULoadTagInfo = new SystemTagInfo(
                TextsCF.SystemTagCPULoadName,
                "\\SystemInformation\\CpuLoad",
                TextsCF.SystemTagCPULoadDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_BYTE_T,
                1,
                AccessRights.Read,
                (short)0);

            // The persistent-storage tags are refreshed only by the disk timer path, not on every
            // fast tick.
            StorageMemoryLoadPercentTagInfo = new SystemTagInfo(
                TextsCF.SystemTagUsedStoragePercentName,
                "\\SystemInformation\\PersistentStorageMemoryLoadPercent",
                TextsCF.SystemTagUsedStoragePercentDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_BYTE_T,
                1,
                AccessRights.Read,
                (short)0);

            AvailableStorageMemoryTagInfo = new SystemTagInfo(
                TextsCF.SystemTagAvailableStorageName,
                "\\SystemInformation\\PersistentStorageMemoryAvailable",
                TextsCF.SystemTagAvailableStorageDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_UINT32,
                1,
                AccessRights.Read,
                0);

            // The data type combines the array and boolean flags by bitwise OR. Writes arrive in
            // DigitalOutput2_ValueChange.
            DigitalOutput2 = new SystemTagInfoDuplex(
                TextsCF.SystemTagDigitalOutput2,
                "\\ApplicationAdministration\\DigitalOutput2",
                TextsCF.SystemTagDigitalOutputDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_ARRAY | BEDATATYPE.BE_BOOL_T,
                1,
                AccessRights.Monitored | AccessRights.Read | AccessRights.Write,
                0);

            DebugLoggingEnabledTagInfo = new SystemTagInfo(
                TextsCF.SystemTagDebugLoggingEnabledName,
                "\\ApplicationAdministration\\DebugLoggingEnabled",
                TextsCF.SystemTagDebugLoggingEnabledDescription,
                TextsCF.SystemTagProjectCategory,
                BEDATATYPE.BE_BOOL_T,
                1,
                AccessRights.Read,
                (short)0);

            // The minimum frequency is only formatted into the tag description. No code here
            // rejects values below it.
            BEDATATYPE tagType = BEDATATYPE.BE_FLOAT;
            double minPowerLedBlinkFrequency = 0.1;

            PowerLedBlinkFrequencyTagInfo = new SystemTagInfoDuplex(
                TextsCF.SystemTagPowerLedBlinkFrequencyName,
                "\\SystemInformation\\PowerLedBlinkFrequency",
                string.Format(TextsCF.SystemTagPowerLedBlinkFrequencyDescription, minPowerLedBlinkFrequency),
                TextsCF.SystemTagSystemCategory,
                tagType,
                1,
                AccessRights.Monitored | AccessRights.Read | AccessRights.Write,
                (short)0);

            // Uses the shorter constructor overload, which takes two resolved strings and no
            // initial value. Its value comes from the device's Name in
            // UpdateDeviceInformationTags.
            OSVersionTagInfo = new SystemTagInfo(
                StringResolver.Resolve("", 59985),
                StringResolver.Resolve("", 58897),
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_ANSISTRING,
                20,
                AccessRights.Read);

            // Starts at 100. Written values reach the device only when they lie between 0 and 100
            // and the application is not in simulation mode.
            BacklightBrightnessLevelTagInfo = new SystemTagInfoDuplex(
                TextsCF.SystemTagBacklightBrightnessLevelName,
                "\\SystemInformation\\BacklightBrightnessLevel",
                TextsCF.SystemTagBacklightBrightnessLevelDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_BYTE_T,
                1,
                AccessRights.Monitored | AccessRights.Read | AccessRights.Write,
                (short)100);

            // Blue starts at 100 while red and green start at 0. These tags are writable and
            // monitored, and each write re-sends all three colours.
            PowerLedBlueIntensityTagInfo = new SystemTagInfoDuplex(
                TextsCF.SystemTagPowerLedBlueIntensityName,
                "\\SystemInformation\\PowerLedBlueIntensity",
                TextsCF.SystemTagPowerLedBlueIntensityDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_BYTE_T,
                1,
                AccessRights.Monitored | AccessRights.Read | AccessRights.Write,
                (short)100);

            PowerLedRedIntensityTagInfo = new SystemTagInfoDuplex(
                TextsCF.SystemTagPowerLedRedIntensityName,
                "\\SystemInformation\\PowerLedRedIntensity",
                TextsCF.SystemTagPowerLedRedIntensityDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_BYTE_T,
                1,
                AccessRights.Monitored | AccessRights.Read | AccessRights.Write,
                (short)0);

            InternalTemperatureTagInfo = new SystemTagInfo(
                TextsCF.SystemTagInternalTemperatureName,
                StringResolver.Resolve("", 61408),
                TextsCF.SystemTagInternalTemperatureDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_BYTE_T,
                1,
                AccessRights.Read,
                (short)0);

            // Like the OS-version tag, this is built from resolved strings without an initial
            // value, and holds up to 50 characters.
            OSNameTagInfo = new SystemTagInfo(
                StringResolver.Resolve("", 57536),
                StringResolver.Resolve("", 60258),
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_ANSISTRING,
                50,
                AccessRights.Read);

            ImageVersionTagInfo = new SystemTagInfo(
                TextsCF.SystemTagImageVersion,
                "\\SystemInformation\\ImageVersion",
                TextsCF.SystemTagImageVersionDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_ANSISTRING,
                20,
                AccessRights.Read,
                string.Empty);

            DigitalOutput1 = new SystemTagInfoDuplex(
                TextsCF.SystemTagDigitalOutput1,
                "\\ApplicationAdministration\\DigitalOutput1",
                TextsCF.SystemTagDigitalOutputDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_ARRAY | BEDATATYPE.BE_BOOL_T,
                1,
                AccessRights.Monitored | AccessRights.Read | AccessRights.Write,
                0);

            CurrentUserTagInfo = new SystemTagInfo(
                TextsCF.SystemTagCurrentUsernameName,
                "\\ApplicationAdministration\\CurrentUsername",
                TextsCF.SystemTagCurrentUsernameDescription,
                TextsCF.SystemTagProjectCategory,
                BEDATATYPE.BE_ANSISTRING,
                100,
                AccessRights.Read,
                string.Empty);

            // Default limit is 85. Writes set the screen manager's cache limit, and the disk timer
            // reads the current limit back into this tag.
            MaxScreenCacheMemoryLoadPercentTagInfo = new SystemTagInfoDuplex(
                TextsCF.SystemTagMaxScreenCacheMemoryLoadPercentName,
                "\\SystemInformation\\MaxScreenCacheMemoryLoadPercent",
                TextsCF.SystemTagMaxScreenCacheMemoryLoadPercentDescription,
                TextsCF.SystemTagProjectCategory,
                BEDATATYPE.BE_BYTE_T,
                1,
                AccessRights.Monitored | AccessRights.Read | AccessRights.Write,
                85);

            TotalStorageMemoryTagInfo = new SystemTagInfo(
                TextsCF.SystemTagStorageMemoryName,
                "\\SystemInformation\\PersistentStorageMemoryTotal",
                TextsCF.SystemTagStorageMemoryDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_UINT32,
                1,
                AccessRights.Read,
                0);

            UsedStorageMemoryTagInfo = new SystemTagInfo(
                TextsCF.SystemTagUsedStorageName,
                "\\SystemInformation\\PersistentStorageMemoryUsed",
                TextsCF.SystemTagUsedStorageDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_UINT32,
                1,
                AccessRights.Read,
                0);

            PowerLedGreenIntensityTagInfo = new SystemTagInfoDuplex(
                TextsCF.SystemTagPowerLedGreenIntensityName,
                "\\SystemInformation\\PowerLedGreenIntensity",
                TextsCF.SystemTagPowerLedGreenIntensityDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_BYTE_T,
                1,
                AccessRights.Monitored | AccessRights.Read | AccessRights.Write,
                (short)0);

            SerialNumberTagInfo = new SystemTagInfo(
                TextsCF.SystemTagSerialNumber,
                "\\SystemInformation\\SerialNumber",
                TextsCF.SystemTagSerialNumberDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_ANSISTRING,
                100,
                AccessRights.Read,
                string.Empty);

            FlashMemoryLifeTimeUsedTagInfo = new SystemTagInfo(
                TextsCF.SystemTagFlashMemoryLifeTimeUsedName,
                "\\SystemInformation\\FlashMemoryLifeTimeUsed",
                TextsCF.SystemTagFlashMemoryLifeTimeUsedDescription,
                TextsCF.SystemTagSystemCategory,
                BEDATATYPE.BE_BYTE_T,
                1,
                AccessRights.Read,
                (short)0);

            // In the designer, the tags exist but no handlers or timers are attached, so no device
            // or service calls follow.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            AttachEventHandlers();
        }

        /// <summary>
        /// Builds one load tag per reported core. On a device where the core count is 0,
        /// CpuCoreLoadTagInfo stays null.
        /// </summary>
        private void InitializeCpuLoadInfoTags()
        {
            if (NumberOfCpuCores == 0)
            {
                return;
            }

            // NumberOfCpuCores is cached after the first read, so the array size and the loop
            // bound stay consistent.
            CpuCoreLoadTagInfo = new SystemTagInfo[NumberOfCpuCores];

            for (int i = 0; i < NumberOfCpuCores; i++)
            {
                // Tag names and addresses are 1-based while the array is 0-based. For example,
                // index 0 becomes core 1.
                int coreIndex = i + 1;

                string name = string.Format(TextsCF.SystemTagCpuCoreLoadName, coreIndex);
                // The 000 format pads the number to three digits. Core 1 gets
                // "\SystemInformation\CpuCoreLoad001" and core 12 gets
                // "\SystemInformation\CpuCoreLoad012".
                string address = string.Format("\\SystemInformation\\CpuCoreLoad{0:000}", coreIndex);
                string description = string.Format(TextsCF.SystemTagCpuCoreLoadDescription, coreIndex);

                CpuCoreLoadTagInfo[i] = new SystemTagInfo(
                    name,
                    address,
                    description,
                    TextsCF.SystemTagSystemCategory,
                    BEDATATYPE.BE_BYTE_T,
                    1,
                    AccessRights.Read,
                    (short)0);
            }
        }

        /// <summary>
        /// Reads Value on the root-component and security services, so both must be resolvable when
        /// Init runs.
        /// </summary>
        private void AttachEventHandlers()
        {
            DigitalOutput1.ValueChange += DigitalOutput1_ValueChange;
            BacklightBrightnessLevelTagInfo.ValueChange += BacklightBrightnessLevelTagInfoValueChange;
            // This handler refreshes the debug-logging tag and subscribes to logger changes on
            // Loaded, then raises the two loading flags on Finished.
            _rootComponentService.Value.ConfigurationLoading += OnConfigurationLoadingStateChanged;
            PowerLedRedIntensityTagInfo.ValueChange += PowerLedRedIntensityTagInfo_ValueChange;
            PowerLedBlinkFrequencyTagInfo.ValueChange += PowerLedBlinkFrequency_ValueChange;
            MaxScreenCacheMemoryLoadPercentTagInfo.ValueChange += MaxScreenCacheMemoryLoadPercentTagInfoValueChange;
            PowerLedBlueIntensityTagInfo.ValueChange += PowerLedBlueIntensityTagInfo_ValueChange;
            // Controller change events feed the controller's values back into the matching tags.
            // The tag write handlers go the other way, from tag to controller.
            _led.BlueIntensityChanged += OnPowerLedBlueIntensityChanged;
            _led.RedIntensityChanged += OnPowerLedRedIntensityChanged;
            _led.BlinkFrequencyChanged += OnPowerLedBlinkFrequencyChanged;
            PowerLedGreenIntensityTagInfo.ValueChange += PowerLedGreenIntensityTagInfo_ValueChange;
            _led.GreenIntensityChanged += OnPowerLedGreenIntensityChanged;

            // The lambda writes the new user name straight into the current-user tag whenever the
            // security service reports a change.
            _securityService.Value.CurrentUserChanged += (sender, args) => SystemTagService.UpdateSystemTags(CurrentUserTagInfo, args.UserName, false);
            DigitalOutput2.ValueChange += DigitalOutput2_ValueChange;
            // A second subscription to the loading event, resolved from the container. This one
            // starts the two timers on Finished. Both handlers use the same Finished state, and
            // the timers first fire 0.5 s later.
            ServiceContainerCF.GetService<IRootComponentService>().ConfigurationLoading += ConfigurationLoading;
        }

        /// <summary>
        /// Gets the number of CPU cores.
        /// </summary>
        protected virtual int NumberOfCpuCores
        {
            get
            {
                // Only the first read calls the native API. Later reads return the cached count,
                // including a cached 0.
                if (!_numberOfCpuCores.HasValue)
                {
                    try
                    {
                        _numberOfCpuCores = Api.GetTotalProcessors();
                        s_log.InfoFormat(StringResolver.Resolve("", 57356), _numberOfCpuCores.Value);
                    }
                    catch (NotImplementedException)
                    {
                        // A native API without processor-count support yields 0. The per-core tag
                        // array is then never created, and the per-core update loop runs zero
                        // times. Other exceptions are not caught.
                        _numberOfCpuCores = 0;
                    }
                }

                return _numberOfCpuCores.Value;
            }
        }

        /// <summary>
        /// Runs once after loading finishes, from ProcessLoadingState. Of these calls, only the
        /// current-user update passes true as the last argument.
        /// </summary>
        private void UpdateDeviceInformationTags()
        {
            SystemTagService.UpdateSystemTags(ImageVersionTagInfo, ImageVersionTag, false);
            SystemTagService.UpdateSystemTags(OSNameTagInfo, OSNameTag, false);
            SystemTagService.UpdateSystemTags(OSVersionTagInfo, OSVersionTag, false);
            SystemTagService.UpdateSystemTags(SerialNumberTagInfo, SerialNumber, false);
            SystemTagService.UpdateSystemTags(CurrentUserTagInfo, CurrentUserTag, true);
        }

        /// <summary>
        /// Output 1 maps to index 0 and output 2 to index 1. Convert.ToBoolean treats any nonzero
        /// numeric value as true.
        /// </summary>
        private void DigitalOutput1_ValueChange(object sender, ValueChangedEventArgs e)
        {
            SetDigitalOutput(0, Convert.ToBoolean(e.Value));
        }

        private void DigitalOutput2_ValueChange(object sender, ValueChangedEventArgs e)
        {
            SetDigitalOutput(1, Convert.ToBoolean(e.Value));
        }

        private void SetDigitalOutput(int index, bool data)
        {
        }

        private void BacklightBrightnessLevelTagInfoValueChange(object sender, ValueChangedEventArgs e)
        {
            // The value is converted before the check below. The converted level is applied only
            // when the check passes.
            ushort level = Convert.ToUInt16(e.Value);

            // In simulation mode, or for values outside 0–100, the device brightness is left
            // unchanged and the next fast tick writes the device's actual value back into the tag.
            if (!PeldevioApplication.IsInvNextSimulationMode && IsValidBacklightValue(e.Value))
            {
                Brightness = level;
            }
        }

        private static bool IsValidBacklightValue(object value)
        {
            int level = Convert.ToInt32(value);
            // Inclusive range, so 0 and 100 are both accepted and 101 is rejected.
            return level >= 0 && level <= 100;
        }

        private void PowerLedRedIntensityTagInfo_ValueChange(object sender, ValueChangedEventArgs e)
        {
            // Each colour handler stores one channel in the controller and then re-sends all three
            // channels together, so the device always gets a full colour.
            _led.RedIntensity = Convert.ToUInt16(e.Value);
            SetupLedColors(_led);
        }

        private void PowerLedGreenIntensityTagInfo_ValueChange(object sender, ValueChangedEventArgs e)
        {
            _led.GreenIntensity = Convert.ToUInt16(e.Value);
            SetupLedColors(_led);
        }

        private void PowerLedBlueIntensityTagInfo_ValueChange(object sender, ValueChangedEventArgs e)
        {
            _led.BlueIntensity = Convert.ToUInt16(e.Value);
            SetupLedColors(_led);
        }

        /// <summary>
        /// Handles writes to the blink-frequency tag.
        /// </summary>
        private void PowerLedBlinkFrequency_ValueChange(object sender, ValueChangedEventArgs e)
        {
            double blinkFrequency = Convert.ToDouble(e.Value);

            // Writing the same frequency again returns early, so no device write follows. For
            // example, writing 0.5 twice produces one device write.
            if (blinkFrequency == _led.BlinkFrequency)
            {
                return;
            }

            _led.BlinkFrequency = blinkFrequency;

            // A frequency of 0 re-sends the stored colours before the frequency is written.
            if (_led.BlinkFrequency == 0)
            {
                SetupLedColors(_led);
            }

            // The new frequency reaches the device through the lazy writer built on the
            // device-support service.
            _blinkFrequencyWriter.SetValue(_led.BlinkFrequency);
        }

        private void SetupLedColors(PowerLedController led)
        {
            SetupLedColors(led.RedIntensity, led.GreenIntensity, led.BlueIntensity);
        }

        private void SetupLedColors(ushort r, ushort g, ushort b)
        {
            // The colour components are passed in red, green, blue order, after a leading 0
            // argument.
            _deviceSupport.Value.SetRange(0, r, g, b);
        }

        private void OnPowerLedBlueIntensityChanged(object sender, EventArgs e)
        {
            // Copies the controller's current blue value into its tag. The red, green and
            // frequency handlers below do the same for their channels.
            SystemTagService.UpdateSystemTags(PowerLedBlueIntensityTagInfo, (VariantValue)_led.BlueIntensity, false);
        }

        private void OnPowerLedRedIntensityChanged(object sender, EventArgs e)
        {
            SystemTagService.UpdateSystemTags(PowerLedRedIntensityTagInfo, _led.RedIntensity, false);
        }

        private void OnPowerLedGreenIntensityChanged(object sender, EventArgs e)
        {
            SystemTagService.UpdateSystemTags(PowerLedGreenIntensityTagInfo, _led.GreenIntensity, false);
        }

        private void OnPowerLedBlinkFrequencyChanged(object sender, EventArgs e)
        {
            SystemTagService.UpdateSystemTags(PowerLedBlinkFrequencyTagInfo, _led.BlinkFrequency, false);
        }

        /// <summary>
        /// Raised by the logger service after the Loaded subscription, and keeps the debug-logging
        /// tag in step with the logger.
        /// </summary>
        private void DebugLogger_OnValueChanged(object sender, EventArgs e)
        {
            UpdateDebugLoggingEnabledTag();
        }

        private void OnConfigurationLoadingStateChanged(object sender, EventArgs<ConfigurationLoadingState> e)
        {
            // On Loaded, the tag is filled once immediately, so it is correct before any later
            // logger change arrives.
            if (e.Message == ConfigurationLoadingState.Loaded)
            {
                UpdateDebugLoggingEnabledTag();
                DebugLoggerService.DebugLoggerChanged += DebugLogger_OnValueChanged;
            }

            // Setting both flags here lets the next fast tick pick them up and run the one-time
            // refreshes.
            if (e.Message == ConfigurationLoadingState.Finished)
            {
                _configurationLoaded = true;
                _isInitialized = true;
            }
        }

        private void UpdateDebugLoggingEnabledTag()
        {
            SystemTagService.UpdateSystemTags(DebugLoggingEnabledTagInfo, DebugLoggingEnabledTag, false);
        }

        /// <summary>
        /// Any state other than Finished is ignored here.
        /// </summary>
        private void ConfigurationLoading(object sender, EventArgs<ConfigurationLoadingState> e)
        {
            if (e.Message != ConfigurationLoadingState.Finished)
            {
                return;
            }

            // Both timers get the same first due time and no period. From then on, each callback
            // sets its own next due time.
            _updateTimer = new Timer(TimerCallback, null, _statisticInterval, _oneShot);
            _diskTimer = new Timer(DiskTimerCallback, null, _statisticInterval, _oneShot);
        }

        private void MaxScreenCacheMemoryLoadPercentTagInfoValueChange(object sender, ValueChangedEventArgs e)
        {
            // Passes the written percentage to the screen manager. The value is read back from the
            // manager on the next disk refresh.
            MaxScreenCacheMemoryLoad = Convert.ToInt32(e.Value);
        }

        /// <summary>
        /// Method that is called to stop the service object and prepare it to stop processing data.
        /// </summary>
        protected override void Stop()
        {
            // The timers are first stopped with Change and then disposed and set to null.
            base.Stop();

            if (_updateTimer != null)
            {
                _updateTimer.Change(Timeout.Infinite, Timeout.Infinite);
                _updateTimer.Dispose();
                _updateTimer = null;
            }
            if (_diskTimer != null)
            {
                _diskTimer.Change(Timeout.Infinite, Timeout.Infinite);
                _diskTimer.Dispose();
                _diskTimer = null;
            }
        }

        /// <summary>
        /// Timer callback for system information update.
        /// </summary>
        private void TimerCallback(object state)
        {
            // Memory status is refreshed before the tags are updated, so the memory tags read this
            // tick's figures.
            UpdateMemoryStatus();
            UpdateSystemTagValues(_updateTimer);
            // Re-arms the one-shot timer for 200 ms. This happens after the tag updates, so a slow
            // update delays the next tick instead of overlapping it.
            _updateTimer.Change(_startDelay, _oneShot);
            // Runs after re-arming. It only does work on the first tick after loading finishes,
            // because GetLoadingState clears the flags.
            ProcessLoadingState(state);
        }

        private void ProcessLoadingState(object state)
        {
            (bool configurationLoaded, bool isInitialized) = GetLoadingState();

            if (configurationLoaded)
            {
                // Firmware, OS name and version, serial number and current user are written here,
                // not on every tick.
                UpdateDeviceInformationTags();
            }
            if (isInitialized)
            {
                // Runs the disk refresh on the fast timer's thread, which also moves the disk
                // timer's next tick to one minute from now.
                DiskTimerCallback(state);
            }
        }

        private (bool configurationLoaded, bool isInitialized) GetLoadingState()
        {
            (bool configurationLoaded, bool isInitialized) = (_configurationLoaded, _isInitialized);

            // Both flags are cleared when either one is set, so each Finished event triggers these
            // refreshes at most once.
            if (configurationLoaded || isInitialized)
            {
                _isInitialized = false;
                _configurationLoaded = false;
            }

            return (configurationLoaded, isInitialized);
        }

        private void DiskTimerCallback(object state)
        {
            // Disk figures are refreshed first, so the storage tags read fresh values. The disk
            // timer is then re-armed for one minute.
            UpdateDiskFreeSpace();
            UpdateSystemTagValues(_diskTimer);
            _diskTimer.Change(_diskUpdates, _oneShot);
        }

        private void UpdateSystemTagValues(Timer timer)
        {
            // The group is chosen by comparing the passed timer against the fields. The direct
            // call from ProcessLoadingState passes _diskTimer and takes the storage branch.
            if (timer == _updateTimer)
            {
                // When the core count is 0, the loop body never runs, so the unset per-core tag
                // array is never indexed.
                for (int i = 0; i < NumberOfCpuCores; i++)
                {
                    SystemTagService.UpdateSystemTags(CpuCoreLoadTagInfo[i], () => (VariantValue)CPULoadByCore(i), false);
                }

                SystemTagService.UpdateSystemTags(BacklightBrightnessLevelTagInfo, BrightnessTag, false);

                SystemTagService.UpdateSystemTags(CPULoadTagInfo, CPULoadTag, false);
                SystemTagService.UpdateSystemTags(TotalPhysicalMemoryTagInfo, TotalPhysicalMemoryTag, false);
                SystemTagService.UpdateSystemTags(UsedPhysicalMemoryTagInfo, UsedPhysicalMemoryTag, false);
                SystemTagService.UpdateSystemTags(PhysicalMemoryLoadPercentTagInfo, PhysicalMemoryLoadPercentTag, false);
                SystemTagService.UpdateSystemTags(AvailablePhysicalMemoryTagInfo, AvailablePhysicalMemoryTag, false);
            }

            if (timer == _diskTimer)
            {
                SystemTagService.UpdateSystemTags(TotalStorageMemoryTagInfo, TotalStorageMemoryTag, false);
                SystemTagService.UpdateSystemTags(UsedStorageMemoryTagInfo, UsedStorageMemoryTag, false);
                SystemTagService.UpdateSystemTags(StorageMemoryLoadPercentTagInfo, StorageMemoryLoadPercentTag, false);
                SystemTagService.UpdateSystemTags(AvailableStorageMemoryTagInfo, AvailableStorageMemoryTag, false);
                // The available-physical-memory tag is also written on the fast path, and here
                // receives the same value.
                SystemTagService.UpdateSystemTags(AvailablePhysicalMemoryTagInfo, PhysicalMemoryAvailableTag, false);
                SystemTagService.UpdateSystemTags(InternalTemperatureTagInfo, InternalTemperatureTag, false);
                SystemTagService.UpdateSystemTags(FlashMemoryLifeTimeUsedTagInfo, FlashMemoryLifetimeUsedTag, false);
                SystemTagService.UpdateSystemTags(FlashMemoryEolInfoTagInfo, FlashMemoryEolInfoTag, false);
                SystemTagService.UpdateSystemTags(MaxScreenCacheMemoryLoadPercentTagInfo, MaxScreenCacheMemoryLoadPercentTag, false);
            }
        }

        private void UpdateDiskFreeSpace()
        {
            // Only the volatile storage structure is filled, for the volume of the directory
            // containing ExecutablePath.
            Api.GetDiskFreeSpaceEx(Path.GetDirectoryName(ExecutablePath), ref _volatileStorageMemory);
        }

        /// <summary>
        /// A method to update all memory load informations.
        /// </summary>
        private void UpdateMemoryStatus()
        {
            // Overwrites _memoryStatus in place. All physical-memory properties derive from the
            // fields set here.
            Api.GlobalMemoryStatusEx(ref _memoryStatus);
        }

        /// <summary>
        /// Resolved through GetService on every access, without caching.
        /// </summary>
        private ISystemTagServiceCF SystemTagService => GetService<ISystemTagServiceCF>();

        /// <summary>
        /// Gets or sets the brightness of the screen in percent (from 0 to 100).
        /// </summary>
        protected ushort Brightness
        {
            // Brightness is read from and written to the device service's ElementIndex.
            get { return _deviceSupport.Value.ElementIndex; }
            set { _deviceSupport.Value.ElementIndex = value; }
        }

        /// <summary>
        /// Gets load of the CPU in percent.
        /// </summary>
        protected virtual ushort CPULoad => _deviceSupport.Value.Flags;

        /// <summary>
        /// Shifting right by 10 turns bytes into KB. For example, 536,870,912 bytes becomes 524,288
        /// KB.
        /// </summary>
        private int PhysicalMemoryTotal => (int)(_memoryStatus.ullTotalPhys >> 10);
        /// <summary>
        /// Used memory is total minus available, computed in bytes before the shift, so rounding
        /// happens only once.
        /// </summary>
        private int PhysicalMemoryUsed => (int)((_memoryStatus.ullTotalPhys - _memoryStatus.ullAvailPhys) >> 10);
        private short PhysicalMemoryLoadPercent => (short)_memoryStatus.dwMemoryLoad;
        private int PhysicalMemoryAvailable => (int)(_memoryStatus.ullAvailPhys >> 10);
        /// <summary>
        /// Addition binds tighter than the shift, so both byte totals are summed first and then
        /// shifted right by 20 to give MB. For example, 2,147,483,648 bytes becomes 2048.
        /// </summary>
        private int PersistentStorageMemoryTotal => (int)(_volatileStorageMemory.TotalNumberOfBytes + _persistentStorageMemory.TotalNumberOfBytes >> 20);
        /// <summary>
        /// Derived from the total and available properties, so it uses the same MB units.
        /// </summary>
        private int PersistentStorageMemoryUsed => PersistentStorageMemoryTotal - PersistentStorageMemoryAvailable;

        private int MaxScreenCacheMemoryLoad
        {
            // Reads and writes the screen manager's cache limit directly. This class keeps no copy
            // of the value.
            get => _ScreenManager.Value.ScreenCacheLimitInPercent;
            set => _ScreenManager.Value.ScreenCacheLimitInPercent = value;
        }

        private short PersistentStorageMemoryLoadPercent
        {
            get
            {
                // Returns 0 when nothing is used or no total is known, which also avoids dividing
                // by zero.
                if (PersistentStorageMemoryUsed == 0 || PersistentStorageMemoryTotal == 0)
                {
                    return 0;
                }

                // Integer arithmetic truncates the result. For example, 1536 used of 2048 total
                // gives 100*1536/2048 = 75, and 2047 of 2048 gives 99.
                return (short)(100 * PersistentStorageMemoryUsed / PersistentStorageMemoryTotal);
            }
        }

        /// <summary>
        /// Sums the free bytes available to the caller from both structures and then shifts right
        /// by 20, in the same way as the total.
        /// </summary>
        private int PersistentStorageMemoryAvailable => (int)(_volatileStorageMemory.FreeBytesAvailableToCaller + _persistentStorageMemory.FreeBytesAvailableToCaller >> 20);
        private string CurrentUser => _securityService.Value.CurrentUser;
        private string OperationSystemVersion => _deviceSupport.Value.Name;
        private string OperationSystemName => _deviceSupport.Value.Description;
        private string FirmwareVersion => _deviceSupport.Value.Tooltip;

        /// <summary>
        /// Per-core load comes from the device-support service, given the 0-based core index.
        /// </summary>
        private ushort CPULoadByCore(int core) => _deviceSupport.Value.__n5af0acca57065538ce20fc86(core);

        /// <summary>
        /// Application memory available.
        /// </summary>
        protected virtual int ApplicationMemoryAvailable => PhysicalMemoryAvailable;

        /// <summary>
        /// Application memory total.
        /// </summary>
        protected virtual int ApplicationMemoryTotal => PhysicalMemoryTotal;

        /// <summary>
        /// Gets the device internal temperature.
        /// </summary>
        protected virtual short InternalTemperature => _deviceSupport.Value.MinLimit;

        /// <summary>
        /// Gets the device serial number.
        /// </summary>
        protected virtual string SerialNumber => _deviceSupport.Value.Unit;

        /// <summary>
        /// Comes from the device service's MaxLimit. The EOL value below comes from its Precision.
        /// </summary>
        private int FlashMemoryLifetimeUsed => _deviceSupport.Value.MaxLimit;

        private int FlashMemoryEolInfo => _deviceSupport.Value.Precision;

        #region ISystemInformationService Members

        /// <summary>
        /// Gets load of the CPU core in percent.
        /// </summary>
        ushort ISystemInformationService.CPULoad => CPULoad;

        /// <summary>
        /// Gets the amount of available physical memory (in KB).
        /// </summary>
        int ISystemInformationService.PhysicalMemoryAvailable => PhysicalMemoryAvailable;

        /// <summary>
        /// Gets the amount of available application memory (in KB).
        /// </summary>
        int ISystemInformationService.ApplicationMemoryAvailable => ApplicationMemoryAvailable;

        /// <summary>
        /// Gets the amount of application memory (in KB).
        /// </summary>
        int ISystemInformationService.ApplicationMemoryTotal => ApplicationMemoryTotal;

        /// <summary>
        /// Gets the amount of total physical memory (in KB).
        /// </summary>
        int ISystemInformationService.PhysicalMemoryTotal => PhysicalMemoryTotal;

        /// <summary>
        /// Gets the physical memory load percent.
        /// </summary>
        int ISystemInformationService.PhysicalMemoryLoad => PhysicalMemoryLoadPercent;

        /// <summary>
        /// Gets the load of the storage memory in percent.
        /// </summary>
        int ISystemInformationService.StorageMemoryLoad => PersistentStorageMemoryLoadPercent;

        /// <summary>
        /// Gets whether the storage memory is critically low.
        /// </summary>
        bool ISystemInformationService.StorageIsCriticallyLow =>
            PersistentStorageMemoryLoadPercent > WriteAccessForbiddenMemoryLimitInKb &&
            PersistentStorageMemoryTotal - PersistentStorageMemoryUsed < WriteAccessPermittedMemoryLimitInKb;

        /// <summary>
        /// Force update of the memory available
        /// </summary>
        void ISystemInformationService.UpdateMemoryAvailable()
        {
            // Writes the current value directly, without refreshing _memoryStatus first. The value
            // therefore reflects the last fast-timer tick.
            SystemTagService.UpdateSystemTags(AvailablePhysicalMemoryTagInfo, PhysicalMemoryAvailable, false);
        }

        #endregion


        /// <summary>
        /// Represents a logger instance belonging to <see cref="SystemInformationToolCF"/>
        /// </summary>
        private static readonly log4net.ILog s_log = log4net.LogManager.GetLogger(typeof(SystemInformationToolCF));
        /// <summary>
        /// These parameterless producers are passed to UpdateSystemTags as method groups. Each one
        /// reads the current device, service or cached value when it is called.
        /// </summary>
        private VariantValue ImageVersionTag() => (VariantValue)FirmwareVersion;
        private VariantValue OSNameTag() => (VariantValue)OperationSystemName;
        private VariantValue OSVersionTag() => (VariantValue)OperationSystemVersion;
        private VariantValue CurrentUserTag() => (VariantValue)CurrentUser;
        /// <summary>
        /// Queries the logger service each time it is called, resolving the service through
        /// DebugLoggerService on first use.
        /// </summary>
        private VariantValue DebugLoggingEnabledTag() => (VariantValue)DebugLoggerService.DebugLoggerEnabled();
        private VariantValue BrightnessTag() => (VariantValue)Brightness;
        private VariantValue CPULoadTag() => (VariantValue)CPULoad;
        private VariantValue TotalPhysicalMemoryTag() => (VariantValue)PhysicalMemoryTotal;
        private VariantValue UsedPhysicalMemoryTag() => (VariantValue)PhysicalMemoryUsed;
        private VariantValue PhysicalMemoryLoadPercentTag() => (VariantValue)PhysicalMemoryLoadPercent;
        private VariantValue AvailablePhysicalMemoryTag() => (VariantValue)PhysicalMemoryAvailable;
        private VariantValue TotalStorageMemoryTag() => (VariantValue)PersistentStorageMemoryTotal;
        private VariantValue UsedStorageMemoryTag() => (VariantValue)PersistentStorageMemoryUsed;
        private VariantValue StorageMemoryLoadPercentTag() => (VariantValue)PersistentStorageMemoryLoadPercent;
        private VariantValue AvailableStorageMemoryTag() => (VariantValue)PersistentStorageMemoryAvailable;
        private VariantValue PhysicalMemoryAvailableTag() => (VariantValue)PhysicalMemoryAvailable;
        private VariantValue InternalTemperatureTag() => (VariantValue)InternalTemperature;
        private VariantValue FlashMemoryLifetimeUsedTag() => (VariantValue)FlashMemoryLifetimeUsed;
        private VariantValue FlashMemoryEolInfoTag() => (VariantValue)FlashMemoryEolInfo;
        /// <summary>
        /// Reads the screen manager's live limit, so a limit changed elsewhere appears in the tag
        /// on the next disk refresh.
        /// </summary>
        private VariantValue MaxScreenCacheMemoryLoadPercentTag() => (VariantValue)MaxScreenCacheMemoryLoad;

        /// <summary>
        /// Colors of the power LED.
        /// </summary>
        public enum LedColor : ushort
        {
            Red = 0,
            Green = 1,
            Blue = 2,
        }
    }
}
