/*
 * Connects a docking window from ActiproSoftware to the WindowHolder base: the base reads its
 * title and active state, and gets its open, close, activate and deactivate events.
 * InitializeDockingWindow stores the window and subscribes five DockSite events, and
 * DisposeDockingWindow removes them. The DockSite handlers pass on only the events that involve
 * this holder's window, and they call virtual OnDockingWindow hooks that raise the base Fire
 * methods and set m_IsDocumentActive. A tab context menu handler records the clicked tab, its
 * container and the menu, and inserts two close commands whose click handlers are removed when the
 * menu closes.
 */
namespace Peldevio.ApplicationFramework.Tools.WindowManager
{
    using ActiproSoftware.Windows.Controls.Docking;
    using ActiproSoftware.Windows.Controls.Docking.Primitives;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Interfaces;
    using log4net;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public class DockingWindowHolder : WindowHolder
    {
        protected MainWindow m_MainWindow;
        /// <summary>
        /// Null until InitializeDockingWindow runs, and IsCreated tests exactly this.
        /// </summary>
        protected DockingWindow m_DockingWindow;
        /// <summary>
        /// Tab whose context menu opened most recently, and its parent container; the close
        /// commands act on documents in that container.
        /// </summary>
        private DockingWindow m_ContextMenuDockingWindow;
        private DockingWindowContainerBase m_DocumentGroup;
        /// <summary>
        /// Set after activation and cleared before deactivation, so closing knows whether it must
        /// report a deactivation first.
        /// </summary>
        private bool m_IsDocumentActive;
        private MenuItem m_Seperator;
        private MenuItem m_MenuItem;
        /// <summary>
        /// Menu texts are read once in the constructor; the duplicate check in
        /// DockingSite_MenuOpening compares against the close-all text.
        /// </summary>
        private readonly string mnuItemCloseAll;
        private readonly string mnuItemCloseAllButThis;
        private ContextMenu m_DockingWindowContextMenu;
        private readonly ILazy<IMessageBoxServiceIde> messageBoxService;
        private readonly ILazy<IApplicationSettings> applicationSettings;
        private readonly string productName;

        public DockingWindowHolder()
            : this(ServiceContainerCF.GetServiceLazy<IApplicationSettings>())
        {
        }

        public DockingWindowHolder(ILazy<IApplicationSettings> applicationSettings)
        {
            this.applicationSettings = applicationSettings;
            // The brand service is resolved at once, unlike the lazy services, and only its
            // product name is kept for the error message.
            var brandService = ServiceContainerCF.GetService<IBrandServiceIde>();
            this.productName = brandService.ProductName;
            mnuItemCloseAll = TextsIde.DockingWindowCloseAll;
            mnuItemCloseAllButThis = TextsIde.DockingWindowCloseAllButThis;
            messageBoxService = ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>();
        }

        protected override string Title
        {
            // Before creation the base title is used; the setter also writes the base so the value
            // survives until a window exists.
            get { return IsCreated ? m_DockingWindow.Title : base.Title; }
            set
            {
                if (IsCreated)
                {
                    m_DockingWindow.Title = value;
                }
                base.Title = value;
            }
        }

        protected override bool IsActiveWindow
        {
            get { return IsCreated ? m_DockingWindow.DockSite.ActiveWindow == m_DockingWindow : false; }
        }

        protected override bool IsCreated
        {
            get { return m_DockingWindow != null; }
        }

        protected virtual bool IsOpen
        {
            get { return m_DockingWindow == null ? false : m_DockingWindow.IsOpen; }
        }

        /// <summary>
        /// Read only when the activation error message is built, so the settings service is
        /// resolved only then.
        /// </summary>
        private string AppDataFolder => applicationSettings.Value.FolderInfo.AppDataFolder;

        protected void ActivateDockingWindow()
        {
            // If Activate throws, the error is logged and a message box shows the product name and
            // app data folder; the exception is not rethrown.
            try
            {
                m_DockingWindow.Activate();
            }
            catch (Exception ex)
            {
                log.Error(nameof(ActivateDockingWindow), ex);
                messageBoxService.Value.ShowContent(
                    string.Format(TextsIde.AppDataRoamingMustBeCleared, productName, AppDataFolder),
                    TextsIde.AppDataRoamingMustBeClearedTitle, PeldevioMessageBoxButtons.OK,
                    PeldevioMessageBoxIcon.Error, false, null);
            }
        }

        /// <summary>
        /// Handlers attach to the shared DockSite, so they receive events for every window on it
        /// and must filter for this one.
        /// </summary>
        protected virtual void InitializeDockingWindow(DockingWindow dockingWindow)
        {
            m_DockingWindow = dockingWindow;
            m_DockingWindow.DockSite.MenuOpening += DockingSite_MenuOpening;
            m_DockingWindow.DockSite.WindowsOpened += DockSite_WindowsOpened;
            m_DockingWindow.DockSite.WindowsClosing += DockSite_WindowsClosing;
            m_DockingWindow.DockSite.WindowDeactivated += DockSite_WindowDeactivated;
            m_DockingWindow.DockSite.WindowActivated += DockSite_WindowActivated;
        }

        /// <summary>
        /// Does nothing if never initialized; m_DockingWindow is not cleared, so IsCreated stays
        /// true afterwards.
        /// </summary>
        protected virtual void DisposeDockingWindow()
        {
            if (!IsCreated) return;
            m_DockingWindow.DockSite.WindowActivated -= DockSite_WindowActivated;
            m_DockingWindow.DockSite.WindowDeactivated -= DockSite_WindowDeactivated;
            m_DockingWindow.DockSite.WindowsClosing -= DockSite_WindowsClosing;
            m_DockingWindow.DockSite.WindowsOpened -= DockSite_WindowsOpened;
            m_DockingWindow.DockSite.MenuOpening -= DockingSite_MenuOpening;
        }

        protected virtual void OnDockingWindowActivated()
        {
            FireActivated();
            m_IsDocumentActive = true;
        }

        protected virtual void OnDockingWindowDeactivated()
        {
            m_IsDocumentActive = false;
            FireDeactivate();
        }

        protected virtual void OnDockingWindowOpened()
        {
            FireOpened();
        }

        /// <summary>
        /// A window closed while active reports deactivation before closed, giving the sequence
        /// Deactivate then Closed.
        /// </summary>
        protected virtual void OnDockingWindowClosing()
        {
            if (m_IsDocumentActive)
            {
                OnDockingWindowDeactivated();
            }
            FireClosed();
        }

        private void DockSite_WindowsOpened(object sender, DockingWindowsEventArgs e)
        {
            // These events carry a batch of windows, so membership is tested rather than equality.
            if (e.Windows.Contains(m_DockingWindow))
            {
                OnDockingWindowOpened();
            }
        }

        private void DockSite_WindowsClosing(object sender, DockingWindowsEventArgs e)
        {
            if (e.Windows.Contains(m_DockingWindow))
            {
                OnDockingWindowClosing();
            }
        }

        private void DockSite_WindowActivated(object sender, DockingWindowEventArgs e)
        {
            if (!Equals(e.Window, m_DockingWindow)) return;
            OnDockingWindowActivated();
        }

        private void DockSite_WindowDeactivated(object sender, DockingWindowEventArgs e)
        {
            if (!Equals(e.Window, m_DockingWindow)) return;
            OnDockingWindowDeactivated();
        }

        private void DockingSite_MenuOpening(object sender, DockingMenuEventArgs e)
        {
            if (e.Kind != DockingMenuKind.TabContextMenu) return;
            m_ContextMenuDockingWindow = e.Window;
            m_DockingWindowContextMenu = e.Menu;
            m_DocumentGroup = m_ContextMenuDockingWindow.ParentContainer;

            m_Seperator = new MenuItem { Header = mnuItemCloseAll };
            m_MenuItem = new MenuItem { Header = mnuItemCloseAllButThis };

            // If any item already has the close-all header, the method returns before subscribing
            // anything, so the commands are added only once per menu.
            foreach (var item in e.Menu.Items)
            {
                var menuItem = item as MenuItem;
                if (menuItem == null)
                {
                    continue;
                }

                if (menuItem.Header.Equals(m_Seperator.Header))
                {
                    return;
                }
            }

            // Handlers are attached only after the duplicate check, so the early return leaves no
            // subscriptions behind.
            m_Seperator.Click += Seperator_Click;
            m_MenuItem.Click += MenuItem_Click;

            m_DockingWindowContextMenu.Closed += DockingWindowContextMenu_Closed;

            // A null container or container menu yields null, which is not 1, so the item stays
            // enabled.
            if (m_ContextMenuDockingWindow.ParentContainer?.ContextMenu?.Items.Count == 1)
            {
                m_MenuItem.IsEnabled = false;
            }

            // The second index counts the first insertion, so [A,B,C,D] becomes
            // [A,CloseAll,B,C,CloseAllButThis,D]; the menu needs at least three items beforehand.
            e.Menu.Items.Insert(1, m_Seperator);
            e.Menu.Items.Insert(4, m_MenuItem);
        }

        /// <summary>
        /// Runs once per menu opening and undoes the subscriptions made in DockingSite_MenuOpening.
        /// </summary>
        private void DockingWindowContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            m_Seperator.Click -= Seperator_Click;
            m_MenuItem.Click -= MenuItem_Click;
            m_DockingWindowContextMenu.Closed -= DockingWindowContextMenu_Closed;
        }

        private void Seperator_Click(object sender, EventArgs e)
        {
            // Walks backwards, so closing a document cannot shift the indices not yet visited;
            // only documents in the right-clicked tab's container are closed.
            for (var i = m_DockingWindow.DockSite.Documents.Count - 1; i > -1; i--)
            {
                var dockingWindow = m_DockingWindow.DockSite.Documents[i];
                if (!dockingWindow.ParentContainer.Equals(m_DocumentGroup)) continue;
                dockingWindow.Close();
            }
        }

        private void MenuItem_Click(object sender, EventArgs e)
        {
            for (var i = m_DockingWindow.DockSite.Documents.Count - 1; i > -1; i--)
            {
                var dockingWindow = m_DockingWindow.DockSite.Documents[i];
                // Keeps the tab whose menu was opened, and closes the rest of its container.
                if (dockingWindow.Equals(m_ContextMenuDockingWindow)) continue;
                if (!dockingWindow.ParentContainer.Equals(m_DocumentGroup)) continue;
                dockingWindow.Close();
            }
        }

        private static readonly ILog log = LogManager.GetLogger(typeof(DockingWindowHolder));
    }
}
