using log4net;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Service;
using Syncfusion.Windows.Forms.Diagram;
using View = Syncfusion.Windows.Forms.Diagram.View;

namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{
    public class NavigationManagerView : UserControl
    {
	    private static readonly ILog Log = LogManager.GetLogger(typeof (NavigationManagerView));
	    private LineTool _linkTool;
	    private SelectTool _selectTool;
	    private Tool _activeTool;

	    private readonly NavigationModel _navigationModel;

	    private ISymbol _selectedSymbol;
	    private bool _autoLayout;

        private IScreenSymbol _pickedScreen;
	    private bool _linkDragging;
        private bool _isUpdating;

        private IMessageBoxServiceIde _mbs;

        private IContainer components;
        private Syncfusion.Windows.Forms.Diagram.Controls.Diagram diagram;
        private ContextMenuStrip mnuSymbol;
        private ToolStripMenuItem mnuEdit;
        private ToolStripMenuItem mnuRemove;
        private ToolStripMenuItem mnuView;
        private ToolStripMenuItem mniVisibility;
        private ToolStripMenuItem mniAutoLayout;
        private ToolStripMenuItem mnuLinkShape;
        private ToolStripMenuItem _mniLinkShapeLine;
        private ToolStripMenuItem _mniLinkShapeOrthogonal;

        public NavigationManagerView()
        {
            InitializeComponent();
            
            diagram.Controller.ToolActivate += OnDiagramToolActivate;
            diagram.Controller.ToolDeactivate += OnDiagramToolDeactivate;

            // Create our singleton navigation model here
            _navigationModel = new NavigationModel(diagram.Model);
            // The line shape is the default; the matching menu item is checked by hand to keep the
            // two in step.
            _navigationModel.LinkShape = Link.Shapes.Line;
            _mniLinkShapeLine.Checked = true;

            SetTreeLayoutManager();

            // Create link tool
            CreateLinkTool();
            
			// Hooking F1 Help. We do not want pressing F1 to hit DiagramControl.
			HelpRequested += OnHelpRequested;
        }

		public bool AutoLayout
		{
			get
			{
				return _autoLayout;
			}
			// Turning auto layout on lays the diagram out at once; turning it off leaves the
			// current positions.
			set
			{
				_autoLayout = value;

				if (_autoLayout)
				{
					UpdateLayout();
				}
			}
		}
        
        public Model Model
		{
			get { return diagram.Model; }
		}

	    /// <summary>
	    /// Returns the view of the diagram.
	    /// </summary>
        public View View
		{
			get { return diagram.View; }
		}

	    /// <summary>
	    /// Resolved on first use and cached once a service is found. While none is available, each
	    /// access looks it up again.
	    /// </summary>
	    private IMessageBoxServiceIde Mbs => _mbs ?? (_mbs = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>());
		
	    /// <summary>
        /// Rebuilds the diagram from the navigation model and updates the layout.
        /// </summary>
        public void UpdateView()
        {
            // While the flag is set, clearing the diagram neither asks for confirmation nor runs a
            // layout per removed node. A single layout runs once the clear is done.
            _isUpdating = true;

            ExecuteClearView();
            UpdateLayout();

            _isUpdating = false;
        }

        /// <summary>
        /// Makes our tool active.
        /// </summary>
        public void ActivateSelectTool()
		{
			_activeTool = _selectTool;
            diagram.Controller.ActivateTool(_selectTool);
        }

        /// <summary>
        /// Calls the assigned controller will make our line tool active.
        /// </summary>
        public void ActivateLinkTool()
		{
			_activeTool = _linkTool;
            diagram.Controller.ActivateTool(_linkTool);
        }

		/// <summary>
		/// Called when [click edit menu].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnClickEditMenu(object sender, EventArgs e)
        {
            ShowSymbolInEditor();
        }

		/// <summary>
		/// Called when [layout updated].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnLayoutUpdated(object sender, EventArgs e)
		{
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Called when [click remove menu].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnClickRemoveMenu(object sender, EventArgs e)
        {
            INode node = SelectedSymbol as INode;
			// The last remaining child is never removed. The removal goes through the
			// children-changing handler, which asks for confirmation and may cancel it.
			if (node != null && diagram.Model.ChildCount > 1)
            {
                int indexOf = diagram.Model.GetChildIndex(node);
                diagram.Model.RemoveChild(indexOf);
            }
        }

        /// <summary>
        /// Called when [diagram control mouse down]
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> MouseEventArgs instance containing the event data.</param>
		private void OnDiagramControlMouseDown(object sender, MouseEventArgs e)
        {
            // Mouse down replaces the selection with at most the topmost node under the cursor,
            // keeping the diagram selection and the selected symbol in step.
            NodeCollection nodes = new NodeCollection();

            diagram.SelectionList.Clear();

            if (diagram.View.GetNodesAtPoint(nodes, e.Location) > 0)
            {
                SelectedSymbol = nodes[0] as ISymbol;
                diagram.SelectionList.Add(nodes[0]);
            }
            else
            {
				// Didn't hit any symbols
                SelectedSymbol = null;
            }

            // Marks the start of a drag for the link factory. It is cleared on mouse up or when
            // the factory uses it.
            if (_activeTool == _linkTool &&
                e.Button == MouseButtons.Left)
            {
                _linkDragging = true;
            }

            if (e.Button == MouseButtons.Right)
            {
                ExecuteContextMenu(e.Location);
            }
		}

		/// <summary>
		/// Called when [diagram control mouse up].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnDiagramControlMouseUp(object sender, MouseEventArgs e)
        {
            _linkDragging = false;
        }

	    private void OnDiagramToolActivate(object sender, DiagramController.ToolEventArgs e)
	    {
			// Editing the vertices of a link is not kept as a mode; the view switches back to the
			// link tool at once.
			if (e.Tool is VertexEditTool)
			{
				ActivateLinkTool();
			}
	    }

	    private void OnDiagramToolDeactivate(object sender, DiagramController.ToolEventArgs e)
	    {
		    // Deactivating the link tool while it is the chosen tool turns it straight back on, so
		    // the view stays in link drawing mode after each line.
		    if (_activeTool == _linkTool && e.Tool == _linkTool)
		    {
			    ActivateLinkTool();
			    return;
		    }

		    if (_activeTool is LineTool)
		    {
				// Return to the link tool when another tool than a line tool is deactivated.
			    if (!(e.Tool is LineTool))
			    {
					ActivateLinkTool();
			    }
		    }
	    }

	    private void OnDiagramNodeDoubleClick(object sender, NodeMouseEventArgs e)
	    {
		    // Cancels any line in progress first, so the double click does not also start a link.
		    _activeTool.UserAbort();
		    ShowSymbolInEditor();
	    }

		/// <summary>
		/// Asks for confirmation and updates the navigation model before a screen or a link is removed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="NodeCollectionEventArgs"/> instance containing the event data.</param>
		private void OnDiagramChildrenChanging(object sender, NodeCollectionEventArgs e)
		{
			if (e.ChangeType != CollectionExChangeType.Removed)
			{
				return;
			}

			// Currently we do not support deleting multiple items.
			if (diagram.SelectionList.Count > 1)
			{
				Mbs.Show(TextsIde.DeletingMultipleItemsIsNotSupported);
				e.Cancel = true;
				return;
			}

			// Screen is deleted
			var symbol = e.Node as IScreenSymbol;
			if (symbol != null)
			{
				if (Mbs.Show(TextsIde.AreYouSureYouWantToDeleteThisScreen, string.Format(TextsIde.DeletingSymbolName, symbol.Name), PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.No) == PeldevioDialogResult.No)
				{
					e.Cancel = true;
					return;
				}

				// Removing the links sets the updating flag, so each link removal re-enters this
				// handler without asking again. The same flag keeps the completion handler from
				// running a layout for every link.
				RemoveLinksToScreen(symbol);

				_navigationModel.RemoveScreen(symbol.Name);
			}

			// Link between two screens been deleted
			var linkSymbol = e.Node as ILinkSymbol;
			// Links that are not connected at both ends are left out of the navigation model
			// update.
			if (linkSymbol == null || linkSymbol.SourceSymbol == null || linkSymbol.TargetSymbol == null)
			{
				return;
			}

			// Links removed together with a screen are removed without asking.
			if (!_isUpdating)
			{
				if (
					Mbs.Show(TextsIde.SureYouWantToDeleteTheLinkBetweenTheTwoScreens,
						string.Format(TextsIde.DeletingSymbolName, linkSymbol.Name), PeldevioMessageBoxButtons.YesNo,
						PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.No) == PeldevioDialogResult.No)
				{
					e.Cancel = true;
					return;
				}
			}

			// The model is updated before the link is disconnected, while both end symbols can
			// still be read from it.
			_navigationModel.RemoveLink(linkSymbol.SourceSymbol, linkSymbol.TargetSymbol);
			linkSymbol.Disconnect();
		}

		/// <summary>
		/// Updates the layout when a symbol has been inserted or removed.
		/// </summary>
		private void OnDiagramChildrenChangeComplete(object sender, NodeCollectionEventArgs e)
		{
			if (_isUpdating)
			{
				return;
			}

			// Inserts and removals of nodes other than symbols do not trigger a layout.
			var symbol = e.Node as ISymbol;
			if (symbol == null)
			{
				return;
			}

			CollectionExChangeType changeType = e.ChangeType;
			if (changeType == CollectionExChangeType.Inserted ||
				changeType == CollectionExChangeType.Removed)
			{
				UpdateLayout();
			}
		}

		/// <summary>
		/// Keeps the navigation model in line when the end of a link is moved to another screen.
		/// </summary>
		private void OnDiagramConnectionsChanging(object sender, ConnectionCollectionEventArgs e)
        {
            CollectionExChangeType changeType = e.ChangeType;
            switch (changeType)
            {
                // When a link is connected again we need to set our model appropriatly.
                case CollectionExChangeType.Inserted:
                {
                    if (e.Connection.SourcePort.Container is ILinkSymbol linkSymbol)
                    {
                        IScreenSymbol sourceSymbol = linkSymbol.SourceSymbol;
                        IScreenSymbol targetSymbol = linkSymbol.TargetSymbol;

                        // A head port means the target end was moved, so the remembered screen is
                        // the old target. Otherwise the source end moved, and the remembered
                        // screen is the old source.
                        if (e.Connection.SourcePort is LinkHeadPort)
                        {
                            _navigationModel.MoveTargetLink(sourceSymbol, _pickedScreen, targetSymbol);
                        }
                        else
                        {
                            _navigationModel.MoveSourceLink(_pickedScreen, sourceSymbol, targetSymbol);
                        }
                    }
                    break;
                }

                // Remember the screen a link is disconnected from
                case CollectionExChangeType.Removed:
                {
                    // A link end is disconnected before it is connected again. The screen it left
                    // is remembered here and read by the Inserted case, so that order must hold.
                    // The target side is tried first, with the source side as the fallback.
                    _pickedScreen = e.Connection.TargetPort.Container as IScreenSymbol;
                    if (_pickedScreen == null)
                    {
                        _pickedScreen = e.Connection.SourcePort.Container as IScreenSymbol;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Updates the layout when a link has been connected.
        /// </summary>
        private void OnDiagramConnectionsChangeComplete(object sender, ConnectionCollectionEventArgs e)
        {
            if (e.ChangeType != CollectionExChangeType.Inserted)
            {
                return;
            }

            // Only reconnected links trigger a layout; other connections do not.
            if (e.Connection.SourcePort.Container is ILinkSymbol)
            {
                UpdateLayout();
            }
        }

		/// <summary>
		/// Called when [auto layout click].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnAutoLayoutClick(object sender, EventArgs e)
        {
            if (!mniAutoLayout.Checked)
            {
                mniAutoLayout.Checked = true;
            }
            else
            {
                mniAutoLayout.Checked = false;
            }

            SetLinksVisibility(mniAutoLayout.Checked, mniVisibility.Checked);
        }

		/// <summary>
		/// Called when [visibilty click].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnVisibiltyClick(object sender, EventArgs e)
        {
            if (!mniVisibility.Checked)
            {
                mniVisibility.Checked = true;
            }
            else
            {
                mniVisibility.Checked = false;
            }

            SetLinksVisibility(mniAutoLayout.Checked, mniVisibility.Checked);
        }

        /// <summary>
        /// Called when [link shape item click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnLinkShapeItemClick(object sender, EventArgs e)
        {
            // Clicking the item that is already checked changes nothing, but all links still get
            // the current shape reapplied.
            if (sender == _mniLinkShapeLine && !_mniLinkShapeLine.Checked)
            {
                _mniLinkShapeLine.Checked = true;
                _mniLinkShapeOrthogonal.Checked = false;
                _navigationModel.LinkShape = Link.Shapes.Line;
            }
            else if (sender == _mniLinkShapeOrthogonal && !_mniLinkShapeOrthogonal.Checked)
            {
                _mniLinkShapeLine.Checked = false;
                _mniLinkShapeOrthogonal.Checked = true;
                _navigationModel.LinkShape = Link.Shapes.OrthogonalLine;
            }

            UpdateAllLinkSymbols();
        }

        private void RemoveLinksToScreen(IScreenSymbol screen)
        {
            // This sets the flag back to false on exit, whatever it was before the call.
            _isUpdating = true;

            ILinkSymbol[] symbols = screen.Links;
            int index = 0;

            // Iterates over the array taken from the screen before any removal, so removing
            // children does not change what is visited. Links that are no longer children (index
            // below zero) are skipped.
            while (index < symbols.Length)
            {
                ILinkSymbol symbol = symbols[index];
                int nodeIndex = diagram.Model.GetChildIndex((INode)symbol);

                if (nodeIndex >= 0)
                {
                    diagram.Model.RemoveChild(nodeIndex);
                }

                index++;
            }

            _isUpdating = false;
        }

        /// <summary>
        /// Shows links pointing to a screen on a higher level and links between screens on the same level.
        /// </summary>
        private void SetLinksVisibility(bool showUpwardLinks, bool showSameLevelLinks)
        {
            foreach (ISymbol element in diagram.Model.Nodes)
            {
                var link = element as ILinkSymbol;
                // Links without a source or target are skipped and keep their current visibility.
                if (link == null || link.SourceSymbol == null || link.TargetSymbol == null)
                {
                    continue;
                }

                // Depth grows downward. A link to a deeper screen is always shown, a link to a
                // shallower screen follows the first flag, and a link between screens of equal
                // depth follows the second flag.
                if (link.TargetSymbol.Depth > link.SourceSymbol.Depth)
                {
                    link.Visible = true;
                }
                else if (link.TargetSymbol.Depth < link.SourceSymbol.Depth)
                {
                    link.Visible = showUpwardLinks;
                }
                else
                {
                    link.Visible = showSameLevelLinks;
                }
            }
        }

	    private ISymbol SelectedSymbol
	    {
		    get
		    {
			    return _selectedSymbol;
		    }
		    set
		    {
			    if (_selectedSymbol != null)
			    {
				    _selectedSymbol.Selected = false;
			    }

			    _selectedSymbol = value;

			    if (_selectedSymbol != null)
			    {
				    _selectedSymbol.Selected = true;
			    }
		    }
	    }

	    private void SetTreeLayoutManager()
        {
            TreeLayoutManager treeLayoutManager = null;

            // The model takes the control's size at the time of construction. Later resizing does
            // not change it here.
            diagram.Model.Width = Width;

            treeLayoutManager = new TreeLayoutManager(diagram.Model,
                                                      TreeOrientationType.TopToBottom,
                                                      ScreenSymbol.ShapeWidth,
                                                      ScreenSymbol.ShapeHeight,
                                                      ScreenSymbol.ShapeHeight);
            
            // Cannot have the height to 0. This will cause a crash.
            diagram.Model.Height = Height;
            
            diagram.LayoutManager = treeLayoutManager;
            treeLayoutManager.LayoutUpdated += OnLayoutUpdated;

            // Runs before auto layout has been turned on, so at this point only visibility and
            // refresh take effect.
            UpdateLayout();
        }

        private void CreateLinkTool()
        {
            _linkTool = (LineTool)diagram.Controller.GetTool("LineTool");
            _selectTool = (SelectTool)diagram.Controller.GetTool("SelectTool");
            // All lines drawn with the link tool go through the link factory below.
            _linkTool.ShapeFactory = new ShapeFactory(CreateLink);

            ActivateLinkTool();
        }

        /// <summary>
        /// Adds a link to the navigation model between the screens at the start and end of the drawn line.
        /// The line itself is never created by the tool.
        /// </summary>
        private Line CreateLink(PointF[] points)
        {
            // The tool never creates a diagram line itself; it only records the link in the
            // navigation model and always returns null. This guard makes sure a link is added at
            // most once per left-button press made while the link tool is active.
            if (!_linkDragging)
            {
                return null;
            }

            // Cleared before any hit testing so that an early return (no source screen) still
            // consumes the press.
            _linkDragging = false;

            NodeCollection nodes = new NodeCollection();
            // The points are cut to whole numbers, converted from world to view coordinates, then
            // rounded for hit testing. For example, (120.7, 45.2) becomes (120, 45) before the
            // conversion.
            PointF startPoint = new PointF((int)points[0].X, (int)points[0].Y);
            PointF endPoint = new PointF((int)points[1].X, (int)points[1].Y);
            startPoint = diagram.View.WorldToView(startPoint);
            endPoint = diagram.View.WorldToView(endPoint);

            IScreenSymbol sourceScreen = null;
            IScreenSymbol targetScreen = null;

            // Only the first node under the start point is checked. If that node is not a screen,
            // for example a link lying on top of it, no link is added.
            int nodeCount = diagram.View.GetNodesAtPoint(nodes, Point.Round(startPoint));
            if (nodeCount > 0)
            {
                sourceScreen = nodes.First as IScreenSymbol;
            }

            if (sourceScreen == null)
            {
                return null;
            }

            nodes.Clear();
            // At the end point, every node that was hit is searched and the first screen wins, so
            // a link lying over the target screen does not block it. If no screen is found, the
            // target passed on is null.
            nodeCount = diagram.View.GetNodesAtPoint(nodes, Point.Round(endPoint));

            for (int index = 0; index < nodeCount; index++)
            {
                targetScreen = nodes[index] as IScreenSymbol;
                if (targetScreen != null)
                {
                    break;
                }
            }

            _navigationModel.AddLink(sourceScreen, targetScreen);

            return null;
        }

        /// <summary>
        /// The layout itself runs only while auto layout is on and a layout manager is set. Link
        /// visibility is reapplied and the view refreshed every time.
        /// </summary>
        private void UpdateLayout()
        {
            if (AutoLayout && diagram.LayoutManager != null)
            {
                // The wait cursor covers only the synchronous layout call. The layout-updated
                // handler also resets the control cursor.
                Cursor.Current = Cursors.WaitCursor;

                diagram.LayoutManager.UpdateLayout(null);

                Cursor.Current = Cursors.Default;
            }

            SetLinksVisibility(mniAutoLayout.Checked, mniVisibility.Checked);
            diagram.View.Update();
        }

        private void ExecuteClearView()
        {
            diagram.Model.Clear();
            _navigationModel.UpdateModel();
        }

        /// <summary>
        /// Changes the link shape of all link symbols.
        /// </summary>
        private void UpdateAllLinkSymbols()
        {
            foreach (ISymbol element in diagram.Model.Nodes)
            {
                if (element is ILinkSymbol link)
                {
                    link.ChangeLinkShape(_navigationModel.LinkShape);
                }
            }
        }

        private void ShowSymbolInEditor()
        {
            IScreenSymbol currentSymbol = SelectedSymbol as IScreenSymbol;

            if (currentSymbol != null)
            {
                FindScreenProjectItem(currentSymbol.Name)?.Show();
            }
        }

        /// <summary>
        /// Returns an IProjectItem using Service Locator.
        /// </summary>
        /// <param name="screenName">Name of the screen.</param>
        /// <returns>The project item of the screen, or null if no finder is available.</returns>
        private IProjectItem FindScreenProjectItem(string screenName)
        {
	        var pif = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();

			if (pif == null)
			{
				return null;
			}

            return pif.GetProjectItem(screenName);
        }

        /// <summary>
        /// Enables the context menu items for the selected symbol and shows the menu.
        /// </summary>
        private void ExecuteContextMenu(Point location)
        {
            // Only screens can be opened in the editor. Any selected symbol can be removed.
            mnuEdit.Enabled = SelectedSymbol is IScreenSymbol;
			mnuRemove.Enabled = SelectedSymbol != null;

            mnuSymbol.Show(diagram, location);
        }

		private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
		{
			ServiceContainerCF.GetService<IHelpSystemService>().ShowHelp(DataHelpNavigationManager.NavigationManager);
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                HelpRequested -= OnHelpRequested;
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NavigationManagerView));
            this.diagram = new Syncfusion.Windows.Forms.Diagram.Controls.Diagram();
            this.mnuSymbol = new ContextMenuStrip(this.components);
            this.mnuEdit = new ToolStripMenuItem();
            this.mnuRemove = new ToolStripMenuItem();
            this.mnuView = new ToolStripMenuItem();
            this.mniVisibility = new ToolStripMenuItem();
            this.mniAutoLayout = new ToolStripMenuItem();
            this.mnuLinkShape = new ToolStripMenuItem();
            this._mniLinkShapeLine = new ToolStripMenuItem();
            this._mniLinkShapeOrthogonal = new ToolStripMenuItem();
            ((ISupportInitialize)this.diagram).BeginInit();
            ((ISupportInitialize)this.diagram.Model).BeginInit();
            this.mnuSymbol.SuspendLayout();
            this.SuspendLayout();
            // 
            // diagram
            // 
            this.diagram.AllowDrop = true;
            this.diagram.Controller.MaxHistory = 256;
            resources.ApplyResources(this.diagram, "diagram");
            this.diagram.HScroll = true;
            this.diagram.LayoutManager = null;
            this.diagram.Model.Height = 1056F;
            this.diagram.Model.Name = "Model";
            this.diagram.Model.Width = 816F;
            this.diagram.Name = "diagram";
            this.diagram.SmartSizeBox = false;
            this.diagram.View.Grid.Visible = false;
            this.diagram.View.ShowPageBounds = true;
            this.diagram.VScroll = true;
            this.diagram.MouseDown += new MouseEventHandler(this.OnDiagramControlMouseDown);
            this.diagram.MouseUp += new MouseEventHandler(this.OnDiagramControlMouseUp);
            this.diagram.ChildrenChanging += new NodeCollectionEventHandler(this.OnDiagramChildrenChanging);
            this.diagram.ChildrenChangeComplete += new NodeCollectionEventHandler(this.OnDiagramChildrenChangeComplete);
            this.diagram.ConnectionsChanging += new ConnectionCollectionEventHandler(this.OnDiagramConnectionsChanging);
            this.diagram.ConnectionsChangeComplete += new ConnectionCollectionEventHandler(this.OnDiagramConnectionsChangeComplete);
            this.diagram.NodeDoubleClick += new NodeMouseEventHandler(this.OnDiagramNodeDoubleClick);
            // 
            // mnuSymbol
            // 
            this.mnuSymbol.Items.AddRange(new ToolStripItem[] {
                this.mnuEdit,
                this.mnuRemove,
                this.mnuView});
            this.mnuSymbol.Name = "mnuSymbol";
            resources.ApplyResources(this.mnuSymbol, "mnuSymbol");
            // 
            // mnuEdit
            // 
            this.mnuEdit.Name = "mnuEdit";
            resources.ApplyResources(this.mnuEdit, "mnuEdit");
            this.mnuEdit.Click += new EventHandler(this.OnClickEditMenu);
            // 
            // mnuRemove
            // 
            this.mnuRemove.Name = "mnuRemove";
            resources.ApplyResources(this.mnuRemove, "mnuRemove");
            this.mnuRemove.Click += new EventHandler(this.OnClickRemoveMenu);
            // 
            // mnuView
            // 
            this.mnuView.DropDownItems.AddRange(new ToolStripItem[] {
                this.mniVisibility,
                this.mniAutoLayout,
                this.mnuLinkShape});
            this.mnuView.Name = "mnuView";
            resources.ApplyResources(this.mnuView, "mnuView");
            // 
            // mniVisibility
            // 
            this.mniVisibility.Checked = true;
            this.mniVisibility.CheckState = CheckState.Checked;
            this.mniVisibility.Name = "mniVisibility";
            resources.ApplyResources(this.mniVisibility, "mniVisibility");
            this.mniVisibility.Click += new EventHandler(this.OnVisibiltyClick);
            // 
            // mniAutoLayout
            // 
            this.mniAutoLayout.Checked = true;
            this.mniAutoLayout.CheckState = CheckState.Checked;
            this.mniAutoLayout.Name = "mniAutoLayout";
            resources.ApplyResources(this.mniAutoLayout, "mniAutoLayout");
            this.mniAutoLayout.Click += new EventHandler(this.OnAutoLayoutClick);
            // 
            // mnuLinkShape
            // 
            this.mnuLinkShape.DropDownItems.AddRange(new ToolStripItem[] {
                this._mniLinkShapeLine,
                this._mniLinkShapeOrthogonal});
            this.mnuLinkShape.Name = "mnuLinkShape";
            resources.ApplyResources(this.mnuLinkShape, "mnuLinkShape");
            // 
            // _mniLinkShapeLine
            // 
            this._mniLinkShapeLine.Name = "_mniLinkShapeLine";
            resources.ApplyResources(this._mniLinkShapeLine, "_mniLinkShapeLine");
            this._mniLinkShapeLine.Click += new EventHandler(this.OnLinkShapeItemClick);
            // 
            // _mniLinkShapeOrthogonal
            // 
            this._mniLinkShapeOrthogonal.Name = "_mniLinkShapeOrthogonal";
            resources.ApplyResources(this._mniLinkShapeOrthogonal, "_mniLinkShapeOrthogonal");
            this._mniLinkShapeOrthogonal.Click += new EventHandler(this.OnLinkShapeItemClick);
            // 
            // NavigationManagerView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.diagram);
            this.Name = "NavigationManagerView";
            ((ISupportInitialize)this.diagram.Model).EndInit();
            ((ISupportInitialize)this.diagram).EndInit();
            this.mnuSymbol.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
