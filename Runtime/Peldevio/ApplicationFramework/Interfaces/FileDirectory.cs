using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An enum of the possible filters for the FileDialog UITypeEditor
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum FileDirectory
    {
        /// <summary>
        /// Not applicable
        /// </summary>
        NotApplicable = 0,
        /// <summary>
        /// The folder the runtime starts from
        /// </summary>
        StartupPath = 20,
        /// <summary>
        /// A folder given as a full path
        /// </summary>
        AbsolutePath = 21,
        /// <summary>
        /// Kept inside the runtime: no file is written
        /// </summary>
        Internal = 22,
        /// <summary>
        /// The external storage chosen for backups
        /// </summary>
        Storage = 23,
        /// <summary>
        /// The names the storage and export code use for the USB memory and the memory card
        /// </summary>
        Usb = 5,
        USBMemory = 5,
        UsbMemory = 5,
        SdCard = 3,
        SDCard = 3,
        /// <summary>
        /// A file
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        Browse = 1,
        /// <summary>
        /// Files
        /// </summary>
        FilePath = 2,
        /// <summary>
        /// Memory card
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        MemoryCard = 3,
        /// <summary>
        /// <example>.neoen</example>
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        ProjectFiles = 4,
        /// <summary>
        /// USB
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        USB = 5,
        /// <summary>
        /// Report templates
        /// </summary>
        ReportTemplates = 6,
        /// <summary>
        /// The names the report code uses for the report templates' folder
        /// </summary>
        Templates = ReportTemplates,
        OfflineReportTemplates = ReportTemplates,
        ReportTemplateFilesFolder = ReportTemplates,
        /// <summary>
        /// No directory chosen
        /// </summary>
        None = NotApplicable,
        /// <summary>
        /// A destination given as a path by the caller
        /// </summary>
        Other = 24,
        /// <summary>
        /// The runtime's data folder on the USB memory
        /// </summary>
        Data_Directory = USB,
        /// <summary>
        /// The memory card
        /// </summary>
        Memory_Data_Card_Directory = MemoryCard,
        /// <summary>
        /// The project's folder on the panel
        /// </summary>
        Embedded_Project_Directory = ProjectFiles,
        /// <summary>
        /// The runtime's system log folder
        /// </summary>
        System_Log_Directory = 7,
        /// <summary>
        /// A project folder given as a path
        /// </summary>
        Project_Directory = 8,
        /// <summary>
        /// An export destination given as a path
        /// </summary>
        Export_Destination_Directory = 9,

        /// <summary>
        /// The user account export's names: the USB memory's manufacturing and OEM folders, and the target's root folder.
        /// </summary>
        USBMemoryManufacturing = 10,
        USBMemoryOEM = 11,
        TargetRoot = 12,

        /// <summary>
        /// The database backup's targets: the root of the operating system's drive, the application data folder and the current folder.
        /// </summary>
        OsRoot = 30,
        AppData = 31,
        CurrentDirectory = 32,

        /// <summary>
        /// The audit trail's names: the application data folder, and the folder a database backup is written to.
        /// </summary>
        AppDataPath = AppData,
        BackupPath = 33,

        /// <summary>
        /// Destinations the screenshot export names: the FTP server's folder, a file share, the recipe folder on
        /// the USB memory and the screenshot share; a screenshot goes into a Screenshots folder there.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        FtpServer = 34,
        [EditorBrowsable(EditorBrowsableState.Never)]
        Share = 35,
        [EditorBrowsable(EditorBrowsableState.Never)]
        RecipeUsb = 36,
        [EditorBrowsable(EditorBrowsableState.Never)]
        ScreenShotShare = 37,
        /// <summary>
        /// The user picks the folder or file in a dialog
        /// </summary>
        User = 38,
        /// <summary>
        /// A folder given by the caller, made if missing
        /// </summary>
        External = 39,
        /// <summary>
        /// Drive E (the print screen service waits before checking its free space)
        /// </summary>
        DriveE = 40
    }
}
