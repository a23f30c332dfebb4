/*
 * Takes screenshots of the main screen window and saves them as PNG files. PrintCurrentScreen
 * records the main window's handle and window state before handing over to the base class.
 * SaveScreenShotAsBmp uses those stored values to work out the window size and a target path, then
 * schedules the save through the application's asynchronous invoke, which queues the file write on
 * a thread-pool thread. That background step checks disc space against an estimated file size
 * before writing. Handle, state, width and height are shared instance fields, so each capture
 * relies on values recorded earlier and overlapping captures share them.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows;

using log4net;

using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.FileLogic;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Rectangle = Peldevio.ApplicationFramework.Common.Graphics.BitmapHelper.RECT;
using Size = System.Drawing.Size;

namespace Peldevio.ApplicationFramework.Tools.Screen
{
    public class PrintScreenService : PrintScreenServiceCF
    {
        #region fields

        /// <summary>
        /// Created on first access through FilePathLogicPC.
        /// </summary>
        private FilePathLogic filePathLogicPC;
        /// <summary>
        /// Width and height are set in SaveScreenShotAsBmp and read later on the background thread
        /// to estimate the file size.
        /// </summary>
        private int width;
        private int height;
        private readonly BitmapHelper bitmapHelper;
        private readonly Lazy<ISystemSettings> systemSettings;
        /// <summary>
        /// Handle and window state are captured in PrintCurrentScreen and used by every later step
        /// of the capture.
        /// </summary>
        private IntPtr windowHandle;
        private WindowState lastWindowState;
        #endregion

        #region ctor
        public PrintScreenService(BitmapHelper bitmapHelper, Lazy<ISystemSettings> systemSettings)
        {
            this.bitmapHelper = bitmapHelper;
            this.systemSettings = systemSettings;
        }
        #endregion

        #region methods

        protected FilePathLogic FilePathLogicPC => filePathLogicPC ??= new FilePathLogic();

        protected override void PrintCurrentScreen(PrintScreenAction printScreenAction, FileDirectory fileDirectory,
            string path)
        {
            // Without a main screen nothing is recorded and the base capture is not started.
            if (ScreenManager.MainScreen is null)
            {
                return;
            }
            windowHandle = ScreenManager.MainScreen.WindowHandle;
            // The main screen is cast to a WPF Window to read its state; a main screen that is not
            // a Window throws here.
            lastWindowState = ((Window) ScreenManager.MainScreen).WindowState;
            base.PrintCurrentScreen(printScreenAction, fileDirectory, path);
        }

        protected override void SaveScreenShotAsBmp(IPrintData printData)
        {
            string screenShotTargetPath = null;
            bool maxWindow = false, allScreens = false, friendlyNames = false;
            IPrintData currentPrintData = printData;
            IntPtr handle = windowHandle;

            // The stored handle is copied onto the print data so the background save uses the same
            // window.
            currentPrintData.WindowHandle = handle;
            // MaximizedWindow is only ever set to true here, never cleared.
            if (IsWindowMaximized())
            {
                printData.MaximizedWindow = true;
            }

            // Width comes from the window's actual rectangle, while height comes from the screen's
            // Size property.
            width = GetScreenBounds().Width;
            height = ScreenManager.MainScreen.Size.Height;
            friendlyNames = systemSettings.Value.FtpServerFriendlyNamesEnabled;
            allScreens = false;
            maxWindow = true;
            // The path check is always asked for the maximized-window, single-screen case, with
            // friendly names taken from system settings; a null or empty result cancels the
            // capture.
            screenShotTargetPath
                = FilePathLogicPC.CheckAndCorrectTargetPath(printData.ScreenTitle,
                printData.ScreenShotFileDirectory,
                printData.Path,
                PeldevioRuntime.SCREENSHOT_DEFAULT_TARGET_FILENAME,
                PeldevioRuntime.SCREENSHOT_TARGET_FILENAME,
                FileDialogFilters.PngFiles.Value,
                maxWindow,
                allScreens,
                friendlyNames);
            if (string.IsNullOrEmpty(screenShotTargetPath))
            {
                return;
            }

            printData.Path = screenShotTargetPath;

            // The print data travels as the single element of the parameter array that
            // InvokeAsynchronous passes to PrintScreen.
            PrintScreenAsynchronousDelegate action = PrintScreen;
            object[] parameters = new object[1];
            parameters[0] = printData;
            PeldevioApplication.InvokeAsynchronous(action, parameters);
        }

        protected Size GetScreenBounds()
        {
            BitmapHelper.RECT rc = new Rectangle();
            BitmapHelper.GetWindowRect(ScreenManager.MainScreen.WindowHandle, ref rc);
            // For example, left 100, right 1380, top 50 and bottom 770 give a size of 1280 by 720.
            Size size = new Size(rc.right - rc.left, rc.bottom - rc.top);

            return size;
        }

        protected override PrintImage CreateScreenshootPrintImage()
        {
            // Uses the handle and state recorded in PrintCurrentScreen; ReleaseScreenshot later
            // disposes the bitmap created here.
            return new BitmapImage(bitmapHelper.GetScreenshotAsBmp(windowHandle, IsWindowMaximized()), PicturePosition.Top);
        }

        /// <summary>
        /// The cast assumes the image came from CreateScreenshootPrintImage.
        /// </summary>
        protected override void ReleaseScreenshot(PrintImage screenshot)
        {
            ((BitmapImage) screenshot).Bitmap.Dispose();
        }

        private bool IsWindowMaximized()
        {
            return lastWindowState == WindowState.Maximized;
        }

        private void PrintScreen(IPrintData printData)
        {
            // The print data is passed as the work item's state object.
            ThreadPool.QueueUserWorkItem(SaveScreenShotAsBmpOnBackgroundThread, printData);
        }

        protected override void SaveScreenShotAsBmpOnBackgroundThread(object parameters)
        {
            // State that is not IPrintData ends the work item without saving.
            var printData = parameters as IPrintData;
            if (printData is null)
            {
                return;
            }

            // Saves to DriveE wait 300 ms before the disc-space check.
            if (printData.ScreenShotFileDirectory == FileDirectory.DriveE)
            {
                Thread.Sleep(300);
            }

            // The size estimate uses the width and height recorded by SaveScreenShotAsBmp.
            var size = CalcMaxFileSize(width, height);
            // The PNG is written only when the space check passes; otherwise the capture is
            // dropped silently.
            if (FilePathLogicPC.VerifyDiscSpace(printData.ScreenShotFileDirectory, size, printData.Path))
            {
                bitmapHelper.SaveScreenAsPngFile(printData.Path, printData.ScreenTitle, printData.WindowHandle,
                    printData.MaximizedWindow);
            }
        }
        #endregion

        /// <summary>
        /// Matches the signature of PrintScreen so it can be handed to InvokeAsynchronous.
        /// </summary>
        private delegate void PrintScreenAsynchronousDelegate(IPrintData printData);
    }
}
