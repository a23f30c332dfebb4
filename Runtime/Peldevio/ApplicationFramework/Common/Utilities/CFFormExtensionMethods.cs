/*
 * Extension methods that attach WinForms forms to other windows at runtime, either under the
 * screen manager's main screen or under whatever window is currently active. On Windows CE they
 * use SetParent or the Owner property, and elsewhere they write the GWL_HWNDPARENT window long.
 * Services come from ServiceContainerCF on every call, and most methods return quietly when a
 * service is missing. SetRuntimeParent subscribes to Closed so the link is removed when the form
 * closes. Dialog helpers first register dialog forms with the screen manager, and the placement
 * helpers reset FormFactorSellType before computing coordinates.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public static class CFFormExtensionMethods
    {
        /// <summary>
        /// Local P/Invoke with int arguments, used only by the parameterless SetRuntimeTopMost
        /// instead of INativeAPI.
        /// </summary>
        [DllImport("user32.dll")]
        static extern IntPtr SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int Y, int cx, int cy, int wFlags);

        public static void SetRuntimeParent(this Form form)
        {
            var screenManager = Core.Api.Service.ServiceContainerCF.Instance.GetService(typeof(IScreenManager)) as IScreenManager;
            if (screenManager == null) return;
            if (screenManager.MainScreen == null) return;
            var nativeAPI = Core.Api.Service.ServiceContainerCF.GetService<INativeAPI>();
            if (nativeAPI == null) return;
            // The handler is attached only after every service check passes, so a form that was
            // never parented gets no cleanup handler.
            form.Closed += OnFormClosed;

            if (Environment.OSVersion.Platform == PlatformID.WinCE)
                nativeAPI.SetParent(form.Handle, screenManager.MainScreen.WindowHandle);
            else
                nativeAPI.SetWindowLong(form.Handle, GWL_STYLE.GWL_HWNDPARENT, screenManager.MainScreen.WindowHandle);
        }

        private static void OnFormClosed(object sender, EventArgs e)
        {
            var form = (Form)sender;
            UnsetRuntimeParent(form);

            // The handler removes itself after unparenting, so one subscription triggers one
            // cleanup.
            form.Closed -= OnFormClosed;
        }

        private static void UnsetRuntimeParent(Form form)
        {
            var nativeAPI = Core.Api.Service.ServiceContainerCF.GetService<INativeAPI>();
            if (nativeAPI == null) return;
            if(Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                // The parent is cleared only when one is set, so a form that is already detached
                // causes no native write.
                if (nativeAPI.GetParent(form.Handle) != IntPtr.Zero)
                    nativeAPI.SetParent(form.Handle, IntPtr.Zero);
            }
            else
            {
                // The same guard applies on the desktop path, using the owner stored in the window
                // long.
                if (nativeAPI.GetWindowLong(form.Handle, GWL_STYLE.GWL_HWNDPARENT) != IntPtr.Zero)
                    nativeAPI.SetWindowLong(form.Handle, GWL_STYLE.GWL_HWNDPARENT, IntPtr.Zero);
            }
        }

        public static void MakeActiveWindowOwner(this Form form)
        {
            var nativeAPI = Core.Api.Service.ServiceContainerCF.GetService<INativeAPI>();
            if (nativeAPI == null) return;

            var foregroundWindowHandle = nativeAPI.GetActiveWindow();
            // The topmost check runs on the same active-window handle before ownership is
            // assigned.
            SetRuntimeTopMost(nativeAPI, form, foregroundWindowHandle);

            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                // SingleOrDefault throws if two tracked forms share the handle. When no tracked
                // form matches, the main screen becomes the owner.
                Form owner = Peldevio.ApplicationFramework.Common.PeldevioFormsWithHandles.GetForms().SingleOrDefault(x => x.Handle == foregroundWindowHandle);
                // If MainScreen is not a Form, the cast gives null and the form ends up with no
                // owner.
                if (owner == null) owner = Core.Api.Service.ServiceContainerCF.GetService<IScreenManager>().MainScreen as Form;

                form.Owner = owner;
            }
            else
            {
                nativeAPI.SetWindowLong(form.Handle, GWL_STYLE.GWL_HWNDPARENT, foregroundWindowHandle);
            }
        }

        private static void SetRuntimeTopMost(INativeAPI nativeAPI, Form form, IntPtr foregroundWindowHandle)
        {
            var foregroundWindowStyle = nativeAPI.GetWindowLong(foregroundWindowHandle, GWL_STYLE.GWL_EXSTYLE);
            // When the active window has WS_EX_TOPMOST, the form is moved into the topmost band
            // (HWND_TOPMOST, -1) so it is not hidden behind its owner.
            if ((foregroundWindowStyle.ToInt64() & (long)GWL_STYLE_EXSTYLE.WS_EX_TOPMOST) != 0)
                nativeAPI.SetWindowPos(form.Handle, new IntPtr(-1), 0, 0, 0, 0, SetWindowPosFlags.NoSize | SetWindowPosFlags.NoMove | SetWindowPosFlags.FrameChanged);
        }

        public static void ShowWithActiveWindowOwner(this Form form)
        {
            RegisterWithScreenManager(form);

            form.MakeActiveWindowOwner();
            form.Show();
        }

        public static DialogResult ShowDialogWithActiveWindowOwner(this Form form)
        {
            RegisterWithScreenManager(form);

            // Windows CE delegates the whole modal run to ApplicationCE, with no owner lookup.
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
                return ApplicationCE.ShowDialog(form);

            var nativeAPI = Core.Api.Service.ServiceContainerCF.GetService<INativeAPI>();
            var foregroundWindowHandle = nativeAPI.GetActiveWindow();

            var result = DisplayDialogWithOwnerAssigned(form, foregroundWindowHandle);
            // After the modal loop returns, the process main window is shown again without
            // changing its size, position or z-order.
            SetRuntimeTopMost();
            
            return result;
        }

        private static void SetRuntimeTopMost()
        {
            var mainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            // MainWindowHandle is zero when the process has no main window, and then nothing
            // happens.
            if (mainWindowHandle != IntPtr.Zero)
                SetWindowPos(mainWindowHandle, 0, 0, 0, 0, 0, (int)(SetWindowPosFlags.NoSize | SetWindowPosFlags.NoMove | SetWindowPosFlags.NoZOrder | SetWindowPosFlags.ShowWindow));
        }

        private static void RegisterWithScreenManager(Form form)
        {
            if(IsDialogForm(form))
                Core.Api.Service.ServiceContainerCF.GetService<IScreenManager>().RegisterDialog(form);
        }

        private static bool IsDialogForm(Form form)
        {
            // Any type outside System.Windows.Forms counts as a dialog straight away. Otherwise
            // the base types are walked: reaching typeof(Form) returns true, while a base that is
            // named System.Windows.Forms.Form but is a different type returns false. If the walk
            // leaves the namespace, for example Control's base Component, the result is true.
            if (form.GetType().Namespace != "System.Windows.Forms") return true;

            var formType = form.GetType();
            bool isCFDotnetForm;

            do
            {
                formType = formType.BaseType;
                if (formType == typeof(Form)) return true;

                isCFDotnetForm = formType.FullName == "System.Windows.Forms.Form";
                if (isCFDotnetForm) break;
            }
            while (formType.Namespace == "System.Windows.Forms");

            var isForm = !isCFDotnetForm;
            return isForm;
        }

        private static DialogResult DisplayDialogWithOwnerAssigned(Form form, IntPtr owner)
        {
            // Any failed reflection step returns DialogResult.None, and the form is never shown.
            var showDialogWithOwner = form.GetType().GetMethod("ShowDialog",
              new[] { typeof(IWin32Window) });
            if (showDialogWithOwner == null) return DialogResult.None;

            // A type name without an assembly is resolved only in the calling assembly and the
            // core library.
            var messageForm = Type.GetType("Peldevio.ApplicationFramework.Windows.Controls.MessageForm");
            if (messageForm == null) return DialogResult.None;

            var messageFormInstance = Activator.CreateInstance(messageForm);
            if (messageFormInstance == null) return DialogResult.None;

            var prop = messageForm.GetProperty("Owner", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (prop == null) return DialogResult.None;

            // The owner handle is stored in the MessageForm instance, which may use a non-public
            // Owner property, and that instance is then passed as the IWin32Window argument.
            prop.SetValue(messageFormInstance, owner, null);

            return (DialogResult)showDialogWithOwner.Invoke(form, new[] { messageFormInstance });
        }

        public static void CenterOnScreen(this Form form)
        {
            FillFormFactorSellType(form);

            var width = Screen.PrimaryScreen.Bounds.Width;
            var height = Screen.PrimaryScreen.Bounds.Height;

            var location = form.Location;

            // Example: a 480-wide screen and a 400-wide form give X = 40. A form wider than the
            // screen gives a negative X.
            location.X = (width - form.Size.Width) / 2;
            location.Y = (height - form.Size.Height) / 2;

            form.Location = location;
        }

        public static void PlaceWithSpaceForKeyboard(this Form form)
        {
            FillFormFactorSellType(form);

            var width = Screen.PrimaryScreen.Bounds.Width;
            var height = Screen.PrimaryScreen.Bounds.Height;

            var location = form.Location;

            location.X = ((width - form.Size.Width) / 2);

            // The form is centered in the upper half of the screen. With a height of 800 and a
            // form 200 high, y = (400-200)/2 = 100. A form 390 high gives 5, which is below 20, so
            // Y becomes 1.
            var y = ((height / 2) - form.Size.Height) / 2;
            if (y >= 20)
                location.Y = y;
            else
                location.Y = 1;

            form.Location = location;
        }

        private static void FillFormFactorSellType(Form instance)
        {
            // On the desktop only, the form's public FormFactorSellType setter, when present, is
            // called with 0 before placement.
            if (Environment.OSVersion.Platform == PlatformID.WinCE) return;

            var propInfo = instance.GetType().GetProperty("FormFactorSellType");
            if (propInfo == null) return;

            var methodInfo = propInfo.GetSetMethod();
            if (methodInfo == null) return;

            methodInfo.Invoke(instance, new object[] { 0 });
        }
    }
}
