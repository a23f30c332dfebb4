/*
 * Shows navigation items in a WPF list box that scrolls when the user drags it with the mouse,
 * coasts after a quick flick, and opens a screen and raises ItemClicked when an item is clicked
 * without dragging. Mouse down records the press point, scroll offset and time, stops any running
 * coast and marks the pressed item. Mouse move captures the mouse and, once the drag along the
 * scroll axis reaches ScrollTolerance, scrolls the template's ScrollViewer from the recorded
 * offset. Mouse up either handles a click or starts a coast that animates ScrollOffset, whose
 * change callback pushes each value into the ScrollViewer. Orientation picks the scroll axis by
 * setting the inner wrap orientation to the other value. Items can also be added and selected from
 * code, and the container interfaces raise PropertyChanged for NavigationInfos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Peldevio.ApplicationFramework.Common.Runtime.Screen;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using log4net;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Attributes;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Variations;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Controls.NavigationControls.NavigationListBox
{
    [ControlsDesignerHelper("Peldevio.ApplicationFramework.Controls.Designer.NavigationListBoxDesigner, ControlsIde")]
    [HelpID("MISSING")]
    [NoDefaultDataItem]
	[VNextGap(true, true)]
    [RibbonDefaultContext("General")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.NavigationControls.NavigationListBoxViewModel, ControlsIde", SortOrder = 1)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.NavigationControls.NavigationListBoxItemSettingsViewModel, ControlsIde", SortOrder = 2)]
    [SupportsSaveVariation(false)]
    [ControlMetadata(
        typeof (NavigationListBox),
        DefaultWidth = 400,
        DefaultHeight = 400,
        DisplayName = "NavigationListBoxObject",
        GroupName = "ObjectsGalleryGroupNameSpecialControls")]
    public class NavigationListBox : ListBox, ISymbolBaseContainer, INavigationInfoContainer, INotifyPropertyChanged
    {
        public delegate void ItemClickEventHandler(object sender, RoutedEventArgs e);

        #region fields

        /// <summary>
        /// Used only as the divisor in AccelerateScroll's duration and coast-distance formulas, not
        /// as a layout height.
        /// </summary>
        private const double DefaultHeight = 980;

        /// <summary>
        /// A press-to-release gesture must last less than this many seconds (0.5) to start a coast.
        /// </summary>
        private const double DefaultToleranceValue = 0.5;

        /// <summary>
        /// GetOffset reports an offset of exactly this value as 0, and PerformInertiaAnimation
        /// ignores a coast distance equal to it.
        /// </summary>
        private const double LastScrollValue = 2500;

        /// <summary>
        /// Serves as the exclusive lower bound for drag offsets and pointer positions, and as the
        /// zero-duration test in AccelerateScroll.
        /// </summary>
        private const double ZeroScrollValue = 0;

        /// <summary>
        /// Scales the coast duration and distance, and is also the SpeedRatio of both animations:
        /// at 0.4 a one-second timeline plays over 2.5 seconds.
        /// </summary>
        private const double ScrollSpeed = 0.4;

        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            "CornerRadius",
            typeof (CornerRadius),
            typeof (NavigationListBox));

        public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register(
            "ItemWidth",
            typeof (double),
            typeof (NavigationListBox));

        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register(
            "ItemHeight",
            typeof (double),
            typeof (NavigationListBox));

        /// <summary>
        /// Reuses WrapPanel's Orientation property with a default of Horizontal, and its change
        /// callback keeps WrapPanelOrientation set to the opposite value.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = WrapPanel.OrientationProperty.AddOwner(
            typeof (NavigationListBox),
            new FrameworkPropertyMetadata(
                Orientation.Horizontal,
                OrientationPropertyChanged));

        /// <summary>
        /// Defaults to Vertical to match the default Orientation of Horizontal under the inverse
        /// rule, because the change callback does not run for a default value.
        /// </summary>
        public static readonly DependencyProperty WrapPanelOrientationProperty = DependencyProperty.Register(
            "WrapPanelOrientation",
            typeof (Orientation),
            typeof (NavigationListBox),
            new FrameworkPropertyMetadata(Orientation.Vertical));

        public static readonly DependencyProperty ItemBackgroundProperty = DependencyProperty.Register(
            "ItemBackground",
            typeof (Brush),
            typeof (NavigationListBox));

        public static readonly DependencyProperty ItemForegroundProperty = DependencyProperty.Register(
            "ItemForeground",
            typeof (Brush),
            typeof (NavigationListBox));

        public static readonly DependencyProperty ItemBorderBrushProperty = DependencyProperty.Register(
            "ItemBorderBrush",
            typeof (Brush),
            typeof (NavigationListBox));

        public static readonly DependencyProperty ItemCornerRadiusProperty = DependencyProperty.Register(
            "ItemCornerRadius",
            typeof (CornerRadius),
            typeof (NavigationListBox));

        public static readonly DependencyProperty ItemMarginProperty = DependencyProperty.Register(
            "ItemMargin",
            typeof (Thickness),
            typeof (NavigationListBox));

        public static readonly DependencyProperty ItemBorderThicknessProperty = DependencyProperty.Register(
            "ItemBorderThickness",
            typeof (Thickness),
            typeof (NavigationListBox));

        /// <summary>
        /// This is the target of the coast storyboards; each animated value reaches the
        /// ScrollViewer through ScrollOffsetDidChange.
        /// </summary>
        public static readonly DependencyProperty ScrollOffsetProperty = DependencyProperty.Register(
            "ScrollOffset",
            typeof (double),
            typeof (NavigationListBox),
            new UIPropertyMetadata(ScrollOffsetDidChange));

        /// <summary>
        /// With no metadata its default is 0, and then any captured movement counts as a drag,
        /// because an absolute distance is always at least 0.
        /// </summary>
        public static readonly DependencyProperty ScrollToleranceProperty = DependencyProperty.Register(
            "ScrollTolerance",
            typeof (double),
            typeof (NavigationListBox));

        public static readonly DependencyProperty ShowTextProperty = DependencyProperty.Register(
            "ShowText",
            typeof (Visibility),
            typeof (NavigationListBox));

        /// <summary>
        /// Bubbles up from this control, and the clicked data item becomes the Source of the event
        /// arguments.
        /// </summary>
        public static readonly RoutedEvent ItemClickedEvent = EventManager.RegisterRoutedEvent(
            "ItemClicked",
            RoutingStrategy.Bubble,
            typeof (RoutedEventHandler),
            typeof (NavigationListBox));

        /// <summary>
        /// Kept private and reached through INotifyPropertyChanged.PropertyChanged, which forwards
        /// to it through NotifyPropertyChanged.
        /// </summary>
        private event PropertyChangedEventHandler PropertyChanged;

        private static readonly ILog Log = LogManager.GetLogger(typeof (NavigationListBox));

        /// <summary>
        /// Pointer position at mouse down, relative to this control; it is the baseline for the
        /// drag delta and for the flick measured on release.
        /// </summary>
        private Point _lastDragPoint;

        private DateTime _lastDragTime;

        /// <summary>
        /// Horizontal and vertical scroll offsets at mouse down; each drag step adds the total
        /// delta to this, so the scroll position follows the press rather than piling up small
        /// steps.
        /// </summary>
        private Point _lastOffsetPoint;

        /// <summary>
        /// Filled by OnApplyTemplate; most mouse handling and offset helpers read it without a null
        /// check, so they depend on the template having been applied.
        /// </summary>
        private ScrollViewer _scrollViewer;

        /// <summary>
        /// Starts true, becomes false when a coast begins, and returns to true when the coast
        /// completes or a flick produces zero duration; clicks and the pressed indicator need it to
        /// be true.
        /// </summary>
        private bool _isScrollInProgress = true;

        /// <summary>
        /// Becomes true when the current press turns into a drag, or when the press arrived while a
        /// coast was marked as running; while it is true, ProcessClick ignores the release.
        /// </summary>
        private bool _scrollToVerticalOffset;

        private DoubleAnimation _animation;

        private Storyboard _animationStoryBoard;

        private INavigationInfo m_lastPressedItem;

        /// <summary>
        /// Set once the drag threshold is passed during a press, so later moves in the same press
        /// skip the tolerance check; each mouse down clears it.
        /// </summary>
        private bool m_startStateIsMouseDownStart;

        /// <summary>
        /// Resolves screens by path in ShowScreen; the service is fetched on the first use of
        /// Value.
        /// </summary>
        private readonly ILazy<IGlobalReferenceService> m_globalReferenceService =
            ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>();

        #endregion

        static NavigationListBox()
        {
            // Makes the theme style keyed by this type apply instead of the plain ListBox style.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof (NavigationListBox),
                new FrameworkPropertyMetadata(typeof (NavigationListBox)));
        }

        public NavigationListBox()
        {
            // Keeps SelectedItem in step with the current item of the items collection view.
            IsSynchronizedWithCurrentItem = true;
        }

        #region properties

        [DisplayName("Property_NavigationListboxCornerRadius")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius) GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        [DisplayName("Property_ShowText")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.VisibilityEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public Visibility ShowText
        {
            get { return (Visibility) GetValue(ShowTextProperty); }
            set { SetValue(ShowTextProperty, value); }
        }

        [DisplayName("Property_ScrollTolerance")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public double ScrollTolerance
        {
            get { return (double) GetValue(ScrollToleranceProperty); }
            set { SetValue(ScrollToleranceProperty, value); }
        }

        [DisplayName("Property_ItemCornerRadius")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public CornerRadius ItemCornerRadius
        {
            get { return (CornerRadius) GetValue(ItemCornerRadiusProperty); }
            set { SetValue(ItemCornerRadiusProperty, value); }
        }

        [DisplayName("Property_ItemMargin")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Thickness ItemMargin
        {
            get { return (Thickness) GetValue(ItemMarginProperty); }
            set { SetValue(ItemMarginProperty, value); }
        }

        [DisplayName("Property_ItemBorderThickness")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Thickness ItemBorderThickness
        {
            get { return (Thickness) GetValue(ItemBorderThicknessProperty); }
            set { SetValue(ItemBorderThicknessProperty, value); }
        }


        /// <summary>
        ///   For internal use only, do not use in control configuration.
        /// </summary>
        [PeldevioBrowsable(false)]
        [Browsable(false)]
        public double ScrollOffset
        {
            get
            {
                return (double) GetValue(ScrollOffsetProperty);
            }
            set
            {
                SetValue(ScrollOffsetProperty, value);
            }
        }

        [DisplayName("Property_ItemWidth")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public double ItemWidth
        {
            get { return (double) GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        [DisplayName("Property_ItemHeight")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public double ItemHeight
        {
            get { return (double) GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        [DisplayName("Property_ItemBackground")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Brush ItemBackground
        {
            get { return (Brush) GetValue(ItemBackgroundProperty); }
            set { SetValue(ItemBackgroundProperty, value); }
        }

        [DisplayName("Property_ItemForeground")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Brush ItemForeground
        {
            get { return (Brush) GetValue(ItemForegroundProperty); }
            set { SetValue(ItemForegroundProperty, value); }
        }

        [DisplayName("Property_ItemBorderBrush")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public Brush ItemBorderBrush
        {
            get { return (Brush) GetValue(ItemBorderBrushProperty); }
            set { SetValue(ItemBorderBrushProperty, value); }
        }

        [DisplayName("Property_Orientation")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.OrientationEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public Orientation Orientation
        {
            get { return (Orientation) GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Inverts the orientation: a Horizontal list gets a Vertical wrap panel, a horizontal
        /// scroll bar and horizontal offsets, and a Vertical list gets the reverse.
        /// </summary>
        private static void OrientationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var navigationListBox = d as NavigationListBox;

            if (navigationListBox.Orientation == Orientation.Vertical)
                navigationListBox.WrapPanelOrientation = Orientation.Horizontal;
            else
                navigationListBox.WrapPanelOrientation = Orientation.Vertical;

            // Does nothing until the template has supplied the ScrollViewer, which is why
            // OnApplyTemplate calls it again.
            navigationListBox.SetScrollBarVisibility();
            navigationListBox.InvalidateVisual();
        }

        /// <summary>
        /// All drag, offset and scroll-bar logic reads this value; CanScroll is the exception and
        /// reads Orientation.
        /// </summary>
        [PeldevioBrowsable(false)]
        [Browsable(false)]
        private Orientation WrapPanelOrientation
        {
            get
            {
                return (Orientation) GetValue(WrapPanelOrientationProperty);
            }
            set
            {
                SetValue(WrapPanelOrientationProperty, value);
            }
        }

        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Looks up the ScrollViewer in the applied template and stores it in the field that
            // mouse handling and offset code rely on.
            ElementHelper.FindVisual(this, ref _scrollViewer);

            Orientation = Orientation;

            // Applies scroll bar visibility now that the ScrollViewer exists, covering an
            // orientation that was set before the template was applied.
            SetScrollBarVisibility();
        }

        /// <summary>
        /// The base implementation is not called, so ListBox's own reaction to mouse capture does
        /// not run while this control holds the capture for drag scrolling.
        /// </summary>
        protected override void OnIsMouseCapturedChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            try
            {
                // Only presses over this control start a drag; the base handler still runs for
                // every press.
                if (IsMouseOver)
                {
                    _lastDragPoint = e.GetPosition(this);
                    m_startStateIsMouseDownStart = false;
                    _lastOffsetPoint = new Point(_scrollViewer.HorizontalOffset, _scrollViewer.VerticalOffset);
                    SetCursor();
                    // The offset is captured before the coast is cancelled, and the cancel holds
                    // the scroll at that same offset, so the next drag starts from where the
                    // content stopped.
                    CancelInertia();
                    _lastDragTime = DateTime.UtcNow;
                    // Evaluated after CancelInertia, this is true when a coast was marked as
                    // running, which turns the press into a stop rather than a click.
                    _scrollToVerticalOffset = _isScrollInProgress == false;
                    UpdatePressIndicatorState(GetItemFromMousePosition(_lastDragPoint), true);
                }
            }
            catch (Exception exception)
            {
                // Any failure is logged, and the base handler below still runs.
                Log.Error(Properties.Resources.PreviewMouseDown_ExceptionMessage, exception);
            }

            base.OnPreviewMouseDown(e);
        }

        /// <summary>
        /// Stores the hit item as the last pressed item, or null when nothing was hit; the pressed
        /// flag is set to the given state only while no coast is marked as running, and is
        /// otherwise cleared.
        /// </summary>
        private void UpdatePressIndicatorState(object item, bool state)
        {
            m_lastPressedItem = item as INavigationInfo;
            if (m_lastPressedItem == null) return;

            if (_isScrollInProgress)
            {
                m_lastPressedItem.IsItemPressed = state;
                return;
            }

            m_lastPressedItem.IsItemPressed = false;
        }

        /// <summary>
        /// Stops a coast by unhooking its Completed handler, so the cancelled coast cannot reset
        /// _isScrollInProgress, and then replacing the storyboard's content with a zero-length
        /// animation from the current offset to itself. Begin then replaces the running clock and
        /// holds the position where it is.
        /// </summary>
        private void CancelInertia()
        {
            if (_animation != null)
                _animation.Completed -= InertiaAnimationCompleted;

            if (_animationStoryBoard != null)
            {
                try
                {
                    var slowdown = new DoubleAnimation();

                    slowdown.Duration = new TimeSpan(0, 0, 0, 0, 0);
                    slowdown.From = GetOffset();
                    slowdown.To = GetOffset();
                    slowdown.SpeedRatio = ScrollSpeed;
                    slowdown.DecelerationRatio = 1;

                    _animationStoryBoard.Children.Clear();
                    _animationStoryBoard.Children.Add(slowdown);
                    Storyboard.SetTargetProperty(_animationStoryBoard, new PropertyPath(ScrollOffsetProperty));
                    _animationStoryBoard.Begin(this, true);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Capture begins on the first move with the left button down rather than on press, so a
        /// press with no movement never captures the mouse.
        /// </summary>
        private void CaptureMouseIfLeftButtonIsDown(MouseEventArgs e)
        {
            if (!IsMouseCaptured && e.LeftButton == MouseButtonState.Pressed)
                CaptureMouse();
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            CaptureMouseIfLeftButtonIsDown(e);

            // While captured, moves are marked handled so item containers under the pointer do not
            // react to them.
            e.Handled = IsMouseCaptured;
            base.OnPreviewMouseMove(e);

            ProcessMouseMove(e.GetPosition(this), e.GetPosition((FrameworkElement) e.OriginalSource));
        }

        /// <summary>
        /// Order matters: the pressed look is cleared, the release is tested as a click, the whole
        /// press-to-release gesture is tested for a coast, and only then is capture released.
        /// </summary>
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            UpdatePressIndicatorState(m_lastPressedItem, false);

            var item = GetItemFromMousePosition(e.GetPosition(this));

            ProcessClick(item);

            AccelerateScroll(_lastDragPoint, e.GetPosition(this), _lastDragTime, DateTime.UtcNow);

            base.OnPreviewMouseUp(e);

            ReleaseMouse();
        }

        /// <summary>
        /// Restores the arrow cursor that SetCursor may have changed to ScrollAll at press time.
        /// </summary>
        private void ReleaseMouse()
        {
            if (IsMouseCaptured)
            {
                Cursor = Cursors.Arrow;
                ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// A Vertical wrap panel lays items out in columns that extend sideways, so only horizontal
        /// scrolling is enabled; any other value enables only vertical scrolling.
        /// </summary>
        private void SetScrollBarVisibility()
        {
            if (_scrollViewer == null)
                return;

            if (WrapPanelOrientation != Orientation.Vertical)
            {
                _scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                _scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
            else
            {
                _scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                _scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            }
        }

        /// <summary>
        /// The item is passed as the event source, so ItemClicked handlers read the clicked data
        /// item from the event arguments' Source.
        /// </summary>
        private void RaiseEvent(object item)
        {
            var eventArgs = new RoutedEventArgs(ItemClickedEvent, item);
            RaiseEvent(eventArgs);
        }

        /// <summary>
        /// Hit-tests the point and walks up the visual parents until ItemContainerGenerator
        /// recognises a container, then returns its data item. It returns null when nothing is hit
        /// or when the walk reaches this control first, since ItemFromContainer returns UnsetValue
        /// for elements that are not containers.
        /// </summary>
        private object GetItemFromMousePosition(Point point)
        {
            var itemContainer = (UIElement) InputHitTest(point);

            if (itemContainer == null)
                return null;

            while (true)
            {
                if (itemContainer == this)
                    return null;

                var item = ItemContainerGenerator.ItemFromContainer(itemContainer);
                if (!item.Equals(DependencyProperty.UnsetValue))
                    return item;

                itemContainer = (UIElement) VisualTreeHelper.GetParent(itemContainer);
            }
        }

        /// <summary>
        /// Shows the scroll cursor only when the content is larger than the viewport in at least
        /// one dimension.
        /// </summary>
        private void SetCursor()
        {
            if (_scrollViewer.ExtentWidth > _scrollViewer.ViewportWidth ||
                _scrollViewer.ExtentHeight > _scrollViewer.ViewportHeight)
                Cursor = Cursors.ScrollAll;
            else
                Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Both branches compute _lastDragPoint minus currentPoint on each axis. For example, a
        /// press at X 100 and a pointer now at X 60 give 40, so moving left scrolls the content
        /// forward by 40.
        /// </summary>
        private Point DeterminePoint(Point currentPoint)
        {
            var point = new Point(
                currentPoint.X > _lastDragPoint.X
                    ? -(currentPoint.X - _lastDragPoint.X)
                    : (_lastDragPoint.X - currentPoint.X),
                currentPoint.Y > _lastDragPoint.Y
                    ? -(currentPoint.Y - _lastDragPoint.Y)
                    : (_lastDragPoint.Y - currentPoint.Y));

            return point;
        }

        /// <summary>
        /// Only the delta along the scroll axis is compared with ScrollTolerance; after the first
        /// success the flag keeps it true for the rest of the press.
        /// </summary>
        private bool IsDragging(Point point)
        {
            var isDragging = m_startStateIsMouseDownStart ||
                (WrapPanelOrientation == Orientation.Vertical ? Math.Abs(point.X) >= ScrollTolerance : 
                Math.Abs(point.Y) >= ScrollTolerance);

            return isDragging;
        }

        /// <summary>
        /// Scrolling only happens while the pointer stays strictly inside the control along the
        /// Orientation axis, measured against ActualWidth or Height. elementDragPoint is not used.
        /// </summary>
        private bool CanScroll(Point point, Point elementDragPoint)
        {
            if (Orientation == Orientation.Horizontal && 
                (point.X <= ZeroScrollValue || !(point.X < ActualWidth)))
                return false;

            if (Orientation == Orientation.Vertical && 
                (point.Y <= ZeroScrollValue || point.Y >= Height))
                return false;

            return true;
        }

        /// <summary>
        /// Runs only while the mouse is captured: it rejects pointers outside the control, waits
        /// for the tolerance, then marks the press as a drag and scrolls.
        /// </summary>
        private void ProcessMouseMove(Point dragPoint, Point elementDragPoint)
        {
            if (IsMouseCaptured)
            {
                try
                {
                    if (!CanScroll(dragPoint, elementDragPoint))
                        return;

                    var point = DeterminePoint(dragPoint);
                    if (!IsDragging(point))
                        return;

                    // These flags make the later release count as a drag rather than a click, and
                    // they let further moves skip the tolerance check.
                    m_startStateIsMouseDownStart = true;
                    _scrollToVerticalOffset = true;
                    UpdatePressIndicatorState(m_lastPressedItem, false);

                    double scrollToOffsetParameter;

                    switch (WrapPanelOrientation)
                    {
                        case Orientation.Vertical:
                            // The offset at press plus the total delta, such as 100 + 40 = 140; it
                            // is applied only when strictly between 0 and ScrollableWidth, so a
                            // move past either end leaves the last in-range offset in place.
                            scrollToOffsetParameter = _lastOffsetPoint.X + point.X;
                            if (scrollToOffsetParameter < _scrollViewer.ScrollableWidth 
                                && scrollToOffsetParameter > ZeroScrollValue)
                            {
                                //it makes scroll viewer content move with the list box
                                _scrollViewer.ScrollToHorizontalOffset(scrollToOffsetParameter);
                            }

                            break;

                        default:
                            // Same rule on the vertical axis, bounded by ScrollableHeight.
                            scrollToOffsetParameter = _lastOffsetPoint.Y + point.Y;
                            if (scrollToOffsetParameter < _scrollViewer.ScrollableHeight
                                && scrollToOffsetParameter > ZeroScrollValue)
                            {
                                //it makes scroll viewer content move with the list box
                                _scrollViewer.ScrollToVerticalOffset(scrollToOffsetParameter);
                            }

                            break;
                    }
                }
                catch (Exception exception)
                {
                    Log.Error(Properties.Resources.PreviewMouseMove_ExceptionMessage, exception);
                }
            }
        }

        /// <summary>
        /// Animates ScrollOffset from the current offset to the current offset plus distance times
        /// direction, decelerating to a stop; duration is converted to whole seconds with
        /// Convert.ToInt32, which rounds to the nearest integer.
        /// </summary>
        private void PerformInertiaAnimation(int direction, double duration, double distance)
        {
            if (distance == LastScrollValue)
                return;

            try
            {
                _animation = new DoubleAnimation();
                _animation.From = GetOffset();
                _animation.To = GetOffset() + distance*direction;
                _animation.Duration = new Duration(new TimeSpan(0, 0, 0,
                    Convert.ToInt32(duration), 0));
                _animation.SpeedRatio = ScrollSpeed;
                _animation.DecelerationRatio = 1;
                _animation.Completed += InertiaAnimationCompleted;

                _animationStoryBoard = new Storyboard();
                _animationStoryBoard.Children.Add(_animation);
                Storyboard.SetTargetProperty(_animationStoryBoard, new PropertyPath(ScrollOffsetProperty));
                _animationStoryBoard.Begin(this, true);
                // Cleared only after Begin succeeds; InertiaAnimationCompleted sets it back to
                // true.
                _isScrollInProgress = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the speed in pixels per second capped at 1; a zero time with a nonzero distance
        /// gives infinity, which is capped to 1, and a zero time with a zero distance gives NaN,
        /// which Math.Min passes through.
        /// </summary>
        private double CalculateCorrection(double seconds, double distance)
        {
            var relation = distance/seconds;
            relation = Math.Min(1, relation);
            return relation;
        }

        /// <summary>
        /// Despite the name, this decides whether a release is a click: no coast marked as running,
        /// an item was hit, and the press never became a drag.
        /// </summary>
        private bool ShouldAccelerateScroll(object item)
        {
            return _isScrollInProgress && item != null && _scrollToVerticalOffset == false;
        }

        private void ProcessClick(object item)
        {
            if (!ShouldAccelerateScroll(item))
                return;

            // The screen is shown before ItemClicked is raised, so handlers run after the
            // navigation attempt.
            ShowScreen(item);
            RaiseEvent(item);
        }

        /// <summary>
        /// Chooses the message by which fields are non-empty: text and screen, then text only, then
        /// screen only, and otherwise the generic clicked message, which is also used for a null
        /// item.
        /// </summary>
        private static string GetAuditTrailMessage(INavigationInfo navItem)
        {
            var msg = Texts.AuditTrailMsgNavItemClicked;

            if (navItem == null)
                return msg;

            if (!string.IsNullOrEmpty(navItem.Text)
                && !string.IsNullOrEmpty(navItem.ScreenName))
            {
                msg = string.Format(
                    Texts.AuditTrailMsgNavItemTextScreenClicked,
                    navItem.Text,
                    navItem.ScreenName);
            }
            else if (!string.IsNullOrEmpty(navItem.Text))
            {
                msg = string.Format(
                    Texts.AuditTrailMsgNavItemTextClicked,
                    navItem.Text);
            }
            else if (!string.IsNullOrEmpty(navItem.ScreenName))
            {
                msg = string.Format(
                    Texts.AuditTrailMsgNavItemScreenClicked,
                    navItem.ScreenName);
            }

            return msg;
        }

        private void LogItemClicked(object o)
        {
            // When no audit trail service is registered, nothing is logged.
            var auditTrailService = ServiceContainerCF.GetServiceSafe<IAuditTrailService>();
            if (auditTrailService != null)
            {
                auditTrailService.LogMessage(GetAuditTrailMessage(o as INavigationInfo), string.Empty);
            }
        }

        /// <summary>
        /// Items without a screen name, or that are not INavigationInfo, do nothing. Otherwise the
        /// screen is looked up by the path built from its name and shown if found, and lookup
        /// errors are logged.
        /// </summary>
        private void ShowScreen(object o)
        {
            var navigationInfo = o as INavigationInfo;
            if (navigationInfo == null)
                return;

            if (String.IsNullOrEmpty(navigationInfo.ScreenName))
                return;

            try
            {
                var screen = m_globalReferenceService
                    .Value.GetObject<IScreen>(ScreenPathHelper.GetPath(navigationInfo.ScreenName, String.Empty));

                if (screen != null)
                    screen.Show();
            }
            catch (Exception exception)
            {
                Log.Error(Properties.Resources.OpenScreen_ExceptionMessage, exception);
            }
        }

        /// <summary>
        /// Returns -1 when fromPoint is greater than toPoint and +1 otherwise, including when they
        /// are equal.
        /// </summary>
        private int DeterminePointSign(double toPoint, double fromPoint)
        {
            var direction = 1;
            if (fromPoint > toPoint)
                direction = -1;

            return direction;
        }

        /// <summary>
        /// Treats the whole gesture from press to release as one flick along the scroll axis and
        /// turns its speed into a coast.
        /// </summary>
        private void AccelerateScroll(Point start, Point end, DateTime startTime, DateTime endTime)
        {
            var accelerationBegin = GetPointOnPrimaryOrientation(start);
            var accelerationEnd = GetDistancePointOnPrimaryOrientation(end);

            var timeSpan = endTime.Subtract(startTime);
            double seconds = timeSpan.TotalSeconds;

            // Gestures lasting 0.5 seconds or more end without a coast, and _isScrollInProgress is
            // left as it was.
            if (!(seconds < DefaultToleranceValue))
                return;
 
            var distance = Math.Max(Math.Abs(accelerationEnd - accelerationBegin), ZeroScrollValue);
 
            // For example, 300 px in 0.2 s is 1500 px/s, which is capped to a velocity of 1.
            var velocity = CalculateCorrection(seconds, distance);
 
            // Begin is passed as toPoint, so releasing left of the press (200 to 100) gives +1 and
            // moves the offset forward, the same way a drag does.
            var sign = DeterminePointSign(accelerationBegin, accelerationEnd);
 
            // With velocity 1 this gives 1 / 980 * 0.4, about 0.000408.
            var duration = velocity / DefaultHeight * ScrollSpeed;

            // A zero duration means a zero velocity, so no coast starts and the control is marked
            // idle again.
            if (duration == ZeroScrollValue)
            {
                _isScrollInProgress = true;
                return;
            }

            // Uses v squared over (2 * 980), scaled by 0.4; with velocity 1 this is about
            // 0.000204.
            var scrollDistance = velocity * velocity / (2 * DefaultHeight) * ScrollSpeed;
 
            PerformInertiaAnimation(sign, duration, scrollDistance);
        }

        private void InertiaAnimationCompleted(object sender, EventArgs e)
        {
            _isScrollInProgress = true;
        }

        /// <summary>
        /// Forwards every value of ScrollOffset, including each animation frame, to the
        /// ScrollViewer.
        /// </summary>
        private static void ScrollOffsetDidChange(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((NavigationListBox) obj).ScrollToOffset((double) args.NewValue);
        }

        /// <summary>
        /// Reads the offset on the scroll axis chosen by WrapPanelOrientation; an offset of exactly
        /// LastScrollValue is reported as 0.
        /// </summary>
        private double GetOffset()
        {
            var offset = WrapPanelOrientation == Orientation.Vertical
                ? _scrollViewer.HorizontalOffset
                : _scrollViewer.VerticalOffset;

            if (offset == LastScrollValue)
                return ZeroScrollValue;

            return offset;
        }

        /// <summary>
        /// Picks X for a Vertical wrap panel and Y otherwise, the same axis that GetOffset and
        /// ScrollToOffset use.
        /// </summary>
        private double GetPointOnPrimaryOrientation(Point point)
        {
            double result;
            if (WrapPanelOrientation == Orientation.Vertical)
            {
                result = point.X;
            }
            else
            {
                result = point.Y;
            }
            return result;
        }

        private double GetDistancePointOnPrimaryOrientation(Point point)
        {
            double result;
            if (WrapPanelOrientation == Orientation.Vertical)
            {
                result = point.X;
            }
            else
            {
                result = point.Y;
            }

            return result;
        }

        /// <summary>
        /// Private bridge between the explicit INotifyPropertyChanged event and the private
        /// PropertyChanged field.
        /// </summary>
        private event PropertyChangedEventHandler NotifyPropertyChanged
        {
            add
            {
                PropertyChanged += value;
            }
            remove
            {
                PropertyChanged -= value;
            }
        }

        /// <summary>
        /// Scrolls along the axis chosen by WrapPanelOrientation; it needs the template to have
        /// been applied, because it uses _scrollViewer directly.
        /// </summary>
        public void ScrollToOffset(double offset)
        {
            if (WrapPanelOrientation == Orientation.Vertical)
            {
                _scrollViewer.ScrollToHorizontalOffset(offset);
            }
            else
            {
                _scrollViewer.ScrollToVerticalOffset(offset);
            }
        }

        /// <summary>
        /// Wraps the bubbling routed event, so handlers can also be attached on ancestor elements.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event RoutedEventHandler ItemClicked
        {
            add
            {
                AddHandler(ItemClickedEvent, value);
            }
            remove
            {
                RemoveHandler(ItemClickedEvent, value);
            }
        }

        /// <summary>
        /// Adds straight to Items, so it cannot be used while ItemsSource is set, and unlike
        /// AddNavigationInfo it raises no PropertyChanged.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void AddItem(string text, string screenName, string imageFilename, object scripInfo)
        {
            Items.Add(new NavigationInfo(text, screenName, imageFilename, scripInfo));
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void AddItem(string text, string screenName, string imageFilename)
        {
            AddItem(text, screenName, imageFilename, null);
        }

        /// <summary>
        /// Selects and scrolls to the first item whose Text matches exactly, including case; Cast
        /// throws if any item is not INavigationInfo, and when nothing matches the selection is
        /// left unchanged.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void SelectItem(string text)
        {
            INavigationInfo item = null;

            item = Items.Cast<INavigationInfo>().Where(x => x.Text == text).FirstOrDefault<INavigationInfo>();

            if (item == null)
                return;

            SelectedItem = item;
            ScrollIntoView(item);
        }

        /// <summary>
        /// Raises the notification only when a handler is attached.
        /// </summary>
        void OnPropertyChanged(string info)
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        /// <summary>
        /// Builds a new list on each get from the items in their current order; an item that is not
        /// ISymbolBase makes the foreach cast throw.
        /// </summary>
        [Browsable(false)]
        public IList<ISymbolBase> Symbols
        {
            get
            {
                var symbols = new List<ISymbolBase>();
                foreach (ISymbolBase item in Items)
                {
                    symbols.Add(item);
                }
                return symbols;
            }
        }

        IList<ISymbolBase> ISymbolBaseContainer.Symbols
        {
            get
            {
                return Symbols;
            }
        }

        /// <summary>
        /// Attaching here reaches the private PropertyChanged through NotifyPropertyChanged, which
        /// OnPropertyChanged raises.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                NotifyPropertyChanged += value;
            }
            remove
            {
                NotifyPropertyChanged -= value;
            }
        }

        /// <summary>
        /// OfType skips items that are not INavigationInfo, and the sequence is evaluated lazily
        /// against the live Items collection.
        /// </summary>
        IEnumerable<INavigationInfo> INavigationInfoContainer.NavigationInfos
        {
            get
            {
                return Items.OfType<INavigationInfo>();
            }
        }

        /// <summary>
        /// Raises NavigationInfos after the add so bound listeners see the new item.
        /// </summary>
        void INavigationInfoContainer.AddNavigationInfo(INavigationInfo navigationInfo)
        {
            Items.Add(navigationInfo);
            OnPropertyChanged("NavigationInfos");
        }

        /// <summary>
        /// Raises NavigationInfos after clearing, so listeners see the empty list.
        /// </summary>
        void INavigationInfoContainer.ClearNavigationInfos()
        {
            Items.Clear();
            OnPropertyChanged("NavigationInfos");
        }
    }
}
