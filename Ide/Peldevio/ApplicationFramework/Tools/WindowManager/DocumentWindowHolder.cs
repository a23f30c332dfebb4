/*
 * Hosts a set of panes in one docking document tab and connects that tab's lifecycle to pane and
 * visibility events. The constructors build a PaneControl. AddPane registers content in it and
 * sets ContainsPanes. The docking window is created from the main window the first time Show runs,
 * and is then initialised and activated. Activation and visibility changes pass through the
 * project-state checks before PaneShown or VisibleChanged is raised. Closing disposes the docking
 * window, and Unload and Dispose clear the panes. The IDocumentWindow members forward to protected
 * virtual members, which subclasses may override.
 */
using ActiproSoftware.Windows.Controls.Docking;
using Core.Api.Service;
using Core.Component.Engine.Design;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using Peldevio.ApplicationFramework.Interfaces.Events;
using IDesignerWindow = Core.Component.Engine.Design.IDesignerWindow;
using CreateControlCallback = Peldevio.ApplicationFramework.Interfaces.WindowManagement.CreateControlCallback;
using Peldevio.ApplicationFramework.Tools.Event;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.WindowManager
{
    public class DocumentWindowHolder : DockingWindowHolder, IDocumentWindow
    {
        /// <summary>
        /// Holds every pane and becomes the docking window's content in CreateDockingWindow.
        /// Dispose sets it to null, and only CurrentPaneControl and IDocumentWindow.CurrentPane
        /// check for that.
        /// </summary>
        PaneControl paneControl;
        /// <summary>
        /// Backing delegates for the PaneShown and VisibleChanged events, invoked only through
        /// FirePaneShown and FireVisibleChanged.
        /// </summary>
        EventHandler<PaneEventArgs> paneShown;
        EventHandler visibleChanged;
        /// <summary>
        /// Keeps the name while no docking window exists, so a name set before Show is the one
        /// passed to CreateDocumentWindow.
        /// </summary>
        string m_name;
        bool containsPanes = false;

        public DocumentWindowHolder(MainWindow mainWindow, String title, String name)
        {
            m_MainWindow = mainWindow;
            Title = title;
            Name = name;
            paneControl = new PaneControl();
        }

        /// <summary>
        /// Single-content form: hides the pane bar and adds the control as the only pane, with no
        /// image and with the title as both its text and its name.
        /// </summary>
        public DocumentWindowHolder(MainWindow mainWindow,
            string title, string name, FrameworkElement control)
            : this(mainWindow, title, name)
        {
            paneControl.PaneBarVisible = false;
            AddPane(title, null, title, control);
        }

        /// <summary>
        /// Reads from the docking window once it exists. The setter writes both places, so the
        /// value is kept if the window is later disposed and recreated.
        /// </summary>
        public String Name
        {
            get
            {
                if (!IsCreated)
                    return m_name;

                return m_DockingWindow.Name;
            }
            set
            {
                if (IsCreated)
                    m_DockingWindow.Name = value;

                m_name = value;
            }
        }

        /// <summary>
        /// Enabling or disabling the holder only affects the pane bar, not the pane content.
        /// </summary>
        protected override bool Enabled
        {
            get { return paneControl.PaneBarEnabled; }
            set { paneControl.PaneBarEnabled = value; }
        }

        protected virtual bool ContainsPanes
        {
            get
            {
                return containsPanes;
            }
            set
            {
                containsPanes = value;
            }
        }

        protected virtual void AddDataItemUsageCounterToPane(
            FrameworkElement dataItemUsageCounter)
        {
            paneControl.AddDataItemUsageCounterToPane(dataItemUsageCounter);
        }

        protected virtual void AddProjectSizeToolStripLabelToPane(
            FrameworkElement projectSizeToolStripLabelComponent)
        {
            paneControl.AddProjectSizeToolStripLabelToPane(projectSizeToolStripLabelComponent);
        }

        /// <summary>
        /// Both AddPane overloads set ContainsPanes before delegating. Nothing here clears it when
        /// a single pane goes away; only Unload and Dispose reset it.
        /// </summary>
        protected virtual IPane AddPane(string text,
                                        Image image,
                                        String name,
                                        FrameworkElement control)
        {
            ContainsPanes = true;
            return paneControl.AddPane(text, image, name, control);
        }

        protected virtual IPane AddPane(string text,
                                        Image image,
                                        String name,
                                        CreateControlCallback callback)
        {
            ContainsPanes = true;
            return paneControl.AddPane(text, image, name, callback);
        }

        protected virtual bool ShowPane(IPane pane)
        {
            return paneControl.ShowPane(pane.Name);
        }

        /// <summary>
        /// Takes the first pane whose control has exactly this runtime type, so a control of a
        /// derived type does not match. Returns false when no pane matches.
        /// </summary>
        protected virtual bool ShowPane(Type paneControlType)
        {
            IPane pane = paneControl.Panes.FirstOrDefault(a => a.Control.GetType() == paneControlType);
            if (pane == null)
                return false;

            return paneControl.ShowPane(pane.Name);
        }

        /// <summary>
        /// The first call creates and initialises the docking window. Later calls only activate the
        /// existing one.
        /// </summary>
        protected override void Show()
        {
            if (!IsCreated)
            {
                var dockingWindow = CreateDockingWindow();
                InitializeDockingWindow(dockingWindow);
            }

            ActivateDocumentWindow();
        }

        /// <summary>
        /// Reports whether the tab is selected, not WPF visibility, and returns false before the
        /// window exists. A call from another thread is marshalled to the window's dispatcher.
        /// </summary>
        protected override bool Visible
        {
            get
            {
                if (m_DockingWindow != null)
                {
                    if (!m_DockingWindow.Dispatcher.CheckAccess())
                        return m_DockingWindow.Dispatcher.Invoke(() => IsSelected);

                    return m_DockingWindow.IsSelected;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets whether the document window is selected in the docking tabs.
        /// </summary>
        protected virtual bool IsSelected
        {
            get
            {
                return m_DockingWindow.IsSelected;
            }
        }

        /// <summary>
        /// False during application shutdown or when no project is loaded. Activation and
        /// deactivation handling is skipped in either case.
        /// </summary>
        bool ValidProjectState
        {
            get
            {
                if (PeldevioApplication.IsShuttingDown)
                    return false;

                return ServiceContainerCF.GetService<IProjectManager>().Project != null;
            }
        }

        /// <summary>
        /// Gets whether the project is closed or closing.
        /// </summary>
        bool ProjectClosedOrClosing
        {
            get
            {
                if (PeldevioApplication.IsShuttingDown)
                    return true;

                // Treated as closed when no project is loaded. Otherwise the project manager's
                // closing flag decides.
                IProjectManager projectManager = ServiceContainerCF.GetService<IProjectManager>();
                if (projectManager.Project != null)
                    return projectManager.IsProjectClosing;

                return true;
            }
        }

        /// <summary>
        /// Only a change to visible counts. The event is raised only when the tab is selected but
        /// is not the active window.
        /// </summary>
        void OnDockingWindowIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if (IsSelected && !IsActiveWindow)
                    FireVisibleChanged();
            }
        }

        /// <summary>
        /// These two subscriptions are undone in DisposeDockingWindow, so each created window is
        /// subscribed exactly once.
        /// </summary>
        protected override void InitializeDockingWindow(DockingWindow dockingWindow)
        {
            base.InitializeDockingWindow(dockingWindow);

            m_DockingWindow.IsVisibleChanged += OnDockingWindowIsVisibleChanged;
            paneControl.PaneShown += OnPaneControlPaneShown;
        }

        /// <summary>
        /// Does nothing if no window was created. Clearing Content detaches paneControl, so a later
        /// Show can hand it to a freshly created docking window.
        /// </summary>
        protected override void DisposeDockingWindow()
        {
            if (!IsCreated)
                return;

            base.DisposeDockingWindow();

            paneControl.PaneShown -= OnPaneControlPaneShown;
            m_DockingWindow.IsVisibleChanged -= OnDockingWindowIsVisibleChanged;
            m_DockingWindow.Content = null;
            m_DockingWindow = null;
        }

        DocumentWindow CreateDockingWindow()
        {
            var dockingWindow = m_MainWindow.CreateDocumentWindow(
                paneControl, Title, Name);

            // New document tabs are appended after the existing ones rather than inserted in
            // front.
            dockingWindow.DockSite.AreNewTabsInsertedBeforeExistingTabs = false;

            return dockingWindow;
        }

        void ActivateDocumentWindow()
        {
            ActivateDockingWindow();
        }

        protected virtual bool IsCurrentPaneScreenDesigner
        {
            get
            {
                return CurrentPaneControl is IScreenDesignerView;
            }
        }

        /// <summary>
        /// For a designer window this returns the hosted DesignerView rather than the window
        /// itself, which is what IsCurrentPaneScreenDesigner tests. Returns null when there is no
        /// current pane or it has no control.
        /// </summary>
        FrameworkElement CurrentPaneControl
        {
            get
            {
                IPane currentPane = paneControl?.CurrentPane;
                if ((currentPane?.Control) != null)
                {
                    if (currentPane.Control is IDesignerWindow)
                        return (currentPane.Control as IDesignerWindow).DesignerView;

                    return currentPane.Control;
                }

                return null;
            }
        }

        protected virtual IList<IPane> Panes
        {
            get
            {
                return paneControl.Panes;
            }
        }

        /// <summary>
        /// Does nothing if the docking window was never created.
        /// </summary>
        protected override void Close()
        {
            if (!IsCreated)
                return;

            m_DockingWindow.Close();
        }

        protected override void OnDockingWindowClosing()
        {
            // The docking window is torn down before the base closing handler runs.
            DisposeDockingWindow();

            base.OnDockingWindowClosing();
        }

        /// <summary>
        /// Empties the panes but keeps paneControl and any docking window. Dispose, by contrast,
        /// also disposes the window and drops paneControl.
        /// </summary>
        protected override void Unload()
        {
            if (paneControl != null)
                paneControl.ClearPanes();

            ContainsPanes = false;
            base.Unload();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The docking window is disposed first, while paneControl is still set, because
                // DisposeDockingWindow unsubscribes from it.
                DisposeDockingWindow();
                if (paneControl != null)
                {
                    paneControl.ClearPanes();
                    paneControl = null;
                }
                ContainsPanes = false;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns early during shutdown or with no project loaded. Otherwise a wait cursor stays
        /// up across the base activation and the PaneShown raise for the current pane, if there is
        /// one.
        /// </summary>
        protected override void OnDockingWindowActivated()
        {
            if (!ValidProjectState)
                return;
            
            using (var waitCursor = new WaitCursor())
            {
                base.OnDockingWindowActivated();

                IPane pane = paneControl.CurrentPane;
                if (pane != null)
                {
                    FirePaneShown(pane);
                }
            }
        }

        protected override void OnDockingWindowDeactivated()
        {
            // Uses the same project-state check as activation, so base deactivation handling does
            // not run without a loaded project.
            if (!ValidProjectState)
                return;

            base.OnDockingWindowDeactivated();
        }

        //Fired when the active pane changes.
        protected virtual event EventHandler<PaneEventArgs> PaneShown
        {
            add { paneShown += value; }
            remove { paneShown -= value; }
        }

        /// <summary>
        /// A pane switch inside the pane control is re-raised as this holder's PaneShown, with this
        /// holder as sender.
        /// </summary>
        void OnPaneControlPaneShown(object sender, PaneEventArgs e)
        {
            FirePaneShown(e.Pane);
        }

        /// <summary>
        /// Reached both from a pane switch and from window activation, so one pane can be reported
        /// more than once. Nothing is raised during shutdown or when there are no subscribers.
        /// </summary>
        protected virtual void FirePaneShown(IPane pane)
        {
            if (PeldevioApplication.IsShuttingDown || paneShown == null)
                return;

            paneShown(this, new PaneEventArgs(pane));
        }

        protected virtual event EventHandler VisibleChanged
        {
            add { visibleChanged += value; }
            remove { visibleChanged -= value; }
        }

        /// <summary>
        /// Also stays silent while the project is closing or when none is loaded, not only during
        /// application shutdown.
        /// </summary>
        protected virtual void FireVisibleChanged()
        {
            if (PeldevioApplication.IsShuttingDown || ProjectClosedOrClosing)
                return;

            if (visibleChanged == null)
                return;

            visibleChanged(this, new EventArgs());
        }


        #region IDocumentWindow Members

        void IDocumentWindow.AddDataItemUsageCounterToPane(FrameworkElement dataItemUsageCounter)
        {
            this.AddDataItemUsageCounterToPane(dataItemUsageCounter);
        }

        void IDocumentWindow.AddProjectSizeToolStripLabelToPane(FrameworkElement control)
        {
            this.AddProjectSizeToolStripLabelToPane(control);
        }

        IPane IDocumentWindow.AddPane(string text, Image image, String name, FrameworkElement control)
        {
            //Add the form to the DocumentWindow
            return AddPane(text, image, name, control);
        }

        IPane IDocumentWindow.AddPane(string text,
                                      Image image,
                                      String name,
                                      CreateControlCallback callback)
        {
            return AddPane(text, image, name, callback);
        }

        bool IDocumentWindow.ShowPane(IPane pane)
        {
            return ShowPane(pane);
        }

        bool IDocumentWindow.ShowPane(Type paneControlType)
        {
            return ShowPane(paneControlType);
        }

        bool IDocumentWindow.IsCurrentPaneScreenDesigner
        {
            get
            {
                return this.IsCurrentPaneScreenDesigner;
            }
        }

        bool IDocumentWindow.ContainsPanes
        {
            get { return ContainsPanes; }
        }

        event EventHandler<PaneEventArgs> IDocumentWindow.PaneShown
        {
            add { PaneShown += value; }
            remove { PaneShown -= value; }
        }

        IList<IPane> IDocumentWindow.Panes
        {
            get { return Panes; }
        }

        IPane IDocumentWindow.CurrentPane
        {
            get
            {
                // Checked because Dispose sets paneControl to null, and callers may still query
                // the current pane afterwards.
                if (paneControl == null)
                    return null;
                return paneControl.CurrentPane;
            }
        }

        /// <summary>
        /// Exposes the tab-selection meaning of Visible, not the element's on-screen visibility.
        /// </summary>
        bool IDocumentWindow.IsVisible
        {
            get { return Visible; }
        }

        String IDocumentWindow.Name
        {
            get { return Name; }
            set { Name = value; }
        }

        event EventHandler IDocumentWindow.VisibleChanged
        {
            add { VisibleChanged += value; }
            remove { VisibleChanged -= value; }
        }

        #endregion
    }
}
