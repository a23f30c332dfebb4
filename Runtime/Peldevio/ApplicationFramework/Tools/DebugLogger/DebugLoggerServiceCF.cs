/*
 * Lets the user turn the log4net debug logging on or off and move the debug log files to an export
 * location. Enabling and disabling change the threshold of the log4net repository, save the new
 * state to the config file and raise DebugLoggerChanged. An export first resolves a target folder
 * from the ExportLocation, which may mean showing the storage selector dialog or checking a
 * removable drive. It then stops logging, moves the files into a timestamped subfolder under
 * "Exports" and reloads the log4net configuration. The export is refused with a message in
 * simulation mode.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using log4net.Core;
using log4net.Repository;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.StorageSelector;

namespace Peldevio.ApplicationFramework.Tools.DebugLogger
{
    /// <summary>
    /// Service to enable/disable the debug logger.
    /// </summary>
	public class DebugLoggerServiceCF : IDebugLoggerService
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(DebugLoggerServiceCF));
		/// <summary>
		/// Resolved lazily, so the services are looked up only when first used rather than at
		/// construction.
		/// </summary>
		private readonly ILazy<IMessageBoxServiceCF> messageBoxService;
		private readonly ILazy<IDateTimeEditService> dateTimeEditService;
        private const string AppDataKeyName = "AppData";
        private const string ExportsPath = "Exports";
        private readonly ILazy<IPlatformFactoryService> platformFactoryService;
        private readonly LazyCF<NotificationLogic> notificationLogic;
        private readonly RemovableDriveUtility utility = new RemovableDriveUtility();

        /// <summary>
        /// Gets the startup path of the application.
        /// </summary>
        protected static string StartupPath => ApplicationCE.StartupPath;

		/// <summary>
		/// Backing delegate for DebugLoggerChanged; RaiseDebugLoggerChanged invokes this field
		/// directly.
		/// </summary>
		private event EventHandler debugLoggerChanged;

		/// <summary>
		/// This event announces everytime that the debug information is changed.
		/// </summary>
		protected virtual event EventHandler DebugLoggerChanged
		{
			add
			{
				// Lock-free subscribe: the combined delegate is stored only if the field still
				// holds the value read, otherwise the loop retries with the newer value, so
				// concurrent subscribers are not lost.
				EventHandler compareHandler;
				EventHandler storedHandler = debugLoggerChanged;
				do
				{
					EventHandler originalHandler = storedHandler;
					compareHandler = storedHandler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(originalHandler, value);
					storedHandler = System.Threading.Interlocked.CompareExchange(ref debugLoggerChanged, newHandler, originalHandler);
				} while (storedHandler != compareHandler);
			}
			remove
			{
				// Same compare-and-swap retry loop as add, using Delegate.Remove; removing a
				// handler that is not subscribed leaves the field unchanged.
				EventHandler compareHandler;
				EventHandler storedHandler = debugLoggerChanged;
				do
				{
					EventHandler originalHandler = storedHandler;
					compareHandler = storedHandler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(originalHandler, value);
					storedHandler = System.Threading.Interlocked.CompareExchange(ref debugLoggerChanged, newHandler, originalHandler);
				} while (storedHandler != compareHandler);
			}
		}

        /// <summary>
        /// The default constructor.
        /// </summary>
        public DebugLoggerServiceCF()
            : this(ServiceContainerCF.GetServiceLazy<IMessageBoxServiceCF>(), ServiceContainerCF.GetServiceLazy<IDateTimeEditService>(), ServiceContainerCF.GetServiceLazy<IPlatformFactoryService>())
        {
        }

        /// <summary>
        /// The dependency-injection constructor.
        /// </summary>
        public DebugLoggerServiceCF(
            ILazy<IMessageBoxServiceCF> messageBoxService,
            ILazy<IDateTimeEditService> dateTimeEditService,
            ILazy<IPlatformFactoryService> platformFactoryService)
        {
            this.messageBoxService = messageBoxService;
            this.dateTimeEditService = dateTimeEditService;
            this.platformFactoryService = platformFactoryService;
            // NotificationLogic is built on first use of Value, with a null argument.
            this.notificationLogic = new LazyCF<NotificationLogic>(() => new NotificationLogic(null));
        }

        /// <summary>
        /// Copies the debug log files to the given export location.
        /// </summary>
        protected virtual void CopyLogToUsbMemory(ExportLocation exportDebugLogAction)
        {
            // In simulation mode a message box has already been shown by IsInSimulationMode, and
            // nothing is exported.
            if (IsInSimulationMode())
            {
                return;
            }

            // Resetting the log4net configuration shuts down its appenders so the log files are
            // not held open while they are moved.
            LogManager.GetRepository(Assembly.GetCallingAssembly()).ResetConfiguration();

            CopyLog(exportDebugLogAction);

            // Reloads the log4net configuration so logging resumes after the reset above; this
            // runs even if CopyLog returned early.
            RestartDebugLogComponent();
        }

        /// <summary>
        /// Copy the debug log files to the destination path and deletes the original files.
        /// </summary>
        protected virtual void CopyDebugLogFiles(string sourcePath, string destinationPath)
        {
            // Nothing happens unless the source holds at least one .log file, so .opcserverlog
            // files are moved only alongside .log files.
            if (Directory.Exists(sourcePath) && Directory.GetFiles(sourcePath, "*.log").Length > 0)
            {
                // A missing destination is not created here; CopyLog creates it before calling
                // this.
                if (!Directory.Exists(destinationPath))
                {
                    return;
                }

                string[] files = Directory.GetFiles(sourcePath, "*.log");
                MoveFiles(files, destinationPath);

                // Server log files are moved after the .log files into the same destination
                // folder.
                string[] serverLogFiles = Directory.GetFiles(sourcePath, "*.opcserverlog");
                MoveFiles(serverLogFiles, destinationPath);
            }
        }

        /// <summary>
        /// Determines whether the debug logger service is in simulation mode and shows a dialog if it is.
        /// </summary>
        protected bool IsInSimulationMode()
        {
            bool isInSimulationMode = PeldevioApplication.IsInvNextSimulationMode;

            if (isInSimulationMode)
            {
                // The dialog is shown as a side effect of the check, so callers must not show
                // their own message.
                messageBoxService.Value.Show(TextsCF.NoExportDebugLogInSimulationMode.GetTranslation(), string.Empty, true, null);
            }

            return isInSimulationMode;
        }

        /// <summary>
        /// Writes the log to the selected storage
        /// </summary>
        /// <param name="exportDebugLogAction"></param>
        protected void CopyLog(ExportLocation exportDebugLogAction)
        {
            // A null or empty path means the user cancelled the selector or no drive was found.
            string exportPath = GetExportPath(exportDebugLogAction);

            if (string.IsNullOrEmpty(exportPath))
            {
                return;
            }

            // The notification is shown only once a target path exists, and HideNotification below
            // closes it after the copy attempt.
            notificationLogic.Value.UpdateNotificationMessage(TextsCF.ExportingDebugLogFile.GetTranslation(), 5, true);

            string exportsPath = Path.Combine(exportPath, ExportsPath);
            // Each export gets its own folder under Exports, named from a resolved prefix followed
            // by the local time as dd_MM_yyyy__HH_mm_ss, so repeated exports do not overwrite each
            // other.
            exportPath = Path.Combine(exportsPath, $"{StringResolver.Resolve("", 58909)}{dateTimeEditService.Value.LocalTime:dd_MM_yyyy__HH_mm_ss}");
            try
            {
                Directory.CreateDirectory(exportPath);
                CopyDebugLogFiles(GlobalsBase.Environment.Application.CommonApplicationData, exportPath);
            }
            catch (IOException ex)
            {
                // Only IOException is handled here, for example a full disk during the copy; other
                // exception types leave the method before HideNotification runs.
                HandleCopyLogException(ex, exportDebugLogAction);
            }

            notificationLogic.Value.HideNotification();
        }

        /// <summary>
        /// Shows the user a dialog for memory selection and returns the path of the selected memory.
        /// </summary>
        /// <param name="fileDirectory"></param>
        /// <returns> The path of the selected memory or null if no memory could be found </returns>
        protected string GetExportPath(ExportLocation fileDirectory)
        {
            // Called for every location, so the common application data folder is created even
            // when exporting to a removable drive.
            string commonAppDataPath = GetAppDataPath();

            switch (fileDirectory)
            {
                case ExportLocation.VirtualFilesystem:
                    return commonAppDataPath;
                case ExportLocation.StorageSelector:
                    ISettings settings = GlobalsBase.Instance;
                    // A headless system has no user to answer the dialog, so the export goes to
                    // the virtual file system instead.
                    return settings != null && settings.SystemSettings.IsHeadless ? RedirectToVirtualFilesystemInHeadlessMode() : GetExportPathFromStorageSelector(commonAppDataPath);
                case ExportLocation.UsbMemory:
                case ExportLocation.SdCard:
                    return GetExternalStoragePath(fileDirectory);
                default:
                    // Any other ExportLocation value falls back to the storage selector dialog.
                    return GetExportPathFromStorageSelector(commonAppDataPath);
            }
        }

        private void HandleCopyLogException(Exception exception, ExportLocation exportLocation)
        {
            logger.Error(exception.Message);
            // Win32 disk-full error code; the low 16 bits of an HRESULT carry it, for example
            // 0x80070070 & 0xFFFF gives 0x70, which is 112.
            const int errorDiskFull = 112;
            // Every other IO error is only logged, with no message to the user.
            if ((exception.HResult & ushort.MaxValue) != errorDiskFull)
            {
                return;
            }

            string messageText = string.Empty;
            switch (exportLocation)
            {
                // A full virtual file system is only logged; only USB memory and SD card get a
                // user message.
                case ExportLocation.VirtualFilesystem:
                    break;
                case ExportLocation.UsbMemory:
                    messageText = TextsCF.NotEnoughSpaceOnUSBMemory.GetTranslation();
                    break;
                default:
                    if (exportLocation == ExportLocation.SdCard)
                    {
                        messageText = TextsCF.NotEnoughSpaceOnSDCard.GetTranslation();
                    }
                    break;
            }

            if (!string.IsNullOrWhiteSpace(messageText))
            {
                MessageBox.Show(messageText, TextsCF.ErrorCaption);
            }
        }

        private string RedirectToVirtualFilesystemInHeadlessMode()
        {
            logger.Info(TextsCF.HeadlessModeStorageSelectionRedirected.GetTranslation());
            // Re-enters GetExportPath with VirtualFilesystem, which returns the common application
            // data path.
            return GetExportPath(ExportLocation.VirtualFilesystem);
        }

        private string GetAppDataPath()
        {
            // CreateDirectory returns the existing directory if it is already there, so this both
            // ensures it exists and yields its full path.
            DirectoryInfo appDataDirectory = Directory.CreateDirectory(GlobalsBase.Environment.Application.CommonApplicationData);
            return appDataDirectory.FullName;
        }

		/// <summary>
		/// Shows the storage selector form and returns the export path from the storage selector form.
		/// </summary>
		/// <param name="appDataPath">Data regarding currently active project.</param>
		/// <returns>Path for the storage selector form.</returns>
		protected virtual string GetExportPathFromStorageSelector(string appDataPath = null)
		{
			StorageSelectorForm storageSelectorForm = new StorageSelectorForm(appDataPath, TextsCF.DebugLog.GetTranslation())
			{
				StartPosition = FormStartPosition.CenterParent,
				TopMost = true,
				ShowInTaskbar = false
			};

			storageSelectorForm.BringToFront();
			storageSelectorForm.CenterOnScreen();

			// A cancelled or closed dialog returns null, which makes CopyLog abort.
			if (storageSelectorForm.ShowDialogWithActiveWindowOwner() != DialogResult.OK)
			{
				return null;
			}

			// The selector reports the application data choice with the "AppData" key instead of a
			// path.
			if (storageSelectorForm.ExportPath == AppDataKeyName)
			{
				return appDataPath;
			}

			if (storageSelectorForm.ExportPath != appDataPath)
			{
				// For any other drive, the export goes into the packages folder on that drive
				// rather than its root.
				return Path.Combine(storageSelectorForm.ExportPath, GlobalsBase.Environment.Application.OS3PackagesFolderPathwithGUID);
			}
			
			return appDataPath;
		}

        /// <summary>
        /// Gets the external storage path using the VerifyDrive() method.
        /// </summary>
        protected string GetExternalStoragePath(ExportLocation fileDirectory)
		{
            // VerifyDrive is called with true as its second argument; FindDrive then supplies the
            // drive root for the chosen storage type.
            IFilePathLogic filePathLogic = platformFactoryService.Value.Create<IFilePathLogic>();
            FileDirectory externalStorageFileDirectory;
            switch (fileDirectory)
            {
                case ExportLocation.SdCard:
                    externalStorageFileDirectory = FileDirectory.SdCard;
                    break;
                case ExportLocation.UsbMemory:
                    externalStorageFileDirectory = FileDirectory.UsbMemory;
                    break;
                default:
                    // Only SdCard and UsbMemory are mapped; any other value yields an empty path,
                    // which CopyLog treats as "no target".
                    return string.Empty;
            }

            string storage;
            if (filePathLogic.VerifyDrive(externalStorageFileDirectory, true))
            {
                storage = utility.FindDrive(externalStorageFileDirectory);
            }
            else
            {
                storage = string.Empty;
            }

            // An empty result is passed through unchanged, so a failed lookup is never combined
            // into a relative path.
            return !string.IsNullOrEmpty(storage) ? Path.Combine(storage, GlobalsBase.Environment.Application.OS3PackagesFolderPathwithGUID) : storage;
		}

		#region Message Handlers

		private static void Processor_EnableDebugLogger()
		{
			RestartDebugLogComponent();
			// Setting the threshold to All after reloading the config makes every log level pass.
			LogManager.GetRepository(Assembly.GetCallingAssembly()).Threshold = Level.All;
			// Persists the enabled state under a resolved settings key, which keeps the state
			// across application restarts.
			AppSettings.SaveInConfigFile(StringResolver.Resolve("", 61117), bool.TrueString);
		}

		private static void Processor_DisableDebugLogger()
		{
			ILoggerRepository repository = LogManager.GetRepository(Assembly.GetCallingAssembly());
			// After the reset, the Off threshold makes the repository drop all events.
			repository.ResetConfiguration();
			repository.Threshold = Level.Off;

			AppSettings.SaveInConfigFile(StringResolver.Resolve("", 61079), bool.FalseString);
		}

		private static bool Processor_GetCurrentDebuggerStatus()
		{
			// Reports the repository's Configured flag rather than the value saved in the config
			// file.
			return LogManager.GetRepository(Assembly.GetCallingAssembly()).Configured;
		}

        #endregion

        void IDebugLoggerService.CopyLogToUsbMemory(ExportLocation exportDebugLogAction) => CopyLogToUsbMemory(exportDebugLogAction);

        event EventHandler IDebugLoggerService.DebugLoggerChanged
        {
            add => DebugLoggerChanged += value;
            remove => DebugLoggerChanged -= value;
        }

        bool IDebugLoggerService.DebugLoggerEnabled() => Processor_GetCurrentDebuggerStatus();

        void IDebugLoggerService.EnableDebugLogger() => EnableDebugLogger();

        void IDebugLoggerService.DisableDebugLogger() => DisableDebugLogger();

        /// <summary>
        /// UpdateStatus changes nothing; it only tells subscribers to re-read the state through
        /// DebugLoggerEnabled.
        /// </summary>
        void IDebugLoggerService.UpdateStatus() => RaiseDebugLoggerChanged();

        /// <summary>
        /// Copies the debug log from ApplicationData to usb memory
        /// </summary>		
        public void CopyLogToUsbMemory(bool alwaysShowStorageSelector = true)
		{
			// Always exports to USB memory with no storage selector; the boolean argument is not
			// read.
			CopyLogToUsbMemory(ExportLocation.UsbMemory);
		}
		private static void MoveFiles(string[] files, string destinationPath)
		{
			foreach (string file in files)
			{
				var fileName = Path.GetFileName(file);
				var destFile = Path.Combine(destinationPath, fileName);
				// Each file is copied with overwrite and then the source is deleted, so an
				// existing file of the same name at the destination is replaced.
				File.Copy(file, destFile, true);
				File.Delete(file);
			}
		}
		/// <summary>
		/// Raises the DebugLoggerChanged event
		/// </summary>
		private void RaiseDebugLoggerChanged()
		{
			// Raised with a null sender; subscribers cannot tell which service instance raised it.
			debugLoggerChanged?.Invoke(null, EventArgs.Empty);
		}

        #region Logging Configuration

		/// <summary>
		/// Combination of Processor_EnableDebugLogger (which updates log4net configuration) and an update event. 
		/// </summary>
		private void EnableDebugLogger()
		{
			Processor_EnableDebugLogger();
            RaiseDebugLoggerChanged();
        }

        /// <summary>
        /// Combination of Processor_DisableDebugLogger (which updates log4net configuration) and an update event. 
        /// </summary>
        private void DisableDebugLogger()
		{
			Processor_DisableDebugLogger();
            RaiseDebugLoggerChanged();
        }

        private static void RestartDebugLogComponent()
        {
            GlobalsBase.ReadLog4netConfig();
        }

		#endregion
	}
}
