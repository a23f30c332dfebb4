/*
 * Creates windows and controls the desktop for the IDE, on top of IWindowService. It wraps
 * WinForms controls in modal forms or windows, and wraps WPF elements in windows, tool windows and
 * document windows. It also loads, saves, hides and shows the desktop, loading and saving through
 * a file name.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IWindowServiceIde : WindowManagement.IWindowService
    {
        Form CreateModalForm(Control controlToBeSited, string windowTitle, System.Drawing.Bitmap bitmap);
        Form CreateModalForm(Control controlToBeSited, string windowTitle);

        WindowManagement.IWindow CreateWindow(Control controlToBeSited, string windowTitle, System.Drawing.Bitmap bitmap);
        WindowManagement.IWindow CreateWindow(Control controlToBeSited, string windowTitle);
        WindowManagement.IWindow CreateWindow(FrameworkElement element, string windowTitle);
        
        /// <summary>
        /// Tool window content comes from a Func, so the element is produced by the callback rather
        /// than passed in. The toolName string is kept separate from the displayed windowTitle.
        /// </summary>
        IToolWindow CreateToolWindow(Func<FrameworkElement> contentProvider, string toolName, string windowTitle, bool allowFloating);
        IToolWindow CreateToolWindow(Func<FrameworkElement> contentProvider, string toolName, string windowTitle, string overlayImage, bool allowFloating);
        /// <summary>
        /// The caller chooses the generic return type T for the auto-hide window.
        /// </summary>
        T CreateAutoHideToolWindow<T>(Func<FrameworkElement> contentProvider, string toolName, string windowTitle, string overlayImage, bool allowFloating);
        IToolWindow GetToolWindow(string key);
        void EnableToolWindowsAndRibbon(bool enable);
        void EnableSwitcher();
        void DisableSwitcher();

        IDocumentWindow CreateDocumentWindow(FrameworkElement control, string windowTitle, string windowName);
        IDocumentWindow CreateDocumentWindow(FrameworkElement control, string windowTitle);
        IDocumentWindow CreateDocumentWindow(string windowTitle);
        void LoadDesktop(string fileName);
        void SaveDesktop(string fileName);
        void HideDesktop();
        void ShowDesktop();

        /// <summary>
        /// Displays the file download dialog box for an html download similar
        /// to the internet explorer download dialog.
        /// </summary>
        /// <param name="fileUrl">Filepath to download</param>
        /// <returns>Thread ID of the download thread, zero if havent been able to create a thread</returns>
        long ShowFileDownloadDialog(string fileUrl);

        /// <summary>
        /// A BindingList, so changes to the list raise ListChanged for bound listeners.
        /// </summary>
        BindingList<IToolWindow> ToolWindows { get; }
    }
}
