/*
 * Captures the primary screen to a PNG file when a screenshot is requested. PrintCurrentScreen
 * checks for simulation mode and a main screen, takes the active screen's title (or its name if
 * the title is empty) and hands a PrintData to SaveScreenShotAsBmp. That method builds a
 * timestamped file name, claims a static in-save flag under a lock, resolves the target path and
 * queues the capture on the thread pool. The background method copies the screen pixels, checks
 * disk space, writes the file, then hides the notification and clears the flag. Services are
 * resolved lazily on first use and cached in fields.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Common.Printer.Document.TextTranslations;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.FilePath;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Printer;

namespace Peldevio.ApplicationFramework.Tools.Screen
{
    public class PrintScreenServiceCF : IPrintScreenService
    {
        /// <summary>
        /// Screenshots for these targets go into a "Screenshots" subfolder under the file name.
        /// </summary>
        public static readonly FileDirectory[] AddExportToDirectories =
        {
            FileDirectory.FtpServer,
            FileDirectory.Share,
            FileDirectory.RecipeUsb,
            FileDirectory.Usb,
            FileDirectory.ScreenShotShare
        };

        private static readonly ILog log = LogManager.GetLogger(typeof(PrintScreenServiceCF));

        /// <summary>
        /// The lock and flag are static, so at most one screenshot save is pending across all
        /// instances. The flag is set in SaveScreenShotAsBmp and cleared either when no path is
        /// resolved or at the end of the background save.
        /// </summary>
        private static readonly object printScreenServiceLock = new object();

        private static bool isCurrentlyInSave;

        private readonly Core.Utilities.Utilities.LazyCF<ISystemSettings> systemSettings;
        private IScreenManager screenManager;
        private IFilePathLogic filePathLogic;
        private NotificationLogic notificationLogic;
        private IMessageBoxServiceCF messageBox;

        /// <summary>
        /// The settings are only read when a save starts, to get FtpServerFriendlyNamesEnabled.
        /// </summary>
        public PrintScreenServiceCF(Core.Utilities.Utilities.LazyCF<ISystemSettings> systemSettings)
        {
            this.systemSettings = systemSettings;
        }
        /// <summary>
        /// Settings come from GlobalsBase.Instance only when Value is first read.
        /// </summary>
        public PrintScreenServiceCF()
            : this(new Core.Utilities.Utilities.LazyCF<ISystemSettings>(() => GlobalsBase.Instance.SystemSettings)) { }

        /// <summary>
        /// Resolved from the service container on first access and reused afterwards.
        /// </summary>
        protected IScreenManager ScreenManager
        {
            get
            {
                if (this.screenManager == null)
                {
                    this.screenManager = ServiceContainerCF.GetService<IScreenManager>();
                }

                return this.screenManager;
            }
        }

        protected IFilePathLogic FilePathLogic
        {
            get
            {
                if (this.filePathLogic == null)
                {
                    this.filePathLogic = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IFilePathLogic>();
                }

                return this.filePathLogic;
            }
        }

        protected NotificationLogic NotificationLogic
        {
            get
            {
                if (this.notificationLogic == null)
                {
                    this.notificationLogic = new NotificationLogic(null);
                }

                return this.notificationLogic;
            }
        }

        protected IMessageBoxServiceCF MessageBox
        {
            get
            {
                if (this.messageBox == null)
                {
                    this.messageBox = ServiceContainerCF.GetService<IMessageBoxServiceCF>();
                }

                return this.messageBox;
            }
        }

        /// <summary>
        /// Only PrintScreenAction.Screenshot does anything; any other action falls through the
        /// switch. When there is no main screen the call returns without a message.
        /// </summary>
        protected virtual void PrintCurrentScreen(PrintScreenAction printScreenAction, FileDirectory fileDirectory, string path)
        {
            if (PeldevioApplication.IsInvNextSimulationMode)
            {
                this.MessageBox.Show(TextsCF.NoPrintScreenInSimulationMode.GetTranslation());
                return;
            }

            if (this.ScreenManager.MainScreen == null)
            {
                return;
            }

            var screenTitle = this.ScreenManager.ActiveScreen.ScreenTitle;
            if (string.IsNullOrEmpty(screenTitle))
            {
                screenTitle = this.ScreenManager.ActiveScreen.Name;
            }

            switch (printScreenAction)
            {
                case PrintScreenAction.Screenshot:
                    {
                        PrintData printData = new PrintData(screenTitle, printScreenAction, fileDirectory, path);

                        this.SaveScreenShotAsBmp(printData);
                    }

                    break;
            }
        }

        /// <summary>
        /// Allocates a blank bitmap the size of the primary screen and positions it at the top; no
        /// screen pixels are copied here.
        /// </summary>
        protected virtual Peldevio.ApplicationFramework.Common.Printer.Document.PrintImage CreateScreenshootPrintImage()
        {
            Rectangle bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            return new BitmapImage(new Bitmap(bounds.Width, bounds.Height), PicturePosition.Top);
        }

        protected virtual void ReleaseScreenshot(Peldevio.ApplicationFramework.Common.Printer.Document.PrintImage screenshot)
        {
            screenshot.DisposeDisposable();
        }

        /// <summary>
        /// The parameter is typed object to match the thread pool callback, and any value that is
        /// not IPrintData is ignored.
        /// </summary>
        protected virtual void SaveScreenShotAsBmpOnBackgroundThread(object parameters)
        {
            if (!(parameters is IPrintData data))
            {
                return;
            }

            Rectangle bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height);
            Graphics graphics = Graphics.FromImage(bitmap);
            // Copies from the screen's bounds origin into the bitmap at 0,0, so an offset primary
            // screen is still captured whole.
            graphics.CopyFromScreen(bounds.X, bounds.Y, 0, 0, bounds.Size, CopyPixelOperation.SourceCopy);
            bool screenShotCreated = true;

            string loadingMessage = string.Format(
                TextsCF.SavingScreen.GetTranslation(),
                data.ScreenTitle);

            this.NotificationLogic.UpdateNotificationMessage(loadingMessage, 3, true);

            // Worst-case size at three bytes per pixel, so the saved PNG is expected to be no
            // larger than this.
            ulong maxFileSize = this.CalcMaxFileSize(bounds.Width, bounds.Height);
            if (screenShotCreated && this.FilePathLogic.VerifyDiscSpace(data.ScreenShotFileDirectory, maxFileSize, data.Path))
            {
                try
                {
                    // Save errors are logged and swallowed so the cleanup below still runs.
                    bitmap.Save(data.Path, ImageFormat.Png);
                }
                catch (Exception ex)
                {
                    log.Error($"Error when saving screenshot: {ex.Message}", ex);
                }
            }

            // Runs whether the file was saved, skipped for lack of disk space, or failed, so the
            // flag is released in each of these cases.
            bitmap.Dispose();
            graphics.Dispose();
            this.NotificationLogic.HideNotification();
            this.ResetInSaveFlag();
        }

        private void ResetInSaveFlag()
        {
            lock (printScreenServiceLock)
            {
                isCurrentlyInSave = false;
            }
        }

        protected virtual void SaveScreenShotAsBmp(IPrintData printData)
        {
            // Second resolution: two requests within the same second get the same name.
            string fileName = $"{DateTime.Now:yyyy-MM-dd-HH-mm-ss}.{"png"}";

            if (AddExportToDirectories.Contains(printData.ScreenShotFileDirectory))
            {
                fileName = Path.Combine("Screenshots", fileName);
            }

            // Check-and-set under the lock: a request that arrives while another save is pending
            // returns immediately and is dropped.
            lock (printScreenServiceLock)
            {
                if (isCurrentlyInSave)
                {
                    return;
                }

                isCurrentlyInSave = true;
            }

            bool exportToFileShare = false;
            bool createDirectory = true;
            bool addFriendlyNamesToPath = this.systemSettings.Value.FtpServerFriendlyNamesEnabled;

            string path = this.FilePathLogic.GetTargetPathForFile(
                new TargetPathFileInfo(
                    printData.ScreenShotFileDirectory,
                    printData.ScreenTitle,
                    $"{FirmwareTextConstants.SCREENSHOT_FILE_NAME_SPACER}{FirmwareTextConstants.SCREENSHOT_FILE_NAME_SPACER}",
                    fileName,
                    TextsCF.Screenshot.GetTranslation()),
                exportToFileShare,
                createDirectory,
                addFriendlyNamesToPath);

            // No background work is queued on this path, so the flag must be cleared here or every
            // later screenshot would be refused.
            if (string.IsNullOrEmpty(path))
            {
                this.ResetInSaveFlag();
                return;
            }

            // The worker reads the resolved path back from printData.Path.
            printData.Path = path;
            ThreadPool.QueueUserWorkItem(this.SaveScreenShotAsBmpOnBackgroundThread, printData);
        }
        /// <summary>
        /// Casting to ulong before multiplying avoids int overflow; for 1920 × 1080 the result is 3
        /// × 1920 × 1080 = 6,220,800 bytes.
        /// </summary>
        protected ulong CalcMaxFileSize(int xPixels, int yPixels) => 3ul * (ulong)xPixels * (ulong)yPixels;

        /// <summary>
        /// Forwards to the virtual method so subclasses can override the behaviour behind the
        /// interface.
        /// </summary>
        void IPrintScreenService.PrintCurrentScreen(PrintScreenAction printScreenAction, FileDirectory fileDirectory, string path)
        {
            this.PrintCurrentScreen(printScreenAction, fileDirectory, path);
        }
    }
}
