/*
 * Renders designer screen elements into bitmaps and works out which controls need transparency at
 * runtime. Both jobs use the same element list. The screen's item and the screens it depends upon
 * are ordered into a hierarchy, and each screen adds its non-group elements sorted by z-index.
 * Bitmap rendering measures each element in its owning screen's coordinates and grows a virtual
 * screen past the main screen's top-left when elements stick out. It then draws the elements into
 * that virtual screen and crops to the requested element. The transparency pass walks the same
 * list and flags each control of this screen that is forced, sits on a gradient background, or
 * overlaps an element listed before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Runtime;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;


namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager
{
    /// <summary>
    /// Helper functions to generate the resources for a renderable control
    /// </summary>
    public partial class RenderableControlResourcesHelper
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(RenderableControlResourcesHelper));
        private readonly IDesignerProjectItem screenDPItem;
        /// <summary>
        /// Resolves a screen name, as stored in DependentUpon, to its designer project item while
        /// the screen hierarchy is built.
        /// </summary>
        private readonly ILazy<IProjectItemFinder> projectItemFinder;
        /// <summary>
        /// Its project's GraphicsQualityMode, not the property below, decides the High-quality
        /// exemptions in the transparency pass.
        /// </summary>
        private readonly ILazy<IProjectManager> projectManager;
        private readonly ILazy<IBitmapEncoderFactory> encoderFactory;
        /// <summary>
        /// At 96 DPI one WPF device-independent unit maps to one pixel, so element sizes and
        /// offsets serve directly as pixel counts.
        /// </summary>
        private const int defaultDpi = 96;
        /// <summary>
        /// In GetScreenBitmapImage, Low draws the elements beneath the target along with it; any
        /// other mode draws the target alone.
        /// </summary>
        private GraphicsQualityMode GraphicsQualityMode { get; set; }

        #region Virtual screen size

        /// <summary>
        /// Creates an instance of RenderableControlResourcesHelper
        /// </summary>
        public RenderableControlResourcesHelper(IDesignerProjectItem dpItem, GraphicsQualityMode graphicsQualityMode)
            : this(dpItem,
                   ServiceContainerCF.GetServiceLazy<IProjectItemFinder>(),
                   ServiceContainerCF.GetServiceLazy<IProjectManager>(),
                   ServiceContainerCF.GetServiceLazy<IBitmapEncoderFactory>(),
                   graphicsQualityMode)
        {
        }

        /// <summary>
        /// Creates an instance of RenderableControlResourcesHelper
        /// </summary>
        public RenderableControlResourcesHelper(IDesignerProjectItem dpItem, ILazy<IProjectItemFinder> projectItemFinder, GraphicsQualityMode graphicsQualityMode)
            : this(dpItem,
                projectItemFinder,
                ServiceContainerCF.GetServiceLazy<IProjectManager>(),
                ServiceContainerCF.GetServiceLazy<IBitmapEncoderFactory>(),
                graphicsQualityMode)
        {
        }

        /// <summary>
        /// Creates an instance of RenderableControlResourcesHelper
        /// </summary>
        public RenderableControlResourcesHelper(IDesignerProjectItem dpItem,
                                                ILazy<IProjectItemFinder> projectItemFinder,
                                                ILazy<IProjectManager> projectManager,
                                                ILazy<IBitmapEncoderFactory> encoderFactory,
                                                GraphicsQualityMode graphicsQualityMode)
        {
            Assert.IsNotNull(dpItem, "dpItem");
            Assert.IsNotNull(projectItemFinder, "projectItemFinder");
            Assert.IsNotNull(projectManager, "projectManager");
            Assert.IsNotNull(encoderFactory, "encoderFactory");
            GraphicsQualityMode = graphicsQualityMode;

            this.screenDPItem = dpItem;
            this.projectItemFinder = projectItemFinder;
            this.projectManager = projectManager;
            this.encoderFactory = encoderFactory;
        }

        /// <summary>
        /// Gets the layout slot of the given element
        /// </summary>
        public virtual Rect GetLayoutSlot(FrameworkElement element)
        {
            return LayoutInformation.GetLayoutSlot(element);
        }

        public Brush FindScreenBackgroundBrush()
        {
            return FindScreenBackgroundBrush(this.screenDPItem);
        }

        #endregion

        #region Transparency

        /// <summary>
        /// Threshold on the denominator in LinesIntersect: when its magnitude is below this, the
        /// two segments count as parallel and never intersect.
        /// </summary>
        private static readonly double transparencyTolerance = 0.01;

        /// <summary>
        /// Sets the IScreen.RequiresTransparency for all ISupportTransparency descendant in the screen window.
        /// </summary>
        public void CalculateTransparency()
        {
            // Grows as the loop runs, so when an element is checked it holds every element listed
            // before it plus the element itself, which UpdateTransparencyForScreen filters out by
            // Equals.
            var elements = new List<FrameworkElement>();
            foreach (var element in this.GetScreenFrameworkElementWithOverlaps().ToList())
            {
                elements.Add(element);

                var name = ElementHelper.GetScreenName(element);

                // Elements of other screens in the hierarchy are still added above, so they count
                // as drawn beneath later controls, but only this screen's controls get their flag
                // updated.
                if (name != this.screenDPItem.Name)
                    continue;

                var item = element as ISupportsTransparency;
                if (item == null)
                    continue;

                UpdateTransparencyForScreen(item, elements);
            }
        }

        /// <summary>
        /// Renders the area of the given element on the virtual screen to a bitmap
        /// </summary>
        public virtual System.Drawing.Image GetScreenBitmapImage(FrameworkElement element)
        {
            // In Low mode every element before the target in hierarchy and z order is drawn too;
            // TakeWhile stops at the first element equal to the target, and if none is equal the
            // whole list is taken.
            var elements = GraphicsQualityMode == GraphicsQualityMode.Low
                ? GetScreenFrameworkElementWithOverlaps().TakeWhile((x, i) => (!x.Equals(element))).ToList()
                : new List<FrameworkElement>();
            elements.Add(element);
            // Example: on an 800x480 main screen, a lone element at (-10,-5) of size 20.5x10 gives
            // offsets 10 and 5 and a virtual screen of 810x485.
            var screenInfo = LowerRightGetScreenInfo(elements);
            var layoutSlot = GetMainScreenBoundRect(element);
            // The element's rectangle in virtual-screen pixels, with its position rounded and its
            // size rounded up; in the example above it becomes (0,0,21,10).
            var crossBounds = new Rectangle((int)Math.Round(layoutSlot.Left + screenInfo.XOffset), (int)Math.Round(layoutSlot.Top + screenInfo.YOffset), (int)Math.Ceiling(layoutSlot.Width), (int)Math.Ceiling(layoutSlot.Height));
            return ToBitmap(elements, crossBounds, screenInfo);
        }
        #endregion

        #region Private Methods

        private static void RenderBitmap(RenderTargetBitmap renderTargetBitmap, Rect bounds, Rect viewbox, Visual visual)
        {
            // With absolute units and no stretch, the viewbox takes the visual's own region from
            // its origin and paints it 1:1 into the bounds; AutoLayoutContent off keeps the brush
            // from running layout on the visual.
            var brush = new VisualBrush(visual)
            {
                AutoLayoutContent = false,
                TileMode = TileMode.None,
                Stretch = Stretch.None,
                ViewboxUnits = BrushMappingMode.Absolute,
                Viewbox = viewbox
            };

            RenderBitmap(renderTargetBitmap, bounds, brush);
        }

        private static void RenderBitmap(RenderTargetBitmap renderTargetBitmap, Rect bounds, Brush brush)
        {
            // RenderTargetBitmap.Render takes a Visual, so the brush is drawn through a
            // DrawingVisual; each call paints over what the bitmap already holds.
            var visual = new DrawingVisual();
            using (var ctx = visual.RenderOpen())
                ctx.DrawRectangle(brush, null, bounds);

            renderTargetBitmap.Render(visual);
        }

        /// <summary>
        /// Sets the size of the render target bitmap
        /// </summary>
        public static void SetSize(RenderTargetBitmap renderTargetBitmap, Size size, Brush screenBackgroundBrush)
        {
            // Paints the brush over the rectangle from the origin to the given size; the bitmap's
            // pixel dimensions were fixed when it was created.
            RenderBitmap(renderTargetBitmap, new Rect(0, 0, size.Width, size.Height), screenBackgroundBrush);
        }

        #endregion

        #region IScreen.RequiresTransparency Calculation

        private void UpdateTransparencyForScreen(ISupportsTransparency control, IEnumerable<FrameworkElement> elementsDrawnBeforeCurrent)
        {
            // Sets the baseline from the forced flag and the screen background; the overlap check
            // below can only raise it to true.
            SetTransparency(control);

            var frameworkElement = control as FrameworkElement;
            if (frameworkElement == null)
                return;

            // In High quality mode, buttons and renderable controls are cleared outright, which
            // overrides a true set by SetTransparency.
            if (projectManager.Value.Project.GraphicsQualityMode == GraphicsQualityMode.High)
            {
                if (control is Button)
                {
                    control.RequiresTransparency = false;
                    return;
                }

                if (control is Peldevio.ApplicationFramework.Controls.Controls.RenderableControl)
                {
                    control.RequiresTransparency = false;
                    return;
                }
            }
            var intersectedElements = elementsDrawnBeforeCurrent.Where(x => control.Equals(x) == false).ToList();
            foreach (var item in intersectedElements)
            {
                if (IntersectsWith(frameworkElement, item) == false)
                    continue;
                // An overlapped rectangle counts only if it is filled with a linear or radial
                // gradient; any other fill is skipped.
                if (item is Peldevio.ApplicationFramework.Controls.Controls.Rectangle)
                {
                    var bottom = item as Peldevio.ApplicationFramework.Controls.Controls.Rectangle;
                    if (bottom.Fill is LinearGradientBrush == false && bottom.Fill is RadialGradientBrush == false)
                        continue;
                }
                // One qualifying overlap is enough, so the loop stops there.
                control.RequiresTransparency = true;
                break;
            }
        }

        private static bool IntersectsWith(FrameworkElement source, FrameworkElement target)
        {
            // The bounding-box test runs first; line segments are only checked exactly when the
            // boxes touch.
            var sourceRect = GetMainScreenBoundRect(source);
            var targetRect = GetMainScreenBoundRect(target);

            if (!sourceRect.IntersectsWith(targetRect))
                return false;

            var sourceLine = source as Line;
            var targetLine = target as Line;

            // Line coordinates are truncated to int and moved into the owning screen's space used
            // for the bounding boxes.
            if (sourceLine != null && targetLine != null)
                return Intersect(sourceLine, targetLine);

            // A line against a non-line is tested against the four edges of the other's box, so a
            // line lying wholly inside that box crosses no edge and counts as not intersecting.
            if (sourceLine != null)
                return Intersect(targetRect, sourceLine);

            if (targetLine != null)
                return Intersect(sourceRect, targetLine);

            // Two non-line elements whose boxes intersect always count as intersecting.
            return true;
        }

        private static Rect GetMainScreenBoundRect(FrameworkElement element)
        {
            // Position is taken relative to the first non-group ancestor, so elements nested in
            // groups share their screen's coordinates.
            var mainScreen = GetOwnerScreenElement(element);
            return new Rect(element.TranslatePoint(new Point(0, 0), mainScreen), GetSize(element));
        }

        private static Vector GetSize(FrameworkElement element)
        {
            // An explicit Width or Height wins; NaN, meaning unset, falls back to ActualWidth or
            // ActualHeight.
            return new Vector(double.IsNaN(element.Width) ? element.ActualWidth : element.Width, double.IsNaN(element.Height) ? element.ActualHeight : element.Height);
        }

        private static Rect GetBoundRect(FrameworkElement element)
        {
            return new Rect(new Point(Canvas.GetLeft(element), Canvas.GetTop(element)), GetSize(element));
        }

        private static FrameworkElement GetOwnerScreenElement(FrameworkElement element)
        {
            FrameworkElement parentElement = element.Parent as FrameworkElement;
            // Group parents are climbed recursively; the first parent that is not a group, or
            // null, is returned.
            if (parentElement is IGroup)
                parentElement = GetOwnerScreenElement(parentElement);
            return parentElement;
        }

        private static bool LinesIntersect(Point p1, Point p2, Point p3, Point p4)
        {
            // d is the cross product of the two direction vectors; it is zero for parallel or
            // collinear segments.
            var d = (p2.X - p1.X) * (p4.Y - p3.Y) - (p2.Y - p1.Y) * (p4.X - p3.X);
            if (Math.Abs(d) < transparencyTolerance)
                return false;
            // r and s give where the crossing lies along p1-p2 and p3-p4, and both must be within
            // 0 to 1 for the segments themselves to meet. Example: (0,0)-(2,2) against (0,2)-(2,0)
            // gives d = -8 and r = s = 0.5, meeting at (1,1).
            var r = ((p1.Y - p3.Y) * (p4.X - p3.X) - (p1.X - p3.X) * (p4.Y - p3.Y)) / d;
            var s = ((p1.Y - p3.Y) * (p2.X - p1.X) - (p1.X - p3.X) * (p2.Y - p1.Y)) / d;

            if (r < 0 || r > 1 || s < 0 || s > 1)
                return false;
            return true;
        }

        private static bool Intersect(Rect source, Line target)
        {
            Point sPoint, ePoint;
            GetScreenEndPoints(target, out sPoint, out ePoint);
            // Each rectangle edge is tested as its own segment, and a single crossing is enough.
            if (LinesIntersect(source.TopLeft, source.TopRight, sPoint, ePoint))
                return true;
            if (LinesIntersect(source.BottomLeft, source.BottomRight, sPoint, ePoint))
                return true;
            if (LinesIntersect(source.TopLeft, source.BottomLeft, sPoint, ePoint))
                return true;
            if (LinesIntersect(source.TopRight, source.BottomRight, sPoint, ePoint))
                return true;
            return false;
        }

        private static bool Intersect(Line source, Line target)
        {
            Point pointSource1, pointSource2, pointTarget1, pointTarget2;
            GetScreenEndPoints(source, out pointSource1, out pointSource2);
            GetScreenEndPoints(target, out pointTarget1, out pointTarget2);
            return LinesIntersect(pointSource1, pointSource2, pointTarget1, pointTarget2);
        }

        /// <summary>
        /// The line's two end points, truncated to int and moved into its owning screen's space.
        /// </summary>
        private static void GetScreenEndPoints(Line line, out Point start, out Point end)
        {
            var owner = GetOwnerScreenElement(line);
            start = line.TranslatePoint(new Point((int)line.X1, (int)line.Y1), owner);
            end = line.TranslatePoint(new Point((int)line.X2, (int)line.Y2), owner);
        }

        /// <summary>
        /// Sets the ISupportsTransparency.RequiresTransparency from the forced transparency and the screen background brush
        /// </summary>
        private void SetTransparency(ISupportsTransparency control)
        {
            //If the ISupportsTransparency derived (control) indicated that it requires transparency manually, it requires transparency
            if (control.ForceTransparency)
            {
                control.RequiresTransparency = true;
                return;
            }

            //If the background brush has transparency, all controls (specially the controls that can have transparency but they actually don't) must have transparency
            if (HasTransparency(FindScreenBackgroundBrush()))
            {
                control.RequiresTransparency = true;
                return;
            }

            control.RequiresTransparency = false;
        }


        private Brush FindScreenBackgroundBrush(IDesignerProjectItem dpItem)
        {
            // Walks the hierarchy in list order and takes the first screen window with a non-null
            // Background; the result is null when no window has one.
            return this.GetTopLevelHierarchy(dpItem).Select(x => this.GetScreenDesigner(x).ScreenWindow.Background).FirstOrDefault(x => x != null);
        }

        /// <summary>
        /// Checks whether the brush object has transparency.
        /// </summary>
        private static bool HasTransparency(Brush brush)
        {
            // Only linear and radial gradients count; any other brush type, or null, gives false.
            return brush is LinearGradientBrush || brush is RadialGradientBrush;
        }

        #endregion

        #region Virtual Screen and Screen Element Calculation

        private IScreenRootDesigner GetScreenDesigner(IDesignerProjectItem dpItem)
        {
            // The as-cast gives null when the root designer is not a screen root designer.
            return dpItem.DesignerHost.RootDesigner as IScreenRootDesigner;
        }

        private IEnumerable<FrameworkElement> GetScreenFrameworkElementWithOverlaps()
        {
            return GetScreenFrameworkElementWithOverlaps(this.screenDPItem);
        }

        private IEnumerable<FrameworkElement> GetScreenFrameworkElementWithOverlaps(IDesignerProjectItem dpItem)
        {
            var frameworkElements = new List<FrameworkElement>();
            foreach (var item in GetTopLevelHierarchy(dpItem))
            {
                // Each screen's elements are ordered by ZIndex, with ties kept in designer order
                // because OrderBy is stable. Screens are then appended in hierarchy order, so
                // z-order never mixes elements across screens.
                frameworkElements.AddRange(GetScreenDesigner(item).Elements.Where(x => !(x is IGroup)).OrderBy(Panel.GetZIndex));
            }
            return frameworkElements;
        }

        private IEnumerable<IDesignerProjectItem> GetTopLevelHierarchy(IDesignerProjectItem dpItem)
        {
            return this.GetParentHierarchy(dpItem, new List<IDesignerProjectItem>());
        }

        private IList<IDesignerProjectItem> GetParentHierarchy(IDesignerProjectItem dpItem, IList<IDesignerProjectItem> currentHierarchy)
        {
            // A screen with no DependentUpon ends the recursion and is appended.
            if (string.IsNullOrEmpty(dpItem.DependentUpon))
            {
                currentHierarchy.Add(dpItem);
                return currentHierarchy;
            }

            //we're enforcing Overlay -> Middle -> Bottom hierarchy so the overlaps might change since that's the way the runtime does
            var templateScreen = this.GetScreenDesigner(dpItem).ScreenWindow.TemplateScreen;

            var parentDPItem = GetDPItemByScreenName(dpItem.DependentUpon);
            // If the parent name resolves to no item, or the render mode matches neither case
            // below, nothing is added for this screen.
            if (parentDPItem != null)
            {
                switch (templateScreen.RenderMode)
                {
                    // Foreground puts this screen before its ancestors. Example: A (Foreground) on
                    // B (Background) on root C yields A, C, B.
                    case RenderModes.Foreground:
                        currentHierarchy.Add(dpItem);
                        currentHierarchy = GetParentHierarchy(parentDPItem, currentHierarchy);
                        break;

                    case RenderModes.Background:
                        // Background puts the ancestors first, then this screen.
                        currentHierarchy = GetParentHierarchy(parentDPItem, currentHierarchy);

                        currentHierarchy.Add(dpItem);
                        break;
                }
            }

            return currentHierarchy;
        }

        private IScreenRootDesigner GetMainScreenDesigner()
        {
            return this.GetScreenDesigner(this.screenDPItem);
        }

        private IDesignerProjectItem GetDPItemByScreenName(string screenName)
        {
            return (IDesignerProjectItem)this.projectItemFinder.Value.GetProjectItem(screenName);
        }

        private VirtualScreenInfo LowerRightGetScreenInfo(IEnumerable<FrameworkElement> frameworkElements)
        {
            var mainScreenSize = this.GetMainScreenDesigner().ScreenWindow.ScreenSize;
            var virtualScreenBounds = new Rect(0, 0, mainScreenSize.Width, mainScreenSize.Height);

            // Offsets start at zero, so only elements sticking out past the left or top edge move
            // them; their magnitudes are returned.
            var xOffset = 0.0;
            var yOffset = 0.0;
            foreach (var x in frameworkElements.Select(GetMainScreenBoundRect))
            {
                if (x.Left < xOffset) xOffset = x.Left;
                if (x.Top < yOffset) yOffset = x.Top;

                // Each element's box, with its size rounded up, enlarges the virtual screen, which
                // starts as the main screen's area.
                virtualScreenBounds.Union(new Rect(x.X, x.Y, Math.Ceiling(x.Width), Math.Ceiling(x.Height)));
            }

            return new VirtualScreenInfo(
                new Size((int)Math.Ceiling(virtualScreenBounds.Width), (int)Math.Ceiling(virtualScreenBounds.Height)),
                Math.Abs(xOffset), Math.Abs(yOffset));
        }
        /// <summary>
        /// Renders the elements on the virtual screen, each at its place on the main screen shifted by
        /// the offsets, and gives the part of it within the bounds.
        /// </summary>
        private System.Drawing.Image ToBitmap(IEnumerable<FrameworkElement> elements, Rectangle bounds, VirtualScreenInfo screenInfo)
        {
            var size = screenInfo.VirtualScreenSize;
            // RenderTargetBitmap renders only in premultiplied Pbgra32, and the bitmap starts
            // fully transparent.
            var renderTargetBitmap = new RenderTargetBitmap(size.Width, size.Height, defaultDpi, defaultDpi, PixelFormats.Pbgra32);
            foreach (var element in elements)
            {
                var slot = GetMainScreenBoundRect(element);
                var target = new Rect(slot.Left + screenInfo.XOffset, slot.Top + screenInfo.YOffset, slot.Width, slot.Height);
                // Elements are drawn in list order, so later ones paint over earlier ones.
                RenderBitmap(renderTargetBitmap, target, new Rect(0, 0, slot.Width, slot.Height), element);
            }

            // Clips the requested bounds to the bitmap's area before cropping.
            bounds.Intersect(new Rectangle(0, 0, size.Width, size.Height));
            var cropped = new CroppedBitmap(renderTargetBitmap, new Int32Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height));
            return new Peldevio.ApplicationFramework.Common.Graphics.BitmapHelper().ConvertBitmapSourceToBitmap(cropped);
        }

        /// <summary>
        /// Pixel size of the virtual screen and the non-negative offsets added to main-screen
        /// coordinates to place elements in it.
        /// </summary>
        private struct VirtualScreenInfo
        {
            public readonly Size VirtualScreenSize;
            public readonly double XOffset;
            public readonly double YOffset;

            public VirtualScreenInfo(Size virtualScreenSize, double xOffset, double yOffset)
            {
                this.VirtualScreenSize = virtualScreenSize;
                this.XOffset = xOffset;
                this.YOffset = yOffset;
            }
        }
        #endregion
    }
}
