// Stand-in for ActiproSoftware.Windows.Controls.Docking.DockSite (Actipro Docking, not served): keeps the registered tool and document windows, opens them in the document tabs, a tool-window strip beside the workspace or a floating window, and raises the open/close/activate/menu events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using ActiproSoftware.Products.Docking;
using ActiproSoftware.Windows.Controls.Docking.Primitives;

namespace ActiproSoftware.Windows.Controls.Docking
{
    [ContentProperty("Workspace")]
    public class DockSite : DockPanel
    {
        private readonly List<DockingWindow> openWindows = new List<DockingWindow>();
        private readonly Dictionary<DockingWindow, Window> floatingWindows = new Dictionary<DockingWindow, Window>();
        private Workspace workspace;
        private ToolWindowContainer toolWindowContainer;
        private TabbedMdiContainer fallbackDocumentContainer;

        public DockSite()
        {
            Switcher = new SwitcherBase();
        }

        public event EventHandler<DockingMenuEventArgs> MenuOpening;
        public event EventHandler<DockingWindowsEventArgs> WindowsOpened;
        public event EventHandler<DockingWindowsEventArgs> WindowsClosing;
        public event EventHandler<DockingWindowsEventArgs> WindowsClosed;
        public event EventHandler<DockingWindowEventArgs> WindowActivated;
        public event EventHandler<DockingWindowEventArgs> WindowDeactivated;
        public event EventHandler<DockingWindowEventArgs> WindowAutoHidePopupOpened;

        public Workspace Workspace
        {
            get { return workspace; }
            set
            {
                if (workspace != null)
                {
                    Children.Remove(workspace);
                }

                workspace = value;
                if (workspace != null)
                {
                    Children.Add(workspace);
                }
            }
        }

        public ToolWindowCollection ToolWindows { get; } = new ToolWindowCollection();

        public DocumentWindowCollection Documents { get; } = new DocumentWindowCollection();

        public DockingWindow ActiveWindow { get; private set; }

        public bool AreNewTabsInsertedBeforeExistingTabs { get; set; } = true;

        public SwitcherBase Switcher { get; set; }

        internal IList<DockingWindow> OpenWindows
        {
            get { return openWindows; }
        }

        internal void Register(DockingWindow window)
        {
            if (window is ToolWindow toolWindow && !ToolWindows.Contains(toolWindow))
            {
                ToolWindows.Add(toolWindow);
            }
            else if (window is DocumentWindow documentWindow && !Documents.Contains(documentWindow))
            {
                Documents.Add(documentWindow);
            }
        }

        internal void Open(DockingWindow window)
        {
            if (window.IsOpen)
            {
                return;
            }

            Register(window);
            Place(window, window.OpenState);
            window.IsOpen = true;
            openWindows.Add(window);
            WindowsOpened?.Invoke(this, new DockingWindowsEventArgs(new[] { window }));
        }

        internal void Activate(DockingWindow window)
        {
            Open(window);
            if (window.ParentContainer != null)
            {
                window.ParentContainer.SelectedItem = window;
            }

            if (floatingWindows.TryGetValue(window, out var floating))
            {
                floating.Activate();
            }

            if (ActiveWindow == window)
            {
                return;
            }

            var previous = ActiveWindow;
            ActiveWindow = window;
            if (previous != null)
            {
                WindowDeactivated?.Invoke(this, new DockingWindowEventArgs(previous));
            }

            window.Focus();
            WindowActivated?.Invoke(this, new DockingWindowEventArgs(window));
        }

        internal void Close(DockingWindow window)
        {
            if (!window.IsOpen)
            {
                return;
            }

            var windows = new[] { window };
            WindowsClosing?.Invoke(this, new DockingWindowsEventArgs(windows));
            if (ActiveWindow == window)
            {
                ActiveWindow = null;
                WindowDeactivated?.Invoke(this, new DockingWindowEventArgs(window));
            }

            Unplace(window);
            window.IsOpen = false;
            openWindows.Remove(window);
            if (window is DocumentWindow documentWindow)
            {
                // A closed document is done with; the IDE creates a new one when it shows the document again.
                Documents.Remove(documentWindow);
            }

            WindowsClosed?.Invoke(this, new DockingWindowsEventArgs(windows));
        }

