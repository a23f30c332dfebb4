/*
 * Filters window messages for security. Every mouse button message and every key-down counts as
 * user activity and is reported to the security service. Mouse button messages and the Enter key
 * are then checked against the control under the window handle. Such a message is swallowed when
 * the security service denies access to that control. A message goes through if the handle maps to
 * no known control or if it is a click on the rounded title bar of a form.
 */
using System;
using System.Diagnostics;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using Microsoft.WindowsCE.Forms;
using OpenNETCF.Windows.Forms;
using System.Windows.Forms;
using System.Drawing;
using IMessageFilter = OpenNETCF.Windows.Forms.IMessageFilter;
using Message = Microsoft.WindowsCE.Forms.Message;

namespace Peldevio.ApplicationFramework.Common.Security
{
    public class SecurityMessageFilterBase : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_LBUTTONDBLCLK = 0x0203;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_RBUTTONUP = 0x0205;
        private const int WM_RBUTTONDBLCLK = 0x0206;

        private ISecurityServiceCF _securityService;

        /// <summary>
        /// Resolved lazily from the service container and cached. While it is null, every message
        /// passes unfiltered.
        /// </summary>
        public ISecurityServiceCF SecurityService
        {
            get
            {
                if (_securityService == null)
                    _securityService =
                        ServiceContainerCF.Instance.GetService(typeof (ISecurityServiceCF)) as ISecurityServiceCF;
                return _securityService;
            }
        }

        [DebuggerStepThrough]
        protected bool PreFilterMessage(int message, IntPtr key, IntPtr handle, IntPtr param)
        {
            if (IsMessageRelevant(message))
                if (SecurityService != null)
                {
                    SecurityService.UserActive();
                    // For a key-down, the key code arrives in wParam and is cast to Keys so that
                    // it can be compared with Enter.
                    if (IsKeyMessage(message, (Keys) (int) key))
                        if (!HandleIsFormTitleBarRoundName(handle, param))
                            return true;
                    return false;
                }

            return false;
        }

        /// <summary>
        /// Picks the messages that need an access check. These are the six mouse button messages
        /// and a key-down of Enter. Other keys count only as activity.
        /// </summary>
        private bool IsKeyMessage(Int32 message, Keys key)
        {
            switch (message)
            {
                case WM_LBUTTONDOWN:
                case WM_LBUTTONUP:
                case WM_LBUTTONDBLCLK:
                case WM_RBUTTONDOWN:
                case WM_RBUTTONUP:
                case WM_RBUTTONDBLCLK:
                    return true;
                case WM_KEYDOWN:
                    return key == Keys.Enter;
            }

            return false;
        }

        private bool IsMessageRelevant(Int32 message)
        {
            switch (message)
            {
                case WM_LBUTTONDOWN:
                case WM_LBUTTONUP:
                case WM_LBUTTONDBLCLK:
                case WM_RBUTTONDOWN:
                case WM_RBUTTONUP:
                case WM_RBUTTONDBLCLK:
                case WM_KEYDOWN:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the message may pass. That is the case without a security service, for
        /// a handle that maps to no known control, for a rounded title bar click on a known form,
        /// or when the security service grants access.
        /// </summary>
        private bool HandleIsFormTitleBarRoundName(IntPtr handle, IntPtr param)
        {
            int y, x;
            ISecurityServiceCF securityService = SecurityService;
            if (securityService == null) return true;
            Control control;
            Control knownControl;
            bool haveKnownControl = PeldevioFormsWithHandles.GetControlFromHandle(handle, out knownControl, out control);
            if (knownControl == null)
                return true;

            if (control == knownControl)
            {
                var peldevioForm = knownControl as IForm;
                if (peldevioForm != null)
                {
                    // A mouse message packs x in the low 16 bits of lParam and y in the high bits.
                    // For example, 0x00320014 yields x = 20 and y = 50.
                    x = (param.ToInt32() & 0x0000FFFF);
                    y = (param.ToInt32() >> 16);
                    if (peldevioForm.CheckIfRoundedTitleBarIsClicked(new Point(x, y)))
                        return true;
                }
            }

            // Both the known control and the control under the handle go to the security service,
            // so access can depend on either one.
            return securityService.IsAccessGranted(knownControl, control);
        }

        [DebuggerStepThrough]
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            return PreFilterMessage(m.Msg, m.WParam, m.HWnd, m.LParam);
        }
    }
}
