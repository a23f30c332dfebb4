/*
 * Extension methods that tie WPF windows and Windows Forms forms to an owner window so they stay
 * above it in z-order. The owner is looked up through services fetched from ServiceContainerCF:
 * IScreenManager for screens and IWindowService for the main WPF window. Ownership is set either
 * through WindowInteropHelper.Owner or by writing the window's parent slot directly with
 * SetWindowLongPtr. MakeMainWindowOwner on a WPF window also hooks Closing so the owner link is
 * cleared once a close goes ahead, and that handler then unsubscribes itself. Other members fetch
 * window handles and turn the brand service's System.Drawing icon into a WPF ImageSource.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using Core.Api.Service;
using System.Drawing.Imaging;

namespace System.Windows
{
    public static class WindowExtensions
    {
        /// <summary>
        /// The 32-bit user32 entry point takes and returns an int, so it is only called when
        /// pointers are 4 bytes wide.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        [SuppressMessage("Microsoft.Portability", "CA1901:PInvokeDeclarationsShouldBePortable")]
        static extern int SetWindowLong32(HandleRef hWnd, int index, int newLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        static extern IntPtr SetWindowLongPtr64(HandleRef hWnd, int index, IntPtr newLong);

        /// <summary>
        /// Picks the entry point by pointer size: with IntPtr.Size 8 the 64-bit SetWindowLongPtr is
        /// called; otherwise the value is narrowed with ToInt32 and the int result is widened back
        /// to an IntPtr.
        /// </summary>
        public static IntPtr SetWindowLongPtr(HandleRef hWnd, int index, IntPtr newLong)
        {
            if (IntPtr.Size == 8)
                return SetWindowLongPtr64(hWnd, index, newLong);
            else
                return new IntPtr(SetWindowLong32(hWnd, index, newLong.ToInt32()));
        }

        /// <summary>
        /// makes sure the wpf window has hMainWindow as Owner (in win32 terms).
        /// This is very important for the z-order of the windows (all windows have to be above the main window).
        /// </summary>
        /// <param name="wpfWindow"></param>
        public static void MakeMainWindowOwner(this System.Windows.Window wpfWindow)
        {
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                // The helper is created only for its Owner setter, which sets the Win32 owner to
                // the main screen's handle; when no main screen exists, that handle is
                // IntPtr.Zero.
                var oWindow = new WindowInteropHelper(wpfWindow) {Owner = MainScreenWindowHandle};
            }
            else
            {
                //we don't have the window handle in the designer mode
                wpfWindow.Owner = MainWindowWpf;
            }

            // Subscribed on both branches so the owner link is removed whenever the window
            // actually closes.
            wpfWindow.Closing += CancelEvent_MakeOwnerNull;
        }

        private static void CancelEvent_MakeOwnerNull(Object oSender, CancelEventArgs cancelEventArgs)
        {
            // Acts only if no earlier Closing handler cancelled the close; a cancelled close keeps
            // both the owner and this subscription for the next attempt.
            if (!cancelEventArgs.Cancel)
            {
                var targetedWindow = (Window)oSender;
                MakeOwnerNull(targetedWindow);
                targetedWindow.Closing -= CancelEvent_MakeOwnerNull;
            }
        }
        

        private static void MakeOwnerNull(Window window)
        {
            var oopwindow = new WindowInteropHelper(window);
            try
            {
                // Windows not shown in the taskbar clear both the WPF Owner and the Win32 owner;
                // taskbar windows instead get their parent slot zeroed directly.
                if (!window.ShowInTaskbar)
                {
                    if (window.Owner != null)
                    {
                        window.Owner = null;
                    }
                    if (oopwindow.Owner != IntPtr.Zero)
                    {
                        oopwindow.Owner = IntPtr.Zero;
                    }
                }
                else
                {
                    // Index -8 is the GWL_HWNDPARENT slot, which holds the owner of a top-level
                    // window.
                    const int gwl_hwndparent = -8;
                    WindowExtensions.SetWindowLongPtr(new HandleRef(oopwindow, oopwindow.Handle), gwl_hwndparent, IntPtr.Zero);
                }
            }
            catch (InvalidOperationException)
            {

            }
        }


        /// <summary>
        /// gets the brand icon from the brand service and converts it into a WpfImage
        /// (because the IBrandService provides wpf independent properties like System.Drawing.Icon)
        /// </summary>
        /// <param name="window">the wpf window object</param>
        public static void AssignBrandIconToWindow(this Window window)
        {
            // The service result is checked for null, so without a brand service the window's icon
            // is left unchanged.
            var brandService = ServiceContainerCF.GetServiceSafe<IBrandService>();
            if (brandService != null)
            {
                window.Icon = ConvertToWpfImage(brandService.Icon);
            }
        }

        private static System.Windows.Media.ImageSource ConvertToWpfImage(System.Drawing.Icon iconToConvert)
        {
            MemoryStream stream = new MemoryStream();
            // The icon is re-encoded as PNG into memory and decoded again, and the first decoded
            // frame serves as the WPF image.
            iconToConvert.ToBitmap().Save(stream, ImageFormat.Png);
            stream.Seek(0, SeekOrigin.Begin);
            PngBitmapDecoder png = new PngBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.Default);
            return png.Frames[0];
        }

        public static void MakeMainWindowOwner(this System.Windows.Forms.Form form)
        {
            // If the form already has an owner form, that owner is the one that gets the main
            // window as its Win32 owner instead of this form.
            var topLevelForm = form.Owner ?? form;
            SetMainWindowAsOwner(topLevelForm, MainWindowWpf);
        }

        private static void SetMainWindowAsOwner(System.Windows.Forms.Form form, Window mainWindow)
        {
            var processWindow = new WindowInteropHelper(mainWindow);
            // Writes the same -8 parent slot used in MakeOwnerNull, pointing it at the main WPF
            // window's HWND.
            SetWindowLongPtr(new HandleRef(form, form.Handle), -8, processWindow.Handle);
        }

        /// <summary>
        /// Makes the active screen the owner of wpfWindow, falling back to the active window
        /// </summary> 
        /// <param name="wpfWindow">The current window</param>
        public static void MakeActiveWindowOwner(this System.Windows.Window wpfWindow)
        {
            var processWindow = new WindowInteropHelper(wpfWindow);

            // In design mode the screen manager is not consulted; the active WPF window or focused
            // form becomes the owner directly.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                processWindow.Owner = ActiveWindow;
                return;
            }

            var activeWindow = ActiveScreenWindow;
            // Falls back from an active screen to any active window or focused form; if neither
            // exists, the owner becomes IntPtr.Zero.
            if (activeWindow == IntPtr.Zero) activeWindow = ActiveWindow;
            processWindow.Owner = activeWindow;
        }

        /// <summary>
        /// Get the hWnd of this WPF window.
        /// </summary>
        /// <param name="wpfWindow"></param>
        /// <returns></returns>
        public static IntPtr GetWindowHandle(this System.Windows.Window wpfWindow)
        {
            var windowInteropHelper = new WindowInteropHelper(wpfWindow);
            // EnsureHandle creates the HWND if the window has not been shown yet, so a handle is
            // returned even before the first Show.
            if (windowInteropHelper.Handle == IntPtr.Zero)
                windowInteropHelper.EnsureHandle();
            return windowInteropHelper.Handle;
        }

        /// <summary>
        /// Gets the handle of the current active window
        /// </summary>
        private static IntPtr ActiveWindow
        {
            get
            {
                // WPF windows are checked before WinForms forms, so an active WPF window wins when
                // both kinds qualify.
                var activeWindow = Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
                if (activeWindow != null)
                    return new WindowInteropHelper(activeWindow).Handle;

                // ContainsFocus is true when the form itself or one of its child controls has
                // focus.
                var activeForm = Windows.Forms.Application.OpenForms.OfType<Windows.Forms.Form>().FirstOrDefault(x => x.ContainsFocus);
                if (activeForm != null)
                    return activeForm.Handle;

                return IntPtr.Zero;
            }
        }

        private static IntPtr ActiveScreenWindow
        {
            get
            {
                var screenManager = ServiceContainerCF.GetServiceSafe<IScreenManager>();
                if (screenManager == null)
                    return IntPtr.Zero;

                // Only open screens that are WPF Windows count, and the first one with IsActive
                // supplies the returned handle.
                foreach (IScreenWindow screenWindow in screenManager.OpenScreens)
                {
                    var window = screenWindow as Window;
                    if (window != null)
                    {
                        if (window.IsActive)
                        {
                            var activeWpfWindow = new WindowInteropHelper(window);
                            return activeWpfWindow.Handle;
                        }
                    }
                }

                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// The HWND of the main screen window, or IntPtr.Zero if the main screen doesn't exist.
        /// </summary>
        public static IntPtr MainScreenWindowHandle
        {
            get
            {
                var screenManager = ServiceContainerCF.GetServiceSafe<IScreenManager>();
                // A missing screen manager and a missing main screen both end up as IntPtr.Zero.
                var mainScreen = screenManager != null ? screenManager.MainScreen : null;

                if (mainScreen == null)
                    return IntPtr.Zero;

                return mainScreen.WindowHandle;
            }
        }

        internal static IMainScreen MainScreenInternal
        {
            get
            {
                var screenManager = ServiceContainerCF.GetServiceSafe<IScreenManager>();
                // Returns the main screen as an interface; FormExtensions casts it to Form, which
                // gives null when the main screen is not a form.
                return screenManager != null ? screenManager.MainScreen : null;
            }
        }

        /// <summary>
        /// The HWND of the main window, or IntPtr.Zero if no main window exists.
        /// </summary>
        public static IntPtr MainWindowHandle
        {
            get
            {
                // MainWindowWpf queries the window service again on every access, so this getter
                // looks the main window up twice.
                if (MainWindowWpf == null)
                    return IntPtr.Zero;
                return new WindowInteropHelper(MainWindowWpf).Handle;
            }
        }

        private static Window MainWindowWpf
        {
            get
            {
                var windowService = ServiceContainerCF.GetServiceSafe<Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindowService>();

                // Null when the window service is missing or has no main window.
                return windowService?.MainWindow;
            }
        }
    }
}