        /// <summary>Moves an open window to another place (docked, document tab or floating).</summary>
        internal void SetState(DockingWindow window, DockingWindowState state)
        {
            if (window.IsOpen)
            {
                Unplace(window);
                Place(window, state);
                window.ParentContainer.SelectedItem = window;
            }
            else
            {
                window.State = state;
            }
        }

        internal void OnTabMenuOpening(DockingWindow window)
        {
            var menu = window.ContextMenu;
            menu.Items.Clear();
            menu.Items.Add(MenuItem(SRName.DockingWindowClose, true, window.Close));
            menu.Items.Add(MenuItem(SRName.DockingWindowFloat, window.State != DockingWindowState.Float, () => SetState(window, DockingWindowState.Float)));
            menu.Items.Add(MenuItem(SRName.DockingWindowDock, window is ToolWindow && window.State != DockingWindowState.Docked, () => SetState(window, DockingWindowState.Docked)));
            menu.Items.Add(MenuItem(SRName.DockingWindowDockAsDocument, window.CanBecomeDocument && window.State != DockingWindowState.Document, () => SetState(window, DockingWindowState.Document)));
            MenuOpening?.Invoke(this, new DockingMenuEventArgs(window, menu, DockingMenuKind.TabContextMenu));
        }

        private static MenuItem MenuItem(SRName text, bool enabled, Action click)
        {
            var item = new MenuItem { Header = SR.GetString(text), IsEnabled = enabled };
            item.Click += (s, e) => click();
            return item;
        }

        private void Place(DockingWindow window, DockingWindowState state)
        {
            window.State = state;
            DockingWindowContainerBase container;
            switch (state)
            {
                case DockingWindowState.Document:
                    container = DocumentContainer();
                    break;
                case DockingWindowState.Float:
                    container = new ToolWindowContainer();
                    var floating = new Window { Title = window.Title, Content = container, Width = 400, Height = 300, Owner = Window.GetWindow(this), ShowInTaskbar = false };
                    floating.Closing += (s, e) =>
                    {
                        if (window.IsOpen && floatingWindows.ContainsKey(window))
                        {
                            e.Cancel = true;
                            Close(window);
                        }
                    };
                    floatingWindows[window] = floating;
                    floating.Show();
                    break;
                default:
                    container = ToolContainer();
                    break;
            }

            if (AreNewTabsInsertedBeforeExistingTabs)
            {
                container.Items.Insert(0, window);
            }
            else
            {
                container.Items.Add(window);
            }
        }

        private void Unplace(DockingWindow window)
        {
            window.ParentContainer?.Remove(window);
            if (floatingWindows.TryGetValue(window, out var floating))
            {
                floatingWindows.Remove(window);
                floating.Close();
            }

            if (toolWindowContainer != null && toolWindowContainer.Items.Count == 0)
            {
                toolWindowContainer.Visibility = Visibility.Collapsed;
            }
        }

        private DockingWindowContainerBase DocumentContainer()
        {
            var container = FindMdiContainer(workspace);
            if (container != null)
            {
                return container;
            }

            if (fallbackDocumentContainer == null)
            {
                fallbackDocumentContainer = new TabbedMdiContainer();
                if (workspace == null)
                {
                    Workspace = new Workspace();
                }

                workspace.Content = fallbackDocumentContainer;
            }

            return fallbackDocumentContainer;
        }

        private static TabbedMdiContainer FindMdiContainer(object node)
        {
            if (node is TabbedMdiContainer container)
            {
                return container;
            }

            if (!(node is DependencyObject dependencyObject))
            {
                return null;
            }

            return LogicalTreeHelper.GetChildren(dependencyObject).Cast<object>().Select(FindMdiContainer).FirstOrDefault(c => c != null);
        }

        private DockingWindowContainerBase ToolContainer()
        {
            if (toolWindowContainer == null)
            {
                toolWindowContainer = new ToolWindowContainer { Width = 300, TabStripPlacement = Dock.Bottom };
                SetDock(toolWindowContainer, Dock.Right);
                // A DockPanel gives its last child the rest of the room: the strip goes in front of the workspace.
                Children.Insert(0, toolWindowContainer);
            }

            toolWindowContainer.Visibility = Visibility.Visible;
            return toolWindowContainer;
        }
    }
}
