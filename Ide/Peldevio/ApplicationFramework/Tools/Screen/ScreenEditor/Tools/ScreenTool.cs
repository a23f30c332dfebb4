/*
 * Serves as the base for screen editor tools that place new controls on the editor canvas, pan the
 * view while the space bar is held, and zoom with the mouse wheel. Activate attaches mouse, drop,
 * wheel and key handlers to the editor adorner and editor, and Deactivate removes them. A left
 * press asks the subclass's BeginDraw for elements and puts them on the canvas, mouse moves resize
 * them from the press point, and the release finishes the tool through EndDraw or EndTool, which
 * raises ToolFinished. The handlers share m_StartPoint, the capture and space-bar flags, the last
 * fixed corner, the Elements list and the per-element layout adapter cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Properties;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap;
using Peldevio.ApplicationFramework.Tools.Symbol;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Template;
using Peldevio.ApplicationFramework.Resources.Texts;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Tools
{
#pragma warning disable CS0067
    /// <summary>
    /// Subclasses supply BeginDraw to create the elements. They may override the mouse handlers,
    /// drawing, sizing and cursor hooks, which this class calls in a fixed order: press, then
    /// moves, then release.
    /// </summary>
    public abstract class ScreenTool : IScreenTool
    {
        // HELP: How to change cursor when dragging an item
        // http://www.codeproject.com/Articles/25649/WPFFAQ-How-do-you-drag-a-cursor-around

        public enum ZoomDirection
        {
            ZoomIn,
            ZoomOut
        }

        /// <summary>
        /// Manifest resource name of the open-hand cursor, loaded on first use by
        /// GrabCursorInstance.
        /// </summary>
        private const string Cursor_grab_resid = "Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Resources.grab.cur";
        /// <summary>
        /// Manifest resource name of the closed-hand cursor, loaded on first use by
        /// GrabbingCursorInstance.
        /// </summary>
        private const string Cursor_grabbing_resid = "Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Resources.grabbing.cur";
        /// <summary>
        /// Used only to warn when a control type has no control info for default sizing.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ScreenTool));

        /// <summary>
        /// Set once a press has started drawing or panning. It is cleared by EndTool and
        /// SetGrabCursor, and OnMouseMove ignores moves while it is false.
        /// </summary>
        private bool m_IsMouseCaptured;
        /// <summary>
        /// Set by SetGrabCursor and cleared only by a space key-up, so panning mode outlives a
        /// missed key check.
        /// </summary>
        private bool m_IsSpacebarDown;
        /// <summary>
        /// Holds the snapped canvas position of the press while drawing, and the raw adorner
        /// position while panning. Draw and Pan measure from it.
        /// </summary>
        protected Point m_StartPoint;
        private readonly IPeldevioDesignerHost designerHost;
        private List<FrameworkElement> elements;
        /// <summary>
        /// Caches layout adapters per element so each element gets its adapter from the factory
        /// once. The cache is cleared whenever Elements is replaced.
        /// </summary>
        private readonly Dictionary<FrameworkElement, ILayoutObjectAdapter> m_LayoutObjectAdapter;
        /// <summary>
        /// Records the corner anchored by the previous Draw, so Draw can notice when the drag
        /// crosses the start point.
        /// </summary>
        protected Corner m_LastFixedCorner = Corner.TopLeft;
        /// <summary>
        /// Timestamp of the last wheel event acted on. A second event with the same timestamp does
        /// not zoom again.
        /// </summary>
        private double m_LastMouseWheelTimestamp;
        private ITerminal terminal;
        private ITypeListService typeListService;
        private ITargetService targetService;
        /// <summary>
        /// Remains null until a terminal description answers, so lookups that find nothing are
        /// retried later.
        /// </summary>
        private bool? isPCPlatform;
        /// <summary>
        /// Set by BeginCreateElements. While true, EndDraw does not make the elements visible.
        /// </summary>
        private bool isCopy;
        protected bool m_EnableDragDrop;
        private readonly Brush defaultFillBrush;
        private readonly Brush defaultStrokeBrush;
        /// <summary>
        /// Backing delegate for ToolFinished, combined and removed by hand in the event accessors.
        /// </summary>
        private EventHandler toolFinished;
        /// <summary>
        /// Shared by every tool instance and created once from the assembly resource.
        /// </summary>
        private static Cursor GrabCursor;
        private static Cursor GrabbingCursor;
        /// <summary>
        /// Returns the elements to place for a press at start. A null or empty result makes
        /// BeginCreateElements return false, so no drawing starts.
        /// </summary>
        protected abstract IList<FrameworkElement> BeginDraw(Point start, bool isCopy);

        #region Constructor

        /// <summary>
        /// Leaves the designer host null, so GetService returns null. The element list and adapter
        /// cache are not created here.
        /// </summary>
        public ScreenTool()
        {

        }

        /// <summary>
        /// Starts with an empty element list and adapter cache, dragging disabled, the origin as
        /// start point, and SteelBlue fill with Black stroke as default brushes.
        /// </summary>
        public ScreenTool(IPeldevioDesignerHost designerHost)
        {
            this.designerHost = designerHost;

            elements = new List<FrameworkElement>();
            defaultFillBrush = Brushes.SteelBlue;
            m_EnableDragDrop = false;
            m_StartPoint = new Point();
            defaultStrokeBrush = Brushes.Black;
            m_LastMouseWheelTimestamp = 0;
            m_LayoutObjectAdapter = new Dictionary<FrameworkElement, ILayoutObjectAdapter>();
        }
        #endregion

        #region IPeldevioScreenTool Members

        /// <summary>
        /// Caches the terminal's IsPC flag the first time it can be read. While the target service,
        /// target info or terminal is missing, it returns false without caching, so a later call
        /// tries again.
        /// </summary>
        protected bool IsPC
        {
            get
            {
                if (!isPCPlatform.HasValue)
                {
                    if (TargetService == null)
                        return false;

                    var currentTargetInfo = TargetService.CurrentTargetInfo;
                    if (currentTargetInfo == null)
                        return false;

                    var terminalDescription = currentTargetInfo.TerminalDescription.CastTo<ITerminal>();
                    if (terminalDescription == null)
                        return false;

                    isPCPlatform = terminalDescription.IsPC;
                }
                return isPCPlatform.GetValueOrDefault();
            }
        }

        public bool EnableDragDrop
        {
            get
            {
                return this.m_EnableDragDrop;
            }
            set
            {
                if (this.m_EnableDragDrop != value)
                    this.m_EnableDragDrop = value;
            }
        }

        /// <summary>
        /// Gets the Designer Host.
        /// </summary>
        protected IPeldevioDesignerHost DesignerHost
        {
            get
            {
                return designerHost;
            }
        }

        /// <summary>
        /// Gets the designer service associated with this screen instance.
        /// </summary>
        protected object GetService(Type type)
        {
            if (designerHost != null)
                return ((IServiceProvider)designerHost).GetService(type);
            return null;
        }

        /// <summary>
        /// The tool's normal cursor. OnScreenEditorKeyUp restores it when panning ends.
        /// </summary>
        protected virtual Cursor Cursor
        {
            get
            {
                return Cursors.Cross;
            }
        }

        /// <summary>
        /// The setter expects a List&lt;FrameworkElement&gt; and clears the adapter cache, so
        /// adapters of earlier elements are not reused.
        /// </summary>
        public IList<FrameworkElement> Elements
        {
            get
            {
                return this.elements;
            }
            set
            {
                this.elements = (List<FrameworkElement>)value;
                this.m_LayoutObjectAdapter.Clear();
            }
        }

        /// <summary>
        /// Creates an adapter from the factory the first time an element is seen and returns the
        /// cached one afterwards. A null element gives null.
        /// </summary>
        public ILayoutObjectAdapter LayoutObjectAdapter(FrameworkElement frameworkElement)
        {
            if (frameworkElement != null)
            {
                if (!this.m_LayoutObjectAdapter.ContainsKey(frameworkElement))
                    this.m_LayoutObjectAdapter.Add(frameworkElement, LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(frameworkElement));

                return this.m_LayoutObjectAdapter[frameworkElement];
            }
            return null;
        }

        /// <summary>
        /// The accessors combine into and remove from toolFinished, which FireToolFinished invokes.
        /// </summary>
        public event EventHandler ToolFinished
        {
            add { this.toolFinished = (EventHandler)Delegate.Combine(this.toolFinished, value); }
            remove { this.toolFinished = (EventHandler)Delegate.Remove(this.toolFinished, value); }
        }
        #endregion

        #region Protected properties
        /// <summary>
        /// The editor properties below each walk from the host's root designer through its default
        /// view. They throw if the host has no root designer of this type.
        /// </summary>
        protected IScreenRootDesigner ScreenRootDesigner
        {
            get { return (IScreenRootDesigner)designerHost.RootDesigner; }
        }

        protected IScreenDesignerView ScreenDesignerView
        {
            get { return ScreenRootDesigner.DefaultView; }
        }

        protected IScreenEditor ScreenEditor
        {
            get { return ScreenDesignerView.ScreenEditor; }
        }

        protected Adorner Adorner
        {
            get { return ScreenEditor.EditorAdorner; }
        }

        protected Canvas Canvas
        {
            get { return ScreenEditor.EditorCanvas; }
        }

        protected virtual Brush DefaultFillBrush
        {
            get { return defaultFillBrush; }
        }

        protected virtual Brush DefaultStrokeBrush
        {
            get { return defaultStrokeBrush; }
        }

        #endregion

        #region Public and Protected Methods

        /// <summary>
        /// The wheel handler goes on the adorner layer of the adorned element rather than on the
        /// adorner itself, and is skipped when no layer exists. Key handlers attach only when the
        /// host provides an IScreenEditor.
        /// </summary>
        public virtual void Activate()
        {
            Adorner.MouseLeftButtonDown += new MouseButtonEventHandler(OnMouseLeftButtonDown);
            Adorner.MouseLeftButtonUp += new MouseButtonEventHandler(OnMouseLeftButtonUp);
            Adorner.MouseRightButtonDown += new MouseButtonEventHandler(OnMouseRightButtonDown);
            Adorner.MouseRightButtonUp += new MouseButtonEventHandler(OnMouseRightButtonUp);
            Adorner.DragEnter += OnAdornerDragEnter;
            Adorner.Drop += OnDragDrop;

            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(Adorner.AdornedElement);

            if (adornerLayer != null)
                adornerLayer.MouseWheel += OnMouseWheel;

            Adorner.MouseMove += new MouseEventHandler(OnMouseMove);
            var editor = GetService(typeof(IScreenEditor)) as IScreenEditor;
            if (editor != null)
            {
                editor.KeyDown += OnScreenEditorKeyDown;
                editor.KeyUp += OnScreenEditorKeyUp;
            }
        }

        /// <summary>
        /// Removing a freshly built delegate works because delegate equality compares target and
        /// method. Each handler attached in Activate is detached here.
        /// </summary>
        public virtual void Deactivate()
        {
            Adorner.MouseLeftButtonDown -= new MouseButtonEventHandler(OnMouseLeftButtonDown);
            Adorner.MouseLeftButtonUp -= new MouseButtonEventHandler(OnMouseLeftButtonUp);
            Adorner.DragEnter -= OnAdornerDragEnter;
            Adorner.MouseRightButtonUp -= new MouseButtonEventHandler(OnMouseRightButtonUp);
            Adorner.MouseRightButtonDown -= new MouseButtonEventHandler(OnMouseRightButtonDown);
            Adorner.Drop -= OnDragDrop;

            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(Adorner.AdornedElement);

            if (adornerLayer != null)
                adornerLayer.MouseWheel -= OnMouseWheel;

            Adorner.MouseMove -= new MouseEventHandler(OnMouseMove);
            var editor = GetService(typeof(IScreenEditor)) as IScreenEditor;
            if (editor != null)
            {
                editor.KeyDown -= OnScreenEditorKeyDown;
                editor.KeyUp -= OnScreenEditorKeyUp;
            }
        }

        /// <summary>
        /// Anchors each parented element at the corner where the drag started and resizes it by the
        /// drag's absolute size. For example, start (10,10) and end (4,20) give vector (-6,10),
        /// corner TopRight, and deltas 6 and 10. If the corner differs from the last call, the
        /// element is first resized with zero deltas on the old corner. Elements with no parent are
        /// skipped.
        /// </summary>
        protected virtual void Draw(Point start, Point end)
        {  
            if (Elements.Count == 0)
                return;

            var vector = new Point(end.X - start.X, end.Y - start.Y);
            var corner = GetCornerFromVector(vector);
            var absoluteDeltaX = Math.Abs(vector.X);
            var absoluteDeltaY = Math.Abs(vector.Y);

            foreach (var element in Elements)
            {
                if (element.Parent != null)
                {
                    if (IsLastFixedCornerChanged(corner))
                        ResizeElement(element, 0.0, 0.0, this.m_LastFixedCorner);

                    ResizeElement(element, absoluteDeltaX, absoluteDeltaY, corner);
                }
            }

            this.m_LastFixedCorner = corner;
        }

        
        /// <summary>
        /// Resizing is delegated to the cached adapter, so subclasses can change how resizing is
        /// applied.
        /// </summary>
        protected virtual void ResizeElement(FrameworkElement element, double deltaX, double deltaY, Corner fixedCorner)
        {
            LayoutObjectAdapter(element).Resize(deltaX, deltaY, fixedCorner);
        }

       
        private bool IsLastFixedCornerChanged(Corner cornerNew)
        {
            return cornerNew != this.m_LastFixedCorner;
        }

        /// <summary>
        /// Maps the drag direction to the anchored corner. Left and up gives BottomRight, left and
        /// down gives TopRight, right and up gives BottomLeft, and anything else, including zero,
        /// gives TopLeft.
        /// </summary>
        private Corner GetCornerFromVector(Point rangeVector)
        {
            if (rangeVector.X < 0.0)
            {
                if (rangeVector.Y < 0.0)
                    return Corner.BottomRight;

                return Corner.TopRight;
            }

            if (rangeVector.Y < 0.0)
                return Corner.BottomLeft;

            return Corner.TopLeft;
        }

        /// <summary>
        ///     Computes and returns a new position rounded to pixels if not using a PC.
        ///     This is necessary to prevent rendering issues due to weirdness with
        ///     aligning the x coordinate.
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        private Point ComputeEffectivePosition(ref Point position)
        {
            // On non-PC targets, both coordinates are floored in the caller's variable through
            // ref. For example, (12.7, -3.2) becomes (12, -4), because Floor rounds negatives
            // down.
            if (!IsPC)
            {
                position.X = Math.Floor(position.X);
                position.Y = Math.Floor(position.Y);
            }
            return position;
        }

        /// <summary>
        /// Zooms around the given adorner position and does nothing when there is no editor.
        /// </summary>
        protected virtual void MouseWheel(Point position, ZoomDirection zoomDirection)
        {
            if (this.ScreenEditor == null)
                return;

            if (zoomDirection == ZoomDirection.ZoomIn)
            {
                this.ScreenEditor.ZoomIn(position);
            }
            else
            {
                this.ScreenEditor.ZoomOut(position);
            }
        }

        /// <summary>
        /// Makes sure every element has a valid measure before it is shown. Unless the elements are
        /// copies, each is made visible with its render origin centred, and then the tool ends.
        /// </summary>
        protected virtual void EndDraw()
        {
            FulfillElementsMeasure();

            if (Elements.Count > 0 && !isCopy)
            {
                foreach (var element in Elements)
                {
                    element.Visibility = Visibility.Visible;
                    element.RenderTransformOrigin = new Point(0.5f, 0.5f);
                }
            }
            EndTool();
        }

        /// <summary>
        /// Clears the capture flag before releasing mouse capture, so moves that arrive afterwards
        /// no longer draw, and then raises ToolFinished. Escape also ends the tool here.
        /// </summary>
        protected virtual void EndTool()
        {
            this.m_IsMouseCaptured = false;
            Mouse.Capture(null);

            FireToolFinished();
        }

        protected virtual void FireToolFinished()
        {
            if (toolFinished != null)
                toolFinished(this, EventArgs.Empty);
        }

        /// <summary>
        /// Uses the host's snap service when present; otherwise the position is returned unchanged.
        /// </summary>
        protected virtual Point GetSnapPosition(Point newPosition)
        {
            var service = GetService(typeof(ISnapService)) as ISnapService;
            if (service != null)
            {
                return service.GetSnapPosition(newPosition);
            }
            return newPosition;
        }

        /// <summary>
        /// Forces a layout pass only for elements whose measure is invalid.
        /// </summary>
        private void FulfillElementsMeasure()
        {
            foreach (var element in Elements)
            {
                if (!element.IsMeasureValid)
                {
                    element.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// True while the space key is physically down, or while the flag from SetGrabCursor is
        /// still set.
        /// </summary>
        private bool IsSpacebarDown
        {
            get
            {
                if (!Keyboard.IsKeyDown(Key.Space))
                {
                    return this.m_IsSpacebarDown;
                }
                return true;
            }
        }

        #region Terminal Info

        /// <summary>
        /// Cached once found. A null cast result leaves the field null, so the next access retries.
        /// </summary>
        private ITerminal Terminal
        {
            get
            {
                if (this.terminal == null)
                {
                    ITargetService service = TargetService;
                    if (service != null && (service.CurrentTargetInfo != null))
                    {
                        this.terminal = service.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>();
                    }
                }
                return this.terminal;
            }
        }
        #endregion
        /// <summary>
        /// Comes from the global service container, not from the designer host, and is cached once
        /// non-null.
        /// </summary>
        protected ITargetService TargetService
        {
            get
            {
                if (targetService == null)
                {
                    targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
                }
                return targetService;
            }
        }

        /// <summary>
        /// Comes from the designer host and is cached once found. SetElementDefaultSize uses it to
        /// look up control info.
        /// </summary>
        private ITypeListService TypeListService
        {
            get
            {
                if (this.typeListService == null)
                {
                    this.typeListService = GetService(typeof(ITypeListService)) as ITypeListService;
                }
                return this.typeListService;
            }
        }

        /// <summary>
        /// Asks tool for its elements, but places them on this tool's canvas. Elements already in
        /// tool.Elements are skipped. Elements already on the canvas are only added to the list.
        /// Each new element gets the next z-index above the current top: with a top of 5, three
        /// elements get 6, 7 and 8. Copies are hidden, default sizes apply unless ignoreSizeCheck
        /// is set, and layout is forced except for property sheet editors. Any failure returns
        /// false at once and leaves the elements handled before it in place.
        /// </summary>
        public bool BeginCreateElements(ScreenTool tool, bool ignoreSizeCheck, bool isCopy = false)
        {
            this.isCopy = isCopy;

            IList<FrameworkElement> frameworkElements = tool.BeginDraw(m_StartPoint, isCopy);

            if (frameworkElements == null || frameworkElements.Count == 0)
                return false;

            var maxIndex = ElementHelper.GetMaxZIndex(ScreenDesignerView.RootElements);
            foreach (var element in frameworkElements)
            {
                // This makes sure it's measured for setSizeToDefault()
                element.InvalidateMeasure();

                if (tool.Elements.Contains(element))
                    continue;

                tool.Elements.Add(element);

                if (Canvas.Children.Contains(element))
                    continue;

                // ensures new elements are on top
                maxIndex = EffectZIndex(element, maxIndex);

                // ensures copied elements are hidden before placed - will be shown later
                if(isCopy)
                    element.Visibility = Visibility.Hidden;

                // ensures the UI element will be added to the canvas of the screen editor
                if (!AddElementToCanvas(element))
                {
                    DisplayUnsupportedTypesMessage(element.GetType());
                    return false; 
                }
                
                //Only force the size if the element size needs to ignored
                if (!ignoreSizeCheck)
                    ForceSizeIfNeeded(element);
                /* If this is a PropertyEditorControl then we have to initialize it with a property
                * before displaying it. But we don't know it here. We only have the type.
                */
                if (!IsPropertyEditorControl(element))
                {
                    if (!ForceLayout(element))
                    {
                        tool.Elements.Remove(element);
                        Canvas.Children.Remove(element);
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Finishes drawing only when the tool holds elements; otherwise the tool just ends and
        /// releases the mouse.
        /// </summary>
        public void EndElementsCreation(ScreenTool tool)
        {
            if (tool.Elements.Count > 0)
                tool.EndDraw();
            else
                tool.EndTool();
        }

        /// <summary>
        /// UIElementCollection.Add returns the new index, so a negative value counts as a failed
        /// add.
        /// </summary>
        protected virtual bool AddElementToCanvas(FrameworkElement element)
        {
            return Canvas.Children.Add(element) >= 0;
        }

        /// <summary>
        /// Recognises property sheet editor controls by their type's namespace prefix. These need a
        /// property before layout, so BeginCreateElements does not force their layout.
        /// </summary>
        private bool IsPropertyEditorControl(FrameworkElement element)
        {
            return element.GetType().Namespace.StartsWith("Peldevio.ApplicationFramework.Tools.PropertySheet");
        }

        /// <summary>
        /// Only a NullReferenceException from ForceLayout counts as a failure. It shows an error
        /// box and returns false, so the caller removes the element.
        /// </summary>
        private bool ForceLayout(FrameworkElement element)
        {
            try
            {
                element.ForceLayout();
            }
            catch (System.NullReferenceException)
            {
                DisplayElementSetErrorMessage();
                return false;
            }
            return true;
        }

        private static void DisplayElementSetErrorMessage()
        {
            ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(
                TextsIde.FailedToCreateControl,
                TextsIde.Error,
                PeldevioMessageBoxButtons.OK,
                PeldevioMessageBoxIcon.Error,
                PeldevioDialogResult.OK);
        }

        /// <summary>
        /// Uses pre-increment, so the element gets one above the current maximum, and returns that
        /// value as the next maximum.
        /// </summary>
        private int EffectZIndex(UIElement element, int maxIndex)
        {
            //now all new elements will have the highest zindex.
            //they will override all of the other elements and no one won't override them.
            Panel.SetZIndex(element, ++maxIndex);
            return maxIndex;
        }

        /// <summary>
        /// An unset Width or Height is NaN in WPF. Either one being NaN triggers default sizing.
        /// </summary>
        private void ForceSizeIfNeeded(FrameworkElement element)
        {
            if (Double.IsNaN(element.Height) || Double.IsNaN(element.Width))
                SetElementDefaultSize(element);
        }

        /// <summary>
        /// Looks up the control info for the element's type. When none exists it logs a warning and
        /// leaves the size unchanged.
        /// </summary>
        protected virtual void SetElementDefaultSize(FrameworkElement element)
        {
            IControlInfo controlInfo = TypeListService.GetControlInfo(element.GetType());
            if (controlInfo == null)
            {
                log.WarnFormat("Control Info for {0} is not defined. Reference ControlInfoAttribute to set it's size when dragged to the display. ", element.ToString());
                return;
            }

            SetElementDefaultSize(element, controlInfo.Metadata.DefaultHeight, controlInfo.Metadata.DefaultWidth);
        }

        /// <summary>
        /// With a terminal, each default is scaled and capped at the screen size. For example, a
        /// height of 100 with scale 1.5 on a 120-high screen gives min(150, 120) = 120. The
        /// parameters come height first, but the adapter receives width first and is anchored at
        /// TopLeft.
        /// </summary>
        protected void SetElementDefaultSize(FrameworkElement element, double defaultHeight, double defaultWidth)
        {
            var defaultHeightToUse = defaultHeight;
            var defaultWidthToUse = defaultWidth;
            
            if (Terminal != null)
            {
                //check that element size's proper for terminal and set it otherwise
                defaultHeightToUse = Math.Min(defaultHeight * Terminal.ItemHeightScaleFactor, Terminal.ScreenSize.Height);
                defaultWidthToUse = Math.Min(defaultWidth * Terminal.ItemWidthScaleFactor, Terminal.ScreenSize.Width);
            }

            LayoutObjectAdapter(element).Resize(defaultWidthToUse, defaultHeightToUse, Corner.TopLeft);
            ApplyFontSizeExceptGauges(element);
        }

        /// <summary>
        /// CircularMeter elements keep their font size; every other element is scaled by
        /// StyleCreator.
        /// </summary>
        private void ApplyFontSizeExceptGauges(FrameworkElement element)
        {
            if (element is CircularMeter)
                return;

            StyleCreator.ScaleElementFontSize(element);
        }

        /// <summary>
        /// Reads the cursor from the assembly of the concrete tool type and disposes the stream
        /// once the cursor is built.
        /// </summary>
        private Cursor GrabCursorInstance
        {
            get
            {
                if (GrabCursor == null)
                {
                    using (Stream cursorStream = GetType().Assembly.GetManifestResourceStream(Cursor_grab_resid))
                    {
                        GrabCursor = new System.Windows.Input.Cursor(cursorStream);
                    }
                }
                return GrabCursor;
            }
        }

        private Cursor GrabbingCursorInstance
        {
            get
            {
                if (GrabbingCursor == null)
                {
                    using (Stream cursorStream = GetType().Assembly.GetManifestResourceStream(Cursor_grabbing_resid))
                    {
                        GrabbingCursor = new Cursor(cursorStream);
                    }
                }
                return GrabbingCursor;
            }
        }

        /// <summary>
        /// Display a Error Message with the available Controls
        /// </summary>
        /// <param name="unsupportedTypes"></param>
        protected void DisplayUnsupportedTypesMessage(params Type[] unsupportedTypes)
        {
            // Shows nothing when the host has no message box service.
            if (!(GetService(typeof(IMessageBoxServiceIde)) is IMessageBoxServiceIde messageBoxService))
                return;

            var availableControlNames = new StringBuilder();

            // now show a messagebox with the same controls as those noted as "unsupported"
            availableControlNames.AppendLine(TextsIde.ControlTool_ControlsNotSupported);
            availableControlNames.AppendLine();

            // The verbatim string holds a line break, so each unsupported type name appears on its
            // own line.
            availableControlNames.AppendLine(string.Join(@"
", unsupportedTypes.Select(x => x.Name).ToArray()));

            messageBoxService.Show(availableControlNames.ToString(), TextsIde.UnsupportedControls, PeldevioMessageBoxButtons.OK,
                                       PeldevioMessageBoxIcon.Information, PeldevioDialogResult.OK);
        }

        /// <summary>
        /// Snaps the drop point to the canvas. Symbol data is added to the view as content at that
        /// point; for any other data, only the start point is floored on non-PC targets.
        /// </summary>
        private void OnDragDrop(object sender, DragEventArgs e)
        {
            m_StartPoint = GetSnapPosition(e.GetPosition(Canvas));
            if (e.Data.GetDataPresent(typeof(SymbolDataObject)))
            {
                ScreenDesignerView.AddContent(e.Data, SetElementPositionEnum.None, m_StartPoint, true, TextsIde.Tool_AddControls);
            }
            else
            {
                ComputeEffectivePosition(ref m_StartPoint);
            }
        }

        /// <summary>
        /// Focuses the editor canvas when a drag enters the adorner.
        /// </summary>
        private void OnAdornerDragEnter(object sender, DragEventArgs e)
        {
            Type type = typeof(ToolboxItem);

            e.Data.GetDataPresent(type);

            ScreenDesignerView.ScreenEditor.EditorCanvas.Focus();
        }

        /// <summary>
        /// Pen down triggers drawing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // Without the space bar, the press point is snapped and elements are created. If
            // creation fails, the handler returns before capturing the mouse. With the space bar
            // held, panning starts from the unsnapped adorner position with the grabbing cursor.
            if (!IsSpacebarDown)
            {
                m_StartPoint = GetSnapPosition(e.GetPosition(Canvas));
                if(BeginCreateElements(this, false, false))
                    ComputeEffectivePosition(ref m_StartPoint);
                else return;
                // start capturing mouse events
            }
            else
            {
                SetPanningCursor();
                m_StartPoint = e.GetPosition(Adorner);
            }
            // Capture keeps move and release events coming to the adorner even when the pointer
            // leaves it.
            m_IsMouseCaptured = true;
            Mouse.Capture(Adorner);
        }

        /// <summary>
        /// Pen up triggers end of drawing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnMouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            // Releasing during panning returns to the open-hand cursor. SetGrabCursor also clears
            // the capture flag, so later moves stop panning.
            if (IsSpacebarDown)
            {
                SetGrabCursor();
            }
            else
            {
                EndElementsCreation(this);
            }
        }

        protected virtual void OnMouseRightButtonDown(object sender, MouseEventArgs e)
        {
        }

        protected virtual void OnMouseRightButtonUp(object sender, MouseEventArgs e)
        {
            // A right-button release is handled the same way as a left-button release.
            OnMouseLeftButtonUp(sender, e);
        }

        /// <summary>
        /// Only acts after a press has set the capture flag. Panning uses raw adorner positions,
        /// while drawing uses snapped and floored ones. Every element is then made visible,
        /// including copies hidden at creation.
        /// </summary>
        protected virtual void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (m_IsMouseCaptured)
            {
                if (IsSpacebarDown)
                {
                    Pan(m_StartPoint, e.GetPosition(Adorner));
                }
                else
                {
                    var position = GetSnapPosition(e.GetPosition(Adorner));
                    ComputeEffectivePosition(ref position);
                    Draw(m_StartPoint, position);
                }

                foreach (var element in Elements)
                {
                    element.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Releasing space ends panning mode. It clears the override cursor, restores the tool
        /// cursor, and drops capture only if the adorner holds it.
        /// </summary>
        protected virtual void OnScreenEditorKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                m_IsSpacebarDown = false;
                Mouse.OverrideCursor = null;
                Mouse.SetCursor(Cursor);

                if (Mouse.Captured == Adorner)
                    Mouse.Capture(null);
            }
        }

        /// <summary>
        /// Escape ends the tool. Space enters panning mode only when not already panning or drawing
        /// and when nothing holds the mouse, so key repeat does not capture twice.
        /// </summary>
        protected virtual void OnScreenEditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                EndTool();
            }
            else if (e.Key == Key.Space)
            {
                if (!m_IsSpacebarDown && !m_IsMouseCaptured && Mouse.Captured == null)
                {
                    SetGrabCursor();
                    Mouse.Capture(Adorner);
                }
            }
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A negative delta zooms out; zero or positive zooms in. The event is marked handled
            // even when it is skipped as a duplicate.
            if (m_LastMouseWheelTimestamp != e.Timestamp)
            {
                Point position = e.GetPosition(Adorner);

                ZoomDirection zoomDirection;
                if (e.Delta < 0)
                {
                    zoomDirection = ZoomDirection.ZoomOut;
                }
                else
                {
                    zoomDirection = ZoomDirection.ZoomIn;
                }

                MouseWheel(position, zoomDirection);

                m_LastMouseWheelTimestamp = e.Timestamp;
            }

            e.Handled = true;
        }

        #region Mouse Cursor

        /// <summary>
        /// Shows the open hand as an override cursor, sets the space flag, and clears the capture
        /// flag, so OnMouseMove stops until the next press.
        /// </summary>
        private void SetGrabCursor()
        {
            Mouse.SetCursor(GrabCursorInstance);

            Mouse.OverrideCursor = GrabCursorInstance;
            m_IsSpacebarDown = true;
            m_IsMouseCaptured = false;
        }

        private void SetPanningCursor()
        {
            Mouse.SetCursor(GrabbingCursorInstance);
            Mouse.OverrideCursor = GrabbingCursorInstance;
        }
        #endregion

        #region Panning

        /// <summary>
        /// Asks the editor to pan by the difference between the press point and the current point,
        /// both in adorner coordinates.
        /// </summary>
        private void Pan(Point point, Point position)
        {
            var editor = GetService(typeof(IScreenEditor)) as IScreenEditor;
            if (editor != null)
            {
                editor.PanToPosition(point, position);
            }
        }

        #endregion
        #endregion

        #region IScreenTool Members

        /// <summary>
        /// Exposes the virtual Cursor, so the interface reports a subclass's override.
        /// </summary>
        Cursor IScreenTool.Cursor
        {
            get { return Cursor; }
        }

        IList<FrameworkElement> IScreenTool.Elements
        {
            get { return Elements; }
        }
        #endregion
    }
}
