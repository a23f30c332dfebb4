namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Where an export (a log, user accounts, a report) is written or an import read from.
    /// Actions store the value by name.
    /// </summary>
    public enum ExportLocation
    {
        Internal = 0,
        VirtualFilesystem,
        AppData,
        Project,
        StorageSelector,
        SelectAtRuntime,
        UsbMemory,
        SdCard,
        LocalCE,
        ManufacturingElectronicSecureDigital,
        ManufacturingSecureDigital,
        OEM,
        UAUnit
    }
}
