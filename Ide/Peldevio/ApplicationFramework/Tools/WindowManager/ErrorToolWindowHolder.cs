/*
 * Holds a tool window that is not shown over other applications while it floats. When the main
 * window is not on top, Show sets a flag instead of showing a floating window. The next activation
 * of the main window then brings that window up and clears the flag. Whenever the main window
 * deactivates, the holder closes its own window if it is floating. The window service is resolved
 * lazily, and both event handlers log exceptions instead of letting them escape.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Docking;
using log4net;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.WindowManager
{
    public class ErrorToolWindowHolder : ToolWindowHolder
    {
        /// <summary>
        /// Public entry point: takes the window service lazily from the service container and
        /// forwards everything else unchanged.
        /// </summary>
        public ErrorToolWindowHolder(MainWindow mainWindow, Func<FrameworkElement> contentCreationCallback, string toolName, string windowTitle, string fontIcon, bool isAvailableWhenHeadless)
            : this(ServiceContainerCF.GetServiceLazy<IWindowService>(), mainWindow, contentCreationCallback, toolName, windowTitle, fontIcon, isAvailableWhenHeadless)
        { }

        private static readonly ILog _logger = LogManager.GetLogger(typeof(ErrorToolWindowHolder));

        private readonly ILazy<IWindowService> _windowService;

        /// <summary>
        /// Set by Show when a floating window was held back, and cleared by MainWindow_Activated
        /// once the window has been activated.
        /// </summary>
        private bool _closeIfActivated;

        private ErrorToolWindowHolder(ILazy<IWindowService> windowServiceLazy, MainWindow mainWindow, Func<FrameworkElement> contentCreationCallback, string toolName,
                                       string windowTitle, string fontIcon, bool isAvailableWhenHeadless)
            : base(mainWindow, contentCreationCallback, toolName, windowTitle, fontIcon, isAvailableWhenHeadless)
        {
            _windowService = windowServiceLazy;
            // Both handlers stay attached to the main window for as long as that window raises the
            // events.
            mainWindow.Activated += MainWindow_Activated;
            mainWindow.Deactivated += CheckIfToolWindowIsOpen;
        }

        protected override void Show()
        {
            // Only floating windows are deferred; docked or auto-hidden windows are shown even
            // when the main window is not on top.
            if (!IsMainWindowOnTop())
            {
                if (m_DockingWindow.State == DockingWindowState.Float)
                {
                    _closeIfActivated = true;
                    return;
                }
            }

            base.Show();
        }

        private bool IsMainWindowOnTop()
        {
            return _windowService.Value.IsMainWindowOnTop();
        }

        /// <summary>
        /// Runs on main window deactivation: it collects the dock site's floating tool windows and
        /// returns early if there are none.
        /// </summary>
        private void CheckIfToolWindowIsOpen(object sender, EventArgs e)
        {
            ToolWindowCollection toolWindows = m_DockingWindow.DockSite.ToolWindows;
            var openToolWindows = toolWindows.Where(tw => tw.State == DockingWindowState.Float).ToList();

            if (!openToolWindows.Any())
            {
                return;
            }

            try
            {
                // The window closes only if it is among the floating ones and is still floating
                // when checked.
                if (openToolWindows.Any(IsOwnDockingWindow)
                    && m_DockingWindow.State == DockingWindowState.Float)
                    m_DockingWindow.Close();
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        private bool IsOwnDockingWindow(ToolWindow tw)
        {
            // Static object.Equals, so a null docking window compares unequal instead of throwing.
            return Equals(tw, m_DockingWindow);
        }

        /// <summary>
        /// The flag stays set until the window has been brought up on a later activation.
        /// </summary>
        private void MainWindow_Activated(object sender, EventArgs e)
        {
            if (!_closeIfActivated)
            {
                return;
            }

            try
            {
                if (m_DockingWindow != null
                    && (m_DockingWindow.State == DockingWindowState.Docked || m_DockingWindow.State == DockingWindowState.AutoHide
                        || m_DockingWindow.State == DockingWindowState.Float))
                {
                    // The flag is cleared only after activation returns, so if
                    // ActivateDockingWindow throws, the next activation tries again.
                    ActivateDockingWindow();
                    _closeIfActivated = false;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }
    }
}
