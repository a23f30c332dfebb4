/*
 * Sets up an IDE tool that, only when its navigation feature is activated, builds two tool
 * windows: the navigation manager view and a navigation overview, each a WinForms control hosted
 * in WPF through a WindowsFormsHost. The two content factories share m_navigationManagerView and
 * m_navigationOverview, and whichever runs second links the overview to the manager's Model and
 * View. Window events then keep the overview's visibility tied to the manager window, make this
 * tool's own selection service the global active one, and refresh the view. The constructor allows
 * one instance per process, reachable through Instance.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Core.Component.Engine.Design;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using IWindow = Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindow;
using IPeldevioDesignerEventService = Core.Component.Engine.Design.IPeldevioDesignerEventService;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.NavigationManager.Features;
using Peldevio.ApplicationFramework.Tools.NavigationManager.Properties;

namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{
    /// <summary>
    /// Plugin for the NavigationManager.
    /// </summary>
    [Export(typeof (ITool))]
    public partial class NavigationManagerTool : ToolBaseIde
    {
        /// <summary>
        /// Read only in Init, through Value, to decide whether the tool builds any UI at all.
        /// </summary>
        private readonly ILazy<IFeatureSecurityServiceIde> m_featureSecurityServiceIde;

        /// <summary>
        /// Stays null until the manager window's content factory runs, so every handler that uses
        /// it checks for null first.
        /// </summary>
        private NavigationManagerView m_navigationManagerView;

        //NavigationManagerWindow view of both source and target graphs
        private IToolWindow m_navigationManagerWindow;

        //the toolwindow that contains the NavigationManagerNavigationOverviewWindow
        private IToolWindow m_navigationOverviewToolWindow;

        //NavigationManagerNavigationOverviewWindow view of the target graph
        private NavigationOverview m_navigationOverview;

        //The button to activate the select tool
        private ToolStripButton m_uiButtonSelectTool;

        //The button to activate the link tool
        private ToolStripButton m_uiButtonShowLinkTool;

        //The button to show or hide the NavigationOverview
        private ToolStripButton m_uiButtonShowNavigationOverview;

        /// <summary>
        /// Its Checked state mirrors the view's AutoLayout. CheckOnClick flips Checked before the
        /// Click handler runs, so UiButtonToggleAutoLayout reads the new state.
        /// </summary>
        private ToolStripButton m_uiButtonToggleAutoLayout;
        /// <summary>
        /// Set once by the constructor and never cleared here, so any later construction in the
        /// same process throws.
        /// </summary>
        private static NavigationManagerTool m_instance;

        /// <summary>
        /// Created on first use by SelectionService and reused after that, so the same service
        /// becomes the active selection every time the manager window opens or is activated.
        /// </summary>
        private ISelectionService m_selectionService;
        /// <summary>
        /// Filled lazily by DesignerEventService. It stays null if the registered service is not an
        /// IPeldevioDesignerEventService, and in that case the lookup is repeated on each access.
        /// </summary>
        private IPeldevioDesignerEventService m_designerEventService;

        /// <summary>
        /// Default constructor 
        /// </summary>
        public NavigationManagerTool() : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        /// <summary>
        /// Lets the feature-security service be supplied from outside. The parameterless
        /// constructor fetches it lazily from ServiceContainerCF.
        /// </summary>
        public NavigationManagerTool(ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde)
        {
            m_featureSecurityServiceIde = featureSecurityServiceIde;
            // Starts as true, so the overview appears the first time the manager window opens,
            // before any visibility has been stored.
            m_isNavigationOverviewWindowVisible = true;
            // The check runs after the fields are assigned, but the exception leaves m_instance
            // pointing at the first instance.
            if (m_instance != null)
            {
                throw new ArgumentException("There is more than one instance of this class!");
            }
            m_instance = this;
        }

        /// <summary>
        /// Returns null until the first instance is constructed.
        /// </summary>
        internal static NavigationManagerTool Instance
        {
            get
            {
                return m_instance;
            }
        }

        /// <summary>
        /// Registers the FeatureAccess
        /// </summary>
        protected override void RegisterFeatureAccess()
        {
            // Keeps the base registrations and adds NavigationManagerFeature, the feature that
            // Init later asks about through IsActivated.
            base.RegisterFeatureAccess();
            RegisterFeatureAccess(new NavigationManagerFeature(true));
        }

        protected override void Init()
        {
            base.Init();
            Name = "NavigationManagerExtension";

            // If the feature is not activated, nothing is created. All window, view and button
            // fields stay null, and no window or project events are subscribed.
            if (((IFeatureSecurityService)m_featureSecurityServiceIde.Value).IsActivated<NavigationManagerFeature>())
            {
                // Must run before InitializeNavigationManager, because that method subscribes to
                // m_navigationOverviewToolWindow.Opened and would dereference null otherwise.
                InitializeNavigationOverview();

                // Initialize the tool buttons.
                m_uiButtonSelectTool = new ToolStripButton(TextsIde.NavigationManagerToolSelectTool, Properties.Resources.data, UiButtonSelectToolClick);
                m_uiButtonShowLinkTool = new ToolStripButton(TextsIde.NavigationManagerToolLinkTool, Properties.Resources.data_1, UiButtonShowLinkToolClick);
                m_uiButtonShowNavigationOverview = new ToolStripButton(TextsIde.NavigationManagerToolNavigationOverview, Properties.Resources.data_2, UiButtonOpenNavigationOverviewWindow);
                m_uiButtonToggleAutoLayout = new ToolStripButton(TextsIde.NavigationManagerToolAutoLayout, Properties.Resources.data_3, UiButtonToggleAutoLayout);

                // Select and link tool buttons act as an exclusive pair, and the select tool
                // starts checked.
                m_uiButtonSelectTool.CheckState = CheckState.Checked;

                m_uiButtonSelectTool.DisplayStyle = ToolStripItemDisplayStyle.Image;
                m_uiButtonShowLinkTool.DisplayStyle = ToolStripItemDisplayStyle.Image;
                m_uiButtonToggleAutoLayout.DisplayStyle = ToolStripItemDisplayStyle.Image;
                // Starts checked to match the AutoLayout = true that the view factory sets.
                m_uiButtonToggleAutoLayout.CheckOnClick = true;
                m_uiButtonToggleAutoLayout.Checked = true;
                m_uiButtonShowNavigationOverview.DisplayStyle = ToolStripItemDisplayStyle.Image;

                // Pixels of this colour in the button images are drawn as transparent.
                m_uiButtonSelectTool.ImageTransparentColor = Color.Magenta;
                m_uiButtonShowLinkTool.ImageTransparentColor = Color.Magenta;
                m_uiButtonToggleAutoLayout.ImageTransparentColor = Color.Magenta;
                m_uiButtonShowNavigationOverview.ImageTransparentColor = Color.Magenta;

                InitializeNavigationManager();
                // When a project closes, the manager window closes and the overview hides.
                Core.Api.Service.ServiceContainerCF.GetService<IProjectManager>().ProjectClosed += ActiveProjectTopLevelListNode_ProjectClosed;
            }
        }

        protected override void Stop()
        {
            // The overview control is null if its window never built its content.
            if (m_navigationOverview != null)
            {
                m_navigationOverview.Hide();
            }

            base.Stop();
        }

        /// <summary>
        /// Registers events that detect, when the active project was changed.
        /// </summary>
        internal void RegisterProjectObserver()
        {
            // The safe lookup can return null. Without the finder the observer is simply not
            // registered.
            IProjectItemFinder projectItemFinder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
            if (projectItemFinder == null)
            {
                return;
            }
            // The project tree is looked up under the item name "Project". The as cast yields null
            // if the item is not an IProjectTreeItem.
            var projectTree = projectItemFinder.GetProjectItem("Project") as IProjectTreeItem;
            if (projectTree != null)
            {
                projectTree.ItemChanged += ProjectTree_ItemChanged;
            }
        }

        /// <summary>
        /// Unregisters events that detect, when the active project was changed.
        /// </summary>
        internal void UnregisterProjectObserver()
        {
            // Mirrors RegisterProjectObserver. Removing a handler that was never added has no
            // effect in C#, so calling this first is harmless.
            IProjectItemFinder projectItemFinder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
            if (projectItemFinder == null)
            {
                return;
            }
            var projectTree = projectItemFinder.GetProjectItem("Project") as IProjectTreeItem;
            if (projectTree != null)
            {
                projectTree.ItemChanged -= ProjectTree_ItemChanged;
            }
        }

        /// <summary>
        /// Initializes our toolwindow for the NavigationOverview of the active view. 
        /// The window is implemented as a child of the windows form DynamicToolWindow.
        /// </summary>
        private void InitializeNavigationOverview()
        {
            // Content factory passed to CreateToolWindow. Each call builds a new
            // NavigationOverview and replaces the field, so the field always refers to the most
            // recently created control.
            Func<FrameworkElement> navigationPartState = () =>
                                                             {
                                                                 m_navigationOverview = new NavigationOverview();
                                                                 var wrapper = new WindowsFormsHost { Child = m_navigationOverview };
                                                                 // Links to the manager only if that view already
                                                                 // exists. Otherwise the manager factory makes the
                                                                 // link when it runs later.
                                                                 if (m_navigationManagerView != null)
                                                                 {
                                                                     m_navigationOverview.Model = m_navigationManagerView.Model;
                                                                     m_navigationOverview.View = m_navigationManagerView.View;
                                                                 }
                                                                 return wrapper;
                                                             };

            m_navigationOverviewToolWindow =
                GetService<IWindowServiceIde>().CreateToolWindow(
                    navigationPartState, 
                    "NavigationOverviewToolWindow",
                    TextsIde.NavigationOverview, 
                    new System.Uri("pack://application:,,,/ApplicationFramework;component/Resources/Images/Note32.png").ToString(), 
                    false);
        }

        /// <summary>
        /// Initializes our toolwindow for the Navigation of boths view. 
        /// The window is implemented as a child of the windows form DynamicToolWindow.
        /// </summary>
        private void InitializeNavigationManager()
        {
            // Content factory for the manager window. It creates the view with the same AutoLayout
            // and BackColor defaults that OnOpened reapplies.
            Func<FrameworkElement> navigationManagerState = () =>
                                                                {
                                                                    m_navigationManagerView = new NavigationManagerView
                                                                                                  {
                                                                                                      AutoLayout = true,
                                                                                                      BackColor = Color.LightGray
                                                                                                  };
                                                                    var wrapper = new WindowsFormsHost { Child = m_navigationManagerView };
                                                                    // Covers the opposite order: the overview was built
                                                                    // first, so it is pointed at the new view's Model
                                                                    // and View here.
                                                                    if(m_navigationOverview!=null)
                                                                    {
                                                                        m_navigationOverview.Model = m_navigationManagerView.Model;
                                                                        m_navigationOverview.View = m_navigationManagerView.View;
                                                                    }

                                                                    return wrapper;
                                                                };

            m_navigationManagerWindow =
                GetService<IWindowServiceIde>().CreateToolWindow(
                    navigationManagerState, 
                    "NavigationManagerToolWindow",
                    TextsIde.NavigationManager, 
                    new System.Uri("pack://application:,,,/ApplicationFramework;component/Resources/Images/InternalLink32.png").ToString(),
                    false);

            ((IWindow) m_navigationManagerWindow).Opened += OnOpened;
            ((IWindow) m_navigationManagerWindow).Closed += OnClosed;
            ((IWindow) m_navigationManagerWindow).Activated += OnActivated;
            ((IWindow) m_navigationManagerWindow).Deactivated += OnDeactivated;
            ((IWindow) m_navigationOverviewToolWindow).Opened += OnNavigationOverviewWindowOpened;
        }

        /// <summary>
        /// Refreshes the manager view when the overview opens. The overview shares that view's
        /// Model and View.
        /// </summary>
        private void OnNavigationOverviewWindowOpened(object sender, EventArgs e)
        {
            if (m_navigationManagerView != null)
            {
                m_navigationManagerView.UpdateView();
            }
        }

        /// <summary>
        /// Passes false so that closing the project does not overwrite the visibility already
        /// stored for the overview.
        /// </summary>
        private void ActiveProjectTopLevelListNode_ProjectClosed(object sender, EventArgs e)
        {
            if (m_navigationManagerWindow != null)
            {
                ((IWindow) m_navigationManagerWindow).Close();
            }
            HideNavigationOverview(false);
        }

        /// <summary>
        /// Hide the NavigationOverview view.
        /// </summary>
        /// <param name="storeVisibility">If true, store the visibility before hiding.</param>
        private void HideNavigationOverview(bool storeVisibility)
        {
            // The window is null when the feature is not activated, and then nothing is hidden or
            // stored.
            if (m_navigationOverviewToolWindow != null)
            {
                if (storeVisibility)
                {
                    // The state is captured before Hide, which lets ShowNavigationOverviewWindow
                    // restore it. Example: a visible overview stores true and is hidden, then
                    // shown again when the manager reopens. If the user had already closed it,
                    // false is stored and it stays hidden.
                    m_isNavigationOverviewWindowVisible = ((IWindow)m_navigationOverviewToolWindow).Visible;
                }
                ((IWindow)m_navigationOverviewToolWindow).Hide();
            }
        }

        //Stores whether the NavigationOverview was visible before it was hided.
        private bool m_isNavigationOverviewWindowVisible;

        /// <summary>
        /// Shows the NavigationOverview window, if it was visible before the NavigationManager was hided.
        /// </summary>
        private void ShowNavigationOverviewWindow()
        {
            // Shows the window only when the stored flag is true, the window exists and it is not
            // already visible.
            if (m_isNavigationOverviewWindowVisible)
            {
                if (m_navigationOverviewToolWindow == null || ((IWindow)m_navigationOverviewToolWindow).Visible)
                {
                    return;
                }
                ((IWindow)m_navigationOverviewToolWindow).Show();
            }
        }

        /// <summary>
        /// Runs on both open and activation. It clears the active designer, then installs this
        /// tool's own selection service as the global active one, then refreshes the view so it
        /// reflects the current state.
        /// </summary>
        private void SetActiveSelectionServiceAndUpdate()
        {
            if (DesignerEventService != null)
            {
                // Clearing the designer first means no designer keeps its selection active while
                // the navigation manager has focus.
                DesignerEventService.SetActiveDesigner(null);
            }
            if (ActiveSelectionService != null)
            {
                ActiveSelectionService.ActiveSelectionService = SelectionService;
            }

            if (m_navigationManagerView != null)
            {
                m_navigationManagerView.UpdateView();
            }
        }

        /// <summary>
        /// Update the model of the NavigationManager.
        /// </summary>
        protected void OnOpened(object sender, EventArgs e)
        {
            if (m_navigationManagerView != null)
            {
                // Reapplies the factory's defaults every time the window opens, then restores the
                // overview and takes over selection.
                m_navigationManagerView.AutoLayout = true;
                m_navigationManagerView.BackColor = Color.LightGray;
            }
            ShowNavigationOverviewWindow();
            SetActiveSelectionServiceAndUpdate();
        }

        /// <summary>
        /// Hide the NavigationManager.
        /// </summary>
        protected void OnClosed(object sender, EventArgs e)
        {
            // After closing, project tree changes no longer trigger updates. The overview's
            // visibility is stored before it is hidden so the next open can restore it.
            UnregisterProjectObserver();
            HideNavigationOverview(true);
        }

        /// <summary>
        /// Update the model of the NavigationManager.
        /// </summary>
        private void OnActivated(object sender, EventArgs e)
        {
            // Each activation re-establishes the tool's selection service and refreshes the view.
            SetActiveSelectionServiceAndUpdate();
        }

        /// <summary>
        /// Hide the NavigationOverview when the NavigationManager is deactivated.
        /// </summary>
        private void OnDeactivated(object sender, EventArgs e)
        {
            // Hides only when the manager window has been created. The current visibility is
            // stored so reactivation through OnOpened can restore it.
            if (((IWindow) m_navigationManagerWindow).IsCreated)
            {
                HideNavigationOverview(true);
            }
        }

        /// <summary>
        /// Update the NavigationManager view when the project tree has changed.
        /// </summary>
        private void ProjectTree_ItemChanged(object sender, EventArgs e)
        {
            // Updates only while the manager window is the active window and its view exists, so
            // background tree changes cause no redraw.
            if ((((IWindow) m_navigationManagerWindow).IsActiveWindow) && (!(m_navigationManagerView == null)))
            {
                m_navigationManagerView.UpdateView();
            }
        }

        private void UiButtonOpenNavigationOverviewWindow(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Activate the SelectTool.
        /// </summary>
        private void UiButtonSelectToolClick(object sender, EventArgs e)
        {
            // Switches the view to the select tool and flips the button pair so that only the
            // select button is shown checked.
            if (m_navigationManagerView != null)
            {
                m_navigationManagerView.ActivateSelectTool();
            }
            m_uiButtonSelectTool.CheckState = CheckState.Checked;
            m_uiButtonShowLinkTool.CheckState = CheckState.Unchecked;
        }

        /// <summary>
        /// Activate the LinkTool.
        /// </summary>
        private void UiButtonShowLinkToolClick(object sender, EventArgs e)
        {
            // Counterpart of UiButtonSelectToolClick: activates the link tool and unchecks the
            // select button.
            if (m_navigationManagerView != null)
            {
                m_navigationManagerView.ActivateLinkTool();
            }
            m_uiButtonShowLinkTool.CheckState = CheckState.Checked;
            m_uiButtonSelectTool.CheckState = CheckState.Unchecked;
        }

        /// <summary>
        /// Toggle automatic layout on/off.
        /// </summary>
        private void UiButtonToggleAutoLayout(object sender, EventArgs e)
        {
            if (m_navigationManagerView != null)
            {
                // Copies the button's Checked state, already toggled by CheckOnClick, straight
                // into the view.
                m_navigationManagerView.AutoLayout = m_uiButtonToggleAutoLayout.Checked;
            }
        }

        private IGlobalSelectionService ActiveSelectionService
        {
            // Looked up again on every access and not cached, unlike SelectionService and
            // DesignerEventService.
            get { return ServiceContainerCF.GetService<IGlobalSelectionService>(); }
        }

        private ISelectionService SelectionService
        {
            get
            {
                // Created once from the global service, so ActiveSelectionService must resolve the
                // first time this property is read.
                if (m_selectionService == null)
                {
                    m_selectionService = ActiveSelectionService.CreateSelectionService();
                }
                return m_selectionService;
            }
        }

        public IPeldevioDesignerEventService DesignerEventService
        {
            get
            {
                // Only a non-null result is cached, so a failed lookup or failed cast is retried
                // on the next access.
                if (m_designerEventService == null)
                {
                    m_designerEventService = ServiceContainerCF.GetServiceSafe<IDesignerEventService>() as IPeldevioDesignerEventService;
                }
                return m_designerEventService;
            }
        }
    }
}
