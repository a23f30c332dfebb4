/*
 * Base class for screen-editor adorners that select and drag designer elements with the mouse. A
 * left press records a zoom-adjusted start point, hit-tests around it to pick the element to
 * select, and hands the move to that element's adorner, which forwards positions to the host's
 * mouse command invoker. A left release with an unchanged position ends a plain click and can
 * remove the element from the selection, and right clicks hide or show the mini toolbar. Pens and
 * cursors are static and shared by every instance, and the host's services are looked up lazily.
 */
namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners
{
    using System;
    using System.ComponentModel.Design;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap;

    public abstract class ModifyingAdorner : AdornerBase
    {
        public static readonly double Offset = 42;

        // ----------------------------- Settings ----------------------------
        protected static Pen m_DistanceRenderPen;
        protected static Pen m_NonPrimaryRenderPen;
        public static readonly Pen PrimaryRenderPen;
        protected static Pen m_InvisiblePen;
        protected static SolidColorBrush m_InvisibleBrush;
        // ------------------------------ Adorners ---------------------------
        protected AdornerLayer m_AdornerLayer;
        private ISnapService _snapService;

        // ----------------------------- Mouse Commands ----------------------
        protected static BitmapImage m_LinkImage;
        private bool _resizeThumbsVisible;
        private readonly IMouseCommandInvoker mInvoker;
        private static readonly Cursor MoveCursor;
        private static readonly Cursor LinkCursor;
        private static Cursor s_NoCursor;
        private ISelectionService _selectionService;
        protected Point m_StartPosition;
        private System.Windows.Point mCurrentPosition;

        static ModifyingAdorner()
        {
            // Every brush and pen is frozen once, so all instances can share them read-only; the
            // distance pen reuses the blue brush at a thinner width.
            SolidColorBrush primaryBrush = new SolidColorBrush(Colors.OrangeRed) { Opacity = 0.8 };
            primaryBrush.Freeze();
            PrimaryRenderPen = new Pen(primaryBrush, 3);
            PrimaryRenderPen.Freeze();
            SolidColorBrush nonPrimaryBrush = new SolidColorBrush(Colors.MediumBlue) { Opacity = 0.8 };
            nonPrimaryBrush.Freeze();
            m_NonPrimaryRenderPen = new Pen(nonPrimaryBrush, 3);
            m_NonPrimaryRenderPen.Freeze();
            m_DistanceRenderPen = new Pen(nonPrimaryBrush, 0.8);
            m_DistanceRenderPen.Freeze();
            m_InvisibleBrush = new SolidColorBrush();
            m_InvisibleBrush.Opacity = 0;
            m_InvisibleBrush.Freeze();
            // A fully transparent brush drawn with an 11-unit pen paints nothing visible, yet
            // still gives the drawn shape an outline.
            m_InvisiblePen = new Pen(m_InvisibleBrush, 11);
            m_InvisiblePen.Freeze();
            MoveCursor = Cursors.SizeAll;
            // The resource stream can be null when the cursor resource is absent, in which case
            // LinkCursor stays null.
            using (Stream stream = typeof(ModifyingAdorner).Assembly.GetManifestResourceStream("ControlsCF.Ce.ScreenEditor.ScreenEditor.Adorners.Link.cur"))
            {
                if (stream != null)
                {
                    LinkCursor = new Cursor(stream);
                    stream.Close();
                }
            }

            m_LinkImage = new BitmapImage(new Uri(string.Format("pack://application:,,,/{0};component/Ce/ScreenEditor/ScreenEditor/Adorners/{1}", "ControlsCF", "Link.png")));
        }

        /// <summary>
        /// The adorner layer is captured once here, so an element that has no layer yet gives a
        /// null m_AdornerLayer.
        /// </summary>
        protected ModifyingAdorner(System.Windows.UIElement adornedElement, Core.Component.Api.Design.IPeldevioDesignerHost designerHost)
            : base(adornedElement, designerHost)
        {
            m_AdornerLayer = AdornerLayer.GetAdornerLayer(adornedElement);

            MouseRightButtonDown += OnAdornerMouseRightDown;
            MouseRightButtonUp += OnAdornerMouseRightUp;
            MouseMove += OnAdornerMouseMove;
            MouseLeftButtonDown += OnAdornerMouseLeftButtonDown;
            // The invoker is fetched once at construction and is used without a null check by the
            // move and click handlers.
            mInvoker = m_DesignerHost.GetService<IMouseCommandInvoker>();
            MouseLeftButtonUp += OnAdornerMouseLeftButtonUp;

            // If we want to calculate our own hit testings, then we need to disable
            // the hit testing for the adorner.
            Visibility = System.Windows.Visibility.Hidden;
            // The move cursor is the default and is restored on every left button release.
            Cursor = MoveCursor;
        }

        /// <summary>
        /// This service for snapping elements on a 'ideal' position, when the user drags around the element with the mouse.
        /// Important: This service may not exist for all designer hosts. If you need it, then you must make sure that the
        ///            host supports this service.
        /// </summary>
        protected ISnapService SnapService
        {
            get
            {
                // A null result is not cached, so a host without the snap service is asked again
                // on each access.
                if (_snapService == null)
                {
                    _snapService = this.ServiceProvider.GetService(typeof(ISnapService)) as ISnapService;
                }

                return _snapService;
            }
        }


        private void OnAdornerMouseRightDown(object sender, MouseButtonEventArgs e)
        {
            IMiniToolbarService mtService = this.m_DesignerHost.GetService(typeof(IMiniToolbarService)) as IMiniToolbarService;
            mtService?.Hide();
        }

        private void OnAdornerMouseRightUp(object sender, MouseButtonEventArgs e)
        {
            IMiniToolbarService mtService = this.m_DesignerHost.GetService(typeof(IMiniToolbarService)) as IMiniToolbarService;
            mtService?.ShowWithContextMenu();
            // Leaving Handled false lets the right-button release keep routing after the context
            // menu is requested.
            e.Handled = false;
        }

        /// <summary>
        /// Gets or sets a value that determines whether the resize thumbs are visible.
        /// </summary>
        public bool ResizeThumbsVisible
        {
            get { return _resizeThumbsVisible; }
            // The change hook runs on every assignment, even when the value is unchanged, so each
            // set causes a redraw.
            set
            {
                _resizeThumbsVisible = value;
                OnResizeThumbsVisibleChanged();
            }
        }

        protected Pen RenderPen
        {
            get 
            {
                // The primary selection is drawn in orange-red and any other selected element in
                // blue, both three units wide.
                return this.IsPrimarySelection ? PrimaryRenderPen : m_NonPrimaryRenderPen; 
            }
        }

        // ------------------- MOVING AT DESIGN TIME -----------------------
        #region Moving at Designtime

        /// <summary>
        /// If a child element is selected then this will forward the mouse capturing to the child.
        /// </summary>
        public void InitializeMove(Point point)
        {
            // The invoker is told about the press before the modifier check, so it sees it whether
            // or not Ctrl is held.
            mInvoker.LeftButtonDown(point);

            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                // With Ctrl held the mouse is not captured, so the adorner switches to the link
                // cursor instead of taking over the drag.
                this.Cursor = LinkCursor;
            }
            else
            {
                // Capturing routes later move and release events to this adorner even when the
                // pointer leaves it.
                Mouse.Capture(this);
            }
        }


        protected override void BeginMoveOverride()
        {
            base.BeginMoveOverride();
            // Thumbs are hidden while a move runs and shown again once it is finalized; both hooks
            // do nothing unless a subclass overrides them.
            HideThumbs();
        }

        protected override void FinalizeMoveOverride()
        {
            base.FinalizeMoveOverride();
            ShowThumbs();
        }

        protected virtual void ShowThumbs()
        {
        }

        protected virtual void HideThumbs()
        {
        }


        protected virtual void OnResizeThumbsVisibleChanged()
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Gets a value that determines whether the adorned element is the primary selected element.
        /// </summary>
        protected virtual bool IsPrimarySelection
        {
            get
            {
                // Without a selection service every adorned element counts as primary and is drawn
                // with the primary pen.
                return SelectionService == null ? true : SelectionService.PrimarySelection == this.AdornedElement;
            }
        }

        /// <summary>
        /// Sets selection to <paramref name="element"/>. Nothing is done if the given element is already selected.
        /// </summary>
        private void SetSelectionToIfNecessary(UIElement element)
        {
            // Reselecting the current primary selection is skipped, which keeps a multi-selection
            // intact when the user presses on an element already primary.
            if (SelectionService.PrimarySelection == element)
            {
                return;
            }

            var elements = new System.Collections.Generic.List<UIElement>() { element };
            SelectionService.SetSelectedComponents(elements, SelectionTypes.Auto);
        }

        private FrameworkElement GetAdorneeAfterHitTesting()
        {
            // Without a screen root designer no hit test is done, and the adorned element itself
            // is the target.
            var screneRootDesigner = DesignerHost.RootDesigner as IScreenRootDesigner;
            if (screneRootDesigner == null)
            {
                return (FrameworkElement)this.AdornedElement;
            }
            // The test rectangle starts 5 units above and left of the press and is 24 wide and
            // high; a press at (100, 50) tests from (95, 45) to (119, 69).
            System.Collections.Generic.IList<System.Windows.FrameworkElement> results = HitTester.HitTest(
                new System.Windows.Rect(m_StartPosition.X - 5, m_StartPosition.Y - 5, 24, 24),
                Canvas,
                screneRootDesigner.RootElements);

            // Only the first hit is considered, and it replaces the adorned element only when it
            // is a different element, such as a child lying under the press.
            if (results.Count > 0 && results[0] != this.AdornedElement)
            {
                return results[0];
            }

            return (FrameworkElement)this.AdornedElement;
        }

        /// <summary>
        /// Gets the mouse position.
        /// </summary>
        private System.Windows.Point GetMousePositionAndAdjust(MouseEventArgs e)
        {
            System.Windows.Point mouse_position = e.GetPosition(Canvas);

            // handling zoom
            mouse_position = m_LayoutObjectAdapter.TargetAdjustPosition(mouse_position);

            return mouse_position;
        }

        public static void InitializeMoveInAdorner(System.Windows.Point startPoint, FrameworkElement element)
        { 
            var adornerLayer = AdornerLayer.GetAdornerLayer(element);
            if (adornerLayer != null)
            {
                // Supposed to be just one.
                Adorner[] adorners = adornerLayer.GetAdorners(element);
                if (adorners == null)
                {
                    return;
                }

                // Only the first ModifyingAdorner found on the element starts a move; nothing
                // happens when the element has no adorner layer or no such adorner.
                foreach (Adorner adorner in adorners)
                {
                    var modifyingAdorner = adorner as ModifyingAdorner;
                    if (modifyingAdorner != null)
                    {
                        modifyingAdorner.InitializeMove(startPoint);
                        break;
                    }
                }
            }
        }

        protected virtual void OnAdornerMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The start point is stored before hit testing because the hit rectangle is built from
            // it.
            m_StartPosition = GetMousePositionAndAdjust(e);
            FrameworkElement hitTestAdornee = GetAdorneeAfterHitTesting();
            SetSelectionToIfNecessary(hitTestAdornee);

            if (e.ClickCount > 1)
            {
                OpenScreenRibbonTab();
            }

            // The move starts on the hit element's adorner, which may be a different adorner from
            // the one that received the press.
            InitializeMoveInAdorner(m_StartPosition, hitTestAdornee);
        }

        protected virtual void OnAdornerMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Cursor = MoveCursor;
            Mouse.Capture(null);

            // Exact equality means the pointer did not move between press and release, so only a
            // plain click reaches the invoker's release and the selection change.
            if (GetMousePositionAndAdjust(e) == m_StartPosition)
            {
                mInvoker.LeftButtonUp();

                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
                {
                    // Ctrl or Alt held on a plain click takes the adorned element out of the
                    // selection.
                    SetSelectedElements();
                }
            }
        }

        private void SetSelectedElements()
        {
            var elements = new System.Collections.Generic.List<UIElement>();
            elements.Add(AdornedElement);
            SelectionService.SetSelectedComponents(elements, SelectionTypes.Remove);
        }

        protected ISelectionService SelectionService
        {
            get
            {
                if (_selectionService == null)
                {
                    _selectionService = this.m_DesignerHost.GetService(typeof(ISelectionService)) as ISelectionService;
                }

                return _selectionService;
            }
        }

        /// <summary>
        /// Positions are taken relative to the canvas, so the bounds check compares them against
        /// the canvas size.
        /// </summary>
        protected virtual void OnAdornerMouseMove(object sender, MouseEventArgs e)
        {
            System.Windows.Point position = GetMousePositionAndAdjust(e);

            // Bounds check
            if (position.Y < 0 ||
                position.X < 0 ||
                position.Y > Canvas.Height ||
                position.X > Canvas.Width)
            {
                // The cursor in use is remembered once, before it is switched to the no-entry
                // cursor; the store is static, so all adorners share it.
                if (this.Cursor != Cursors.No)
                {
                    s_NoCursor = this.Cursor;
                }

                this.Cursor = Cursors.No;
            }
            else
            {
                // Returning inside the canvas restores the remembered cursor and clears the store,
                // so a later exit remembers afresh.
                if (s_NoCursor != null)
                {
                    this.Cursor = s_NoCursor;
                }

                s_NoCursor = null;
                // Only in-bounds positions are stored; with an 800-wide canvas, a pointer at x =
                // 820 leaves the last inside point in place.
                mCurrentPosition = position;
            }

            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // While the left button is down the invoker is given the last in-bounds position,
                // so drags stop at the canvas edge; before any in-bounds move this is the default
                // point (0, 0).
                mInvoker.ButtonDownMove(mCurrentPosition);
            }
        }

        private void OpenScreenRibbonTab()
        {
            var ribbonService = m_DesignerHost.GetService(typeof(IRibbonService)) as IRibbonService;
            // A host without a ribbon service simply ignores the double-click.
            if (ribbonService == null)
            {
                return;
            }

            ribbonService.ShowDefaultTab();
        }
        #endregion
    }
}
