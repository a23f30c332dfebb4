/*
 * Shows a list of action groups, each holding action items, through one of three third-party child
 * controls chosen by ViewType: a toolbar, a shortcut bar with group headers, or a tab control
 * whose pages hold lists built on demand. Adding to Groups raises ListChanged, which adds the new
 * group to whichever child exists, and a reset clears the view. Switching ViewType disposes the
 * old child, builds the new one, re-adds every group and reapplies all style properties. Style and
 * size setters store a field and then push the value into the current child, but only while
 * IsCreated holds, that is, after initialization and before disposal. Display-name events of bound
 * groups and items keep captions current, and mouse input on the children is re-raised on this
 * control before an item is reported through NotifySelected.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

using Core.Api.DI.PlatformFactory;

using Core.Controls.Api.Designer;

using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Extensions;

namespace Peldevio.ApplicationFramework.Controls.ActionMenu
{
    /// <summary>
    /// The ActionMenu can display a collection of <see cref="IActionGroup"/>
    /// in one of the three different <see cref="ViewType"/> ( Toolbar, ActionPage, Tabs ).
    /// </summary>
    [PlatformFactory( typeof( ActionMenuControl ), typeof( IActionMenu ) )]
    [PlatformFactoryDesignTimeUsage]
    [PlatformFactorySimulationUsage]
    public partial class ActionMenuControl : Control, IActionMenu, IRescoControl, IThirdPartyControl, ISupportInitialize, IProvideSelection
    {
        private const string CompactFrameworkTypeName = "Peldevio.ApplicationFramework.Controls.ActionMenu.ActionMenuControlCF, ControlsCF, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";

        /// <summary>
        /// Tabs is the view the constructor asks for, and EndInit passes it to UpdateView as the
        /// view to tear down.
        /// </summary>
        public const ViewType DefaultViewType = ViewType.Tabs;
        public const Orientation DefaultOrientation = Orientation.Horizontal;
        /// <summary>
        /// Used for the item height and, in the constructor, for the initial item width too, so
        /// items start at 40 by 40.
        /// </summary>
        public const int DefaultItemHeight = 40;
        public const int DefaultImageHeight = 32;
        public const int DefaultTouchScrollSensitivity = 8;
        /// <summary>
        /// ArrowBackgroundSize is the arrow bitmap's length along the scroll direction. ArrowHeight
        /// and ArrowWidth give the arrow's extent, and RecalculateArrowImages swaps them for
        /// vertical orientation.
        /// </summary>
        public const int ArrowBackgroundSize = 50;
        public const int ArrowHeight = 10;
        public const int ArrowWidth = 20;

        /// <summary>
        /// Child for ViewType.Toolbar. Its Items hold one ToolbarItem per action item, with the
        /// IActionItem in Tag, plus Label-behaviour separator items whose Tag is the IActionGroup
        /// they follow.
        /// </summary>
        private Resco.Controls.CommonControls.ToolbarControl mToolbar;

        /// <summary>
        /// Child for ViewType.ActionPage. Each Group's Tag is an IActionGroup and each Shortcut's
        /// Tag is its IActionItem.
        /// </summary>
        private Resco.Controls.OutlookControls.OutlookShortcutBar mShortcutBar;
        /// <summary>
        /// Image list for group headers; the next field is the list for shortcuts. ImageIndex
        /// values on groups and shortcuts point into these lists, so the lists are cleared and
        /// refilled together in RebuildGroupsImageLists and ClearShortcuts.
        /// </summary>
        private ImageList mShortcutBarImageList;
        private ImageList mShortcutBarShortcutImageList;

        /// <summary>
        /// Child for ViewType.Tabs. Each TabPage's Tag is an IActionGroup, and the page's
        /// AdvancedList is added the first time the page needs content.
        /// </summary>
        private Resco.Controls.CommonControls.TabControl mTabControl;

        /// <summary>
        /// Row template for unselected rows (template index 0) in every tab page's AdvancedList. It
        /// is one shared instance, so changing it restyles the lists of all pages.
        /// </summary>
        private Resco.Controls.AdvancedList.RowTemplate mTabTempl8pxSpace;
        private ActionItemIconCell mTabTempl8pxSpace_icon;
        private ActionItemIconCell mTabDescription;
        private Resco.Controls.AdvancedList.TextCell mTabDescription_content;

        /// <summary>
        /// Row template for the selected row (template index 1), likewise shared by every tab
        /// page's list.
        /// </summary>
        private Resco.Controls.AdvancedList.RowTemplate mTabTempl;
        private Resco.Controls.AdvancedList.TextCell mTabHeader;

        /// <summary>
        /// False between BeginInit and EndInit. While it is false, IsCreated is false and ViewType
        /// changes do not rebuild the child control.
        /// </summary>
        private bool _initialized;
        private ViewType mViewType;
        private Orientation mOrientation;

        private int mItemHeight;
        private int mItemWidth;
        private int mImageHeight;
        private int mImageWidth;
        private int mScrollBarWidth;

        private BrushCF mSelectedBackground;
        private Color mSelectedForeground;

        private BrushCF mGroupBackground;
        private Color mGroupForeground;

        private BrushCF mSelectedGroupBackground;
        private Color mSelectedGroupForeground;

        private Color mSeparatorColor;

        private BrushCF m_Background;

        /// <summary>
        /// Groups shown by the control. ListChanged on this list drives OnGroupListChanged, which
        /// is how additions and resets reach the view.
        /// </summary>
        private readonly ActionGroupListCF mGroups;
        private int mTouchScrollSensitivity;

        /// <summary>
        /// Record of the last press on a tab page list: the DataRow hit and the press point.
        /// OnAdvancedListMouseUp compares against them to decide whether the release selects an
        /// item. A null row means the press hit no cell.
        /// </summary>
        private object lastMouseDownCell;
        /// <summary>
        /// Exists only while the toolbar view is built. It raises SelectedToolbarItemChanged for
        /// toolbar selections.
        /// </summary>
        private ActionScrollDeviationEvaluator mDeviationEvaluator;
        private Point lastAdvancedControlMouseDown;

        public ActionMenuControl()
        {
            lastAdvancedControlMouseDown = Point.Empty;
            // This is set before ViewType is assigned below, so that assignment builds the child
            // control at once. The exception is when mViewType already equals DefaultViewType, in
            // which case the setter returns early.
            _initialized = true;

            // Every later Add or Clear on Groups reaches the view through the ListChanged
            // subscription made here.
            mGroups = new ActionGroupListCF();
            ((BindingList<IActionGroup>) mGroups).ListChanged += OnGroupListChanged;

            mOrientation = DefaultOrientation;
            mItemHeight = DefaultItemHeight;
            // Item width starts at DefaultItemHeight, which gives square items.
            mItemWidth = DefaultItemHeight;
            mImageWidth = DefaultImageHeight;
            mImageHeight = DefaultImageHeight;
            mTouchScrollSensitivity = DefaultTouchScrollSensitivity;

            this.ViewType = DefaultViewType;
        }

        #region Properties ( inner ActionMenu/gui-designer )

        /// <summary>
        /// The groups, wich will be visualized.
        /// </summary>
        protected virtual ActionGroupListCF Groups
        {
            get { return mGroups; }
        }

        /// <summary>
        /// Sets or gets the selected <see cref="ViewType"/>.
        /// </summary>
        protected virtual ViewType ViewType
        {
            get { return mViewType; }
            set
            {
                // Equal values return at once, so re-assigning the same view never rebuilds the
                // child.
                if (mViewType == value)
                    return;

                // The old value is kept so UpdateView can tear down the child belonging to it
                // before building the new one.
                var oldViewType = mViewType;
                mViewType = value;

                // Between BeginInit and EndInit only the field changes, and EndInit does the
                // rebuild.
                if (_initialized)
                {
                    this.UpdateView( oldViewType, mViewType );
                }
            }
        }

        /// <summary>
        /// Sets or gets the <see cref="Orientation"/> of the <see cref="ActionMenuControl"/>.
        /// </summary>
        protected virtual Orientation Orientation
        {
            get { return mOrientation; }
            set
            {
                if (mOrientation == value)
                    return;

                mOrientation = value;

                // UpdateOrientation only acts in the toolbar view. The other views ignore
                // orientation.
                this.UpdateOrientation();
            }
        }

        /// <summary>
        /// The height of one <see cref="IActionItem"/> displayed in the visual control.
        /// </summary>
        protected virtual int ItemHeight
        {
            get { return mItemHeight; }
            set
            {
                if (mItemHeight == value)
                    return;

                mItemHeight = value;

                // Pushes the new height into whichever child is built: toolbar item sizes, arrows
                // and separators; the shortcut bar's group height; or the tab row templates.
                this.UpdateItemHeight();
            }
        }

        /// <summary>
        /// The width of one <see cref="IActionItem"/> displayed in the visual control.
        /// </summary>
        protected virtual int ItemWidth
        {
            get { return mItemWidth; }
            set
            {
                if (mItemWidth == value)
                    return;

                mItemWidth = value;

                // Width only affects the toolbar and the shortcut bar. The tab view keeps its
                // layout.
                this.UpdateItemWidth();
            }
        }

        /// <summary>
        /// The height image of one <see cref="IActionItem"/>.
        /// </summary>
        protected virtual int ImageHeight
        {
            get { return mImageHeight; }
            set
            {
                if (mImageHeight == value)
                    return;

                mImageHeight = value;

                // Both image dimensions route to UpdateSymbols, which resizes every symbol for the
                // current view.
                this.UpdateImageHeight();
            }
        }

        /// <summary>
        /// The width image of one <see cref="IActionItem"/>.
        /// </summary>
        protected virtual int ImageWidth
        {
            get { return mImageWidth; }
            set
            {
                if (mImageWidth == value)
                    return;

                mImageWidth = value;

                this.UpdateImageWidth();
            }
        }

        protected virtual int ScrollBarWidth
        {
            get { return mScrollBarWidth; }
            set
            {
                if (mScrollBarWidth == value)
                    return;

                mScrollBarWidth = value;

                // Stays 0 until set. It applies to the shortcut bar and to tab page lists, not to
                // the toolbar.
                this.UpdateScrollBarWidth();
            }
        }

        /// <summary>
        /// Represents how much the mouse has to travel before
        /// the list will start scrolling using touch scrolling.
        /// </summary>
        protected virtual int TouchScrollSensitivity
        {
            get { return mTouchScrollSensitivity; }
            set
            {
                if (mTouchScrollSensitivity == value)
                    return;

                mTouchScrollSensitivity = value;
                // In the toolbar view this also moves the deviation evaluator's threshold.
                this.UpdateTouchScrollSensitivity();
            }
        }

        /// <summary>
        /// Sets or gets the foreground color of the <see cref="ActionMenuControl"/>.
        /// </summary>
        protected virtual Color Foreground
        {
            // Backed by the control's ForeColor, so Foreground and ForeColor are the same value.
            get { return this.ForeColor; }
            set
            {
                if (this.ForeColor == value)
                    return;

                this.ForeColor = value;

                this.UpdateForeground();
            }
        }

        /// <summary>
        /// Sets or gets the background brush of the <see cref="ActionMenuControl"/>.
        /// </summary>
        protected virtual BrushCF Background
        {
            get
            {
                // Created from the current BackColor on first read, so this getter never returns
                // null.
                if (m_Background == null)
                {
                    m_Background = new BrushCF( this.BackColor );
                }

                return m_Background;
            }
            set
            {
                if (m_Background == value)
                    return;

                m_Background = value;

                // BackColor follows the brush's StartColor. Toolbar items, the toolbar itself,
                // shortcut backgrounds and the tab control read BackColor as their plain back
                // colour.
                this.BackColor = value.StartColor;
                this.UpdateBackground();
            }
        }

        /// <summary>
        /// Sets or gets the selected background color of the <see cref="ActionMenuControl"/>.
        /// </summary>
        protected virtual BrushCF SelectedBackground
        {
            get
            {
                // Like Background, this defaults to a brush made from BackColor when it was never
                // set. GroupBackground and SelectedGroupBackground behave the same way.
                if (mSelectedBackground == null)
                {
                    mSelectedBackground = new BrushCF( this.BackColor );
                }

                return mSelectedBackground;
            }
            set
            {
                if (mSelectedBackground == value)
                    return;

                mSelectedBackground = value;

                this.UpdateSelectedBackground();
            }
        }

        /// <summary>
        /// Sets or gets the selected foreground color of the <see cref="ActionMenuControl"/>.
        /// </summary>
        protected virtual Color SelectedForeground
        {
            get { return mSelectedForeground; }
            set
            {
                if (mSelectedForeground == value)
                    return;

                mSelectedForeground = value;

                this.UpdateSelectedForeground();
            }
        }

        /// <summary>
        /// Sets or gets the group background brush of the <see cref="ActionMenuControl"/>.
        /// </summary>
        protected virtual BrushCF GroupBackground
        {
            get
            {
                if (mGroupBackground == null)
                {
                    mGroupBackground = new BrushCF( this.BackColor );
                }

                return mGroupBackground;
            }
            set
            {
                if (mGroupBackground == value)
                    return;

                mGroupBackground = value;

                this.UpdateGroupBackground();
            }
        }

        /// <summary>
        /// Sets or gets the group foreground color of the <see cref="ActionMenuControl"/>.
        /// </summary>
        protected virtual Color GroupForeground
        {
            get { return mGroupForeground; }
            set
            {
                if (mGroupForeground == value)
                    return;

                mGroupForeground = value;

                this.UpdateGroupForeground();
            }
        }

        /// <summary>
        /// Sets or gets the selected group background brush of the <see cref="ActionMenuControl"/>.
        /// </summary>
        protected virtual BrushCF SelectedGroupBackground
        {
            get
            {
                if (mSelectedGroupBackground == null)
                {
                    mSelectedGroupBackground = new BrushCF( this.BackColor );
                }

                return mSelectedGroupBackground;
            }
            set
            {
                if (mSelectedGroupBackground == value)
                    return;

                mSelectedGroupBackground = value;

                this.UpdateSelectedGroupBackground();
            }
        }

        /// <summary>
        /// Sets or gets the selected group foreground color of the <see cref="ActionMenuControl"/>.
        /// </summary>
        protected virtual Color SelectedGroupForeground
        {
            get { return mSelectedGroupForeground; }
            set
            {
                if (mSelectedGroupForeground == value)
                    return;

                mSelectedGroupForeground = value;

                this.UpdateSelectedGroupForeground();
            }
        }

        /// <summary>
        /// Sets or gets the seperator color of the <see cref="ActionMenuControl"/>.
        /// </summary>
        protected virtual Color SeparatorColor
        {
            get { return mSeparatorColor; }
            set
            {
                if (mSeparatorColor == value)
                    return;

                mSeparatorColor = value;

                this.UpdateSeparatorColor();
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Add one new <see cref="IActionGroup"/>, wich will be visualized.
        /// </summary>
        /// <param name="group">The new <see cref="IActionGroup"/></param>
        protected virtual void AddGroup(IActionGroup group)
        {
            // Adding raises ListChanged.ItemAdded, so OnGroupListChanged sizes, shows and
            // separates the group rather than this method.
            this.Groups.Add(group);
        }

        /// <summary>
        /// Removes all groups from this <see cref="ActionMenuControl"/>.
        /// </summary>
        protected virtual void ClearGroups()
        {
            // BindingList.Clear raises a Reset, which ClearViewGroups handles by unbinding and
            // removing the view content.
            this.Groups.Clear();
        }

        /// <summary>
        /// Updates the displayed icons of actionitems.
        /// </summary>
        protected virtual void UpdateSymbols()
        {
            // Does nothing before EndInit or after disposal.
            if (!this.IsCreated)
                return;

            // Writes the current image size into every group and item first, so the model's symbol
            // sizes agree with the view.
            foreach (var group in this.Groups)
            {
                UpdateSymbolSize( group );
            }

            switch (this.ViewType)
            {
                case ViewType.Toolbar:
                {
                    foreach (Resco.Controls.CommonControls.ToolbarItem item in this.mToolbar.Items)
                    {
                        // Separator items carry a group in Tag, so the cast gives null and they
                        // keep their separator image.
                        var actionItem = item.Tag as IActionItem;

                        if (actionItem == null)
                            continue;

                        Bitmap bitmap = null;

                        // On Windows a fresh copy replaces the item's image. Elsewhere the item's
                        // own bitmap is used.
                        if (!TryResizeImageOnWindowsOnly( actionItem.Image, out bitmap ))
                            bitmap = actionItem.Image;

                        item.ImageDefault = bitmap;
                    }

                    break;
                }

                case ViewType.ActionPage:
                {
                    // Both list sizes change before RebuildGroupsImageLists re-adds every symbol
                    // at the new size.
                    this.mShortcutBarImageList.ImageSize = new Size( this.ImageWidth, this.ImageHeight );
                    this.mShortcutBarShortcutImageList.ImageSize = new Size( this.ImageWidth, this.ImageHeight );

                    this.RebuildGroupsImageLists();

                    this.mShortcutBar.GroupsImageList = this.mShortcutBarImageList;

                    break;
                }

                case ViewType.Tabs:
                    // Tab icons are rebuilt from the resource backgrounds with the group symbols
                    // at the new cell size.
                    this.RescaleTabImages();
                    break;
            }
        }

        /// <summary>
        /// Adds one group to whichever child is built: toolbar items plus a separator, a new
        /// shortcut-bar group, or a new tab page. Does nothing before EndInit or after disposal.
        /// </summary>
        private void UpdateSelectedGroupToSelectedItemSizeAndColor( IActionGroup group )
        {
            if (!this.IsCreated)
                return;

            switch (this.ViewType)
            {
                case ViewType.Toolbar:
                    this.AddGroupInfo( group );
                    break;
                case ViewType.ActionPage:
                    this.AddActionGroupToNewOutlookGroup( group );
                    break;
                case ViewType.Tabs:
                    this.AddActionGroupToNewTabpage( group );
                    break;
            }
        }

        /// <summary>
        /// Removes all groups from the current view and unbinds their name-change handlers. It is
        /// called for a list Reset and uses the child for the current ViewType directly, so that
        /// child must exist.
        /// </summary>
        protected virtual void ClearViewGroups()
        {
            switch (this.ViewType)
            {
                case ViewType.Toolbar:
                    this.ClearGroupsContent();
                    break;
                case ViewType.ActionPage:
                    this.ClearShortcuts();
                    break;
                case ViewType.Tabs:
                    this.ClearTabpage();
                    break;
            }
        }

        #endregion

        #region Private Methods


        #region Construct View

        /// <summary>
        /// Order matters here. The old child is destroyed first, then the new one is created and
        /// every group is added. Only then do the style Update methods run, because they restyle
        /// the items that exist at that moment.
        /// </summary>
        private void UpdateView( ViewType oldViewType, ViewType viewType )
        {
            this.RemoveOldControl( oldViewType );

            switch (viewType)
            {
                case ViewType.Toolbar:
                    this.CreateToolbarControl();
                    break;
                case ViewType.ActionPage:
                    this.CreateOutlookShortcutBarControl();
                    break;
                case ViewType.Tabs:
                    this.CreateTabControlsControl();
                    break;
            }

            // Each child keeps its own copies of the groups, so groups added while another view
            // was active are replayed into the new child here.
            foreach (var group in this.Groups)
            {
                UpdateSymbolSize( group );
                UpdateSelectedGroupToSelectedItemSizeAndColor( group );
            }

            switch (viewType)
            {
                case ViewType.ActionPage:
                    // The shortcut bar's image lists are rebuilt once, after all groups have been
                    // added.
                    this.UpdateSymbols();
                    break;
                case ViewType.Tabs:
                    // Page 0 already got its list in AddActionGroupToNewTabpage, so any
                    // SelectedIndexChanged raised here finds content and returns.
                    if (this.mTabControl.TabPages.Count > 0)
                        this.mTabControl.SelectedTab = this.mTabControl.TabPages[0];
                    break;
            }

            this.UpdateFont();

            this.UpdateForeground();
            this.UpdateBackground();
            this.UpdateSelectedBackground();
            this.UpdateSelectedForeground();
            this.UpdateGroupBackground();
            this.UpdateGroupForeground();
            this.UpdateSelectedGroupBackground();
            this.UpdateSelectedGroupForeground();
            this.UpdateSeparatorColor();
            this.UpdateItemHeight();
            this.UpdateScrollBarWidth();
        }

        #region Toolbar - ViewType.Toolbar

        private void CreateToolbarControl()
        {
            this.mToolbar = new Resco.Controls.CommonControls.ToolbarControl();

            this.mToolbar.Dock = DockStyle.Fill;
            // Toolbar DockType takes Orientation directly, and UpdateOrientation keeps it in step.
            this.mToolbar.DockType = this.Orientation;
            // Child mouse events are re-raised as this control's MouseDown and MouseUp.
            this.mToolbar.MouseDown += this.OnMouseDownDoubleCall;
            this.mToolbar.MouseUp += this.OnMouseUpDoubleCall;

            // The invalidation forwarding is only added in design mode. Removing a delegate that
            // was never added has no effect, so the destroy methods remove it unconditionally.
            if (Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode)
                this.mToolbar.Invalidated += this.OnChildControlInvalidated;
            this.mToolbar.BorderStyle = BorderStyle.FixedSingle;

            this.mToolbar.ItemSpacing = 5;
            this.mToolbar.EnableTouchScrolling = true;
            this.mToolbar.SelectBeforeScrolling = true;
            this.mToolbar.TouchSensitivity = this.TouchScrollSensitivity;

            this.mToolbar.BackColor = this.BackColor;

            this.Controls.Add( this.mToolbar );

            // The evaluator gets the same sensitivity and orientation as the toolbar.
            // UpdateTouchScrollSensitivity and UpdateOrientation keep it in step afterwards.
            this.mDeviationEvaluator = new ActionScrollDeviationEvaluator( this, this.TouchScrollSensitivity, this.Orientation );
            this.mDeviationEvaluator.SelectedToolbarItemChanged += this.OnDeviationEvaluatorSelectedToolbarItemChanged;
        }

        /// <summary>
        /// Reports the evaluator's selected toolbar item. A separator carries a group in Tag, so
        /// NotifyActionItemSelected receives null for it and ignores it.
        /// </summary>
        private void OnDeviationEvaluatorSelectedToolbarItemChanged(object sender, EventArgs e)
        {
            var item = this.mDeviationEvaluator.SelectedToolbarItem as Resco.Controls.CommonControls.ToolbarItem;

            if (item == null)
                return;

            this.NotifyActionItemSelected( item.Tag as IActionItem );
        }

        #endregion

        #region OutlookShortcutBar control - ViewType.ActionPage

        /// <summary>
        /// Builds the shortcut bar and its two image lists. The lists start empty and are filled by
        /// AddActionGroupToNewOutlookGroup and RebuildGroupsImageLists.
        /// </summary>
        private void CreateOutlookShortcutBarControl()
        {
            this.mShortcutBar = new Resco.Controls.OutlookControls.OutlookShortcutBar();

            this.mShortcutBar.Dock = DockStyle.Fill;
            this.mShortcutBar.SelectedShortcutIndexChanged += this.mShortcutBar_SelectedShortcutIndexChanged;
            // Shortcuts are selected on mouse up, so SelectedShortcutIndexChanged follows the
            // release.
            this.mShortcutBar.ShortcutSelectionMode = Resco.Controls.OutlookControls.ShortcutSelectionMode.OnMouseUp;
            this.mShortcutBar.MouseDown += this.OnMouseDownDoubleCall;
            this.mShortcutBar.MouseUp += this.OnMouseUpDoubleCall;

            if (Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode)
                this.mShortcutBar.Invalidated += this.OnChildControlInvalidated;
            this.mShortcutBar.BorderStyle = BorderStyle.FixedSingle;

            this.mShortcutBar.GroupHeight = this.ItemHeight;
            // Each font assignment in this class gets its own clone of Font.
            this.mShortcutBar.GroupsFont = (Font) this.Font.Clone();
            this.mShortcutBar.GroupsBackColor = this.GroupBackground.StartColor;
            this.mShortcutBar.GroupsForeColor = this.GroupForeground;
            this.mShortcutBar.SelGroupsBackColor = this.SelectedGroupBackground.StartColor;
            this.mShortcutBar.SelGroupsForeColor = this.SelectedGroupForeground;
            this.mShortcutBar.ShowGroups = true;
            this.mShortcutBar.ScrollBarWidth = this.ScrollBarWidth;
            this.mShortcutBar.TouchScrolling = true;
            this.mShortcutBar.TouchSensitivity = this.TouchScrollSensitivity;
            this.mShortcutBar.BackColor = this.BackColor;
            this.mShortcutBar.UseVistaStyle = true;

            this.mShortcutBarImageList = new ImageList();
            this.mShortcutBarImageList.ImageSize = new Size( this.ImageWidth, this.ImageHeight );
            this.mShortcutBar.GroupsImageList = this.mShortcutBarImageList;
            this.mShortcutBarShortcutImageList = new ImageList();
            this.mShortcutBarShortcutImageList.ImageSize = new Size( this.ImageWidth, this.ImageHeight );
            // The image lists hold 32-bit images. The scratch bitmaps used to prepare symbols are
            // 16-bit RGB565, from GetPixelFormatToGenerateImageLists.
            this.mShortcutBarImageList.ColorDepth = ColorDepth.Depth32Bit;
            this.mShortcutBarShortcutImageList.ColorDepth = ColorDepth.Depth32Bit;

            this.Controls.Add( this.mShortcutBar );
        }

        private void mShortcutBar_SelectedShortcutIndexChanged(object sender,
                                                               Resco.Controls.OutlookControls.SelectedIndexChangedEventArgs e)
        {
            // A negative ShortcutIndex is ignored. Otherwise the group and shortcut indexes locate
            // the shortcut whose Tag is reported.
            if (e.ShortcutIndex < 0)
                return;

            var shortcut = mShortcutBar.Groups[e.GroupIndex].Shortcuts[e.ShortcutIndex];
            this.NotifyActionItemSelected( shortcut.Tag as IActionItem );
        }

        #endregion

        #region TabControl control (tab view) - ViewType.Tabs

        /// <summary>
        /// Builds the tab control with images from embedded resources and the two shared row
        /// templates used by every page's list. BeginInit/EndInit and SuspendLayout/ResumeLayout
        /// bracket the property setup.
        /// </summary>
        private void CreateTabControlsControl()
        {
            this.mTabControl = new Resco.Controls.CommonControls.TabControl();

            ((System.ComponentModel.ISupportInitialize)(this.mTabControl)).BeginInit();
            this.mTabControl.SuspendLayout();

            this.mTabControl.Dock = DockStyle.Fill;
            this.mTabControl.SelectedIndexChanged += this.mTabControl_SelectedIndexChanged;
            this.mTabControl.MouseDown += this.OnMouseDownDoubleCall;
            this.mTabControl.MouseUp += this.OnMouseUpDoubleCall;

            if (Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode)
                this.mTabControl.Invalidated += this.OnChildControlInvalidated;

            System.Reflection.Assembly assembly = typeof(ActionMenuControl).Assembly;

            // Resources are looked up by name in this assembly. For an unknown name
            // GetManifestResourceStream returns null, and the Bitmap constructor then throws.
            this.mTabControl.BackgroundImage = new Bitmap( assembly.GetManifestResourceStream(
                                                               "Peldevio.ApplicationFramework.Controls.Tabs control.background.png" ) );
            this.mTabControl.BmpArrowNext = new Bitmap( assembly.GetManifestResourceStream(
                                                            "Peldevio.ApplicationFramework.Controls.Tabs control.arrow_next.png" ) );
            this.mTabControl.BmpArrowPrevious = new Bitmap( assembly.GetManifestResourceStream(
                                                                "Peldevio.ApplicationFramework.Controls.Tabs control.arrow_previous.png" ) );
            this.mTabControl.EnableArrowsTransparency = false;
            // Tabs sit at the bottom, with items aligned bottom-centre and a 50 by 50 toolbar
            // size.
            this.mTabControl.DockType = Resco.Controls.CommonControls.TabsDockType.Bottom;
            this.mTabControl.EnableTouchScrolling = true;

            this.mTabControl.ItemsAlignment = Resco.Controls.CommonControls.Alignment.BottomCenter;
            this.mTabControl.SelectBeforeScrolling = true;
            this.mTabControl.ToolbarSize = new Size( 50, 50 );

            this.mTabControl.TouchSensitivity = this.TouchScrollSensitivity;
            this.mTabControl.BackColor = this.BackColor;

            //Controls
            this.Controls.Add( this.mTabControl );

            ((System.ComponentModel.ISupportInitialize)(this.mTabControl)).EndInit();
            this.mTabControl.ResumeLayout( false );

            // The template cells are created after the tab control, and
            // RecalculateSizeAndSetIconSize, called last, positions them.
            this.mTabTempl8pxSpace_icon = new ActionItemIconCell();
            this.mTabDescription = new ActionItemIconCell();
            this.mTabDescription_content = new Resco.Controls.AdvancedList.TextCell();
            this.mTabTempl8pxSpace = new Resco.Controls.AdvancedList.RowTemplate();
            this.mTabHeader = new Resco.Controls.AdvancedList.TextCell();
            this.mTabTempl = new Resco.Controls.AdvancedList.RowTemplate();

            //TabTemplate8pxSpace
            var imageSize = new Size( this.ImageWidth, this.ImageHeight );

            // Icon cells read each bound row's ImagePath column and text cells read its Name
            // column.
            this.mTabTempl8pxSpace_icon.CellSource.ColumnName = "ImagePath";
            this.mTabTempl8pxSpace_icon.TransparentColor = Color.Empty;
            this.mTabTempl8pxSpace_icon.Size = imageSize;
            this.mTabTempl8pxSpace_icon.Alignment = Resco.Controls.AdvancedList.Alignment.MiddleCenter;

            this.mTabDescription_content.CellSource.ColumnName = "Name";
            // The text cell is ItemHeight tall, matching the template height.
            // RecalculateSizeAndSetIconSize places it right of the icon.
            this.mTabDescription_content.Size = new Size( -1, this.ItemHeight );
            this.mTabDescription_content.TextFont = (Font) this.Font.Clone();
            this.mTabDescription_content.Alignment = Resco.Controls.AdvancedList.Alignment.MiddleLeft;

            this.mTabTempl8pxSpace.CellTemplates.Add( this.mTabTempl8pxSpace_icon );
            this.mTabTempl8pxSpace.CellTemplates.Add( this.mTabDescription_content );
            this.mTabTempl8pxSpace.Height = this.ItemHeight;
            Resco.Controls.AdvancedList.GradientColor gradientColor;
            // The unselected template uses the Background gradient and Foreground. The selected
            // template below uses SelectedBackground and SelectedForeground.
            RescoGradientColorExtensions.DoGradient( this.Background, out gradientColor );
            this.mTabTempl8pxSpace.GradientBackColor = gradientColor;
            this.mTabTempl8pxSpace.ForeColor = this.Foreground;

            //TabTemplate
            this.mTabDescription.CellSource.ColumnName = "ImagePath";
            this.mTabDescription.TransparentColor = Color.Empty;
            this.mTabDescription.Size = imageSize;
            this.mTabDescription.Alignment = Resco.Controls.AdvancedList.Alignment.MiddleCenter;

            this.mTabHeader.CellSource.ColumnName = "Name";
            this.mTabHeader.Size = new Size( -1, this.ItemHeight );
            this.mTabHeader.TextFont = (Font) this.Font.Clone();
            this.mTabHeader.Alignment = Resco.Controls.AdvancedList.Alignment.MiddleLeft;

            this.mTabTempl.CellTemplates.Add( this.mTabDescription );
            this.mTabTempl.CellTemplates.Add( this.mTabHeader );
            this.mTabTempl.Height = this.ItemHeight;
            Resco.Controls.AdvancedList.GradientColor selectedGradientColor;
            RescoGradientColorExtensions.DoGradient( this.SelectedBackground, out selectedGradientColor );
            this.mTabTempl.GradientBackColor = selectedGradientColor;
            this.mTabTempl.ForeColor = this.SelectedForeground;

            this.RecalculateSizeAndSetIconSize();
        }

        #endregion

        #endregion

        #region Destruct View

        /// <summary>
        /// Each destroy method returns early when its child was never built.
        /// </summary>
        private void RemoveOldControl( ViewType viewType )
        {
            switch (viewType)
            {
                case ViewType.Toolbar:
                    this.DestroyToolbarControl();
                    break;
                case ViewType.ActionPage:
                    this.DestroyOutlookShortcutBarControl();
                    break;
                case ViewType.Tabs:
                    this.DestroyTabControlsControl();
                    break;
            }
        }

        #region Toolbar - ViewType.Toolbar

        /// <summary>
        /// Detaches every handler added in CreateToolbarControl and disposes the evaluator before
        /// the toolbar itself.
        /// </summary>
        private void DestroyToolbarControl()
        {
            if (this.mToolbar == null)
                return;

            this.mDeviationEvaluator.SelectedToolbarItemChanged -= this.OnDeviationEvaluatorSelectedToolbarItemChanged;
            ((IDisposable) this.mDeviationEvaluator).Dispose();

            this.mToolbar.MouseDown -= this.OnMouseDownDoubleCall;
            this.mToolbar.MouseUp -= this.OnMouseUpDoubleCall;

            this.mToolbar.Invalidated -= this.OnChildControlInvalidated;

            // ClearGroupsContent unbinds the action items' display-name handlers and clears the
            // items.
            this.ClearGroupsContent();

            this.mToolbar.Dispose();
        }

        #endregion

        #region OutlookShortcutBar control - ViewType.ActionPage

        /// <summary>
        /// Clears the shortcuts (which unbinds each group and empties both image lists) before
        /// disposing the lists and then the bar.
        /// </summary>
        private void DestroyOutlookShortcutBarControl()
        {
            if (this.mShortcutBar == null)
                return;

            this.mShortcutBar.SelectedShortcutIndexChanged -= this.mShortcutBar_SelectedShortcutIndexChanged;
            this.mShortcutBar.MouseDown -= this.OnMouseDownDoubleCall;
            this.mShortcutBar.MouseUp -= this.OnMouseUpDoubleCall;

            this.mShortcutBar.Invalidated -= this.OnChildControlInvalidated;

            this.ClearShortcuts();
            this.mShortcutBarImageList.Dispose();
            this.mShortcutBarShortcutImageList.Dispose();

            this.mShortcutBar.Dispose();
        }

        #endregion

        #region TabControl control (tab view) - ViewType.Tabs

        /// <summary>
        /// ClearTabpage disposes each page's list and unbinds its group before the tab control is
        /// disposed.
        /// </summary>
        private void DestroyTabControlsControl()
        {
            if (mTabControl == null)
                return;

            this.mTabControl.SelectedIndexChanged -= this.mTabControl_SelectedIndexChanged;
            this.mTabControl.MouseDown -= this.OnMouseDownDoubleCall;
            this.mTabControl.MouseUp -= this.OnMouseUpDoubleCall;

            this.mTabControl.Invalidated -= this.OnChildControlInvalidated;

            this.ClearTabpage();
            this.mTabControl.Dispose();
        }

        #endregion

        #endregion

        #region Resizing functions

        /// <summary>
        /// Size of the separator drawn between two groups in the toolbar view.
        /// </summary>
        private Size GetGroupSeparatorSize()
        {
            // Horizontal gives a bar 2 pixels wide and 6 pixels shorter than an item, for example
            // 2 by 34 for ItemHeight 40. Vertical gives ItemWidth - 6 wide by 2 high. The Bitmap
            // built from this size needs both values positive, so the item dimension used must
            // exceed 6.
            var width = 2;
            var height = this.ItemHeight - 6;

            if (this.Orientation == Orientation.Vertical)
            {
                width = this.ItemWidth - 6;
                height = 2;
            }

            return new Size( width, height );
        }

        private void RecalculateSizeAndSetIconSize()
        {
            // Centres the icon vertically: ItemHeight 40 and ImageHeight 32 give 20 - 16 = 4. Each
            // half rounds down, so 41 and 33 also give 4.
            int iconHeight = (this.ItemHeight / 2) - (this.ImageHeight / 2);

            //TabTemplate8pxSpace
            this.mTabTempl8pxSpace_icon.Location = new Point( 5, iconHeight );
            // The selected template's icon sits one pixel right of and below the unselected one.
            this.mTabDescription.Location = new Point( 6, iconHeight + 1 );
            // Text starts 10 pixels past the image width, which is x = 42 for the default 32-pixel
            // image. Its current Y is kept.
            this.mTabDescription_content.Location = new Point( this.ImageWidth + 10, this.mTabDescription_content.Location.Y );

            //TabTemplate
            this.mTabHeader.Location = new Point( this.ImageWidth + 10, this.mTabDescription.Location.Y );
        }

        /// <summary>
        /// Draws the toolbar's previous and next scroll arrows in ForeColor on BackColor. The
        /// bitmap is ArrowBackgroundSize long in the scroll direction and one item thick across it.
        /// Requires mToolbar to exist.
        /// </summary>
        private void RecalculateArrowImages()
        {
            this.mToolbar.EnableArrowsTransparency = false;

            // Horizontal with ItemHeight 40 gives a 50 by 40 bitmap. Vertical with ItemWidth 40
            // gives 40 by 50.
            var width = this.Orientation == Orientation.Horizontal ? ActionMenuControl.ArrowBackgroundSize : this.ItemWidth;
            var height = this.Orientation == Orientation.Horizontal ? this.ItemHeight : ActionMenuControl.ArrowBackgroundSize;

            using (Bitmap bitmap = new Bitmap( width, height ))
            {
                using (Graphics oGraphics = Graphics.FromImage( bitmap ))
                {
                    using (SolidBrush brush = new SolidBrush( this.ForeColor ))
                    {
                        Color backColor = this.BackColor;
                        oGraphics.Clear( backColor );

                        if (this.Orientation == Orientation.Horizontal)
                        {
                            // Horizontal arrows are ArrowHeight wide and ArrowWidth tall, centred.
                            // For 50 by 40, (25 - 5, 20 - 10) gives the rectangle 20,10,10,20.
                            var arrowDimension = new Rectangle( (width / 2) - ArrowHeight / 2, (height / 2) - (ArrowWidth / 2),
                                                                ArrowHeight, ArrowWidth );

                            // left image
                            oGraphics.DrawLeftArrow( arrowDimension, brush );
                            // A clone goes to the toolbar because this scratch bitmap is redrawn
                            // for the second arrow and disposed when the using block ends.
                            mToolbar.BmpArrowPrevious = bitmap.Clone() as Bitmap;

                            // right image
                            oGraphics.Clear( backColor );
                            oGraphics.DrawRightArrow( arrowDimension, brush );
                            mToolbar.BmpArrowNext = bitmap.Clone() as Bitmap;
                        }
                        else
                        {
                            // Vertical arrows swap the extents. For 40 by 50, (20 - 10, 25 - 5)
                            // gives the rectangle 10,20,20,10.
                            var arrowDimension = new Rectangle( (width / 2) - ArrowWidth / 2, (height / 2) - ArrowHeight / 2,
                                                                ArrowWidth, ArrowHeight );

                            // up image
                            oGraphics.DrawUpArrow( arrowDimension, brush );
                            mToolbar.BmpArrowPrevious = bitmap.Clone() as Bitmap;

                            // down image
                            oGraphics.Clear( backColor );
                            oGraphics.DrawDownArrow( arrowDimension, brush );
                            mToolbar.BmpArrowNext = bitmap.Clone() as Bitmap;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resizes both icon cells, repositions the template cells, and rebuilds each tab's normal
        /// and pressed icons. Pages without a group in Tag are skipped.
        /// </summary>
        private void RescaleTabImages()
        {
            var cellSize = new Size( this.ImageWidth, this.ImageHeight );

            this.mTabTempl8pxSpace_icon.Size = cellSize;
            this.mTabDescription.Size = cellSize;
            this.RecalculateSizeAndSetIconSize();

            foreach (Resco.Controls.CommonControls.TabPage tab in this.mTabControl.TabPages)
            {
                var group = tab.Tag as IActionGroup;

                if (group == null)
                    continue;

                tab.TabItem.ImageDefault = this.CreateTabIcon( group, ResourceLoader.IconNotTouchedName );
                tab.TabItem.ImagePressed = this.CreateTabIcon( group, ResourceLoader.IconTouchedName );
            }
        }

        /// <summary>
        /// Pixel format of the scratch bitmaps passed to AddSymbolToImageList.
        /// </summary>
        private PixelFormat GetPixelFormatToGenerateImageLists()
        {
            return PixelFormat.Format16bppRgb565;
        }

        /// <summary>
        /// Refills both image lists in group order. Each group's and shortcut's ImageIndex becomes
        /// the list count minus one right after its image is added, and every shortcut-bar group
        /// ends up pointing at the same shortcut image list.
        /// </summary>
        private void RebuildGroupsImageLists()
        {
            this.mShortcutBarImageList.Images.Clear();
            this.mShortcutBarShortcutImageList.Images.Clear();

            using (var tmpBitmap = new Bitmap( this.ImageWidth, this.ImageHeight, this.GetPixelFormatToGenerateImageLists() ))
            {
                using (var gfx = Graphics.FromImage( tmpBitmap ))
                {
                    foreach (Resco.Controls.OutlookControls.Group group in this.mShortcutBar.Groups)
                    {
                        var outlookGroup = group;
                        var actionGroup = outlookGroup.Tag as IActionGroup;

                        // Reset first so that a group without an image shows none after the
                        // rebuild.
                        outlookGroup.ImageIndex = -1;

                        if (actionGroup.Image != null)
                        {
                            // One scratch bitmap and Graphics serve every symbol. The callback
                            // passes the transparency decision on to the shortcut-bar group.
                            AddSymbolToImageList( actionGroup.Image, gfx, tmpBitmap, actionGroup.SymbolTransparent,
                                                  this.mShortcutBarImageList, transparent => outlookGroup.AutoTransparent = transparent );
                            // Example: group A with an image, shortcuts a1 (image) and a2 (none),
                            // then group B with an image. A gets 0, a1 gets 0 in the shortcut
                            // list, a2 gets -1, and B gets 1.
                            outlookGroup.ImageIndex = this.mShortcutBarImageList.Images.Count - 1;
                        }

                        foreach (Resco.Controls.OutlookControls.Shortcut item in outlookGroup.Shortcuts)
                        {
                            var shortcut = item;
                            IActionItem actionItem = shortcut.Tag as IActionItem;

                            // Shortcuts without an image get -1, because their old index no longer
                            // matches the cleared lists.
                            if (actionItem.Image == null)
                            {
                                shortcut.ImageIndex = -1;
                                continue;
                            }

                            AddSymbolToImageList( actionItem.Image, gfx, tmpBitmap, actionItem.SymbolTransparent,
                                                  this.mShortcutBarShortcutImageList, transparent => shortcut.AutoTransparent = transparent );
                            shortcut.ImageIndex = this.mShortcutBarShortcutImageList.Images.Count - 1;
                        }

                        outlookGroup.ShortcutsImageList = this.mShortcutBarShortcutImageList;
                    }
                }
            }
        }

        private Color GetSimulationTransparentColor()
        {
            return Color.FromArgb( 0, Color.Fuchsia );
        }

        private Color GetRuntimeTransparentColor()
        {
            return Color.FromArgb( 0, Color.Fuchsia );
        }

        /// <summary>
        /// Chooses the colour to treat as transparent for a symbol. A non-transparent symbol gets
        /// the runtime colour. For a transparent symbol: a Fuchsia top-left pixel gives Fuchsia; on
        /// Windows CE outside design mode it gives that pixel's colour and sets usesPixelColor;
        /// otherwise it gives the runtime colour at run time and the simulation colour in CE
        /// simulation or design mode. Both of those colours are Fuchsia with alpha 0.
        /// </summary>
        private Color GetSymbolTransparentColor( bool transparent, Bitmap bitmap, out bool usesPixelColor )
        {
            usesPixelColor = false;

            var simulationColor = GetSimulationTransparentColor();
            var runtimeColor = GetRuntimeTransparentColor();

            if (!transparent)
                return runtimeColor;

            // The top-left pixel is taken as the symbol's background colour.
            var pixelColor = bitmap.GetPixel( 0, 0 );

            if (pixelColor.IsSameColor( Color.Fuchsia ))
                return Color.Fuchsia;

            if (PeldevioApplication.IsWinCEPlatform && !PeldevioDesignerProperties.IsInDesignMode)
            {
                usesPixelColor = true;
                return pixelColor;
            }

            if (!PeldevioApplication.IsInCESimulationMode && !PeldevioDesignerProperties.IsInDesignMode)
                return runtimeColor;

            return simulationColor;
        }

        #endregion

        #region Grouping functions - Connect ActionGroup and ActionItem(s) to the view

        /// <summary>
        /// Writes ImageHeight and ImageWidth into the group and into each of its items. Null groups
        /// are ignored.
        /// </summary>
        private void UpdateSymbolSize( IActionGroup group )
        {
            if (group == null)
                return;

            group.SymbolHeight = this.ImageHeight;
            group.SymbolWidth = this.ImageWidth;

            foreach (var item in group.Items)
            {
                item.SymbolHeight = this.ImageHeight;
                item.SymbolWidth = this.ImageWidth;
            }
        }

        /// <summary>
        /// Unbinds every action item shown as a toolbar item, then empties the toolbar. Separators
        /// are skipped because their Tag is a group, not an item.
        /// </summary>
        private void ClearGroupsContent()
        {
            if (this.mToolbar.Items == null)
                return;

            foreach (Resco.Controls.CommonControls.ToolbarItem item in this.mToolbar.Items)
            {
                if (item.ToolbarItemBehavior == Resco.Controls.CommonControls.ToolbarItemBehaviorType.Label)
                    continue; //group separator

                this.UnBindActionItem( item.Tag as IActionItem );
            }

            this.mToolbar.Items.Clear();
        }

        /// <summary>
        /// Empties both image lists first, then unbinds each group and its items and removes every
        /// shortcut-bar group.
        /// </summary>
        private void ClearShortcuts()
        {
            this.mShortcutBarImageList.Images.Clear();
            this.mShortcutBarShortcutImageList.Images.Clear();

            if (this.mShortcutBar.Groups == null)
                return;

            foreach (Resco.Controls.OutlookControls.Group outlookGroup in this.mShortcutBar.Groups)
            {
                this.UnBindActionGroup( outlookGroup.Tag as IActionGroup );
            }

            this.mShortcutBar.Groups.Clear();
        }

        /// <summary>
        /// Every page is unbound, because binding happens in AddActionGroupToNewTabpage for every
        /// page. Only pages whose list was created have a list to dispose.
        /// </summary>
        private void ClearTabpage()
        {
            if (this.mTabControl.TabPages == null)
                return;

            foreach (Resco.Controls.CommonControls.TabPage page in this.mTabControl.TabPages)
            {
                // Handlers attached in AddTabpageContentIfNotExists are removed before the list is
                // disposed.
                Resco.Controls.AdvancedList.AdvancedList iconView = page.Controls.OfType<Resco.Controls.AdvancedList.AdvancedList>().FirstOrDefault();

                if (iconView != null)
                {
                    iconView.MouseDown -= this.OnAdvancedListMouseDown;
                    iconView.MouseUp -= this.OnAdvancedListMouseUp;
                    iconView.Dispose();
                }

                this.UnBindActionGroup( page.Tag as IActionGroup );
            }

            this.mTabControl.TabPages.Clear();
        }

        /// <summary>
        /// Builds a page's AdvancedList on demand. Any existing child control means it is already
        /// built, and a page without a group in Tag gets nothing. The list binds group.Items as its
        /// data source and uses the shared templates, 0 for rows and 1 for the selected row.
        /// AutoSelectRow is off, and the active row is driven by OnAdvancedListMouseDown and
        /// OnAdvancedListMouseUp.
        /// </summary>
        private void AddTabpageContentIfNotExists( Resco.Controls.CommonControls.TabPage item )
        {
            if (item.Controls.Count > 0)
                return;

            var group = item.Tag as IActionGroup;

            if (@group == null)
                return;

            var advancedList = new Resco.Controls.AdvancedList.AdvancedList();
            Resco.Controls.AdvancedList.GradientColor bkColor;
            RescoGradientColorExtensions.DoGradient( this.Background, out bkColor );
            advancedList.GradientBackColor = bkColor;
            advancedList.GridColor = this.SeparatorColor;
            advancedList.Border = true;
            advancedList.AutoSelectRow = false;
            advancedList.Dock = DockStyle.Fill;
            advancedList.TemplateIndex = 0;
            advancedList.SelectedTemplateIndex = 1;
            advancedList.SelectionMode = Resco.Controls.AdvancedList.SelectionMode.ClickSelect;
            advancedList.Templates.Add( this.mTabTempl8pxSpace );
            advancedList.Templates.Add( this.mTabTempl );
            // ScrollBarWidth, TouchScrollSensitivity, Background and SeparatorColor are read at
            // creation. Later changes reach only the selected page's list, through the Update
            // methods.
            advancedList.ScrollbarWidth = this.ScrollBarWidth;
            advancedList.TouchScrolling = true;
            advancedList.TouchSensitivity = this.TouchScrollSensitivity;
            advancedList.MouseDown += this.OnAdvancedListMouseDown;
            advancedList.MouseUp += this.OnAdvancedListMouseUp;
            advancedList.DataSource = @group.Items;

            item.Controls.Add( advancedList );
        }

        /// <summary>
        /// Returns a new bitmap that the caller owns: the embedded tab background named by
        /// namePostFix, with the group's symbol centred on it. A null group, or a group without an
        /// image, gives the plain background.
        /// </summary>
        private Bitmap CreateTabIcon( IActionGroup group, string namePostFix )
        {
            System.Reflection.Assembly assembly = typeof(ActionMenuControl).Assembly;

            using (var myBitmap =
                new Bitmap(
                    assembly.GetManifestResourceStream("Peldevio.ApplicationFramework.Controls.Tabs control." + namePostFix + ".png" ) ))
            {
                // Copying into a fresh bitmap lets the resource bitmap be disposed at the end of
                // its using block while the copy is returned.
                var resizedBmp = new Bitmap( myBitmap.Width, myBitmap.Height );
                using (Graphics gfx = Graphics.FromImage( resizedBmp ))
                {
                    gfx.DrawImage( myBitmap, 0, 0 );

                    if (group == null)
                        return resizedBmp;

                    Bitmap notCached;
                    // On Windows a temporary copy of the symbol is drawn and disposed afterwards.
                    // Elsewhere the group's own bitmap is drawn and left undisposed.
                    var resized = TryResizeImageOnWindowsOnly( group.Image, out notCached );

                    if (!resized)
                        notCached = group.Image;

                    if (notCached == null)
                        return resizedBmp;

                    var x = myBitmap.Width / 2;
                    var y = myBitmap.Height / 2;

                    // The symbol is sized by ImageSizeHelper.GetImageSizeKeepAspectRatio with a 32
                    // by 32 bound, not by ImageWidth and ImageHeight, then centred. For a 64 by 64
                    // background and a 32 by 32 result, x = 32 - 16 = 16 and y = 16.
                    var symbolSize = ImageSizeHelper.GetImageSizeKeepAspectRatio( notCached.Size, 32, 32 );

                    x -= symbolSize.Width / 2;
                    y -= symbolSize.Height / 2;

                    // Transparent symbols go through DrawImageTransparent. Others are drawn scaled
                    // from their full source rectangle.
                    if (group.SymbolTransparent)
                    {
                        gfx.DrawImageTransparent( notCached, new Rectangle( x, y, symbolSize.Width, symbolSize.Height ),
                                                  new Rectangle( 0, 0, notCached.Width, notCached.Height ) );
                    }
                    else
                    {
                        gfx.DrawImage( notCached, new Rectangle( x, y, symbolSize.Width, symbolSize.Height ),
                                       new Rectangle( 0, 0, notCached.Width, notCached.Height ), GraphicsUnit.Pixel );
                    }

                    if (resized)
                        notCached.Dispose();

                    return resizedBmp;
                }
            }
        }

        /// <summary>
        /// Subscribed only in design mode. It re-raises a child's invalidation as this control's
        /// Invalidated.
        /// </summary>
        private void OnChildControlInvalidated( object sender, InvalidateEventArgs e )
        {
            OnInvalidated( e );
        }

        #endregion

        #region Bind + Unbind - action items -> groups

        /// <summary>
        /// Returns true with a new bitmap only for a non-null source on a Win32NT platform. The
        /// copy has the source's size and is made through GetThumbnailImage. On false, result is
        /// null and callers fall back to the source bitmap.
        /// </summary>
        private bool TryResizeImageOnWindowsOnly( Bitmap source, out Bitmap result )
        {
            result = null;

            if (source == null)
                return false;

            bool isWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

            if (!isWindows)
                return false;

            result = new Bitmap( source.GetThumbnailImage( source.Width, source.Height, null, IntPtr.Zero ) );

            return true;
        }

        /// <summary>
        /// Subscribes to the group's DisplayNameChanged and to each item's. UnBindActionGroup
        /// undoes exactly this, so both methods must walk the same items.
        /// </summary>
        private void BindActionGroup( IActionGroup actionGroup )
        {
            if (actionGroup == null)
                return;

            actionGroup.DisplayNameChanged += OnDisplayNameChanged;

            foreach (IActionItem actionItem in actionGroup.Items)
            {
                BindActionItem( actionItem );
            }
        }

        #region AddActionGroup

        /// <summary>
        /// Toolbar view: appends one toolbar item per action item, all sharing one cloned font,
        /// then a separator unless this is the only group or the last group. AddActionItem binds
        /// the items; the group itself is not bound.
        /// </summary>
        private void AddGroupInfo( IActionGroup actionGroup )
        {
            var font = (Font) this.Font.Clone();

            foreach (IActionItem actionItem in actionGroup.Items)
            {
                AddActionItem( actionItem, font );
            }

            AddNewGroup( actionGroup ); //inner group info
        }

        /// <summary>
        /// Runs after each group is added, because the group that was last before now needs a
        /// separator. Example: with A (a1, a2) shown, adding B (b1) appends b1 with no separator
        /// since B is last. This pass then inserts a separator after a2, giving a1 a2 | b1.
        /// </summary>
        private void UpdateToolbarGroupSeparators()
        {
            if (this.ViewType != ViewType.Toolbar)
                return;

            foreach (var group in this.Groups)
            {
                AddGroupInfoGroup( group );
            }
        }

        /// <summary>
        /// Skips a group that already has a separator, meaning a toolbar item whose Tag is the
        /// group. Otherwise it inserts one after the group's last item. The AddNewGroup branch
        /// covers a last group with no shown items, where SetVisibilityAllGroupsInfo adds nothing.
        /// </summary>
        private void AddGroupInfoGroup( IActionGroup actionGroup )
        {
            if (this.mToolbar == null)
                return;

            var existingSeparator = this.mToolbar.Items.OfType<Resco.Controls.CommonControls.ToolbarItem>().FirstOrDefault(
                x => x.Tag == actionGroup );

            if (existingSeparator != null)
                return;

            var groupExistingItem = GetGroupExistingItem( actionGroup );
            var isItLast = this.Groups.LastOrDefault() == actionGroup;

            if (groupExistingItem == null && isItLast)
            {
                AddNewGroup( actionGroup );
                return;
            }

            AddExistingGroup( actionGroup, groupExistingItem );
        }

        /// <summary>
        /// Finds the toolbar item for the group's last action item. Gives null for an empty group
        /// or when that item is not on the toolbar.
        /// </summary>
        private Resco.Controls.CommonControls.ToolbarItem GetGroupExistingItem( IActionGroup actionGroup )
        {
            if (actionGroup.Items.Count == 0)
                return null;

            var foundExisting = mToolbar.Items.OfType<Resco.Controls.CommonControls.ToolbarItem>().FirstOrDefault(
                x => x.Tag == actionGroup.Items.LastOrDefault());
            return foundExisting;
        }

        /// <summary>
        /// Inserts the separator directly after groupExistingItem. The index is looked up when the
        /// insert runs, so it reflects the toolbar at that moment.
        /// </summary>
        private void AddExistingGroup( IActionGroup actionGroup, Resco.Controls.CommonControls.ToolbarItem groupExistingItem )
        {
            if (groupExistingItem == null)
                return;

            Action<Resco.Controls.CommonControls.ToolbarControl, Resco.Controls.CommonControls.ToolbarItem> simpleAdd =
                (thisTable, newItem) =>
                    {
                        var existingItemIndex = thisTable.Items.IndexOf( groupExistingItem );
                        existingItemIndex++;
                        thisTable.Items.Insert( existingItemIndex, newItem );
                    };

            this.SetVisibilityAllGroupsInfo( actionGroup, simpleAdd );
        }

        /// <summary>
        /// Appends the separator at the end of the toolbar.
        /// </summary>
        private void AddNewGroup( IActionGroup actionGroup )
        {
            this.SetVisibilityAllGroupsInfo( actionGroup,
                                             (toolbar, item) => toolbar.Items.Add( item ) );
        }

        /// <summary>
        /// Shared gate for both insert paths. No separator is added while either item dimension is
        /// 0, while there is at most one group, or for the last group, so separators only sit
        /// between groups. The separator is a Label item with the group in Tag.
        /// </summary>
        private void SetVisibilityAllGroupsInfo( IActionGroup actionGroup,
                                                 Action<Resco.Controls.CommonControls.ToolbarControl, Resco.Controls.CommonControls.ToolbarItem>
                                                     addAction )
        {
            if (this.ItemWidth == 0 || this.ItemHeight == 0)
                return;

            if (this.Groups.Count <= 1)
                return;

            if (this.Groups.LastOrDefault() == actionGroup)
                return;

            var tmpGroup = this.CreateSimpleToolbarItem();
            tmpGroup.Tag = actionGroup;

            addAction.Invoke( this.mToolbar, tmpGroup );
        }

        #endregion

        #region AddActionGroupToNewOutlookGroup

        /// <summary>
        /// ActionPage view: builds one shortcut-bar group with a shortcut per action item. Symbols
        /// go into the two image lists, and each ImageIndex is the list count minus one. Then the
        /// group is bound and group 0 is selected. All symbols of the group share one scratch
        /// bitmap and Graphics.
        /// </summary>
        private void AddActionGroupToNewOutlookGroup( IActionGroup actionGroup )
        {   
            using (var oTopmostBmp = new Bitmap( this.ImageWidth, this.ImageHeight, this.GetPixelFormatToGenerateImageLists() ))
            {
                using (var gfx = Graphics.FromImage( oTopmostBmp ))
                {
                    //add group
                    Resco.Controls.OutlookControls.Group outlookGroup = new Resco.Controls.OutlookControls.Group();
                    outlookGroup.Text = actionGroup.DisplayName;
                    Resco.Controls.OutlookControls.GradientColor gradientColor;
                    RescoGradientColorExtensions.DoGradient( this.Background, out gradientColor );
                    outlookGroup.GradientBackColor = gradientColor;
                    outlookGroup.UseGradient = true;
                    outlookGroup.ShortcutsImageList = this.mShortcutBarShortcutImageList;
                    outlookGroup.ShortcutsBackColor = this.BackColor;
                    outlookGroup.ShortcutsForeColor = this.Foreground;
                    outlookGroup.ShortcutsFont = (Font) this.Font.Clone();
                    outlookGroup.ShortcutsWidth = this.ItemWidth;
                    outlookGroup.Tag = actionGroup;

                    if (actionGroup.Image != null)
                    {
                        AddSymbolToImageList( actionGroup.Image, gfx, oTopmostBmp, actionGroup.SymbolTransparent, this.mShortcutBarImageList, (bool transparent) => outlookGroup.AutoTransparent = transparent );
                        outlookGroup.ImageIndex = this.mShortcutBarImageList.Images.Count - 1;
                    }

                    //fill new inner groups
                    foreach (IActionItem actionItem in actionGroup.Items)
                    {
                        Resco.Controls.OutlookControls.Shortcut itemShortcuts = new Resco.Controls.OutlookControls.Shortcut();
                        itemShortcuts.Text = actionItem.DisplayName;
                        itemShortcuts.Tag = actionItem;

                        //fill images
                        if (actionItem.Image != null)
                        {
                            AddSymbolToImageList( actionItem.Image, gfx, oTopmostBmp, actionItem.SymbolTransparent, this.mShortcutBarShortcutImageList, (bool transparent) => itemShortcuts.AutoTransparent = transparent );
                            itemShortcuts.ImageIndex = this.mShortcutBarShortcutImageList.Images.Count - 1;
                        }

                        outlookGroup.Shortcuts.Add( itemShortcuts );
                    }

                    this.mShortcutBar.Groups.Add( outlookGroup );

                    this.BindActionGroup( actionGroup );
                    // Every added group resets the selection to the first group.
                    this.mShortcutBar.SelectedIndex = 0;
                }
            }
        }

        #endregion

        #region AddActionGroupToNewTabpage

        /// <summary>
        /// Tabs view: one page per group, with icons from CreateTabIcon. Only the first page gets
        /// its list here; the others get theirs when selected. Layout of the page and of the tab
        /// control is suspended while the page is added.
        /// </summary>
        private void AddActionGroupToNewTabpage( IActionGroup actionGroup )
        {
            Resco.Controls.CommonControls.TabPage newTab = new Resco.Controls.CommonControls.TabPage();

            newTab.SuspendLayout();
            newTab.Dock = DockStyle.Fill;
            newTab.TabItem.AutoTransparent = false;
            // Normal and pressed images use different resource backgrounds, named by
            // ResourceLoader.IconNotTouchedName and IconTouchedName.
            newTab.TabItem.ImageDefault = this.CreateTabIcon( actionGroup, ResourceLoader.IconNotTouchedName );
            newTab.TabItem.ImagePressed = this.CreateTabIcon( actionGroup, ResourceLoader.IconTouchedName );
            newTab.Tag = actionGroup;

            if (mTabControl.TabPages.Count == 0)
            {
                AddTabpageContentIfNotExists( newTab );
            }

            this.mTabControl.SuspendLayout();

            this.mTabControl.TabPages.Add( newTab );

            this.mTabControl.ResumeLayout();
            newTab.ResumeLayout();

            // In design mode the whole control is repainted after each page is added.
            if (Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode)
                this.Invalidate();

            this.BindActionGroup( actionGroup );
        }

        #endregion

        /// <summary>
        /// Reverses BindActionGroup. A null group is ignored.
        /// </summary>
        private void UnBindActionGroup( IActionGroup actionGroup )
        {
            if (actionGroup != null)
            {
                actionGroup.DisplayNameChanged -= OnDisplayNameChanged;

                foreach (IActionItem actionItem in actionGroup.Items)
                {
                    UnBindActionItem( actionItem );
                }
            }
        }

        private void BindActionItem( IActionItem actionItem )
        {
            if (actionItem != null)
                actionItem.DisplayNameChanged += OnActionItemDisplayNameChanged;
        }

        private void UnBindActionItem( IActionItem actionItem )
        {
            if (actionItem != null)
                actionItem.DisplayNameChanged -= OnActionItemDisplayNameChanged;
        }

        /// <summary>
        /// Group renames only change the view in the shortcut bar; see UpdateGroupName.
        /// </summary>
        private void OnDisplayNameChanged( object sender, EventArgs e )
        {
            var actionGroup = sender as IActionGroup;

            if (actionGroup == null)
                return;

            UpdateGroupName( actionGroup );
        }

        private void OnActionItemDisplayNameChanged( object sender, EventArgs e )
        {
            var actionItem = sender as IActionItem;

            if (actionItem == null)
                return;

            UpdateActionItemName( actionItem );
        }

        /// <summary>
        /// Only Reset and ItemAdded are handled. Removals, moves and item changes in Groups leave
        /// the view as it is.
        /// </summary>
        private void OnGroupListChanged( object sender, ListChangedEventArgs e )
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.Reset:
                    this.ClearViewGroups();
                    break;
                case ListChangedType.ItemAdded:
                    // NewIndex is the added group's position in Groups. The group is sized, added
                    // to the current view, and then toolbar separators are fixed.
                    var group = this.Groups[e.NewIndex];
                    UpdateSymbolSize( group );
                    UpdateSelectedGroupToSelectedItemSizeAndColor( group );
                    UpdateToolbarGroupSeparators();
                    break;
            }
        }

        #endregion

        #region Updating of display names

        private void UpdateGroupName( IActionGroup group )
        {
            if (this.ViewType == ViewType.ActionPage)
                this.UpdateOutlookGroupName( group );
        }

        /// <summary>
        /// Toolbar items and shortcuts hold their own text and are updated in place. Tab lists read
        /// Name from the bound data, so the tab control is only invalidated.
        /// </summary>
        private void UpdateActionItemName( IActionItem item )
        {
            switch (this.ViewType)
            {
                case ViewType.Toolbar:
                    this.UpdateToolbarItemName( item );
                    break;
                case ViewType.ActionPage:
                    this.UpdateShortcutName( item );
                    break;
                case ViewType.Tabs:
                    this.InvalidateActionItemTab( item );
                    break;
            }
        }

        /// <summary>
        /// Stops at the first shortcut-bar group tagged with the group.
        /// </summary>
        private void UpdateOutlookGroupName( IActionGroup group )
        {
            foreach (Resco.Controls.OutlookControls.Group outlookGroup in this.mShortcutBar.Groups)
            {
                if (outlookGroup.Tag == group)
                {
                    outlookGroup.Text = group.DisplayName;
                    return;
                }
            }
        }

        private void UpdateToolbarItemName( IActionItem item )
        {
            foreach (Resco.Controls.CommonControls.ToolbarItem toolbarItem in this.mToolbar.Items)
            {
                if (toolbarItem.Tag == item)
                    toolbarItem.Text = item.DisplayName;
            }
        }

        /// <summary>
        /// Shortcuts are searched only within shortcut-bar groups tagged with item.Group.
        /// </summary>
        private void UpdateShortcutName( IActionItem item )
        {
            foreach (Resco.Controls.OutlookControls.Group outlookGroup in this.mShortcutBar.Groups)
            {
                if (outlookGroup.Tag != item.Group)
                    continue;

                foreach (Resco.Controls.OutlookControls.Shortcut outlookActionItem in outlookGroup.Shortcuts)
                {
                    if (outlookActionItem.Tag == item)
                        outlookActionItem.Text = item.DisplayName;
                }
            }
        }

        /// <summary>
        /// Invalidates the whole tab control once for each page tagged with item.Group.
        /// </summary>
        private void InvalidateActionItemTab( IActionItem item )
        {
            foreach (Resco.Controls.CommonControls.TabPage tab in this.mTabControl.TabPages)
            {
                if (tab.Tag == item.Group)
                    this.mTabControl.Invalidate();
            }
        }

        #endregion

        #region Selectors ( bar view - SelectedIndexChanged(), item click )

        /// <summary>
        /// Builds the newly selected page's list on its first selection.
        /// </summary>
        private void mTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            AddTabpageContentIfNotExists( this.mTabControl.SelectedTab );
        }

        private void NotifyActionItemSelected( IActionItem item )
        {
            if (item == null)
                return;

            item.NotifySelected();
        }

        /// <summary>
        /// Clears the stored press and raises this control's MouseDown. If a cell was hit, it
        /// records the press point and the cell's DataRow and highlights that row through
        /// ActiveRowIndex. A press outside any cell leaves the stored row null, so the following
        /// release selects nothing.
        /// </summary>
        private void OnAdvancedListMouseDown( object s, MouseEventArgs e )
        {
            lastAdvancedControlMouseDown = Point.Empty;
            lastMouseDownCell = null;

            OnMouseDown( e );

            var advancedList = s as Resco.Controls.AdvancedList.AdvancedList;

            if (advancedList == null)
                return;

            var cell = advancedList.GetCellAtPoint( new Point( e.X, e.Y ) );

            if (cell == null)
                return;

            lastAdvancedControlMouseDown = new Point( e.X, e.Y );

            lastMouseDownCell = cell.DataRow;
            advancedList.ActiveRowIndex = cell.RowIndex;
        }

        /// <summary>
        /// Raises MouseUp and clears the highlight. It selects an item only when the press hit a
        /// cell, the release hits a cell, DeviationEvaluator.Evaluate returns true for the two
        /// points with the touch sensitivity in vertical orientation, and both hits are the same
        /// DataRow. The row must be a BoundRow whose Data is the IActionItem.
        /// </summary>
        private void OnAdvancedListMouseUp( object s, MouseEventArgs e )
        {
            OnMouseUp( e );

            var advancedList = s as Resco.Controls.AdvancedList.AdvancedList;

            if (advancedList == null)
                return;

            advancedList.ActiveRowIndex = -1;

            if (this.lastMouseDownCell == null)
                return;

            var mouseUpPoint = new Point( e.X, e.Y );
            var cell = advancedList.GetCellAtPoint( mouseUpPoint );

            if (cell == null)
                return;

            var evaluator = DeviationEvaluator.Evaluate( this.lastAdvancedControlMouseDown, mouseUpPoint,
                                             this.TouchScrollSensitivity, Orientation.Vertical );
            if (!evaluator)
                return;

            Resco.Controls.AdvancedList.BoundRow boundRow = cell.DataRow as Resco.Controls.AdvancedList.BoundRow;

            if (this.lastMouseDownCell == cell.DataRow)
            {
                if (boundRow != null)
                    NotifyActionItemSelected( boundRow.Data as IActionItem );
            }
        }

        /// <summary>
        /// Re-raises child mouse events on this control so that its own MouseDown and MouseUp
        /// subscribers see them.
        /// </summary>
        private void OnMouseDownDoubleCall(object sender, MouseEventArgs e)
        {
            OnMouseDown( e );
        }

        private void OnMouseUpDoubleCall(object sender, MouseEventArgs e)
        {
            OnMouseUp( e );
        }

        #endregion

        #region Change of orientation

        /// <summary>
        /// Only the toolbar view reacts. It updates the dock type and the evaluator's orientation,
        /// redraws separator images (their shape depends on orientation) and redraws the arrow
        /// images.
        /// </summary>
        private void UpdateOrientation()
        {
            if (!this.IsCreated)
                return;

            if (this.ViewType == ViewType.Toolbar)
            {
                this.mToolbar.DockType = this.Orientation;
                this.mDeviationEvaluator.Orientation = this.Orientation;
                this.UpdateGroupSeparatorImages();
                this.RecalculateArrowImages();
            }
        }

        #endregion

        #region Items - size update

        /// <summary>
        /// Separators are found by their Label behaviour, and each gets a freshly drawn image for
        /// the current size and GroupBackground.
        /// </summary>
        private void UpdateGroupSeparatorImages()
        {
            var separators = this.mToolbar.Items.OfType<Resco.Controls.CommonControls.ToolbarItem>().Where(
                x => x.ToolbarItemBehavior == Resco.Controls.CommonControls.ToolbarItemBehaviorType.Label );

            foreach (var separator in separators)
            {
                separator.ImageDefault = this.CreateGroupSeparatorImage();
            }
        }

        /// <summary>
        /// A plain bar filled with GroupBackground's StartColor, sized by GetGroupSeparatorSize.
        /// </summary>
        private Bitmap CreateGroupSeparatorImage()
        {
            var size = this.GetGroupSeparatorSize();
            var bitmap = new Bitmap( size.Width, size.Height );

            using (var gfx = Graphics.FromImage( bitmap ))
            {
                gfx.Clear( this.GroupBackground.StartColor );
            }

            return bitmap;
        }

        /// <summary>
        /// Builds a separator: a custom-size item whose behaviour ends as Label. ClearGroupsContent
        /// and UpdateGroupSeparatorImages use that behaviour to tell separators from action items.
        /// Back and fore colours both take Background's StartColor.
        /// </summary>
        private Resco.Controls.CommonControls.ToolbarItem CreateSimpleToolbarItem()
        {
            Resco.Controls.CommonControls.ToolbarItem tempoItem = new Resco.Controls.CommonControls.ToolbarItem();
            tempoItem.CustomSize = new Size( this.ItemWidth, this.ItemHeight );
            tempoItem.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.CustomSize;
            tempoItem.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.Selectable;
            tempoItem.Text = string.Empty;
            tempoItem.BackColor = this.Background.StartColor;
            tempoItem.ForeColor = this.Background.StartColor;
            tempoItem.FocusedColor = this.SelectedBackground.StartColor;
            tempoItem.FocusedForeColor = this.SelectedForeground;
            tempoItem.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.Label;
            tempoItem.AutoTransparent = false;
            tempoItem.ImageDefault = this.CreateGroupSeparatorImage();
            tempoItem.ImageAlignment = Resco.Controls.CommonControls.Alignment.MiddleCenter;

            return tempoItem;
        }

        /// <summary>
        /// Appends one selectable toolbar item for an action item, tags it with the item and
        /// subscribes to its renames. Image, AutoTransparent and image alignment are only set when
        /// the item has an image.
        /// </summary>
        private void AddActionItem( IActionItem item, Font font )
        {
            Resco.Controls.CommonControls.ToolbarItem itemToolbar = new Resco.Controls.CommonControls.ToolbarItem();

            itemToolbar.CustomSize = new Size( this.ItemWidth, this.ItemHeight );
            itemToolbar.ItemSizeType = Resco.Controls.CommonControls.ToolbarItemSizeType.CustomSize;
            itemToolbar.ToolbarItemBehavior = Resco.Controls.CommonControls.ToolbarItemBehaviorType.Selectable;
            itemToolbar.Text = item.DisplayName;
            itemToolbar.TextAlignment = Resco.Controls.CommonControls.Alignment.BottomCenter;
            itemToolbar.BackColor = this.BackColor;
            itemToolbar.ForeColor = this.Foreground;
            itemToolbar.Font = font;
            itemToolbar.FocusedColor = this.SelectedBackground.StartColor;
            itemToolbar.FocusedForeColor = this.SelectedForeground;
            if (item.Image != null)
            {
                Bitmap bitmap = null;

                if (!TryResizeImageOnWindowsOnly( item.Image, out bitmap ))
                    bitmap = item.Image;

                itemToolbar.ImageDefault = bitmap;
                itemToolbar.AutoTransparent = item.SymbolTransparent;
                itemToolbar.ImageAlignment = Resco.Controls.CommonControls.Alignment.TopCenter;
            }

            itemToolbar.Tag = item;
            mToolbar.Items.Add( itemToolbar );

            BindActionItem( item );
        }

        /// <summary>
        /// Toolbar: every item, separators included, is resized to ItemWidth by ItemHeight, and the
        /// arrow and separator images are redrawn. ActionPage: the group header height. Tabs: both
        /// template heights and the cell positions.
        /// </summary>
        private void UpdateItemHeight()
        {
            if (!this.IsCreated)
                return;

            switch (this.ViewType)
            {
                case ViewType.Toolbar:
                    foreach (Resco.Controls.CommonControls.ToolbarItem item in this.mToolbar.Items)
                    {
                        item.CustomSize = new Size( this.ItemWidth, this.ItemHeight );
                    }

                    this.RecalculateArrowImages();
                    this.UpdateGroupSeparatorImages();
                    break;
                case ViewType.ActionPage:
                    this.mShortcutBar.GroupHeight = this.ItemHeight;
                    break;
                case ViewType.Tabs:
                    this.mTabTempl8pxSpace.Height = this.ItemHeight;
                    this.mTabTempl.Height = this.ItemHeight;
                    this.RecalculateSizeAndSetIconSize();
                    break;
            }
        }

        /// <summary>
        /// The tab view is not affected by item width.
        /// </summary>
        private void UpdateItemWidth()
        {
            if (!this.IsCreated)
                return;

            switch (this.ViewType)
            {
                case ViewType.Toolbar:
                    foreach (Resco.Controls.CommonControls.ToolbarItem item in this.mToolbar.Items)
                    {
                        item.CustomSize = new Size( this.ItemWidth, this.ItemHeight );
                    }

                    this.RecalculateArrowImages();
                    this.UpdateGroupSeparatorImages();
                    break;
                case ViewType.ActionPage:
                    foreach (Resco.Controls.OutlookControls.Group group in this.mShortcutBar.Groups)
                    {
                        group.ShortcutsWidth = this.ItemWidth;
                    }

                    break;
            }
        }

        #endregion

        #region Size suggestions

        /// <summary>
        /// Image height and image width changes both rebuild all symbols.
        /// </summary>
        private void UpdateImageHeight()
        {
            this.UpdateSymbols();
        }

        private void UpdateImageWidth()
        {
            this.UpdateSymbols();
        }

        /// <summary>
        /// The toolbar has no scroll bar width. For tabs only the selected page's list is updated.
        /// </summary>
        private void UpdateScrollBarWidth()
        {
            if (!this.IsCreated)
                return;

            switch (this.ViewType)
            {
                case ViewType.ActionPage:
                    this.mShortcutBar.ScrollBarWidth = this.ScrollBarWidth;
                    break;
                case ViewType.Tabs:
                    if (this.mTabControl.SelectedTab != null)
                    {
                        var group = this.mTabControl.SelectedTab.Controls.OfType<Resco.Controls.AdvancedList.AdvancedList>().FirstOrDefault();

                        if (@group != null)
                            group.ScrollbarWidth = this.ScrollBarWidth;
                    }
                    break;
            }
        }

        /// <summary>
        /// In the tab view both the tab strip and the selected page's list get the new sensitivity.
        /// </summary>
        private void UpdateTouchScrollSensitivity()
        {
            if (!this.IsCreated)
                return;

            switch (this.ViewType)
            {
                case ViewType.Toolbar:
                    this.mToolbar.TouchSensitivity = this.TouchScrollSensitivity;
                    this.mDeviationEvaluator.Deviation = this.TouchScrollSensitivity;
                    break;
                case ViewType.ActionPage:
                    this.mShortcutBar.TouchSensitivity = this.TouchScrollSensitivity;
                    break;
                case ViewType.Tabs:
                    this.mTabControl.TouchSensitivity = this.TouchScrollSensitivity;

                    if (this.mTabControl.SelectedTab != null)
                    {
                        var group = this.mTabControl.SelectedTab.Controls.OfType<Resco.Controls.AdvancedList.AdvancedList>().FirstOrDefault();

                        if (@group != null)
                            group.TouchSensitivity = this.TouchScrollSensitivity;
                    }

                    break;
            }
        }

        /// <summary>
        /// Toolbar items share one clone for their normal and focused fonts. The shortcut bar and
        /// each group get separate clones. Tabs update the shared text cells of both templates.
        /// </summary>
        private void UpdateFont()
        {
            if (!this.IsCreated)
                return;

            Font newFont;

            switch (this.ViewType)
            {
                case ViewType.Toolbar:
                    newFont = (Font) this.Font.Clone();

                    foreach (Resco.Controls.CommonControls.ToolbarItem item in this.mToolbar.Items)
                    {
                        item.Font = newFont;
                        item.FocusedFont = newFont;
                    }

                    break;
                case ViewType.ActionPage:
                    this.mShortcutBar.GroupsFont = (Font) this.Font.Clone();

                    foreach (Resco.Controls.OutlookControls.Group group in this.mShortcutBar.Groups)
                    {
                        group.ShortcutsFont = (Font) this.Font.Clone();
                    }

                    break;
                case ViewType.Tabs:
                    this.mTabDescription_content.TextFont = (Font) this.Font.Clone();
                    this.mTabHeader.TextFont = (Font) this.Font.Clone();
                    break;
            }
        }

        /// <summary>
        /// In the tab view only the unselected-row template follows Foreground. The selected
        /// template uses SelectedForeground.
        /// </summary>
        private void UpdateForeground()
        {
            if (!this.IsCreated)
                return;

            switch (this.ViewType)
            {
                case ViewType.Toolbar:
                    foreach (Resco.Controls.CommonControls.ToolbarItem item in this.mToolbar.Items)
                    {
                        item.ForeColor = this.Foreground;
                    }

                    break;
                case ViewType.ActionPage:
                    foreach (Resco.Controls.OutlookControls.Group group in this.mShortcutBar.Groups)
                    {
                        group.ShortcutsForeColor = this.Foreground;
                    }

                    break;
                case ViewType.Tabs:
                    this.mTabTempl8pxSpace.ForeColor = this.Foreground;
                    break;
            }
        }

        /// <summary>
        /// Toolbar: items and bar take BackColor, and the arrows are redrawn on it. ActionPage: the
        /// Background gradient goes on each group, with BackColor behind the shortcuts. Tabs: the
        /// unselected template, the tab control and the selected page's list.
        /// </summary>
        private void UpdateBackground()
        {
            if (!this.IsCreated)
                return;

            Resco.Controls.OutlookControls.GradientColor gradientColor;
            Resco.Controls.AdvancedList.GradientColor bkColor;

            switch (this.ViewType)
            {
                case ViewType.Toolbar:
                    foreach (Resco.Controls.CommonControls.ToolbarItem item in mToolbar.Items)
                    {
                        item.BackColor = this.BackColor;
                    }

                    this.mToolbar.BackColor = this.BackColor;
                    RecalculateArrowImages();
                    break;
                case ViewType.ActionPage:
                    RescoGradientColorExtensions.DoGradient( this.Background, out gradientColor);

                    foreach (Resco.Controls.OutlookControls.Group outlookGroup in this.mShortcutBar.Groups)
                    {
                        outlookGroup.GradientBackColor = gradientColor;
                        outlookGroup.UseGradient = true;
                        outlookGroup.ShortcutsBackColor = this.BackColor;
                    }

                    break;
                case ViewType.Tabs:
                    RescoGradientColorExtensions.DoGradient( this.Background, out bkColor);

                    this.mTabTempl8pxSpace.GradientBackColor = bkColor;
                    this.mTabControl.BackColor = this.BackColor;

                    if (this.mTabControl.SelectedTab != null)
                    {
                        var iconView = this.mTabControl.SelectedTab.Controls.OfType<Resco.Controls.AdvancedList.AdvancedList>().FirstOrDefault();

                        if (iconView != null)
                            iconView.GradientBackColor = bkColor;
                    }

                    break;
            }
        }

        /// <summary>
        /// The toolbar and shortcut bar take only the brush's StartColor. The tab view puts the
        /// full gradient on the selected-row template.
        /// </summary>
        private void UpdateSelectedBackground()
        {
            if (!this.IsCreated)
                return;

            switch (this.ViewType)
            {
                case ViewType.Toolbar:
                    foreach (Resco.Controls.CommonControls.ToolbarItem item in this.mToolbar.Items)
                    {
                        item.FocusedColor = this.SelectedBackground.StartColor;
                    }

                    break;
                case ViewType.ActionPage:
                    foreach (Resco.Controls.OutlookControls.Group outlookGroup in this.mShortcutBar.Groups)
                    {
                        outlookGroup.SelShortcutsBackColor = this.SelectedBackground.StartColor;
                    }

                    break;
                case ViewType.Tabs:
                    Resco.Controls.AdvancedList.GradientColor bkColor;
                    RescoGradientColorExtensions.DoGradient( this.SelectedBackground, out bkColor );
                    this.mTabTempl.GradientBackColor = bkColor;
                    break;
            }
        }

        private void UpdateSelectedForeground()
        {
            if (!this.IsCreated)
                return;

            switch (this.ViewType)
            {
                case ViewType.Toolbar:
                    foreach (Resco.Controls.CommonControls.ToolbarItem item in this.mToolbar.Items)
                    {
                        item.FocusedForeColor = this.SelectedForeground;
                    }

                    break;
                case ViewType.ActionPage:
                    foreach (Resco.Controls.OutlookControls.Group group in this.mShortcutBar.Groups)
                    {
                        group.SelShortcutsForeColor = this.SelectedForeground;
                    }

                    break;
                case ViewType.Tabs:
                    this.mTabTempl.ForeColor = this.SelectedForeground;
                    break;
            }
        }

        /// <summary>
        /// Toolbar separators are redrawn because they are filled with GroupBackground. The tab
        /// view has no group styling.
        /// </summary>
        private void UpdateGroupBackground()
        {
            if (!this.IsCreated)
                return;

            switch (this.ViewType)
            {
                case ViewType.Toolbar:
                    this.UpdateGroupSeparatorImages();
                    break;
                case ViewType.ActionPage:
                    this.mShortcutBar.GroupsBackColor = this.GroupBackground.StartColor;
                    break;
            }
        }

        private void UpdateGroupForeground()
        {
            if (!this.IsCreated)
                return;

            // Group header colours apply only to the shortcut bar.
            if (this.ViewType == ViewType.ActionPage)
            {
                this.mShortcutBar.GroupsForeColor = this.GroupForeground;
            }
        }

        private void UpdateSelectedGroupBackground()
        {
            if (!this.IsCreated)
                return;

            if (this.ViewType == ViewType.ActionPage)
            {
                this.mShortcutBar.SelGroupsBackColor = this.SelectedGroupBackground.StartColor;
            }
        }

        private void UpdateSelectedGroupForeground()
        {
            if (!this.IsCreated)
                return;

            if (this.ViewType == ViewType.ActionPage)
            {
                this.mShortcutBar.SelGroupsForeColor = this.SelectedGroupForeground;
            }
        }

        private void UpdateSeparatorColor()
        {
            if (!this.IsCreated)
                return;

            // The separator colour is the grid colour of the selected page's list only.
            if (this.ViewType == ViewType.Tabs)
            {
                if (this.mTabControl.SelectedTab != null)
                {
                    var group = this.mTabControl.SelectedTab.Controls.OfType<Resco.Controls.AdvancedList.AdvancedList>().FirstOrDefault();

                    if (@group != null)
                        group.GridColor = this.SeparatorColor;
                }
            }
        }

        #endregion

        #endregion


        /// <summary>
        /// Suspends view building. While _initialized is false, IsCreated is false, so the Update
        /// methods and ViewType changes skip the child, and added groups are not put into the view;
        /// EndInit replays them.
        /// </summary>
        protected virtual void BeginInit()
        {
            _initialized = false;
        }

        /// <summary>
        /// UpdateView tears down the DefaultViewType child; each destroy method ignores a child
        /// that was never built. It then builds the child for the current ViewType, replays every
        /// group and reapplies the styles. The rebuild happens even when ViewType equals
        /// DefaultViewType.
        /// </summary>
        protected virtual void EndInit()
        {
            _initialized = true;

            this.UpdateView( DefaultViewType, this.ViewType );
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // ClearGroups raises a Reset, so view content is cleared and unbound while the
                // control is not yet disposed and its children still exist.
                this.ClearGroups();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// True from construction or EndInit until disposal, and false between BeginInit and
        /// EndInit. The Update methods check it before touching a child.
        /// </summary>
        private bool IsCreated
        {
            get
            {
                if (this.IsDisposed)
                    return false;
                else
                    return this._initialized;
            }
        }

        #region ToolbarControl Events

        /// <summary>
        /// Occurs when mouse button in toolbar control is pressed.
        /// </summary>
        protected event MouseEventHandler ToolbarControlMouseDown
        {
            // These events attach straight to mToolbar, so the toolbar view must be built when
            // subscribing. They stay on that toolbar instance after a view switch.
            add { this.mToolbar.MouseDown += value; }
            remove { this.mToolbar.MouseDown -= value; }
        }

        /// <summary>
        /// Occurs when mouse button in toolbar control is released.
        /// </summary>
        protected event MouseEventHandler ToolbarControlMouseUp
        {
            add { this.mToolbar.MouseUp += value; }
            remove { this.mToolbar.MouseUp -= value; }
        }

        /// <summary>
        /// Occurs when selected item in toolbar control changes.
        /// </summary>
        protected event EventHandler ToolbarControlSelectionChanged
        {
            add { this.mToolbar.SelectionChanged += value; }
            remove { this.mToolbar.SelectionChanged -= value; }
        }

        /// <summary>
        /// Find source object at given position in toolbar control.
        /// </summary>
        /// <param name="enterPoint">position</param>
        /// <returns>a source</returns>
        protected object GetToolbarItemAtPoint(Point enterPoint)
        {
            // Delegates to the toolbar, so it also requires the toolbar view.
            return this.mToolbar.GetItemAtPoint( enterPoint );
        }
        #endregion

        #region Explicit Members

        #region IThirdPartyControl Members

        Font IThirdPartyControl.Font
        {
            get
            {
                return this.Font;
            }
            set
            {
                // Setting the font through this interface also pushes it into the current child
                // via UpdateFont.
                this.Font = value;
                this.UpdateFont();
            }
        }

        #endregion

        #region IRescoControl Members

        BrushCF IRescoControl.Background
        {
            get
            {
                return this.Background;
            }
            set
            {
                this.Background = value;
            }
        }

        /// <summary>
        /// The control has no configurable border. BorderColor reads Color.Empty and
        /// BorderThickness reads 1, and both setters discard the value.
        /// </summary>
        Color IRescoControl.BorderColor
        {
            get
            {
                return Color.Empty;
            }
            set
            {
            }
        }

        Color IRescoControl.Foreground
        {
            get
            {
                return this.Foreground;
            }
            set
            {
                this.Foreground = value;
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
            }
        }

        int IRescoControl.TouchScrollSensitivity
        {
            get
            {
                return this.TouchScrollSensitivity;
            }
            set
            {
                this.TouchScrollSensitivity = value;
            }
        }

        #endregion

        #region IActionMenu Members

        ActionGroupListCF IActionMenu.Groups
        {
            get { return this.Groups; }
        }

        /// <summary>
        /// Interface members forward to the protected virtual properties, so overrides in derived
        /// classes also apply to callers that use IActionMenu.
        /// </summary>
        ViewType IActionMenu.ViewType
        {
            get
            {
                return this.ViewType;
            }
            set
            {
                this.ViewType = value;
            }
        }

        Orientation IActionMenu.Orientation
        {
            get
            {
                return this.Orientation;
            }
            set
            {
                this.Orientation = value;
            }
        }

        int IActionMenu.ItemHeight
        {
            get { return this.ItemHeight; }
            set { this.ItemHeight = value; }
        }

        int IActionMenu.ItemWidth
        {
            get { return this.ItemWidth; }
            set { this.ItemWidth = value; }
        }

        int IActionMenu.ImageHeight
        {
            get { return this.ImageHeight; }
            set { this.ImageHeight = value; }
        }

        int IActionMenu.ImageWidth
        {
            get { return this.ImageWidth; }
            set { this.ImageWidth = value; }
        }

        int IActionMenu.ScrollBarWidth
        {
            get { return this.ScrollBarWidth; }
            set { this.ScrollBarWidth = value; }
        }

        BrushCF IActionMenu.SelectedBackground
        {
            get
            {
                return this.SelectedBackground;
            }
            set
            {
                this.SelectedBackground = value;
            }
        }

        Color IActionMenu.SelectedForeground
        {
            get { return this.SelectedForeground; }
            set { this.SelectedForeground = value; }
        }

        BrushCF IActionMenu.GroupBackground
        {
            get
            {
                return this.GroupBackground;
            }
            set
            {
                this.GroupBackground = value;
            }
        }

        Color IActionMenu.GroupForeground
        {
            get { return this.GroupForeground; }
            set { this.GroupForeground = value; }
        }

        BrushCF IActionMenu.SelectedGroupBackground
        {
            get
            {
                return this.SelectedGroupBackground;
            }
            set
            {
                this.SelectedGroupBackground = value;
            }
        }

        Color IActionMenu.SelectedGroupForeground
        {
            get { return this.SelectedGroupForeground; }
            set { this.SelectedGroupForeground = value; }
        }

        Color IActionMenu.SeparatorColor
        {
            get { return this.SeparatorColor; }
            set { this.SeparatorColor = value; }
        }

        void IActionMenu.AddGroup(IActionGroup group)
        {
            this.AddGroup( group);
        }
        
        void IActionMenu.ClearGroups()
        {
            this.ClearGroups();
        }

        void IActionMenu.UpdateSymbols()
        {
            this.UpdateSymbols();
        }

        #endregion

        #region ISupportInitialize Members

        void ISupportInitialize.BeginInit()
        {
            // Reaches the virtual BeginInit, so a designer's initialization block defers view
            // building until EndInit.
            this.BeginInit();
        }

        void ISupportInitialize.EndInit()
        {
            this.EndInit();
        }

        #endregion

        #region IProvideSelection Members

        event MouseEventHandler IProvideSelection.MouseDown
        {
            // Selection events come from the toolbar child only.
            add { this.ToolbarControlMouseDown += value; }
            remove { this.ToolbarControlMouseDown -= value; }
        }

        event MouseEventHandler IProvideSelection.MouseUp
        {
            add { this.ToolbarControlMouseUp += value; }
            remove { this.ToolbarControlMouseUp -= value; }
        }

        event EventHandler IProvideSelection.SelectionChanged
        {
            add { this.ToolbarControlSelectionChanged += value; }
            remove { this.ToolbarControlSelectionChanged -= value; }
        }

        object IProvideSelection.GetItemAtPoint(Point point)
        {
            return this.GetToolbarItemAtPoint( point );
        }

        #endregion

        #endregion
    }
}
