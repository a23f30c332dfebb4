/*
 * Hosts an action menu that shows a list of action groups in one of three interchangeable views: a
 * toolbar of buttons (Bar), an Outlook-style shortcut bar (Expand), or a tab control whose pages
 * hold bound lists (Tab). The groups list holds the content. Its ListChanged events and the
 * ViewType setter drive OnViewTypeChanged and AddNewGroup, which build the child controls for the
 * current view. Each appearance property stores its value and calls a matching Apply method that
 * pushes it into whichever view exists. The Apply methods return early between BeginInit and
 * EndInit, and EndInit then rebuilds the whole view in one pass. Taps and touch selections in
 * every view end in NotifyItemSelected, which calls NotifySelected on the chosen action item.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Extensions;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Resco.Controls.AdvancedList;
using Resco.Controls.CommonControls;
using Resco.Controls.OutlookControls;
using Resco.Controls.ScrollBar;
using IRescoControl = Peldevio.ApplicationFramework.Controls.IRescoControl;
using CellAlignment = Resco.Controls.AdvancedList.Alignment;
using ItemAlignment = Resco.Controls.CommonControls.Alignment;
using GradientColor = Resco.Controls.AdvancedList.GradientColor;
using OutlookGradientColor = Resco.Controls.OutlookControls.GradientColor;
using SelectionMode = Resco.Controls.AdvancedList.SelectionMode;
using Shortcut = Resco.Controls.OutlookControls.Shortcut;
using TabControl = Resco.Controls.CommonControls.TabControl;
using TabPage = Resco.Controls.CommonControls.TabPage;

namespace Peldevio.ApplicationFramework.Controls.ActionMenu
{
	/// <summary>
	/// Apart from the constants and the constructor, callers reach this control through explicit
	/// interface implementations that forward to protected virtual members, so a subclass can
	/// override any of them.
	/// </summary>
	[PlatformFactoryUsage(TargetPlatform.WindowsCE)]
    [PlatformFactory(typeof(ActionMenuControlCF), typeof(IActionMenu))]
    public class ActionMenuControlCF : Control, IActionMenu, IRescoControl, IThirdPartyControl, ISupportInitialize, IProvideSelection
    {
		#region Constants and Fields

		#region Type-specific Constraints

		public const ViewType DefaultViewType = ViewType.Tab;

		/// <summary>
		/// Orientation affects only the Bar view: the toolbar's dock direction, its arrow images
		/// and the shape of the filler bars.
		/// </summary>
		public const Orientation DefaultOrientation = Orientation.Horizontal;

		/// <summary>
		/// Used for both item height and item width at construction, so default items are 40 by 40
		/// pixels.
		/// </summary>
		public const int DefaultItemHeight = 40;

        /// <summary>
        /// Used for both image height and image width at construction.
        /// </summary>
        public const int DefaultImageHeight = 32;

	    /// <summary>
	    /// Passed to the toolbar, shortcut bar, tab control, each tab list and the Bar scroll
	    /// evaluator, and used as the tap tolerance in OnTabPageListMouseUp.
	    /// </summary>
	    public const int DefaultTouchScrollSensitivity = 8;

	    /// <summary>
	    /// Arrow bitmaps are ArrowBackgroundSize pixels along the scroll direction and one item
	    /// across; the arrow glyph inside is ArrowHeight by ArrowWidth, with the two swapped for
	    /// vertical toolbars (see ApplyBarToolbarControlArrowSizes).
	    /// </summary>
	    public const int ArrowBackgroundSize = 50;
	    public const int ArrowHeight = 10;
	    public const int ArrowWidth = 20;

	    private const string thisTypeName = "Peldevio.ApplicationFramework.Controls.ActionMenu.ActionMenuControlCF, ControlsCF, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";

		#endregion Type-specific Constraints

		#region Common Members

		/// <summary>
		/// Read once in the constructor; only ConfigureListScrollBar uses it, to choose the scroll
		/// bar of tab lists.
		/// </summary>
		private readonly TargetPlatformVersion platformVersion;

        /// <summary>
        /// Created by AddToolBarComponents and set back to null by RemoveToolBarComponents; the
        /// Apply methods reach it only after checking that ViewType is Bar.
        /// </summary>
        private ToolbarControl toolbarControl;
	    /// <summary>
	    /// Expand view controls: the shortcut bar and two image lists, one for group headers and
	    /// one shared by all shortcuts, indexed through the ImageIndex set on each group and
	    /// shortcut.
	    /// </summary>
	    private OutlookShortcutBar outlookShortcutBar;
		private ImageList outlookGroupsImageList;
		private ImageList outlookShortcutsImageList;
		/// <summary>
		/// Tab view: the tab control plus a normal and an active row template that every page's
		/// list shares, each made of an icon cell and a text cell.
		/// </summary>
		private TabControl tabControl;
		private RowTemplate tabRowTemplate;
        private ActionItemIconCellCF tabIconCell;
        private ActionItemIconCellCF tabActiveIconCell;
        private TextCell tabTextCell;
		private RowTemplate tabActiveRowTemplate;
		private TextCell tabActiveTextCell;
        
		/// <summary>
		/// False only between BeginInit and EndInit; while false the ViewType setter, AddNewGroup
		/// and every Apply method leave the child controls alone.
		/// </summary>
		private bool initIsCompleted;
		private ViewType viewType;
		private Orientation orientation;

		/// <summary>
		/// Item size is the toolbar button size, the Outlook group header height and the tab row
		/// height; image size is the symbol size pushed into groups and items.
		/// </summary>
		private int itemHeight, itemWidth, imageHeight, imageWidth;
		private int scrollBarWidth;

		/// <summary>
		/// Brushes are created lazily by their getters, so null here means the property has not yet
		/// been read or set.
		/// </summary>
		private BrushCF background;

		private BrushCF selectedBackground;
		private Color selectedForeground;

		private BrushCF groupBackground;
		private Color groupForeground;

		private BrushCF selectedGroupBackground;
		private Color selectedGroupForeground;

		private Color separatorColor;
		/// <summary>
		/// Created once in the constructor and never replaced; its ListChanged event keeps the
		/// current view in step with its contents.
		/// </summary>
		private readonly ActionGroupListCF groups;

        #endregion Common Members

        #region Framework Specific

        private int touchScrollSensitivty;
        /// <summary>
        /// Data row under the finger at mouse down in a tab list; mouse up selects only when it
        /// lands on this same row.
        /// </summary>
        private object tabSelectedRow;
        /// <summary>
        /// Exists only with the Bar view; it turns toolbar touches into SelectedToolbarItemChanged
        /// events, and its Orientation and Deviation follow this control's properties.
        /// </summary>
        private ActionScrollDeviationEvaluator scrollEvaluator;
        /// <summary>
        /// Position of the last tab list press that hit a cell, or Point.Empty when the press
        /// missed.
        /// </summary>
        private Point mouseDownPoint = Point.Empty;
        #endregion Framework Specific
        #endregion Constants and Fields

        #region Constructors and Destructors

        public ActionMenuControlCF()
        {
            // Assigned through the type name, so it affects every ToolbarItem, not only this
            // control's buttons.
            ToolbarItem.DisableGrayScaleConverter = true;

            // Set before ViewType is assigned so the setter builds the default view at once
            // instead of waiting for EndInit.
            initIsCompleted = true;

			groups = new ActionGroupListCF();
            // Groups added from here on are built into whatever view is current when they arrive.
            groups.ListChanged += Groups_ListChanged;

			orientation = DefaultOrientation;
			itemHeight = DefaultItemHeight;
			// Width starts at the default height too, giving square items.
			itemWidth = DefaultItemHeight;
			imageWidth = DefaultImageHeight;
			imageHeight = DefaultImageHeight;
            touchScrollSensitivty = DefaultTouchScrollSensitivity;

            platformVersion = RunTimeTargetHelper.Version;

            // Goes through the setter, which builds the view only when the value differs from the
            // field's current value.
            this.ViewType = DefaultViewType;
		}

	    #endregion Constructors and Destructors

        #region IActionMenuCF 

        /// <summary>
        /// Exposes the live list; the view follows changes to it through Groups_ListChanged.
        /// </summary>
        protected virtual ActionGroupListCF Groups => groups;

	    protected virtual ViewType ViewType
		{
			get
			{
				return viewType;
			}
			set
			{
				if (this.viewType == value)
				{
					return;
				}

				// Kept so OnViewTypeChanged knows which control set to tear down.
				var currentViewType = viewType;
				this.viewType = value;

				if (initIsCompleted) // otherwise EndInit() should set all properties together
				{
					OnViewTypeChanged(currentViewType, viewType);
				}
			}
		}

        /// <summary>
        /// Each setter below ignores a repeated value; otherwise it stores the value and calls its
        /// Apply method, which updates the current view unless initialization is pending.
        /// </summary>
        protected virtual Orientation Orientation
        {
            get
            {
                return this.orientation;
            }
            set
            {
                if (this.orientation == value)
                {
                    return;
                }

                // Only the Bar view reacts; ApplyOrientation does nothing for the other views.
                this.orientation = value;
                ApplyOrientation();
            }
        }

        protected virtual int ItemHeight
        {
            get
            {
                return this.itemHeight;
            }
            set
            {
                if (this.itemHeight == value)
                {
                    return;
                }

                this.itemHeight = value;
                // Resizes buttons, fillers and arrows in Bar, group headers in Expand, and row
                // templates and cell positions in Tab.
                ApplyItemHeight();
            }
        }

        protected virtual int ItemWidth
        {
            get
            {
                return this.itemWidth;
            }
            set
            {
                if (this.itemWidth == value)
                {
                    return;
                }

                this.itemWidth = value;
                // The Tab view ignores width changes; only Bar items and Expand shortcut columns
                // use it.
                ApplyItemWidth();
            }
        }

		protected virtual int ImageHeight
		{
			get
			{
				return this.imageHeight;
			}
			set
			{
				if (this.imageHeight == value)
				{
					return;
				}

				this.imageHeight = value;
				// Both image dimensions rebuild all symbols through UpdateSymbols.
				ApplyImageHeight();
			}
		}

		protected virtual int ImageWidth
		{
			get
			{
				return this.imageWidth;
			}
			set
			{
				if (this.imageWidth == value)
				{
					return;
				}

				this.imageWidth = value;
				ApplyImageWidth();
			}
		}

		protected virtual int ScrollBarWidth
		{
			get
			{
				return this.scrollBarWidth;
			}
			set
			{
				if (scrollBarWidth == value)
				{
					return;
				}

				scrollBarWidth = value;
				// The Bar view has no scroll bar, so only the shortcut bar and the selected tab's
				// list take the width.
				ApplyScrollBarWidth();
			}
		}

	    protected virtual int TouchScrollSensitivity
	    {
	        get
	        {
	            return touchScrollSensitivty;
	        }
	        set
	        {
	            if (touchScrollSensitivty == value)
	            {
	                return;
	            }
	            touchScrollSensitivty = value;
	            ApplyTouchScrollSensitivity();
	        }
	    }

        /// <summary>
        /// Wraps Control.ForeColor rather than a field of its own, so the Bar arrow glyphs drawn
        /// with ForeColor follow it too.
        /// </summary>
        protected virtual Color Foreground
		{
			get
			{
			    return ForeColor;
			}
			set
			{
                if (ForeColor == value)
                {
                    return;
                }

			    ForeColor = value;
				ApplyForeground();
			}
		}

		protected virtual BrushCF Background
        {
            get
            {
				// Built from the current BackColor on first read; later BackColor changes do not
				// alter a brush that already exists.
				if (background == null)
				{
					background = new BrushCF(BackColor);
				}

                return background;
            }
            set
            {
                // Compared by reference, so assigning a new brush with equal colors still
                // reapplies.
                if (background == value)
                {
                    return;
                }

                background = value;
                // BackColor mirrors the brush's start color, which the solid-colored parts of each
                // view use.
                BackColor = value.StartColor;
                ApplyBackground();
            }
        }

        protected virtual BrushCF SelectedBackground
        {
            get
            {
                if (selectedBackground == null)
                {
                    // Like Background, this defaults to a brush built from BackColor on first
                    // read.
                    selectedBackground = new BrushCF(BackColor);
                }

                return selectedBackground;
            }
            set
            {
                if (selectedBackground == value)
                {
                    return;
                }

                selectedBackground = value;
                ApplySelectedBackground();
            }
        }

        /// <summary>
        /// Holds Color.Empty until set.
        /// </summary>
        protected virtual Color SelectedForeground
        {
            get
            {
                return selectedForeground;
            }
            set
            {
                if (selectedForeground == value)
                {
                    return;
                }

                selectedForeground = value;
                ApplySelectedForeground();
            }
        }

        #region Group Appearance

        /// <summary>
        /// Colors the Expand group headers and, in the Bar view, the separator bar drawn on filler
        /// items.
        /// </summary>
        protected virtual BrushCF GroupBackground
        {
            get
            {
                if (groupBackground == null)
                {
                    groupBackground = new BrushCF(BackColor);
                }

                return groupBackground;
            }
            set
            {
                if (groupBackground == value)
                {
                    return;
                }

                groupBackground = value;
                ApplyGroupBackground();
            }
        }

        /// <summary>
        /// Only the Expand view's group headers use this color.
        /// </summary>
        protected virtual Color GroupForeground
        {
            get
            {
                return groupForeground;
            }
            set
            {
                if (groupForeground == value)
                {
                    return;
                }

                groupForeground = value;
                ApplyGroupForeground();
            }
        }

        /// <summary>
        /// Only the Expand view uses the selected group colors.
        /// </summary>
        protected virtual BrushCF SelectedGroupBackground
        {
            get
            {
                if (selectedGroupBackground == null)
                {
                    selectedGroupBackground = new BrushCF(BackColor);
                }

                return selectedGroupBackground;
            }
            set
            {
                if (selectedGroupBackground == value)
                {
                    return;
                }

                selectedGroupBackground = value;
                ApplySelectedGroupBackground();
            }
        }

        protected virtual Color SelectedGroupForeground
        {
            get
            {
                return selectedGroupForeground;
            }
            set
            {
                if (selectedGroupForeground == value)
                {
                    return;
                }

                selectedGroupForeground = value;
                ApplySelectedGroupForeground();
            }
        }

        /// <summary>
        /// Only the grid lines of tab lists use this color.
        /// </summary>
        protected virtual Color SeparatorColor
        {
            get
            {
                return separatorColor;
            }
            set
            {
                if (separatorColor == value)
                {
                    return;
                }

                separatorColor = value;
                ApplySeparatorColor();
            }
        }

        #endregion Group Appearance
        #endregion IActionMenuCF
        #region Public Methods

        /// <summary>
        /// The view is updated from the list's ListChanged event, not here.
        /// </summary>
        protected virtual void AddGroup(IActionGroup group)
        {
            this.groups.Add(group);
        }

        /// <summary>
        /// Clearing the view happens in Groups_ListChanged when the list reports a Reset.
        /// </summary>
        protected virtual void ClearGroups()
        {
            this.groups.Clear();
        }

        /// <summary>
        /// Pushes ImageWidth and ImageHeight into every group and item, then refreshes images per
        /// view: Bar buttons take their item's Image again, Expand rebuilds both image lists at the
        /// new size, and Tab resizes the icon cells and regenerates the tab images.
        /// </summary>
        protected virtual void UpdateSymbols()
        {
            if (!IsInitOrCreatedAndNotDisposed())
            {
                return;
            }

            foreach (var g in this.groups)
            {
                UpdateGroupSymbol(g);
            }

	        // Other view values leave the symbol sizes updated but rebuild nothing.
	        switch (this.ViewType)
	        {
                case ViewType.Bar:
                    // Only buttons whose Tag is an IActionItem are refreshed.
                    foreach (var item in this.toolbarControl.Items.OfType<ToolbarItem>())
                    {
                        var actionItem = item.Tag as IActionItem;
                        if (actionItem != null)
                        {
                            item.ImageDefault = actionItem.Image;
                        }
                    }
                    break;

                case ViewType.Expand:
	                // Resizing comes before AddActiveIcon, which clears and refills both lists so
	                // every index is rebuilt at the new size.
	                this.outlookGroupsImageList.ImageSize = new Size(this.ImageWidth, this.ImageHeight);
	                this.outlookShortcutsImageList.ImageSize = new Size(this.ImageWidth, this.ImageHeight);
	                AddActiveIcon();
	                this.outlookShortcutBar.GroupsImageList = this.outlookGroupsImageList;
	                break;

                case ViewType.Tab:
                    UpdateTabSymbols();
                    break;

                default:
                    return;
	        }
        }
        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Removes the controls built for the groups from the current view without touching the
        /// groups list; the view's container controls stay for later groups.
        /// </summary>
        protected virtual void ClearViewGroups()
        {
            switch (this.ViewType)
            {
                case ViewType.Bar:
                    ClearBarGroups();
                    break;
                case ViewType.Expand:
                    ClearExpandGroups();
                    break;
                case ViewType.Tab:
                    ClearTabGroups();
                    break;
                default:
                    return;
            }
        }
		#endregion Protected Methods

		#region Private Methods

        #region ViewType

        /// <summary>
        /// Tears down the old view's controls, builds the new set, rebuilds every group into it,
        /// then reapplies every stored appearance value, because new child controls start with
        /// their own defaults. The Apply calls come last since they walk the buttons, Outlook
        /// groups and row templates that AddNewGroup has just created.
        /// </summary>
        private void OnViewTypeChanged(ViewType oldViewType, ViewType currentViewType)
        {
            switch (oldViewType)
            {
                case ViewType.Bar:
                    RemoveToolBarComponents();
                    break;

                case ViewType.Expand:
                    RemoveOutlookComponents();
                    break;

                case ViewType.Tab:
                    RemoveTabComponents();
                    break;
            }
            
            switch (currentViewType)
            {
                case ViewType.Bar:
                    AddToolBarComponents();
                    break;

                case ViewType.Expand:
                    AddOutlookComponents();
                    break;

                case ViewType.Tab:
                    AddTabComponents();
                    break;
            }

			// Each group gets the current symbol sizes before its controls are built from its
			// images.
			foreach (var g in this.groups)
			{
				UpdateGroupSymbol(g);
				AddNewGroup(g);
			}

			// The first page already has its list from ApplyTabItemTemplate, so selecting it only
			// brings it to the front.
			if (this.ViewType == ViewType.Tab && this.tabControl.TabPages.Count > 0)
			{
				this.tabControl.SelectedTab = this.tabControl.TabPages[0];
			}

			ApplyFont();
			ApplyForeground();
			ApplyBackground();
			ApplySelectedBackground();
			ApplySelectedForeground();
			ApplyGroupBackground();
			ApplyGroupForeground();
			ApplySelectedGroupBackground();
			ApplySelectedGroupForeground();
			ApplySeparatorColor();
			// Orientation, item width and touch sensitivity are not reapplied here because the Add
			// methods read them while building.
			ApplyItemHeight();
            ApplyScrollBarWidth();
		}

        #endregion ViewType

		#region Toolbar Members

        /// <summary>
        /// Builds the Bar view's toolbar, docked to fill the control, with its mouse events
        /// forwarded to this control's own MouseDown and MouseUp, and creates the scroll evaluator
        /// that reports touch selections.
        /// </summary>
        private void AddToolBarComponents()
        {
            this.toolbarControl = new ToolbarControl();

            this.toolbarControl.Dock = DockStyle.Fill;
            this.toolbarControl.DockType = Orientation;
            this.toolbarControl.MouseDown += OnToolbarControlMouseDown;
            this.toolbarControl.MouseUp += OnToolbarControlMouseUp;
            this.toolbarControl.BorderStyle = BorderStyle.FixedSingle;
            this.toolbarControl.ItemSpacing = 5;
            this.toolbarControl.EnableTouchScrolling = true;
            this.toolbarControl.SelectBeforeScrolling = true;
            this.toolbarControl.TouchSensitivity = this.TouchScrollSensitivity;
            this.toolbarControl.BackColor = BackColor;
            Controls.Add(this.toolbarControl);

            // Created after the toolbar is added; ApplyTouchScrollSensitivity and ApplyOrientation
            // keep its settings current afterwards.
            this.scrollEvaluator = new ActionScrollDeviationEvaluator(this, this.TouchScrollSensitivity, this.Orientation);
            this.scrollEvaluator.SelectedToolbarItemChanged += OnScrollEvaluatorSelectedToolbarItemChanged;
        }

        /// <summary>
        /// Toolbar selections reach NotifyItemSelected only through the evaluator; a selected item
        /// whose Tag is not an IActionItem is ignored.
        /// </summary>
        private void OnScrollEvaluatorSelectedToolbarItemChanged(object sender, EventArgs e)
        {
            var item = this.scrollEvaluator.SelectedToolbarItem as ToolbarItem;
            if (item == null)
            {
                return;
            }

            NotifyItemSelected(item.Tag as IActionItem);
        }
        
        /// <summary>
        /// Returns at once when no toolbar exists, which lets Dispose and OnViewTypeChanged call it
        /// in any view; otherwise it nulls the field at the end so later Bar checks see no toolbar.
        /// </summary>
        private void RemoveToolBarComponents()
        {
            if (this.toolbarControl == null)
            {
                return;
            }
            
            this.scrollEvaluator.SelectedToolbarItemChanged -= OnScrollEvaluatorSelectedToolbarItemChanged;
            this.scrollEvaluator.Dispose();
            this.toolbarControl.MouseDown -= OnToolbarControlMouseDown;
            this.toolbarControl.MouseUp -= OnToolbarControlMouseUp;

            // Items are disposed before the collection is cleared and the toolbar itself disposed.
            foreach (var item in this.toolbarControl.Items.OfType<IDisposable>())
            {
                item.Dispose();
            }
            this.toolbarControl.Items.Clear();
            this.toolbarControl.Dispose();
            this.toolbarControl = null;
        }

        /// <summary>
        /// Runs after each added group. The group that used to be last had no filler, and now that
        /// another group follows it, AddFillerItemForGroup inserts one after its last button.
        /// </summary>
        private void UpdateBarFillerItems()
        {
            if (this.ViewType != ViewType.Bar)
            {
                return;
            }

            foreach (var group in this.Groups)
            {
                AddFillerItemForGroup(group);
            }
        }

        /// <summary>
        /// A group's filler is the toolbar item whose Tag is the group itself, so a group that
        /// already has one gets no second. Otherwise the filler goes right after the button of the
        /// group's last action, and InsertFillerItemAfter does nothing when no such button is
        /// found.
        /// </summary>
        private void AddFillerItemForGroup(IActionGroup group)
        {
            if (this.toolbarControl == null)
            {
                return;
            }

            var existingFiller = this.toolbarControl.Items.OfType<ToolbarItem>().FirstOrDefault(item => item.Tag == group);
            if (existingFiller != null)
            {
                return;
            }

            var lastItemOfGroup = GetLastToolbarItemOfGroup(group);
            var isLastGroup = this.Groups.LastOrDefault() == group;
            if (lastItemOfGroup == null && isLastGroup)
            {
                AppendFillerItem(group);
                return;
            }

            InsertFillerItemAfter(group, lastItemOfGroup);
        }

        /// <summary>
        /// Finds the button bound to the group's last action through its Tag; returns null for an
        /// empty group or when that action has no button.
        /// </summary>
        private ToolbarItem GetLastToolbarItemOfGroup(IActionGroup group)
        {
            if (group.Items.Count == 0)
            {
                return null;
            }

            // Matching is by reference, so the action object must be the same instance stored on
            // the button.
            return this.toolbarControl.Items.OfType<ToolbarItem>().FirstOrDefault(item => item.Tag == group.Items.LastOrDefault());
        }

        private void InsertFillerItemAfter(IActionGroup group, ToolbarItem precedingItem)
        {
            if (precedingItem == null)
            {
                return;
            }

            // Inserts at the index after the preceding button: a last button at index 3 puts the
            // filler at 4, ahead of the next group's first button.
            AddFillerItem(group, (toolbar, filler) =>
            {
                int index = toolbar.Items.IndexOf(precedingItem);
                index++;
                toolbar.Items.Insert(index, filler);
            });
        }

        /// <summary>
        /// A filler is a button-sized item without text whose image is a thin bar in
        /// GroupBackground color. The behavior left in place is Normal, which is how
        /// UpdateFillerItemImages and ClearBarGroups tell fillers from action buttons, whose
        /// behavior is RadioButton.
        /// </summary>
        private ToolbarItem CreateFillerItem()
        {
            var item = new ToolbarItem();
            item.CustomSize = new Size(this.ItemWidth, this.ItemHeight);
            item.ItemSizeType = ToolbarItemSizeType.Custom;
            item.ToolbarItemBehavior = ToolbarItemBehaviorType.RadioButton;
            item.Text = string.Empty;
            item.BackColor = this.Background.StartColor;
            item.ForeColor = this.Background.StartColor;
            item.FocusedColor = this.SelectedBackground.StartColor;
            item.FocusedForeColor = this.SelectedForeground;
            item.ToolbarItemBehavior = ToolbarItemBehaviorType.Normal;
            item.AutoTransparent = false;
            item.ImageDefault = CreateFillerImage();
            item.ImageAlignment = ItemAlignment.MiddleCenter;
            return item;
        }

        /// <summary>
        /// Adds a filler only between groups: nothing when either item dimension is zero, when
        /// there are fewer than two groups, or for the last group. With groups A, B and C, only A
        /// and B get fillers.
        /// </summary>
        private void AddFillerItem(IActionGroup group, Action<ToolbarControl, ToolbarItem> addToToolbar)
        {
            if (this.ItemWidth == 0 || this.ItemHeight == 0)
            {
                return;
            }

            if (this.Groups.Count <= 1)
            {
                return;
            }

            if (this.Groups.LastOrDefault() == group)
            {
                return;
            }

            var filler = CreateFillerItem();
            // Tagging with the group marks this item as the group's filler for
            // AddFillerItemForGroup.
            filler.Tag = group;
            addToToolbar(this.toolbarControl, filler);
        }

        private void AppendFillerItem(IActionGroup group)
        {
            AddFillerItem(group, (toolbar, filler) => toolbar.Items.Add(filler));
        }

        /// <summary>
        /// Fills a bitmap of the GetThumbnailSize size with GroupBackground's start color; the
        /// bitmap is returned after the Graphics used to paint it is disposed.
        /// </summary>
        private Bitmap CreateFillerImage()
        {
            var size = GetThumbnailSize();
            var bitmap = new Bitmap(size.Width, size.Height);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(this.GroupBackground.StartColor);
                return bitmap;
            }
        }

        /// <summary>
        /// Redraws every filler's bar so orientation, size and group color changes take effect;
        /// RadioButton action buttons are skipped.
        /// </summary>
        private void UpdateFillerItemImages()
        {
            var items = this.toolbarControl.Items.OfType<ToolbarItem>();
            foreach (var item in items.Where(item => item.ToolbarItemBehavior == ToolbarItemBehaviorType.Normal))
            {
                item.ImageDefault = CreateFillerImage();
            }
        }

        #endregion Toolbar Members

        #region Outlook Members

        /// <summary>
        /// Builds the Expand view: a shortcut bar with one header per group and image lists sized
        /// ImageWidth by ImageHeight. Each group added later brings its own gradient, fonts and
        /// shortcut colors through AddShortcutAndGroup.
        /// </summary>
        private void AddOutlookComponents()
        {
            this.outlookShortcutBar = new OutlookShortcutBar();

            this.outlookShortcutBar.Dock = DockStyle.Fill;
            this.outlookShortcutBar.SelectedShortcutIndexChanged += OnOutlookShortcutBarSelectedShortcutIndexChanged;
            this.outlookShortcutBar.ShortcutSelectionMode = ShortcutSelectionMode.Single;
            this.outlookShortcutBar.MouseDown += OnToolbarControlMouseDown;
            this.outlookShortcutBar.MouseUp += OnToolbarControlMouseUp;
            this.outlookShortcutBar.BorderStyle = BorderStyle.FixedSingle;
            this.outlookShortcutBar.GroupHeight = this.ItemHeight;
            // The bar gets its own font copy rather than this control's Font instance.
            this.outlookShortcutBar.GroupsFont = (Font)this.Font.Clone();
            this.outlookShortcutBar.GroupsBackColor = GroupBackground.StartColor;
            this.outlookShortcutBar.GroupsForeColor = GroupForeground;
            this.outlookShortcutBar.SelGroupsBackColor = SelectedGroupBackground.StartColor;
            this.outlookShortcutBar.SelGroupsBackColor = SelectedGroupForeground;
            this.outlookShortcutBar.ShowGroups = true;
            this.outlookShortcutBar.ScrollBarWidth = ScrollBarWidth;
            this.outlookShortcutBar.TouchScrolling = true;
            this.outlookShortcutBar.TouchSensitivity = this.TouchScrollSensitivity;
            this.outlookShortcutBar.BackColor = BackColor;
            this.outlookShortcutBar.UseVistaStyle = true;

            // Both lists start at ImageWidth by ImageHeight; UpdateSymbols resizes them later.
            this.outlookGroupsImageList = new ImageList();
            this.outlookGroupsImageList.ImageSize = new Size(this.ImageWidth, this.ImageHeight);
            this.outlookShortcutBar.GroupsImageList = outlookGroupsImageList;

            // The shortcut list is not handed to the bar; each Group receives it through
            // ShortcutsImageList.
            this.outlookShortcutsImageList = new ImageList();
            this.outlookShortcutsImageList.ImageSize = new Size(this.ImageWidth, this.ImageHeight);

            this.Controls.Add(this.outlookShortcutBar);
        }

	    private void OnOutlookShortcutBarSelectedShortcutIndexChanged(object sender, Resco.Controls.OutlookControls.SelectedIndexChangedEventArgs e)
	    {
	        // A negative shortcut index names no shortcut to look up, so nothing is selected.
	        if (e.ShortcutIndex < 0)
	        {
	            return;
	        }

            // Shortcuts carry their IActionItem in Tag, set in AddShortcutAndGroup.
            NotifyItemSelected(this.outlookShortcutBar.Groups[e.GroupIndex].Shortcuts[e.ShortcutIndex].Tag as IActionItem);
	    }

        /// <summary>
        /// Groups and image lists are cleared before the bar is disposed, so group handlers are
        /// detached while the Group objects still hold their tags.
        /// </summary>
        private void RemoveOutlookComponents()
        {
            if (this.outlookShortcutBar == null)
            {
                return;
            }
            
            this.outlookShortcutBar.SelectedShortcutIndexChanged -= OnOutlookShortcutBarSelectedShortcutIndexChanged;
            this.outlookShortcutBar.MouseDown -= OnToolbarControlMouseDown;
            this.outlookShortcutBar.MouseUp -= OnToolbarControlMouseUp;
            ClearExpandGroups();
            this.outlookGroupsImageList.Dispose();
            this.outlookShortcutsImageList.Dispose();
            this.outlookShortcutBar.Dispose();
            this.outlookShortcutBar = null;
        }
        
        #endregion Outlook Members

        #region Tab Members

        /// <summary>
        /// Builds the Tab view: a tab control with tabs docked on the right and images from
        /// embedded resources, plus one normal and one active row template shared by every page's
        /// list. The templates bind an icon cell to the row's Tag column and a text cell to its
        /// Text column.
        /// </summary>
        private void AddTabComponents()
        {
            this.tabControl = new TabControl();
            ((ISupportInitialize)this.tabControl).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.SelectedIndexChanged += OnTabControlSelectedIndexChanged;
            this.tabControl.MouseDown += OnToolbarControlMouseDown;
            this.tabControl.MouseUp += OnToolbarControlMouseUp;

            Assembly assembly = typeof (ActionMenuControlCF).Assembly;
            this.tabControl.BackgroundImage = new Bitmap(assembly.GetManifestResourceStream("ControlsCF.Resources.TabBackground.png"));
            this.tabControl.BmpArrowNext = new Bitmap(assembly.GetManifestResourceStream("ControlsCF.Resources.ArrowRight.bmp"));
            this.tabControl.BmpArrowPrevious = new Bitmap(assembly.GetManifestResourceStream("ControlsCF.Resources.ArrowLeft.bmp"));
            this.tabControl.EnableArrowsTransparency = false;
            this.tabControl.DockType = TabsDockType.Right;
            this.tabControl.EnableTouchScrolling = true;
            this.tabControl.ItemsAlignment = ItemAlignment.BottomCenter;
            this.tabControl.SelectBeforeScrolling = true;
            this.tabControl.ToolbarSize = new Size(523, 45);
            this.tabControl.TouchSensitivity = this.TouchScrollSensitivity;
            this.tabControl.BackColor = BackColor;
            this.Controls.Add(this.tabControl);
            ((ISupportInitialize)this.tabControl).EndInit();
            this.tabControl.ResumeLayout(false);

            this.tabIconCell = new ActionItemIconCellCF();
		    this.tabActiveIconCell = new ActionItemIconCellCF();
		    this.tabTextCell = new TextCell();
            this.tabRowTemplate = new RowTemplate();
	        this.tabActiveTextCell = new TextCell();
	        this.tabActiveRowTemplate = new RowTemplate();

            this.tabIconCell.CellSource.ColumnName = "Tag";
            this.tabIconCell.TransparentColor = Color.Empty;
            var iconSize = new Size(this.ImageWidth, this.ImageHeight);
            this.tabIconCell.Size = iconSize;
            this.tabIconCell.Alignment = CellAlignment.TopLeft;

            this.tabTextCell.CellSource.ColumnName = "Text";
            this.tabTextCell.Size = new Size(-1, this.ItemHeight);
            this.tabTextCell.TextFont = (Font)this.Font.Clone();
            this.tabTextCell.Alignment = CellAlignment.TopRight;

            this.tabRowTemplate.CellTemplates.Add(this.tabIconCell);
            this.tabRowTemplate.CellTemplates.Add(this.tabTextCell);
            this.tabRowTemplate.Height = this.ItemHeight;

            // Normal rows take the Background gradient and Foreground; the active template below
            // takes the selected pair.
            GradientColor g;
            Background.ToGradientColor(out g);
            this.tabRowTemplate.GradientBackColor = g;
            this.tabRowTemplate.ForeColor = Foreground;

            this.tabActiveIconCell.CellSource.ColumnName = "Tag";
		    this.tabActiveIconCell.TransparentColor = Color.Empty;
		    this.tabActiveIconCell.Size = iconSize;
            this.tabActiveIconCell.Alignment = CellAlignment.TopLeft;

	        this.tabActiveTextCell.CellSource.ColumnName = "Text";
	        this.tabActiveTextCell.Size = new Size(-1, this.ItemHeight);
	        this.tabActiveTextCell.TextFont = (Font)this.Font.Clone();
            this.tabActiveTextCell.Alignment = CellAlignment.TopRight;

		    this.tabActiveRowTemplate.CellTemplates.Add(this.tabActiveIconCell);
            this.tabActiveRowTemplate.CellTemplates.Add(this.tabActiveTextCell);
            this.tabActiveRowTemplate.Height = this.ItemHeight;

            GradientColor selectedGradient;
            SelectedBackground.ToGradientColor(out selectedGradient);
            this.tabActiveRowTemplate.GradientBackColor = selectedGradient;
            this.tabActiveRowTemplate.ForeColor = SelectedForeground;

            // Cell positions depend on ItemHeight and the image size, so they are computed once
            // both templates exist.
            UpdateTabCellLocations();
        }

        /// <summary>
        /// Adds one tab page per group, tagged with the group, whose tab images are resource
        /// backgrounds with the group image centered on them. Only the first page gets its list
        /// now; later pages get theirs on first selection through OnTabControlSelectedIndexChanged.
        /// </summary>
        private void ApplyTabItemTemplate(IActionGroup group)
        {
            var tabPage = new TabPage();
            tabPage.SuspendLayout();
            tabPage.TabItem.AutoTransparent = false;
            // ImageDefault uses the Normal resource and ImagePressed the Selected resource.
            tabPage.TabItem.ImageDefault = GetThumbnail(group, "ControlsCF.Resources.Normal.png");
            tabPage.TabItem.ImagePressed = GetThumbnail(group, "ControlsCF.Resources.Selected.png");
            tabPage.Tag = group;

            // The first page gets its list before it is added to the tab control.
            if (this.tabControl.TabPages.Count == 0)
            {
                this.ApplyTabActiveTemplateToTabPage(tabPage);
            }

            this.tabControl.SuspendLayout();
            this.tabControl.TabPages.Add(tabPage);
            this.tabControl.ResumeLayout();
            tabPage.ResumeLayout();

            // In the designer the control repaints so the new tab shows at once.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                Invalidate();
            }

            // Subscribes to renames of the group and of its items so the tab view can refresh.
            this.AddActionGroupEventHandlers(group);
        }
        
        /// <summary>
        /// Size of a filler's separator bar: 2 pixels thick and 6 pixels shorter than the item
        /// across the strip. ItemHeight 40 gives 2 by 34 horizontally; ItemWidth 40 gives 34 by 2
        /// vertically.
        /// </summary>
        private Size GetThumbnailSize()
        {
            var width = 2;
            var height = this.ItemHeight - 6;
            if (this.Orientation == Orientation.Vertical)
            {
                width = this.ItemWidth - 6;
                height = 2;
            }

            return new Size(width, height);
        }

        /// <summary>
        /// Pages are copied to an array first because the collection is emptied before they are
        /// disposed. For each page, its list is detached and disposed, its tab item is disposed,
        /// and its group's handlers are removed before the page itself is disposed.
        /// </summary>
        private void ClearTabGroups()
        {
            var pagesToRemove = this.tabControl.TabPages.Cast<TabPage>().ToArray();
            this.tabControl.TabPages.Clear();

            for (var i = 0; i < pagesToRemove.Length; ++i)
            {
                var page = pagesToRemove[i];
                // A page holds at most the one list added by ApplyTabActiveTemplateToTabPage, and
                // a page that was never selected has none.
                var list = page.Controls.OfType<AdvancedList>().FirstOrDefault();
                if (list != null)
                {
                    list.MouseDown -= OnTabPageListMouseDown;
                    list.MouseUp -= OnTabPageListMouseUp;
                    list.Dispose();
                }

                RemoveThumbnails(page);
                var group = page.Tag as IActionGroup;
                RemoveActionGroupEventHandlers(group);
                page.Tag = null;
                page.Dispose();
            }
        }

	    /// <summary>
	    /// Reads the tab item's non-public fInactiveButton field by reflection and disposes that
	    /// object before disposing the tab item.
	    /// </summary>
	    private static void RemoveThumbnails(TabPage tabPage)
	    {
		    var tabItem = tabPage.TabItem;
		    var btn = tabItem.GetType().GetField("fInactiveButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tabItem);
		    ((IDisposable)btn).Dispose();
		    tabItem.Dispose();
	    }

	    /// <summary>
	    /// Builds a page's list once; a page that already has controls is left as it is, so
	    /// reselecting a tab reuses its list. Template 0 draws normal rows, template 1 the selected
	    /// row, and the list binds directly to the group's Items.
	    /// </summary>
	    private void ApplyTabActiveTemplateToTabPage(TabPage page)
	    {
		    if (page.Controls.Count > 0)
		    {
			    return;
		    }

	        // A page without a group tag gets no list.
	        var activeGroup = page.Tag as IActionGroup;
            if (activeGroup == null)
            {
                return;
            }

            var currentList = new AdvancedList();

            GradientColor g;
            Background.ToGradientColor(out g);
            currentList.GradientBackColor = g;
            currentList.GridColor = SeparatorColor;
            currentList.Border = true;
            // Rows are highlighted by OnTabPageListMouseDown setting ActiveRowIndex, not by the
            // list's own row selection.
            currentList.AutoSelectRow = false;
	        currentList.Dock = DockStyle.Fill;
	        currentList.TemplateIndex = 0;
            currentList.SelectedTemplateIndex = 1;
            currentList.SelectionMode = SelectionMode.Multiple;
	        currentList.Templates.Add(this.tabRowTemplate);
	        currentList.Templates.Add(this.tabActiveRowTemplate);
            currentList.TouchScrolling = true;
            currentList.TouchSensitivity = this.TouchScrollSensitivity;

            currentList.MouseDown += OnTabPageListMouseDown;
            currentList.MouseUp += OnTabPageListMouseUp;
	        currentList.DataSource = activeGroup.Items;
	        ConfigureListScrollBar(currentList);
	        page.Controls.Add(currentList);
	    }

        /// <summary>
        /// Every list gets ScrollBarWidth; only on the ElegantSlate platform version is its scroll
        /// bar replaced by a Resco VScrollBar with default highlight styles.
        /// </summary>
        private void ConfigureListScrollBar(AdvancedList list)
        {
            list.ScrollbarWidth = this.ScrollBarWidth;
            if (platformVersion != TargetPlatformVersion.ElegantSlate)
            {
                return;
            }

            var scrollBar = new Resco.Controls.ScrollBar.VScrollBar();
            scrollBar.ThumbHighlight = ScrollBarThumb.Default;
            scrollBar.HighTrackHighlight = ScrollBarTrack.Default;
            scrollBar.LowTrackHighlight = ScrollBarTrack.Default;
            scrollBar.UpButtonHighlight = ScrollBarButton.Default;
            scrollBar.DownButtonHighlight = ScrollBarButton.Default;
            list.ScrollBar = scrollBar;
        }
        
        /// <summary>
        /// Returns at once without a tab control; otherwise it detaches handlers and clears the
        /// pages before disposing the shared cells, templates and tab control.
        /// </summary>
        private void RemoveTabComponents()
        {
            if (this.tabControl == null)
            {
                return;
            }
            this.tabControl.SelectedIndexChanged -= OnTabControlSelectedIndexChanged;
            this.tabControl.MouseDown -= OnToolbarControlMouseDown;
            this.tabControl.MouseUp -= OnToolbarControlMouseUp;
            // Pages and their lists go before the shared templates those lists use.
            ClearTabGroups();
            this.tabIconCell.Dispose();
            this.tabTextCell.Dispose();
            this.tabRowTemplate.Dispose();
            this.tabActiveIconCell.Dispose();
            this.tabActiveTextCell.Dispose();
            this.tabActiveRowTemplate.Dispose();
            this.tabControl.Dispose();
            this.tabControl = null;
        }

        /// <summary>
        /// Centers the icon vertically and starts the text 10 pixels past the image width; the
        /// active icon sits one pixel further right and down. With ItemHeight 40 and ImageHeight
        /// 32, iconTop is 20 - 16 = 4, the icons sit at (5, 4) and (6, 5), and the text starts at x
        /// = 32 + 10 = 42.
        /// </summary>
        private void UpdateTabCellLocations()
        {
            var iconTop = this.ItemHeight / 2 - this.ImageHeight / 2;

            this.tabIconCell.Location = new Point(5, iconTop);
            this.tabActiveIconCell.Location = new Point(6, iconTop + 1);
            this.tabTextCell.Location = new Point(this.ImageWidth + 10, this.tabTextCell.Location.Y);
            this.tabActiveTextCell.Location = new Point(this.ImageWidth + 10, this.tabActiveIconCell.Location.Y);
        }

        #endregion Tab Members

        /// <summary>
        /// Gives a page its list the first time it is selected; later selections find the list
        /// already there.
        /// </summary>
        private void OnTabControlSelectedIndexChanged(object sender, EventArgs e)
        {
            this.ApplyTabActiveTemplateToTabPage(this.tabControl.SelectedTab);
        }

        /// <summary>
        /// Every view ends here; a null item, such as a tag that is not an IActionItem, is ignored.
        /// </summary>
        private static void NotifyItemSelected(IActionItem item)
        {
            if (item == null)
            {
                return;
            }

            item.NotifySelected();
        }

        #region Event Handlers

        #region Group and Item Changes

        /// <summary>
        /// Subscribes to renames of the group and of each item it holds at this moment; items added
        /// to the group later are not subscribed here.
        /// </summary>
        private void AddActionGroupEventHandlers(IActionGroup group)
        {
            if (group == null)
            {
                return;
            }

            group.DisplayNameChanged += OnGroupDisplayNameChanged;

            foreach (var action in group.Items)
            {
                this.AddActionItemEventHandlers(action);
            }
        }

        /// <summary>
        /// Mirror of AddActionGroupEventHandlers; a null group, such as a page or Outlook group
        /// without a group tag, is skipped.
        /// </summary>
        private void RemoveActionGroupEventHandlers(IActionGroup group)
        {
            if (group == null)
            {
                return;
            }

            group.DisplayNameChanged -= OnGroupDisplayNameChanged;
            foreach (var action in group.Items)
            {
                this.RemoveActionItemEventHandlers(action);
            }
        }

        private void AddActionItemEventHandlers(IActionItem item)
        {
            if (item == null)
            {
                return;
            }

            item.DisplayNameChanged += OnItemDisplayNameChanged;
        }

        private void RemoveActionItemEventHandlers(IActionItem item)
        {
            if (item == null)
            {
                return;
            }

            item.DisplayNameChanged -= OnItemDisplayNameChanged;
        }

        /// <summary>
        /// A rename only updates displayed text; nothing is rebuilt.
        /// </summary>
        private void OnGroupDisplayNameChanged(object s, EventArgs e)
        {
            var group = s as IActionGroup;
            if (group == null)
            {
                return;
            }

            this.UpdateGroupName(group);
        }

        private void OnItemDisplayNameChanged(object s, EventArgs e)
        {
            var item = s as IActionItem;
            if (item == null)
            {
                return;
            }

            this.UpdateItemName(item);
        }

        #endregion Group and Item Changes

        /// <summary>
        /// Reset clears the current view; ItemAdded sets symbol sizes, builds the new group and
        /// adds the missing filler. Other change types, removals among them, leave the view as it
        /// is.
        /// </summary>
        private void Groups_ListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.Reset:
                    this.ClearViewGroups();
                    break;

                case ListChangedType.ItemAdded:
                    // NewIndex is the position of the group just added.
                    var c = this.Groups[e.NewIndex];
                    this.UpdateGroupSymbol(c);
                    this.AddNewGroup(c);
                    // With groups A and B shown and C appended, AddActionButtonItem appends C's
                    // buttons but adds no filler for C because it is last, then this call finds
                    // A's existing filler by Tag and inserts B's filler after B's last button.
                    this.UpdateBarFillerItems();
                    break;

                default:
                    break;
            }
        }

        private void OnTabPageListMouseDown(object sender, MouseEventArgs e)
        {
            // State is reset first so a press outside any cell cannot pair with an earlier row.
            this.mouseDownPoint = Point.Empty;
            this.tabSelectedRow = null;
            // Raises this control's own MouseDown for outside listeners before hit-testing.
            OnMouseDown(e);

            var list = sender as AdvancedList;
            if (list == null)
            {
                return;
            }

            // A press that misses every cell leaves no pending row, so its release selects
            // nothing.
            var cell = list.GetCellAtPoint(new Point(e.X, e.Y));
            if (cell == null)
            {
                return;
            }

            this.mouseDownPoint = new Point(e.X, e.Y);
            this.tabSelectedRow = cell.DataRow;
            // Draws the pressed row with the active template until mouse up.
            list.ActiveRowIndex = cell.RowIndex;
        }

        private void OnTabPageListMouseUp(object sender, MouseEventArgs e)
        {
            // This control's MouseUp is raised before any selection check.
            OnMouseUp(e);

            var list = sender as AdvancedList;
            if (list == null)
            {
                return;
            }

            // The highlight is removed on every release that comes from a list, whether or not a
            // selection follows.
            list.ActiveRowIndex = -1;
            if (this.tabSelectedRow == null)
            {
                return;
            }

            var upPoint = new Point(e.X, e.Y);
            var cell = list.GetCellAtPoint(upPoint);
            if (cell == null)
            {
                return;
            }

            // Selection goes on only when DeviationEvaluator.Evaluate accepts the down and up
            // points against TouchScrollSensitivity on the vertical axis; otherwise nothing is
            // selected.
            if (!DeviationEvaluator.Evaluate(this.mouseDownPoint, upPoint, this.TouchScrollSensitivity, Orientation.Vertical))
            {
                return;
            }

            var boundRow = cell.DataRow as BoundRow;
            // The release must land on the same data row as the press, and that row's bound object
            // is the action item.
            if (this.tabSelectedRow == cell.DataRow && boundRow != null)
            {
                NotifyItemSelected(boundRow.Data as IActionItem);
            }
        }

        private void OnToolbarControlMouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        private void OnToolbarControlMouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        #endregion Event Handlers

        /// <summary>
        /// Builds one group into the current view; during initialization it does nothing, and
        /// OnViewTypeChanged builds every group at EndInit.
        /// </summary>
        private void AddNewGroup(IActionGroup c)
        {
            if (!this.IsInitOrCreatedAndNotDisposed())
            {
                return;
            }

            switch(this.ViewType)
            {
                case ViewType.Bar:
                    AddActionButtonItem(c);
                    break;

                case ViewType.Expand:
                    AddShortcutAndGroup(c);
                    break;

                case ViewType.Tab:
                    ApplyTabItemTemplate(c);
                    break;
            }
        }

        /// <summary>
        /// Appends one RadioButton item per action, tagged with the action, then a filler for the
        /// group. A single font copy is shared by all of the group's buttons.
        /// </summary>
        private void AddActionButtonItem(IActionGroup group)
        {
            var font = (Font)this.Font.Clone();
            foreach (var action in group.Items)
            {
                var item = new ToolbarItem();
                item.CustomSize = new Size(this.ItemWidth, this.ItemHeight);
                item.ItemSizeType = ToolbarItemSizeType.Custom;
                item.ToolbarItemBehavior = ToolbarItemBehaviorType.RadioButton;
                item.Text = action.DisplayName;
                item.TextAlignment = ItemAlignment.BottomCenter;
                item.BackColor = BackColor;
                item.ForeColor = this.Foreground;
                item.Font = font;
                item.FocusedColor = this.SelectedBackground.StartColor;
                item.FocusedForeColor = this.SelectedForeground;
                // Image settings apply only when the action has an image; otherwise the button
                // shows text only.
                if (action.Image != null)
                {
                    item.ImageDefault = action.Image;
                    item.AutoTransparent = action.SymbolTransparent;
                    item.ImageAlignment = ItemAlignment.TopCenter;
                }

                item.Tag = action;
                this.toolbarControl.Items.Add(item);
                // Renaming the action updates this button's text through OnItemDisplayNameChanged.
                this.AddActionItemEventHandlers(action);
            }

            this.AppendFillerItem(group);
        }

        /// <summary>
        /// Adds one Outlook group for the action group and one shortcut per action. A single
        /// scratch bitmap of ImageWidth by ImageHeight in 16-bit RGB565 serves every
        /// CreateOutlookImage call here; that method adds either the source image or a clone to the
        /// list, never the scratch bitmap itself.
        /// </summary>
        private void AddShortcutAndGroup(IActionGroup group)
        {
            using (var fastDrawBitmap = new Bitmap(this.ImageWidth, this.ImageHeight, GetPixelFormat()))
            using (var fastDrawBitmapGraphics = Graphics.FromImage(fastDrawBitmap))
            {
                // The Outlook group is tagged with the action group so renames, selection and
                // image rebuilds can find it.
                var outlookGroup = new Group { Text = group.DisplayName };

                OutlookGradientColor gradient;
                Background.ToGradientColor(out gradient);
                outlookGroup.GradientBackColor = gradient;
                outlookGroup.UseGradient = true;
                // All groups share the one shortcut image list, so shortcut image indexes count
                // across all groups.
                outlookGroup.ShortcutsImageList = this.outlookShortcutsImageList;
                outlookGroup.ShortcutsBackColor = BackColor;
                outlookGroup.ShortcutsForeColor = this.Foreground;
                outlookGroup.ShortcutsFont = (Font)this.Font.Clone();
                outlookGroup.ShortcutsWidth = this.ItemWidth;
                outlookGroup.Tag = group;

                if (group.Image != null)
                {
                    this.CreateOutlookImage(
                        group.Image,
                        fastDrawBitmapGraphics,
                        fastDrawBitmap,
                        group.SymbolTransparent,
                        this.outlookGroupsImageList,
                        autoTransparent => outlookGroup.AutoTransparent = autoTransparent);
                    // CreateOutlookImage adds exactly one image per call, so the last index is the
                    // one just added: with 3 images before, the group gets index 3.
                    outlookGroup.ImageIndex = this.outlookGroupsImageList.Images.Count - 1;
                }

                foreach (var action in group.Items)
                {
                    var shortcut = new Shortcut { Text = action.DisplayName };
                    shortcut.Tag = action;
                    if (action.Image != null)
                    {
                        this.CreateOutlookImage(
                            action.Image,
                            fastDrawBitmapGraphics,
                            fastDrawBitmap,
                            action.SymbolTransparent,
                            this.outlookShortcutsImageList,
                            autoTransparent => shortcut.AutoTransparent = autoTransparent);
                        shortcut.ImageIndex = this.outlookShortcutsImageList.Images.Count - 1;
                    }

                    outlookGroup.Shortcuts.Add(shortcut);
                }

                this.outlookShortcutBar.Groups.Add(outlookGroup);
                this.AddActionGroupEventHandlers(group);
                // Selects the first group again after each group is added.
                this.outlookShortcutBar.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Fillers are skipped because their Tag is a group, not an action; then every item,
        /// fillers included, is removed from the toolbar.
        /// </summary>
        private void ClearBarGroups()
        {
            foreach (ToolbarItem item in this.toolbarControl.Items)
            {
                if (item.ToolbarItemBehavior == ToolbarItemBehaviorType.Normal)
                {
                    continue;
                }

                RemoveActionItemEventHandlers(item.Tag as IActionItem);
            }
            this.toolbarControl.Items.Clear();
        }

        /// <summary>
        /// Clears both image lists and detaches each group's handlers, found through the Group
        /// tags, before emptying the bar.
        /// </summary>
        private void ClearExpandGroups()
        {
            this.outlookGroupsImageList.Images.Clear();
            this.outlookShortcutsImageList.Images.Clear();

            foreach (Group g in this.outlookShortcutBar.Groups)
            {
                var group = g.Tag as IActionGroup;
                RemoveActionGroupEventHandlers(group);
            }
            this.outlookShortcutBar.Groups.Clear();
        }

        /// <summary>
        /// Group names are shown as text only in the Expand view; tab pages and Bar fillers carry
        /// no group name.
        /// </summary>
        private void UpdateGroupName(IActionGroup group)
        {
            if (this.ViewType == ViewType.Expand)
            {
                UpdateGroupNameForOutlookView(group);
            }
        }

        private void UpdateItemName(IActionItem c)
        {
            switch (this.ViewType)
            {
                case ViewType.Bar:
                    UpdateItemNameForBarView(c);
                    break;

                case ViewType.Expand:
                    UpdateItemNameForOutlookView(c);
                    break;

                case ViewType.Tab:
                    UpdateItemNameForTabView(c);
                    break;
            }
        }

        private void UpdateGroupNameForOutlookView(IActionGroup group)
        {
            foreach (Group g in this.outlookShortcutBar.Groups)
            {
                if (g.Tag == group)
                {
                    g.Text = group.DisplayName;
                    return;
                }
            }
        }

        private void UpdateItemNameForBarView(IActionItem c)
        {
            // Every button tagged with the item is renamed, not just the first.
            foreach (ToolbarItem item in this.toolbarControl.Items)
            {
                if (item.Tag == c)
                {
                    item.Text = c.DisplayName;
                }
            }
        }

        /// <summary>
        /// Looks only inside the Outlook group tagged with the item's group.
        /// </summary>
        private void UpdateItemNameForOutlookView(IActionItem c)
        {
            foreach (Group g in this.outlookShortcutBar.Groups)
            {
                if (g.Tag != c.Group)
                {
                    continue;
                }

                foreach (Shortcut shortcut in g.Shortcuts)
                {
                    if (shortcut.Tag == c)
                    {
                        shortcut.Text = c.DisplayName;
                    }
                }
            }
        }

        /// <summary>
        /// Tab lists bind to the group's items, so repainting the tab control is all that happens
        /// here.
        /// </summary>
        private void UpdateItemNameForTabView(IActionItem c)
        {
            foreach (TabPage page in this.tabControl.TabPages)
            {
                if (page.Tag == c.Group)
                {
                    this.tabControl.Invalidate();
                }
            }
        }

        #region Group Symbol Updates
        
        /// <summary>
        /// Copies the resource image onto a new bitmap and, when the group has an image, draws that
        /// image centered at the size ImageSizeHelper returns for a 32 by 32 bound. Transparent
        /// symbols go through DrawImageTransparent, others through a plain pixel copy. On a 64 by
        /// 48 background with a 32 by 32 result, the symbol lands at (16, 8).
        /// </summary>
        private static Bitmap GetThumbnail(IActionGroup group, string imageResource)
        {
            // The resource stream and the decoded image are disposed; only the composed copy is
            // returned.
            using (var rm = typeof (ActionMenuControlCF).Assembly.GetManifestResourceStream(imageResource))
            using (var img = new Bitmap(rm))
            {
                var bgImage = new Bitmap(img.Width, img.Height);
                using (var g = Graphics.FromImage(bgImage))
                {
                    g.DrawImage(img, 0, 0);
                    // Without a group image the plain background copy is returned.
                    if (group == null || group.Image == null)
                    {
                        return bgImage;
                    }

                    var imageSize = ImageSizeHelper.GetImageSizeKeepAspectRatio(group.Image.Size, 32d, 32d);
                    var imageRectangleX = img.Width / 2 - imageSize.Width / 2;
                    var imageRectangleY = img.Height / 2 - imageSize.Height / 2;

                    var imageBounds = new Rectangle(imageRectangleX, imageRectangleY, imageSize.Width, imageSize.Height);
                    var sourceBounds = new Rectangle(0, 0, group.Image.Width, group.Image.Height);

                    if (group.SymbolTransparent)
                    {
                        g.DrawImageTransparent(group.Image, imageBounds, sourceBounds);
                    }
                    else
                    {
                        g.DrawImage(group.Image, imageBounds, sourceBounds, GraphicsUnit.Pixel);
                    }

                    return bgImage;
                }
            }
        }

        private static Color GetDefaultTransparentColor()
        {
            return Color.Transparent;
        }

        private static Color GetFallbackTransparentColor()
        {
            return Color.FromArgb(1, 2, 3);
        }

        /// <summary>
        /// Chooses the color that marks transparency when a small image is composited. A
        /// non-transparent image gets the fallback color; a Fuchsia top-left pixel gives Fuchsia;
        /// on a WinCE device outside the designer the image's own top-left color is used and
        /// setCornerPixel is raised; in CE simulation or the designer it is Color.Transparent; in
        /// every other case the fallback.
        /// </summary>
        private static Color GetTransparentColor(bool transparent, Bitmap image, out bool setCornerPixel)
        {
            setCornerPixel = false;
            var defaultColor = GetDefaultTransparentColor();
            var fallbackColor = GetFallbackTransparentColor();

            if (!transparent)
            {
                return fallbackColor;
            }

            // The top-left pixel decides the key color for transparent images.
            var cornerColor = image.GetPixel(0, 0);
            if (cornerColor.IsSameColor(Color.Fuchsia))
            {
                return Color.Fuchsia;
            }

            if (PeldevioApplication.IsWinCEPlatform && !PeldevioDesignerProperties.IsInDesignMode)
            {
                // The caller then paints the scratch bitmap Fuchsia and stores this color in its
                // top-left pixel.
                setCornerPixel = true;
                return cornerColor;
            }

            return PeldevioApplication.IsInCESimulationMode || PeldevioDesignerProperties.IsInDesignMode
                ? defaultColor
                : fallbackColor;
        }

        /// <summary>
        /// Pushes the current image size into SymbolHeight and SymbolWidth of the group and each of
        /// its items.
        /// </summary>
        private void UpdateGroupSymbol(IActionGroup group)
        {
            if (group == null)
            {
                return;
            }

            group.SymbolHeight = this.ImageHeight;
            group.SymbolWidth = this.ImageWidth;
            foreach (var item in group.Items)
            {
                item.SymbolHeight = this.ImageHeight;
                item.SymbolWidth = this.ImageWidth;
            }
        }

        #endregion Group Symbol Updates

        /// <summary>
        /// Only the Bar view reacts: the toolbar docks along the new orientation, the evaluator
        /// follows, and the filler bars and arrow bitmaps are redrawn because their shapes swap
        /// between horizontal and vertical.
        /// </summary>
        private void ApplyOrientation()
        {
            if (!this.IsInitOrCreatedAndNotDisposed())
            {
                return;
            }

            if (this.ViewType != ViewType.Bar)
            {
                return;
            }

            this.toolbarControl.DockType = this.Orientation;
            this.scrollEvaluator.Orientation = this.Orientation;
            UpdateFillerItemImages();
            ApplyBarToolbarControlArrowSizes();
        }

        private void ApplyItemHeight()
        {
            if (!this.IsInitOrCreatedAndNotDisposed())
            {
                return;
            }

            switch (this.ViewType)
            {
                case ViewType.Bar:
                    // Every toolbar item, fillers included, gets the new size.
                    foreach (ToolbarItem item in this.toolbarControl.Items)
                    {
                        item.CustomSize = new Size(this.ItemWidth, this.ItemHeight);
                    }
                    ApplyBarToolbarControlArrowSizes();
                    UpdateFillerItemImages();
                    break;

                case ViewType.Expand:
                    // Expand changes only the group header height.
                    this.outlookShortcutBar.GroupHeight = this.ItemHeight;
                    break;

                case ViewType.Tab:
                    // Tab resizes both templates, which every page's list shares, and recenters
                    // the cells.
                    this.tabRowTemplate.Height = this.ItemHeight;
                    this.tabActiveRowTemplate.Height = this.ItemHeight;
                    UpdateTabCellLocations();
                    break;
            }
        }

        private void ApplyItemWidth()
        {
            if (!this.IsInitOrCreatedAndNotDisposed())
            {
                return;
            }

            switch (this.ViewType)
            {
                case ViewType.Bar:
                    foreach (ToolbarItem item in this.toolbarControl.Items)
                    {
                        item.CustomSize = new Size(this.ItemWidth, this.ItemHeight);
                    }
                    ApplyBarToolbarControlArrowSizes();
                    UpdateFillerItemImages();
                    break;

                case ViewType.Expand:
                    foreach (Group group in this.outlookShortcutBar.Groups)
                    {
                        group.ShortcutsWidth = this.ItemWidth;
                    }
                    break;
            }
        }

        private void ApplyImageHeight()
        {
            UpdateSymbols();
        }

        private void ApplyImageWidth()
        {
            UpdateSymbols();
        }

        /// <summary>
        /// Draws the toolbar's previous and next arrow images in ForeColor on a bitmap filled with
        /// BackColor. Horizontally the bitmap is ArrowBackgroundSize wide and ItemHeight tall with
        /// left and right arrows; vertically it is ItemWidth wide and ArrowBackgroundSize tall with
        /// up and down arrows.
        /// </summary>
        private void ApplyBarToolbarControlArrowSizes()
        {
            toolbarControl.EnableArrowsTransparency = false;
            int width;
            int height;
            bool isHorizontal = (Orientation == Orientation.Horizontal);
            if (isHorizontal)
            {
                width = ActionMenuControlCF.ArrowBackgroundSize;
                height = this.ItemHeight;
            }
            else
            {
                width = this.ItemWidth;
                height = ActionMenuControlCF.ArrowBackgroundSize;
            }

            using (var bmArrow = new Bitmap(width, height))
            using (var gr = Graphics.FromImage(bmArrow))
            using (var brush = new SolidBrush(ForeColor))
            {
                gr.Clear(BackColor);
                if (isHorizontal) // arrows are vertical
                {
                    // Centers a 10 by 20 glyph: with ItemHeight 40 the bitmap is 50 by 40 and the
                    // glyph rectangle is (20, 10, 10, 20).
                    var rect = new Rectangle(width / 2 - ActionMenuControlCF.ArrowHeight / 2, height / 2 - ActionMenuControlCF.ArrowWidth / 2, ActionMenuControlCF.ArrowHeight, ActionMenuControlCF.ArrowWidth);
                    gr.DrawLeftArrow(rect, brush);
                    // Each arrow is stored as a clone because the drawing bitmap is cleared and
                    // reused, then disposed when the using block ends.
                    toolbarControl.BmpArrowPrevious = bmArrow.Clone() as Bitmap;

                    gr.Clear(BackColor);
                    gr.DrawRightArrow(rect, brush);
                    toolbarControl.BmpArrowNext = bmArrow.Clone() as Bitmap;
                }
                else // arrows are horizontal
                {
                    // With ItemWidth 40 the bitmap is 40 by 50 and the glyph rectangle is (10, 20,
                    // 20, 10).
                    var rect = new Rectangle(width / 2 - ActionMenuControlCF.ArrowWidth / 2, height / 2 - ActionMenuControlCF.ArrowHeight / 2, ActionMenuControlCF.ArrowWidth, ActionMenuControlCF.ArrowHeight);
                    gr.DrawUpArrow(rect, brush);
                    toolbarControl.BmpArrowPrevious = bmArrow.Clone() as Bitmap;

                    gr.Clear(BackColor);
                    gr.DrawDownArrow(rect, brush);
                    toolbarControl.BmpArrowNext = bmArrow.Clone() as Bitmap;
                }
            }
        }

        /// <summary>
        /// Resizes both icon cells to the image size, moves the cells to match, and regenerates
        /// each tagged page's tab images from its group's image.
        /// </summary>
        private void UpdateTabSymbols()
        {
            var imageSize = new Size(this.ImageWidth, this.ImageHeight);
            this.tabIconCell.Size = imageSize;
            this.tabActiveIconCell.Size = imageSize;
            UpdateTabCellLocations();

            foreach (TabPage page in this.tabControl.TabPages)
            {
                IActionGroup currentGroup = page.Tag as IActionGroup;
                if (currentGroup == null)
                {
                    continue;
                }

                page.TabItem.ImageDefault = GetThumbnail(currentGroup, "ControlsCF.Resources.Selected.png");
                page.TabItem.ImagePressed = GetThumbnail(currentGroup, "ControlsCF.Resources.Normal.png");
            }
        }

        /// <summary>
        /// Pixel format of the scratch bitmaps used to compose Outlook images.
        /// </summary>
        private static PixelFormat GetPixelFormat()
        {
            return PixelFormat.Format16bppRgb565;
        }
        
        /// <summary>
        /// Rebuilds both Outlook image lists from scratch: each group and shortcut with an image
        /// gets the index of the image just added, and those without one get -1. The casts expect
        /// every group and shortcut to carry the tag set in AddShortcutAndGroup.
        /// </summary>
        private void AddActiveIcon()
        {
            ImageList.ImageCollection normalImages = this.outlookGroupsImageList.Images;

            // Clearing first makes the rebuilt indexes start at zero.
            normalImages.Clear();
            this.outlookShortcutsImageList.Images.Clear();

            using (var fastDrawBitmap = new Bitmap(this.ImageWidth, this.ImageHeight, GetPixelFormat()))
            using (var fastDrawBitmapGraphics = Graphics.FromImage(fastDrawBitmap))
            {
                foreach (Group g in this.outlookShortcutBar.Groups)
                {
                    var group = g.Tag as IActionGroup;
                    if (group.Image != null)
                    {
                        this.CreateOutlookImage(
                            group.Image,
                            fastDrawBitmapGraphics,
                            fastDrawBitmap,
                            group.SymbolTransparent,
                            this.outlookGroupsImageList,
                            autoTransparent => g.AutoTransparent = autoTransparent);
                        g.ImageIndex = this.outlookGroupsImageList.Images.Count - 1;
                    }
                    else
                    {
                        // -1 leaves no index pointing at an image from the cleared list.
                        g.ImageIndex = -1;
                    }

                    foreach (Shortcut shortcut in g.Shortcuts)
                    {
                        var item = shortcut.Tag as IActionItem;
                        if (item.Image != null)
                        {
                            this.CreateOutlookImage(
                                item.Image,
                                fastDrawBitmapGraphics,
                                fastDrawBitmap,
                                item.SymbolTransparent,
                                this.outlookShortcutsImageList,
                                autoTransparent => shortcut.AutoTransparent = autoTransparent);
                            shortcut.ImageIndex = this.outlookShortcutsImageList.Images.Count - 1;
                        }
                        else
                        {
                            shortcut.ImageIndex = -1;
                        }
                    }
                    // Each group is pointed back at the shared shortcut list after its shortcuts
                    // are reindexed.
                    g.ShortcutsImageList = this.outlookShortcutsImageList;
                }
            }
        }

        /// <summary>
        /// Adds exactly one image to imgList for img. When img is at least ImageWidth by
        /// ImageHeight in both dimensions it is added as it is and keeps the caller's transparency
        /// flag; otherwise it is centered on the scratch bitmap over a key-colored background, a
        /// clone of that is added, and auto transparency is turned on.
        /// </summary>
        private void CreateOutlookImage(Bitmap img, Graphics fastDrawBitmapGraphics, Bitmap fastDrawBitmap, bool transparent, ImageList imgList, Action<bool> autoTransparentAssigner)
        {
            var imgSize = new Size(this.ImageWidth, this.ImageHeight);
            // Smaller in either dimension counts: 40 by 20 against 32 by 32 is smaller because 20
            // is less than 32.
            bool isSmaller = img.Size.Width < imgSize.Width || img.Size.Height < imgSize.Height;

            if (!isSmaller)
            {
                autoTransparentAssigner(transparent);
                imgList.Images.Add(img);
                return;
            }

            // Keyed drawing is used only for transparent symbols in CE simulation or on a WinCE
            // device outside the designer.
            bool drawTransparent = (PeldevioApplication.IsInCESimulationMode && transparent)
                || (!PeldevioDesignerProperties.IsInDesignMode && PeldevioApplication.IsWinCEPlatform && transparent);

            bool setCornerPixel;
            var transparentColor = GetTransparentColor(transparent, img, out setCornerPixel);

            // The background is the chosen key color, or, in the device corner case, Fuchsia with
            // the corner color in pixel (0, 0).
            if (!setCornerPixel)
            {
                fastDrawBitmapGraphics.Clear(transparentColor);
            }
            else
            {
                fastDrawBitmapGraphics.Clear(Color.Fuchsia);
                fastDrawBitmap.SetPixel(0, 0, transparentColor); 
            }

            // Integer centering: a 16 by 16 image on a 32 by 32 canvas lands at (8, 8), while a 40
            // by 20 image gets x = 16 - 20 = -4 and is clipped at both sides.
            var xSymbol = imgSize.Width / 2 - img.Size.Width / 2;
            var ySymbol = imgSize.Height / 2 - img.Size.Height / 2;
            var imageRect = new Rectangle(xSymbol, ySymbol, img.Size.Width, img.Size.Height);
            var fastDrawRect = new Rectangle(0, 0, img.Size.Width, img.Size.Height);

            if (drawTransparent)
            {
                fastDrawBitmapGraphics.DrawImageTransparent(img, imageRect, fastDrawRect, Color.Fuchsia);    
            }
            else
            {
                fastDrawBitmapGraphics.DrawImage(img, imageRect, fastDrawRect, GraphicsUnit.Pixel);
            }

            // A clone is stored because the scratch bitmap is cleared and redrawn for the next
            // image and disposed by the caller.
            imgList.Images.Add((Bitmap)fastDrawBitmap.Clone());
            
            autoTransparentAssigner(true);
        }
        
        #region Framework Specific

        /// <summary>
        /// True when the control is not disposed and not between BeginInit and EndInit; the handle
        /// state is not checked.
        /// </summary>
        private bool IsInitOrCreatedAndNotDisposed()
        {
            return !this.IsDisposed && this.initIsCompleted;
        }

        #region IProvideSelection

        /// <summary>
        /// These events attach straight to the current toolbar, so the Bar view must exist when
        /// they are subscribed, and handlers stay with that toolbar instance if the view is
        /// rebuilt.
        /// </summary>
        protected event MouseEventHandler ToolbarControlMouseDown
        {
            add { this.toolbarControl.MouseDown += value; }
            remove { this.toolbarControl.MouseDown -= value; }
        }

        protected event MouseEventHandler ToolbarControlMouseUp
        {
            add { this.toolbarControl.MouseUp += value; }
            remove { this.toolbarControl.MouseUp -= value; }
        }

        protected event EventHandler ToolbarControlSelectionChanged
        {
            add { this.toolbarControl.SelectionChanged += value; }
            remove { this.toolbarControl.SelectionChanged -= value; }
        }

        protected object GetToolbarItemAtPoint(Point enterPoint)
        {
            return this.toolbarControl.GetItemAtPoint(enterPoint);
        }

        #endregion IProvideSelection

        #region Apply and dependent methods

        #region Font
        
        /// <summary>
        /// Tab updates only the two text cells; Bar shares one copy among all items, while Expand
        /// copies the font for the group headers and again for each group's shortcuts.
        /// </summary>
        private void ApplyFont()
        {
            if (!this.IsInitOrCreatedAndNotDisposed())
            {
                return;
            }

            switch (this.ViewType)
            {
                case ViewType.Bar:
                    ApplyFontForToolbar();
                    break;

                case ViewType.Expand:
                    this.outlookShortcutBar.GroupsFont = (Font)this.Font.Clone();
                    ApplyFontForOutlook();
                    break;

                case ViewType.Tab:
                    this.tabTextCell.TextFont = (Font)this.Font.Clone();
                    this.tabActiveTextCell.TextFont = (Font)this.Font.Clone();
                    break;
            }
        }

        private void ApplyFontForToolbar()
        {
            Font font = (Font)this.Font.Clone();
            foreach (ToolbarItem item in this.toolbarControl.Items)
            {
                item.Font = font;
                item.FocusedFont = font;
            }
        }

        private void ApplyFontForOutlook()
        {
            foreach (Group g in this.outlookShortcutBar.Groups)
            {
                g.ShortcutsFont = (Font)this.Font.Clone();
            }
        }

        #endregion Font

        #region Foreground

        private void ApplyForeground() // font color
        {
            if (!this.IsInitOrCreatedAndNotDisposed())
            {
                return;
            }
            
            switch (this.ViewType)
            {
                case ViewType.Bar:
                    ApplyForegroundForToolbar();
                    break;

                case ViewType.Expand:
                    ApplyForegroundForOutlook();
                    break;

                case ViewType.Tab:
                    // Only the normal row template takes Foreground; active rows use
                    // SelectedForeground.
                    this.tabRowTemplate.ForeColor = this.Foreground;
                    break;
            }
        }

        private void ApplyForegroundForToolbar()
        {
            foreach (ToolbarItem item in this.toolbarControl.Items)
            {
                item.ForeColor = this.Foreground;
            }
        }

        private void ApplyForegroundForOutlook()
        {
            foreach (Group g in this.outlookShortcutBar.Groups)
            {
                g.ShortcutsForeColor = this.Foreground;
            }
        }

        #endregion Foreground

        #region Background

        /// <summary>
        /// Tab also sets the tab control's BackColor and the gradient of the selected page's list.
        /// </summary>
        private void ApplyBackground()
        {
            if (!this.IsInitOrCreatedAndNotDisposed())
            {
                return;
            }

            switch (this.ViewType)
            {
                case ViewType.Bar:
                    this.ApplyBackgroundForToolbar();
                    break;

                case ViewType.Expand:
                    ApplyBackgroundForOutlook();
                    break;

                case ViewType.Tab:
                    GradientColor g; 
                    Background.ToGradientColor(out g);
                    this.tabRowTemplate.GradientBackColor = g;
                    this.tabControl.BackColor = BackColor;
					// SelectedTab is null when there are no pages, hence the conditional access.
					var list = this.tabControl.SelectedTab?.Controls.OfType<AdvancedList>().FirstOrDefault();
                    if (list != null)
                    {
                        list.GradientBackColor = g;
                    }
                    break;
            }
        }

        private void ApplyBackgroundForToolbar()
        {
            foreach (ToolbarItem item in this.toolbarControl.Items)
            {
                item.BackColor = BackColor;
            }
            this.toolbarControl.BackColor = BackColor;

            // Arrow bitmaps are filled with BackColor, so they are redrawn with the new color.
            this.ApplyBarToolbarControlArrowSizes();
        }

        private void ApplyBackgroundForOutlook()
        {
            OutlookGradientColor g; 
            Background.ToGradientColor(out g);
            foreach (Group group in this.outlookShortcutBar.Groups)
            {
                group.GradientBackColor = g;
                group.UseGradient = true;
                group.ShortcutsBackColor = BackColor;
            }
        }

        #endregion Background

        #region SelectedBackground

        private void ApplySelectedBackground()
        {
            if (!this.IsInitOrCreatedAndNotDisposed())
            {
                return;
            }

            switch (this.ViewType)
            {
                case ViewType.Bar:
                    ApplySelectedBackgroundForToolbar();
                    break;

                case ViewType.Expand:
                    ApplySelectedBackgroundForOutlook();
                    break;

                case ViewType.Tab:
                    ApplySelectedBackgroundForTab();
                    break;
            }
        }

        private void ApplySelectedBackgroundForToolbar()
        {
            foreach (ToolbarItem item in this.toolbarControl.Items)
            {
                item.FocusedColor = this.SelectedBackground.StartColor;
            }
        }

        private void ApplySelectedBackgroundForOutlook()
        {
            foreach (Group g in this.outlookShortcutBar.Groups)
            {
                g.SelShortcutsBackColor = this.SelectedBackground.StartColor;
            }
        }

        private void ApplySelectedBackgroundForTab()
        {
            GradientColor g; 
            this.SelectedBackground.ToGradientColor(out g);
            this.tabActiveRowTemplate.GradientBackColor = g;
        }

        #endregion SelectedBackground

        #region SelectedForeground

        private void ApplySelectedForeground() // font color for selected items
        {
            if (!this.IsInitOrCreatedAndNotDisposed())
            {
                return;
            }
            
            switch (this.ViewType)
            {
                case ViewType.Bar:
                    ApplySelectedForegroundForToolbar();
                    break;

                case ViewType.Expand:
                    ApplySelectedForegroundForOutlook();
                    break;

                case ViewType.Tab:
                    this.tabActiveRowTemplate.ForeColor = this.SelectedForeground;
                    break;
            }
        }

        private void ApplySelectedForegroundForToolbar()
        {
            foreach (ToolbarItem item in this.toolbarControl.Items)
            {
                item.FocusedForeColor = this.SelectedForeground;
            }
        }

        private void ApplySelectedForegroundForOutlook()
        {
            foreach (Group g in this.outlookShortcutBar.Groups)
            {
                g.SelShortcutsForeColor = this.SelectedForeground;
            }
        }

        #endregion SelectedForeground

        #region GroupBackground

        private void ApplyGroupBackground()
        {
            if (!this.IsInitOrCreatedAndNotDisposed())
            {
                return;
            }
            
            switch (this.ViewType)
            {
                case ViewType.Bar:
                    // Toolbar does not have groups so the filler items between them are used instead
                    this.UpdateFillerItemImages();
                    break;

                case ViewType.Expand:
                    this.outlookShortcutBar.GroupsBackColor = this.GroupBackground.StartColor;
                    break;
                default:
                    break;
            }
        }

        #endregion GroupBackground

        #region GroupForeground

        private void ApplyGroupForeground()
        {
            if (!this.IsInitOrCreatedAndNotDisposed())
            {
                return;
            }
            
            if (this.ViewType == ViewType.Expand)
            {
                this.outlookShortcutBar.GroupsForeColor = this.GroupForeground;
            }
        }

        #endregion GroupForeground

        #region SelectedGroupBackground

        private void ApplySelectedGroupBackground()
        {
            if (!this.IsInitOrCreatedAndNotDisposed())
            {
                return;
            }
            
            if (this.ViewType == ViewType.Expand)
            {
                this.outlookShortcutBar.SelGroupsBackColor = this.SelectedGroupBackground.StartColor;
            }
        }

        #endregion SelectedGroupBackground

        #region SelectedGroupForeground

        private void ApplySelectedGroupForeground()
        {
            if (!this.IsInitOrCreatedAndNotDisposed())
            {
                return;
            }
            
            if (this.ViewType == ViewType.Expand)
            {
                this.outlookShortcutBar.SelGroupsForeColor = this.SelectedGroupForeground;
            }
        }
        #endregion SelectedGroupForeground

        #region ScrollBarWidth

        private void ApplyScrollBarWidth()
        {
            if (!this.IsInitOrCreatedAndNotDisposed())
            {
                return;
            }
            
            switch (this.ViewType)
            {
                case ViewType.Expand:
                    this.outlookShortcutBar.ScrollBarWidth = this.ScrollBarWidth;
                    break;

                case ViewType.Tab:
                    var activeList =
                        this.tabControl.SelectedTab == null
                            ? null
                            : this.tabControl.SelectedTab.Controls.OfType<AdvancedList>().FirstOrDefault();
                    if (activeList != null)
                    {
                        activeList.ScrollbarWidth = this.ScrollBarWidth;
                    }
                    break;
            }
        }

        #endregion ScrollBarWidth
        
        #region TouchScrollSensitivity

        /// <summary>
        /// Bar also updates the evaluator's Deviation; Tab updates the tab control and the selected
        /// page's list.
        /// </summary>
        private void ApplyTouchScrollSensitivity()
        {
            if (!this.IsInitOrCreatedAndNotDisposed())
            {
                return;
            }
            
            switch (this.ViewType)
            {
                case ViewType.Bar:
                    this.toolbarControl.TouchSensitivity = this.TouchScrollSensitivity;
                    this.scrollEvaluator.Deviation = this.TouchScrollSensitivity;
                    break;

                case ViewType.Expand:
                    this.outlookShortcutBar.TouchSensitivity = this.TouchScrollSensitivity;
                    break;

                case ViewType.Tab:
                    this.tabControl.TouchSensitivity = this.TouchScrollSensitivity;
                    var list = tabControl.SelectedTab == null ?  null : this.tabControl.SelectedTab.Controls.OfType<AdvancedList>().FirstOrDefault();
                    if (list != null)
                    {
                        list.TouchSensitivity = this.TouchScrollSensitivity;
                    }
                    break;

                default:
                    break;
            }
        }

        #endregion TouchScrollSensitivity

        #region SeparatorColor

        /// <summary>
        /// Only the selected tab's list gets the grid color here; lists created later read
        /// SeparatorColor when they are built.
        /// </summary>
        private void ApplySeparatorColor()
        {
            if (!this.IsInitOrCreatedAndNotDisposed())
            {
                return;
            }
            
            if (this.ViewType == ViewType.Tab)
            {
                var currentList = tabControl.SelectedTab == null ? null : this.tabControl.SelectedTab.Controls.OfType<AdvancedList>().FirstOrDefault();
                if (currentList != null)
                {
                    currentList.GridColor = this.SeparatorColor;
                }
            }
        }

        #endregion SeparatorColor

        #endregion Apply and dependent methods

        #region IDisposable

        /// <summary>
        /// Each Remove method returns early for a view that does not exist, so all three can run in
        /// turn; the groups list is emptied only after the views are gone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.RemoveToolBarComponents();
                this.RemoveOutlookComponents();
                this.RemoveTabComponents();
                this.ClearGroups();
            }

            base.Dispose(disposing);
        }

        #endregion IDisposable

        #endregion Framework Specific

        #endregion Private Methods

        #region IProvideSelection Members

        /// <summary>
        /// The explicit IProvideSelection members route to the toolbar-backed protected events and
        /// hit test.
        /// </summary>
        event MouseEventHandler IProvideSelection.MouseDown
        {
            add
            {
                this.ToolbarControlMouseDown += value;
            }

            remove
            {
                this.ToolbarControlMouseDown -= value;
            }
        }

        event MouseEventHandler IProvideSelection.MouseUp
        {
            add
            {
                this.ToolbarControlMouseUp += value;
            }

            remove
            {
                this.ToolbarControlMouseUp -= value;
            }
        }

        event EventHandler IProvideSelection.SelectionChanged
        {
            add
            {
                this.ToolbarControlSelectionChanged += value;
            }

            remove
            {
                this.ToolbarControlSelectionChanged -= value;
            }
        }

        object IProvideSelection.GetItemAtPoint(Point p)
        {
            return this.GetToolbarItemAtPoint(p);
        }

        #endregion IProvideSelection Members


        #region IThirdPartyControl Members

        /// <summary>
        /// Setting Font through this interface also reapplies it to the current view; assigning
        /// Font directly does not call ApplyFont in this class.
        /// </summary>
        Font IThirdPartyControl.Font
        {
            get
            {
                return Font;
            }
            set
            {
                Font = value;
                this.ApplyFont();
            }
        }

        #endregion

        #region IRescoControl Members

        BrushCF IRescoControl.Background
        {
            get
            {
                return Background;
            }
            set
            {
                Background = value;
            }
        }

        /// <summary>
        /// BorderColor always reads Color.Empty and BorderThickness always reads 1; assignments to
        /// either are ignored.
        /// </summary>
        Color IRescoControl.BorderColor
        {
            get
            {
                return Color.Empty;
            }
            set
            {
                // unsupported
            }
        }

        Color IRescoControl.Foreground
        {
            get
            {
                return Foreground;
            }
            set
            {
                Foreground = value;
            }
        }

        int IRescoControl.BorderThickness
        {
            get
            {
                return 1;
            }
            set
            {
                // unsupported
            }
        }

        int IRescoControl.TouchScrollSensitivity
        {
            get
            {
                return TouchScrollSensitivity;
            }
            set
            {
                TouchScrollSensitivity = value;
            }
        }

        #endregion
        #region IActionMenu implementation

        /// <summary>
        /// Each IActionMenu member forwards to the protected virtual member of the same name, so
        /// interface callers also go through the setters' change checks and Apply calls.
        /// </summary>
        ActionGroupListCF IActionMenu.Groups => Groups;

        ViewType IActionMenu.ViewType
        {
            get
            {
                return ViewType;
            }
            set
            {
                ViewType = value;
            }
        }

        Orientation IActionMenu.Orientation
        {
            get
            {
                return Orientation;
            }
            set
            {
                Orientation = value;
            }
        }

        int IActionMenu.ItemHeight
        {
            get
            {
                return ItemHeight;
            }
            set
            {
                ItemHeight = value;
            }
        }

        int IActionMenu.ItemWidth
        {
            get
            {
                return ItemWidth;
            }
            set
            {
                ItemWidth = value;
            }
        }

        int IActionMenu.ImageHeight
        {
            get
            {
                return ImageHeight;
            }
            set
            {
                ImageHeight = value;
            }
        }

        int IActionMenu.ImageWidth
        {
            get
            {
                return ImageWidth;
            }
            set
            {
                ImageWidth = value;
            }
        }

        int IActionMenu.ScrollBarWidth
        {
            get
            {
                return ScrollBarWidth;
            }
            set
            {
                ScrollBarWidth = value;
            }
        }

        BrushCF IActionMenu.SelectedBackground
        {
            get
            {
                return SelectedBackground;
            }
            set
            {
                SelectedBackground = value;
            }
        }

        Color IActionMenu.SelectedForeground
        {
            get
            {
                return SelectedForeground;
            }
            set
            {
                SelectedForeground = value;
            }
        }

        BrushCF IActionMenu.GroupBackground
        {
            get
            {
                return GroupBackground;
            }
            set
            {
                GroupBackground = value;
            }
        }

        Color IActionMenu.GroupForeground
        {
            get
            {
                return GroupForeground;
            }
            set
            {
                GroupForeground = value;
            }
        }

        BrushCF IActionMenu.SelectedGroupBackground
        {
            get
            {
                return SelectedGroupBackground;
            }
            set
            {
                SelectedGroupBackground = value;
            }
        }

        Color IActionMenu.SelectedGroupForeground
        {
            get
            {
                return SelectedGroupForeground;
            }
            set
            {
                SelectedGroupForeground = value;
            }
        }

        Color IActionMenu.SeparatorColor
        {
            get
            {
                return SeparatorColor;
            }
            set
            {
                SeparatorColor = value;
            }
        }

        void IActionMenu.AddGroup(IActionGroup c)
        {
            AddGroup(c);
        }

        void IActionMenu.ClearGroups()
        {
            ClearGroups();
        }

        void IActionMenu.UpdateSymbols()
        {
            UpdateSymbols();
        }

        #endregion IActionMenu implementation

        #region ISupportInitialize implementation

        /// <summary>
        /// While initialization is pending, property changes are stored but not applied, and added
        /// groups are not built.
        /// </summary>
        protected virtual void BeginInit()
        {
            this.initIsCompleted = false;
        }

        /// <summary>
        /// Rebuilds everything once: passing Tab as the old type makes OnViewTypeChanged remove any
        /// Tab view that already exists, then build the current view, every group and every
        /// appearance value.
        /// </summary>
        protected virtual void EndInit()
        {
            this.initIsCompleted = true;
            this.OnViewTypeChanged(ViewType.Tab, this.ViewType);
        }
        void ISupportInitialize.BeginInit()
        {
            BeginInit();
        }

        void ISupportInitialize.EndInit()
        {
            EndInit();
        }
        #endregion ISupportInitialize implementation
    }
}
