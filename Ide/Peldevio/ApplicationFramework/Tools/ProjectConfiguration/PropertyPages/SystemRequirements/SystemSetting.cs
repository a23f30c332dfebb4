/*
 * Identifies each setting on the system requirements page, covering operating system and runtime,
 * database and memory limits, network and DNS, SNTP time, power saving and display, ports and
 * backlight.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal enum SystemSetting
    {
        OperatingSystem = 0,
        RuntimeVersion = 1,
        UseSysLog = 2,
        UseDataManager = 3,
        MaxNVRAM = 4,
        MaxConfNVRAM = 5,
        MaxAuditDatabase = 6,
        MaxAlarmDatabase = 7,
        MaxDataLoggerDatabase = 8,
        MaxRecipeDatabase = 9,
        MaxParameterSetDatabase = 10,
        MaxMaterialFileMemory = 11,
        MaxLocalMemory = 12,
        MaxProjectSize = 13,
        Dhcp = 14,
        IpAddress = 15,
        SubnetMask = 16,
        DefaultGateway = 17,
        PrimaryDnsServer = 18,
        SecondaryDnsServer = 19,
        SntpTimeSynchronization = 20,
        SntpTimeServer = 21,
        SntpTimeUpdateInterval = 22,
        PowerSavingActive = 23,
        DisplayTimeout = 24,
        SerialPort = 25,
        TcpServerPort = 26,
        UdpServerPort = 27,
        /// <summary>
        /// No member has the value 28. Because every value is explicit, BacklightOption stays 29
        /// and BacklightBrightness stays 30 whatever the member order.
        /// </summary>
        BacklightOption = 29,
        BacklightBrightness = 30,
    }
}
