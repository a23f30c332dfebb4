/*
 * Hosts a Windows Forms control inside WPF and, as a thread-wide message filter, drops keyboard,
 * mouse and activation messages aimed at the hosted control tree while the security service denies
 * access for the owner. The window handles of the child and all of its descendants are cached when
 * the child changes and when the host gets focus. The access flag is recomputed on focus, when the
 * current user changes, and when a matching message arrives while access is denied. Dispose
 * removes the event handlers and the filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Controls.Security
{
    internal class SecurityAwareWindowsFormsHost : WindowsFormsHost, IMessageFilter
    {
        /// <summary>
        /// The public constructor takes this service from ServiceContainerCF; the internal
        /// constructor accepts it directly.
        /// </summary>
        private readonly ISecurityServiceCF _securityServiceCF;

        private readonly object _owner;

        /// <summary>
        /// This snapshot starts empty, so no message is blocked until the first child change or
        /// focus fills it.
        /// </summary>
        private IEnumerable<IntPtr> _childControls;

        /// <summary>
        /// This is the cached result of IsAccessGranted for the owner. While it is true,
        /// PreFilterMessage lets every message through without looking at it.
        /// </summary>
        private bool _scriptAccessAllowed;

        public SecurityAwareWindowsFormsHost(object owner) : this(ServiceContainerCF.GetService<ISecurityServiceCF>(), owner)
        {
        }

        internal SecurityAwareWindowsFormsHost(ISecurityServiceCF securityServiceService, object owner)
        {
            _securityServiceCF = securityServiceService;
            _owner = owner;

            ChildChanged += OnChildChanged;

            // The filter sees every message on this thread's Windows Forms message loop and keeps
            // this instance referenced until Dispose removes it.
            System.Windows.Forms.Application.AddMessageFilter(this);

            _childControls = new List<IntPtr>();

            _securityServiceCF.CurrentUserChanged += OnCurrentUserChanged;
        }

        private void OnCurrentUserChanged(object sender, CurrentUserChangedEventArgs e)
        {
            GrantAccess();
        }

        private void OnChildChanged(object sender, ChildChangedEventArgs e)
        {
            UpdateChildren();
        }

        private void UpdateChildren()
        {
            _childControls = GetChildWindowHandles();
        }

        private IEnumerable<IntPtr> GetChildWindowHandles()
        {
            var windows = new List<IntPtr>();

            if (Child == null)
            {
                return windows;
            }

            // Reading Handle creates the window handle if it does not exist yet, so every control
            // that is gathered has a real handle.
            windows.Add(Child.Handle);

            GatherChildWindowHandles(Child, windows);

            return windows;
        }

        private void GatherChildWindowHandles(Control parent, IList<IntPtr> windows)
        {
            // The walk is depth-first, with each parent before its children. For a child holding a
            // panel that contains a button, the list is child, panel, button.
            foreach (Control child in parent.Controls)
            {
                windows.Add(child.Handle);

                if (child.HasChildren)
                {
                    GatherChildWindowHandles(child, windows);
                }
            }
        }

        /// <summary>
        /// The handle list and the access flag are refreshed before the base handler runs, so that
        /// input arriving after focus is judged against the current child tree and user.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            UpdateChildren();

            GrantAccess();

            base.OnGotFocus(e);
        }

        private void GrantAccess()
        {
            _scriptAccessAllowed = _securityServiceCF.IsAccessGranted(_owner);
        }

        private void RequestAccess()
        {
            _scriptAccessAllowed = _securityServiceCF.IsAccessGranted(_owner);
        }

        /// <summary>
        /// Events and the message filter are released only on explicit disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _securityServiceCF.CurrentUserChanged -= OnCurrentUserChanged;

                ChildChanged -= OnChildChanged;

                System.Windows.Forms.Application.RemoveMessageFilter(this);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Returning true drops the message. The checks run from cheapest to dearest, and the
        /// service is asked again only for a filtered input message while access is denied. If that
        /// recheck grants access, the message passes, and later messages skip all checks.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (_scriptAccessAllowed)
            {
                return false;
            }

            if (!FilterMessage(ref m))
            {
                return false;
            }

            if (!CheckTypeOfMessage(m))
            {
                return false;
            }

            RequestAccess();

            return !_scriptAccessAllowed;
        }

        private bool FilterMessage(ref Message m)
        {
            // This is a linear search over the cached handles, so it matches only handles present
            // when the list was last rebuilt.
            return _childControls.Contains(m.HWnd);
        }

        private static bool CheckTypeOfMessage(Message m)
        {
            // WM_ACTIVATE counts only when WParam equals WA_ACTIVE; activation messages with any
            // other WParam value pass through.
            return m.Msg == WindowMessages.WM_KEYUP ||
                   m.Msg == WindowMessages.WM_KEYDOWN ||
                   m.Msg == WindowMessages.WM_CHAR ||
                   m.Msg == WindowMessages.WM_SYSKEYUP ||
                   m.Msg == WindowMessages.WM_SYSKEYDOWN ||
                   m.Msg == WindowMessages.WM_SYSCHAR ||
                   m.Msg == WindowMessages.WM_MOUSEMOVE ||
                   m.Msg == WindowMessages.WM_LBUTTONDOWN ||
                   m.Msg == WindowMessages.WM_LBUTTONUP ||
                   m.Msg == WindowMessages.WM_MBUTTONDOWN ||
                   m.Msg == WindowMessages.WM_MBUTTONUP ||
                   m.Msg == WindowMessages.WM_RBUTTONDOWN ||
                   m.Msg == WindowMessages.WM_RBUTTONUP ||
                   (m.Msg == WindowMessages.WM_ACTIVATE && (int)m.WParam == (int)WindowMessages.WA_ACTIVE);
        }
    }
}
