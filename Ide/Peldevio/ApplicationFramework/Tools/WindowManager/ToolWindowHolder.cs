/*
 * Hosts a tool window in a docking window of the main window and creates its WPF content lazily,
 * calling the supplied callback the first time the docking window opens with no content. Reads and
 * actions that touch the docking window check its dispatcher and re-invoke themselves on that
 * thread when called from elsewhere. Hide closes the docking window, so a hidden tool window is
 * closed rather than merely concealed. Through IToolWindow, Content stays null until that lazy
 * creation has happened, so reading it never triggers the callback.
 */
using System;
using ActiproSoftware.Windows.Controls.Docking;
using Peldevio.ApplicationFramework.Resources.Fonts;
using Peldevio.ApplicationFramework.Common.Toolkit;
using Peldevio.ApplicationFramework.Common.Media;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using IToolWindow = Peldevio.ApplicationFramework.Interfaces.IToolWindow;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Controls;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Tools.WindowManager
{
    public class ToolWindowHolder : DockingWindowHolder, IToolWindow
    {
        #region Member variables

        /// <summary>
        /// Called from OnDockingWindowOpened only when the docking window has no content yet.
        /// </summary>
        private readonly Func<FrameworkElement> instantiateContentControl;
        private readonly bool isAvailableWhenHeadless;

        /// <summary>
        /// Set once the callback's result is installed; IToolWindow.Content returns null while this
        /// is false.
        /// </summary>
        private bool isLazyLoaded;

        #endregion
        #region Constructor

        public ToolWindowHolder(MainWindow mainWindow, Func<FrameworkElement> contentCreationCallback, String toolName,
                                String windowTitle, String fontIcon, Boolean isAvailableWhenHeadless)
        {
            m_MainWindow = mainWindow;
            var dockingWindow = m_MainWindow.AddDockingWindow(null, toolName, Title);

            this.isAvailableWhenHeadless = isAvailableWhenHeadless;
            this.instantiateContentControl = contentCreationCallback;
            Title = windowTitle;

            base.InitializeDockingWindow(dockingWindow);

            // The icon is applied to the docking window and also kept in FontIcon for IToolWindow
            // readers.
            IconProperties.SetFontIcon(dockingWindow, fontIcon);
            this.FontIcon = fontIcon;
        }

        #endregion

        #region Overriden IWindow implementation

        /// <summary>
        /// Gets a value indicating whether the window is visible.
        /// </summary>
        protected override Boolean Visible
        {
            get
            {
                if (m_DockingWindow == null)
                {
                    return false;
                }

                // Off the UI thread the getter re-runs itself through Dispatcher.Invoke, where
                // CheckAccess is true and IsOpen is read directly.
                return m_DockingWindow.Dispatcher.CheckAccess()
                    ? m_DockingWindow.IsOpen
                    : m_DockingWindow.Dispatcher.Invoke(() => Visible);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the window is enabled for mouse and keyboard input.
        /// </summary>
        protected override Boolean Enabled
        {
            get
            {
                var dockingWindow = m_DockingWindow;

                // With no docking window yet, falls back to the base value, which is true in
                // WindowHolder.
                if (dockingWindow == null)
                {
                    return base.Enabled;
                }

                return dockingWindow.IsEnabled;
            }
            set
            {
                // A value set before the docking window exists is dropped, not remembered for
                // later.
                if (m_DockingWindow == null)
                {
                    return;
                }

                m_DockingWindow.IsEnabled = value;

                var dockingWindow = m_DockingWindow;
                // The hosted content is switched as well: a WindowsFormsHost passes the flag to
                // its WinForms child, any other FrameworkElement gets IsEnabled directly.
                var host = dockingWindow.Content as WindowsFormsHost;

                if (host != null)
                {
                    host.Child.Enabled = value;
                }
                else
                {
                    var frameworkElement = dockingWindow.Content as FrameworkElement;

                    if (frameworkElement != null)
                    {
                        frameworkElement.IsEnabled = value;
                    }
                }
            }
        }

        /// <summary>
        /// Brings the window to the front.
        /// </summary>
        protected override void Show()
        {
            // Does nothing until the docking window has been created.
            if (!IsCreated)
            {
                return;
            }

            // Calls from another thread are marshalled to the dispatcher, and the re-entered call
            // then activates the window.
            if (!m_DockingWindow.Dispatcher.CheckAccess())
            {
                m_DockingWindow.Dispatcher.Invoke(this.Show);
                return;
            }

            ActivateDockingWindow();
        }

        /// <summary>
        /// Hides the window.
        /// </summary>
        protected override void Hide()
        {
            Close();
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        protected override void Close()
        {
            if (!IsCreated)
            {
                return;
            }

            this.m_DockingWindow.Close();
        }

        protected override void OnDockingWindowOpened()
        {

            // Content is built only on the first open; later opens reuse it, and content already
            // set by other code is never replaced.
            if (this.m_DockingWindow.Content == null)
            {
                this.m_DockingWindow.Content = this.instantiateContentControl();
                this.isLazyLoaded = true;
            }

            base.OnDockingWindowActivated();
        }

        private FrameworkElement GetContent()
        {
            if (!IsCreated)
            {
                return null;
            }

            // Returns null before creation; otherwise reads Content on the dispatcher thread,
            // re-invoking itself there if needed, and yields null when the content is not a
            // FrameworkElement.
            return m_DockingWindow.Dispatcher.CheckAccess()
                ? m_DockingWindow.Content as FrameworkElement
                : m_DockingWindow.Dispatcher.Invoke(this.GetContent);
        }

        #endregion

        #region IToolWindow Members

        System.Windows.Media.ImageSource IToolWindow.ImageSource
        {
            get
            {
                // Always the shared placeholder image; the icon is carried by FontIcon instead.
                return PlaceholderBitmapSource.Instance;
            }
        }

        public string FontIcon { get; set; }

        FrameworkElement IToolWindow.Content
        {
            get
            {
                return isLazyLoaded ? GetContent() : null;
            }
        }

        bool IToolWindow.IsAvailableWhenHeadless
        {
            get { return isAvailableWhenHeadless; }
        }

        bool IToolWindow.IsClosedDueToHeadless { get; set; }

        #endregion
    }
}
