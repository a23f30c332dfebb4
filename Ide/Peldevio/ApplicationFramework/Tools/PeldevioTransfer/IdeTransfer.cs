/*
 * Gathers the IDE's project, target, brand and terminal data and hands it to the transfer tool
 * through ITransfer. The static Download, UploadDatabase and UploadProject properties each build a
 * new instance; the first two then run their own init step. The constructor stores lazy services
 * and builds the terminal icon map. DownloadInit copies target, keyboard-layout, overwrite and
 * zip-password settings into properties. Other properties are worked out each time they are read.
 * Services come from ServiceContainerCF and are cached in fields on first use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Core.Api.Feature;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Transfer;
using Peldevio.ApplicationFramework.Tools.Transfer.Feature;
using Peldevio.ApplicationFramework.Transfer.VersionComparer;
using Peldevio.ApplicationFramework.Storage.Common;
using Transfer;
using Transfer.Project;
using TransferGUI;
using TransferGUI.Utilities.Enums;

namespace Peldevio.ApplicationFramework.Tools.PeldevioTransfer
{
    /// <summary>
    /// Instances are meant to be obtained through the static properties at the end of the class,
    /// since the constructors are protected.
    /// </summary>
    internal class IdeTransfer : ITransfer
    {
        private readonly ILazy<IMessageBoxService> m_MessageBoxService;
        private readonly ILazy<IFeatureSecurityServiceIde> m_FeatureSecurityServiceIde;
        private readonly ILazy<IIDEOptionsService> m_OptionsService;
        private readonly ILazy<IApplicationSettings> m_ApplicationSettings;
        private readonly ILazy<ISystemGenerationService> m_SystemGenerationService;
        /// <summary>
        /// Backing fields for the lazily resolved service properties below; each stays null until
        /// its property is first read.
        /// </summary>
        private IProjectManager m_ProjectManager;
        private ITargetService m_TargetService;
        private IBrandService m_BrandService;
        private ITerminalManagerService m_TerminalManagerService;
        private string m_TargetPath;

        protected IdeTransfer()
            : this(ServiceContainerCF.GetServiceLazy<IMessageBoxService>(),
                ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>(),
                ServiceContainerCF.GetServiceLazy<IIDEOptionsService>(), 
                ServiceContainerCF.GetServiceLazy<IApplicationSettings>(),
                ServiceContainerCF.GetServiceLazy<ISystemGenerationService>())
        {
        }

        protected IdeTransfer(
            ILazy<IMessageBoxService> messageBoxService,
            ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde,
            ILazy<IIDEOptionsService> optionsService, 
            ILazy<IApplicationSettings> applicationSettings, 
            ILazy<ISystemGenerationService> systemGenerationService)
        {
            m_MessageBoxService = messageBoxService;
            m_FeatureSecurityServiceIde = featureSecurityServiceIde;
            m_OptionsService = optionsService;
            m_ApplicationSettings = applicationSettings;
            m_SystemGenerationService = systemGenerationService;
            // Terminal thumbnails are expected in a folder under the application's startup path.
            PathToTerminalIcons = Path.Combine(PeldevioApplication.StartupPath, "Resources\\Terminals\\Thumbnails");
            // Building the map here resolves TerminalManagerService while the object is being
            // constructed, not later on demand.
            TerminalTypeToIconMap = GetTerminalTypeToIconMap();
            // Looks up the project manager on each call instead of using the cached ProjectManager
            // property.
            OpenProject =
                projectFullPath => ServiceContainerCF.GetService<IProjectManager>().OpenProject(projectFullPath);
        }

        protected void DownloadInit()
        {
            // The provider is given a BlackListWrapper, so it can ask the file blacklist service
            // which project files to ignore.
            ProjectOutputFileProvider = new ProjectFilesProvider(new BlackListWrapper());
            // Stays null when there is no target service or no current target.
            OutputPath = TargetService?.CurrentTargetInfo?.OutputPath;
            PanelBrandId = BrandService?.PanelBrandID.ToString();
            // If Terminal is null, an empty list is joined, producing an empty id.
            PanelHardwareId = string.Join(";", Terminal?.HardwareIds ?? Enumerable.Empty<int>());
            // A missing terminal gives false, because null never equals WindowsCE.
            IsTargetWindowsCE = Terminal?.Platform == Core.Api.Platform.TargetPlatform.WindowsCE;
            ProjectExecutableName = GetProjectExecutableNameAndPath();
            // Stores a method of a new archiver; the transfer tool calls it later with an output
            // path and a password.
            DownloadProjectSourcesFunc = new ProjectFilesArchiver().ZipProjectFilesAsync;
            // When the always-download feature is active, DownloadProjectSourceDefaultState keeps
            // its default of false and the option is not read.
            if (!m_FeatureSecurityServiceIde.Value.IsActivated<AlwaysDownloadProjectSourcesFeature>())
            {
                DownloadProjectSourceDefaultState = m_OptionsService.Value.GetOption<TransferOptions>().DownloadAllSourceCode;
            }
            // Converts between the two enum types by member name, so Enum.Parse throws if the
            // project value has no member of the same name in OverwriteFilesEnum.
            OverwriteFilesOnTarget =
                (OverwriteFilesEnum) Enum.Parse(typeof(OverwriteFilesEnum),
                    ProjectManager.Project.OverwriteFilesOnTarget.ToString());

            VersionComparerType = GetVersionComparerType();
            // Reads the field directly, so it relies on the BrandService property at the top of
            // this method having already filled m_BrandService.
            DTVersion = new Version(m_BrandService.Build);

            // Here KeyboardLayout is null-checked, like the following lines.
            KeyboardLayoutHasIME = ProjectManager.Project.KeyboardLayout?.HasIme ?? false;
            KeyboardLayoutHKL = ProjectManager.Project.KeyboardLayout?.Hkl;
            DependentFontFile = ProjectManager.Project.KeyboardLayout?.DependentFontFiles?.FirstOrDefault();
            FontLinks = ProjectManager.Project.KeyboardLayout?.FontLinks;
            
            // The saved password is passed on only when the feature is active, the project allows
            // remembering it and the password is not empty; otherwise ZipFolderPassword keeps its
            // earlier value.
            if (m_FeatureSecurityServiceIde.Value.IsActivated<RememberZipPasswordFeature>() && ProjectManager.Project.IsRememberZipPasswordEnable
                                                                                            && !string.IsNullOrEmpty(ProjectManager.Project.PasswordForZip))
            {
                ZipFolderPassword = ProjectManager.Project.PasswordForZip;
            }
        }

        protected void UploadDatabaseInit()
        {
            // The upload path needs only the database file name, so nothing else is set up.
            DatabaseFileName = GetDatabaseFileName();
        }

        private IProjectManager ProjectManager => m_ProjectManager ?? (m_ProjectManager = ServiceContainerCF.GetService<IProjectManager>());

        /// <summary>
        /// Target and brand services are fetched with GetServiceSafe, and callers read them through
        /// null-conditional operators.
        /// </summary>
        private ITargetService TargetService => m_TargetService ?? (m_TargetService = ServiceContainerCF.GetServiceSafe<ITargetService>());

        private IBrandService BrandService => m_BrandService ?? (m_BrandService = ServiceContainerCF.GetServiceSafe<IBrandService>());

        private ITerminalManagerService TerminalManagerService => m_TerminalManagerService ?? (m_TerminalManagerService = ServiceContainerCF.GetService<ITerminalManagerService>());

        private static string GetDatabaseFileName()
        {
            var storageService = ServiceContainerCF.GetServiceLazy<IStorageService>();
            var projectManager = ServiceContainerCF.GetService<IProjectManager>();
            // The name is "Database." followed by the extension that the storage service reports
            // for the project's storage provider display name.
            return "Database." + storageService.Value.GetStorageProviderFileExtension(projectManager.Project.StorageProviderSettings.DisplayName);
        }

        private static VersionComparerType GetVersionComparerType()
        {
            var versionComparer = ServiceContainerCF.GetService<IVersionComparer>();
            // If no version comparer is registered, the legacy comparison type is used.
            return versionComparer == null ? VersionComparerType.Legacy: versionComparer.VersionComparerType;
        }

        /// <summary>
        /// A missing project or file name still gives ".exe" under TargetPath.
        /// </summary>
        private string GetProjectExecutableNameAndPath()
        {
            // Keeps only the text before the first dot: "Plant.v2.peldevio" gives "Plant.exe" under
            // TargetPath.
            string[] nameSplitByDot = ProjectManager?.Project?.Filename?.Split(char.Parse("."));
            var executableName = (nameSplitByDot?[0] ?? string.Empty) + ".exe";
            return Path.Combine(TargetPath, executableName);
        }

        private IDictionary<string, string> GetTerminalTypeToIconMap()
        {
            var result = new Dictionary<string, string>();
            // Dictionary.Add throws on a duplicate key, so every terminal name in the list must be
            // unique.
            foreach (var terminal in TerminalManagerService.GetTerminalList(false))
            {
                // Keeps only the file name of the thumbnail's URI path; terminals without a
                // thumbnail map to an empty string.
                result.Add(terminal.Name, terminal.Thumbnail == null ? string.Empty : Path.GetFileName(terminal.Thumbnail.UriSource.AbsolutePath));
            }

            return result;
        }

        /// <summary>
        /// Only the current target info is null-checked here; TerminalDescription is then cast to
        /// ITerminal.
        /// </summary>
        private ITerminal Terminal => TargetService?.CurrentTargetInfo?.TerminalDescription.CastTo<ITerminal>();

        /// <summary>
        /// Returns a function rather than showing a dialog, so the transfer tool can ask for a file
        /// name later, with a suggested name passed in.
        /// </summary>
        public Func<string, Task<string>> GetFileNameFromUser(Window windowOwner)
        {
            return async (string databaseFileName) =>
            {
                // InvokeAsync runs the dialog on the owner window's dispatcher thread, so it can
                // be called from a background task.
                return await windowOwner.Dispatcher.InvokeAsync(() =>
                {
                    var saveFileDialog = new Microsoft.Win32.SaveFileDialog
                    {
                        Title = TextsIde.SaveDatabase,
                        FileName = databaseFileName,

                        Filter = TextsCF.DatabaseFiles.GetTranslation() + @" (*" + Path.GetExtension(databaseFileName) + @")|*" +
                                 Path.GetExtension(databaseFileName)
                    };

                    bool? result = saveFileDialog.ShowDialog(windowOwner);
                    // Cancelling the dialog yields an empty string instead of a path.
                    return (result.Value) ? saveFileDialog.FileName : string.Empty;
                }).Task;
            };
        }

        public Func<string, bool> OpenProject { get; }

        public IProjectOutputFileProvider ProjectOutputFileProvider { get; set; }

        public Func<string, string, Task> DownloadProjectSourcesFunc { get; private set; }

        public Func<Task<bool>> AcceptPossibleConflictsDialogFunc => async () =>
        {
            // Task.Run moves the message box off the caller's thread; the returned task completes
            // once the user answers.
            return await Task.Run(() =>
            {
                // The dialog defaults to No, and only an explicit Yes accepts the possible table
                // conflicts.
                var result = m_MessageBoxService.Value.Show(TextsIde.DownloadToTargetTransferView_PossiblyChangedTables, TextsIde.Warning, (PeldevioMessageBoxButtons)MessageBoxButtons.YesNo, (PeldevioMessageBoxIcon)MessageBoxIcon.Warning, (PeldevioDialogResult)DialogResult.No);
                return result == (PeldevioDialogResult)DialogResult.Yes;
            });
        };

        public string DatabaseFileName { get; private set; }

        public string OutputPath { get; set; }

        public string PanelBrandId { get; set; }

        public string PanelHardwareId { get; set; }

        public bool IsTargetWindowsCE { get; set; }

        public string ProjectExecutableName { get; set; }
        /// <summary>
        /// Each read asks the system for its temporary folder again.
        /// </summary>
        public string TempFolder => Path.GetTempPath();

        public bool KeyboardLayoutHasIME { get; private set; }
        public string KeyboardLayoutHKL { get; private set; }
        public OverwriteFilesEnum OverwriteFilesOnTarget { get; set; }

        /// <summary>
        /// The default path is stored on first read; nothing else in this class sets m_TargetPath.
        /// </summary>
        public string TargetPath => string.IsNullOrEmpty(m_TargetPath) ? m_TargetPath = @"\FlashDrive\Project\" : m_TargetPath;

        /// <summary>
        /// Asks the feature service on every read, so it reflects the current activation state.
        /// </summary>
        public bool AlwaysDownloadProjectSources => m_FeatureSecurityServiceIde.Value.IsActivated<AlwaysDownloadProjectSourcesFeature>();

        /// <summary>
        /// Null when there is no project or no template settings.
        /// </summary>
        public string DownloadProjectSourcesPassword => ProjectManager?.Project?.TemplateProjectSettings?.DownloadProjectSourcesPassword;

        public bool AlwaysBackupProjectToMemoryCard => m_FeatureSecurityServiceIde.Value.IsActivated<AlwaysBackupProjectToMemoryCardFeature>();

        public bool DownloadProjectSourceDefaultState { get; private set; }

        /// <summary>
        /// Null when no target is selected.
        /// </summary>
        public string TerminalTypeName => TargetService?.CurrentTargetInfo?.TerminalDescription?.Name;

        public VersionComparerType VersionComparerType { get; private set; }
        public Version DTVersion { get; private set; }
        public string PathToTerminalIcons { get; private set; }
        public IDictionary<string, string> TerminalTypeToIconMap { get; private set; } 
        
        public string DependentFontFile { get; private set; }
        public IEnumerable<string> FontLinks { get; private set; }

        public static ITransfer Download
        {
            get
            {
                // Each read of this property creates and initializes a new instance, so reading it
                // twice gives two separate objects.
                var transfer = new IdeTransfer();
                transfer.DownloadInit();
                return transfer;
            }
        }

        public static ITransfer UploadDatabase
        {
            get
            {
                var transfer = new IdeTransfer();
                transfer.UploadDatabaseInit();
                return transfer;
            }
        }
        /// <summary>
        /// The project upload needs only what the constructor sets up, so no init step follows.
        /// </summary>
        public static ITransfer UploadProject { get { return new IdeTransfer(); } }

        /// <summary>
        /// Callers must check this before reading ExtensionsFolder, which throws
        /// NotSupportedException here.
        /// </summary>
        public bool SupportsExtensions => false;

        public string ExtensionsFolder => throw new System.NotSupportedException();

        /// <summary>
        /// Reads the application data folder from the application settings at the time of the call.
        /// </summary>
        public string AppDataFolder => m_ApplicationSettings.Value.FolderInfo.AppDataFolder;

        public string ZipFolderPassword { get; set; }
    }
}
