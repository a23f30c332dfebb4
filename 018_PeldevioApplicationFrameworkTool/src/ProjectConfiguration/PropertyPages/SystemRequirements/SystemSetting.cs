namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    /// <summary>
    /// Settings a system requirement can constrain. Values may be stored, so existing numbers must
    /// not change; new settings get new numbers.
    /// </summary>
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
    }
}
