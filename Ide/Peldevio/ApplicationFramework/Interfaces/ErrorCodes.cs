namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Why opening, importing or exporting a project failed.
    /// </summary>
    public enum ErrorCodes
    {
        UnknownError,
        CantLoadFile,
        FileInUse,
        ERROR_DISK_FULL,
        COMMON_PROJECT_INVALID_PATH,
        NoProjectFileFound,
        OldProjectFormat,
        UnkonwnProjectType,
        ProjectOpenFailed,
        ProjectOpenFailedPrev2021Project,
        ProjectOpenFailedUnsupported,
        ProjectOpenFailedWrongExtension,
        ProjectCanNotBeOpenedError,
        ProjectCanNotBeOpenedError_ProjectVersionTooHigh,
        ProjectCanNotBeOpenedError_ProjectVersionTooLow,
        ProjectContainsUnsupportedTarget,
        ToobigProjectForLicense,
        ExportProject,
        ExportingProjectFailed,
    }
}
