/*
 * Win32 and WPF ownership helpers that tie WPF windows and WinForms forms to the application's
 * main or active window. Owners come from services in ServiceContainerCF: the screen manager
 * supplies the main and open screens, and the window service supplies the main window. Each lookup
 * falls back to IntPtr.Zero or null when its service is missing. MakeMainWindowOwner for WPF
 * windows also hooks Closing, so RemoveOwner drops the owner link once the window really closes.
 * Native reparenting writes GWL_HWNDPARENT through SetWindowLongPtr, which picks the user32 entry
 * point matching the process bitness.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;

namespace System.Windows
{
    public static class WindowExtensions
    {
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong(HandleRef hWnd, int index, int newLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowLongPtr64(HandleRef hWnd, int index, IntPtr newLong);

        /// <summary>
        /// Returns the previous value. 64-bit processes call SetWindowLongPtr. On 32-bit, where
        /// user32 provides this only as SetWindowLong, the value is narrowed to Int32, which loses
        /// nothing because handles fit in 32 bits there.
        /// </summary>
        public static IntPtr SetWindowLongPtr(HandleRef hWnd, int index, IntPtr newLong)
        {
            if (IntPtr.Size == 8)
            {
                return SetWindowLongPtr64(hWnd, index, newLong);
            }

            return new IntPtr(SetWindowLong(hWnd, index, newLong.ToInt32()));
        }

        public static void MakeMainWindowOwner(this Window wpfWindow)
        {
            // Outside design mode the owner is set at the Win32 level to the main screen's handle,
            // which is IntPtr.Zero when no screen manager or main screen exists. In design mode
            // the WPF Owner property is set to the window service's main window instead.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                System.Windows.Interop.WindowInteropHelper interopHelper = new System.Windows.Interop.WindowInteropHelper(wpfWindow);
                interopHelper.Owner = MainScreenWindowHandle;
            }
            else
            {
                wpfWindow.Owner = MainWindow;
            }

            // Subscribed in both branches, so RemoveOwner runs on close whichever way the owner
            // was set.
            wpfWindow.Closing += WpfWindowClosingHandler;
        }

        private static void WpfWindowClosingHandler(object sender, CancelEventArgs e)
        {
            // An earlier Closing handler may have cancelled the close. The owner and the
            // subscription are then kept, so the next close attempt still reaches this handler.
            if (e.Cancel)
            {
                return;
            }

            var window = (Window)sender;
            RemoveOwner(window);
            window.Closing -= WpfWindowClosingHandler;
        }

        private static void RemoveOwner(Window window)
        {
            var helper = new System.Windows.Interop.WindowInteropHelper(window);
            try
            {
                // A window shown in the taskbar has its WPF Owner and its native owner cleared
                // separately, each only when set. Any other window has its native parent cleared
                // directly through GWL_HWNDPARENT, leaving the WPF Owner property untouched.
                if (window.ShowInTaskbar is true)
                {
                    var owner = window.Owner;
                    if (owner is not null)
                    {
                        window.Owner = null as Window;
                    }

                    if (helper.Owner != IntPtr.Zero)
                    {
                        helper.Owner = IntPtr.Zero;
                    }
                }
                else
                {
                    SetWindowLongPtr(new HandleRef(helper, helper.Handle), (int)WindowLongFlags.GWL_HWNDPARENT, IntPtr.Zero);
                }
            }
            catch (InvalidOperationException)
            {
                // When verifying user permissions supervisor may be located in any other window
                // In this case setting Owner to null will fail with exception that mainFrom is not a parent 
                // for this window
            }
        }

        public static void AssignBrandIconToWindow(this Window window)
        {
            var brandService = ServiceContainerCF.GetServiceSafe<IBrandService>();
            if (brandService is null)
            {
                return;
            }

            window.Icon = brandService.Icon.ToImageSource();
        }

        private static ImageSource ToImageSource(this Icon icon)
        {
            var ms = new MemoryStream();

            // The icon is encoded as PNG into memory, and the stream is rewound so the decoder
            // reads from the start. The first decoded frame becomes the image source.
            icon.ToBitmap().Save(ms, ImageFormat.Png);
            ms.Seek(0, SeekOrigin.Begin);

            return new PngBitmapDecoder(ms, BitmapCreateOptions.None, BitmapCacheOption.Default).Frames[0];
        }

        public static void MakeMainWindowOwner(this System.Windows.Forms.Form form)
        {
            // Goes only one level up. For example, with a dialog owned by form A, A is reparented
            // under the main window and the dialog stays owned by A.
            var root = form.Owner is not null ? form.Owner : form;
            root.SetOwner(MainWindow);
        }

        private static void SetOwner(this System.Windows.Forms.Form winFormsWindow, Window wpfWindow)
        {
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(wpfWindow);
            // Sets the form's native owner to the WPF window's HWND. Reading Form.Handle creates
            // the form's handle if it does not exist yet.
            SetWindowLongPtr(new HandleRef(winFormsWindow, winFormsWindow.Handle), (int)WindowLongFlags.GWL_HWNDPARENT, helper.Handle);
        }

        public static void MakeActiveWindowOwner(this Window wpfWindow)
        {
            System.Windows.Interop.WindowInteropHelper interopHelper = new System.Windows.Interop.WindowInteropHelper(wpfWindow);
            // Outside design mode the active screen window is preferred. When no open screen is
            // active, for instance because focus is in a plain WPF window, the owner falls back to
            // ParentWindowHandle. In design mode only ParentWindowHandle is used.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                IntPtr hWnd = ActiveScreenWindowHandle;

                if (hWnd == IntPtr.Zero)
                {
                    hWnd = ParentWindowHandle;
                }

                interopHelper.Owner = hWnd;
            }
            else
            {
                interopHelper.Owner = ParentWindowHandle;
            }
        }

        public static IntPtr GetWindowHandle(this Window wpfWindow)
        {
            var windowInteropHelper = new System.Windows.Interop.WindowInteropHelper(wpfWindow);
            // If the window is not loaded (not showed) the handle will not be assigned yet.
            // Explicit creation prevents us from getting "the window is not a top level window" exceptions in the further operations with the handle.
            if (windowInteropHelper.Handle == IntPtr.Zero)
            {
                windowInteropHelper.EnsureHandle();
            }

            return windowInteropHelper.Handle;
        }

        private static IntPtr ParentWindowHandle
        {
            get
            {
                // Active WPF windows are checked before WinForms forms. The first form containing
                // focus is used only when no WPF window is active, and IntPtr.Zero means neither
                // was found.
                Window window = Application.Current.Windows.OfType<Window>().FirstOrDefault(c => c.IsActive);
                if (window is not null)
                {
                    return new System.Windows.Interop.WindowInteropHelper(window).Handle;
                }

                System.Windows.Forms.Form form = System.Windows.Forms.Application.OpenForms.OfType<System.Windows.Forms.Form>().FirstOrDefault(f => f.ContainsFocus);
                if (form is not null)
                {
                    return form.Handle;
                }

                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Associate the window with the screen active window
        /// </summary>
        private static IntPtr ActiveScreenWindowHandle
        {
            get
            {
                var screenService = ServiceContainerCF.GetServiceSafe<IScreenManager>();
                if (screenService is null)
                {
                    return IntPtr.Zero;
                }

                // Yields the handle of the first open screen that is a WPF Window and currently
                // active. Screens that are not Windows are passed over.
                foreach (var screen in screenService.OpenScreens)
                {
                    Window screenWindow = (IScreenWindow)screen as Window;
                    if (screenWindow is not null)
                    {
                        if (screenWindow.IsActive)
                        {
                            System.Windows.Interop.WindowInteropHelper interopHelper = new System.Windows.Interop.WindowInteropHelper(screenWindow);
                            return interopHelper.Handle;
                        }
                    }
                }

                return IntPtr.Zero;
            }
        }

        public static IntPtr MainScreenWindowHandle
        {
            get
            {
                var screenService = ServiceContainerCF.GetServiceSafe<IScreenManager>();

                IMainScreen mainScreen = screenService is null
                    ? null
                    : screenService.MainScreen;

                if (mainScreen is null)
                {
                    return IntPtr.Zero;
                }

                return mainScreen.WindowHandle;
            }
        }

        /// <summary>
        /// Null when no screen manager is registered or it has no main screen.
        /// FormExtensions.MakeMainFormOwner reads it.
        /// </summary>
        internal static IMainScreen MainScreen
        {
            get
            {
                var screenService = ServiceContainerCF.GetServiceSafe<IScreenManager>();
                return screenService is null
                    ? null
                    : screenService.MainScreen;
            }
        }

        public static IntPtr MainWindowHandle
        {
            get
            {
                if (MainWindow is null)
                {
                    return IntPtr.Zero;
                }

                // The handle stays IntPtr.Zero while the main window has no HWND yet, because
                // unlike GetWindowHandle this does not create one.
                System.Windows.Interop.WindowInteropHelper interopHelper = new System.Windows.Interop.WindowInteropHelper(MainWindow);
                return interopHelper.Handle;
            }
        }

        private static Window MainWindow
        {
            get
            {
                // Null here becomes IntPtr.Zero in MainWindowHandle.
                var service = ServiceContainerCF.GetServiceSafe<IWindowService>();
                if (service is null)
                {
                    return null;
                }

                return service.MainWindow;
            }
        }
    }
}
