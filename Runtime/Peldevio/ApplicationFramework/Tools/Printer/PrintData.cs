/*
 * Mutable carrier for the parameters of a print-screen request, implementing IPrintData with
 * field-backed properties.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Printer
{
    public class PrintData : IPrintData
    {
        /// <summary>
        /// Sets only the four request values, so WindowHandle and MaximizedWindow stay IntPtr.Zero
        /// and false until assigned.
        /// </summary>
        public PrintData(string screenTitle, PrintScreenAction printScreenAction, FileDirectory screenShotFileDirectory, string path)
        {
            ScreenTitle = screenTitle;
            PrintScreenAction = printScreenAction;
            ScreenShotFileDirectory = screenShotFileDirectory;
            Path = path;
        }

        /// <summary>
        /// None of the setters validate, so null strings or a zero handle are stored as given and
        /// passed on to whoever reads this object.
        /// </summary>
        public string ScreenTitle
        {
            get { return _screenTitle; }
            set { _screenTitle = value; }
        }
        private string _screenTitle;

        public PrintScreenAction PrintScreenAction
        {
            get { return _printscreenaction; }
            set { _printscreenaction = value; }
        }
        private PrintScreenAction _printscreenaction;

        public FileDirectory ScreenShotFileDirectory
        {
            get { return _screenShotFileDirectory; }
            set { _screenShotFileDirectory = value; }
        }
        private FileDirectory _screenShotFileDirectory;

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }
        private string _path;

        public IntPtr WindowHandle
        {
            get { return _windowHandle; }
            set { _windowHandle = value; }
        }
        private IntPtr _windowHandle;

        public bool MaximizedWindow
        {
            get { return _maximizedWindow; }
            set { _maximizedWindow = value; }
        }
        private bool _maximizedWindow;
    }
}
