/*
 * Renders the panel's child items as textured quads on a 3D carousel and turns them with
 * animations. The quads live in a Viewport3D hosted in a TrackballDecorator. On the first arrange
 * that sees children, RecreateModel builds one ModelVisual3D per visible item, spaced 360/n
 * degrees apart. A scroll step animates two axis-angle rotations on every visual. When the last
 * animation completes, CarouselMoveLogic picks which child to shift into which container, so more
 * children than visuals can cycle through. Mouse clicks are hit-tested against the quads and raise
 * the bubbling SelectedElementChanged event, with animationIsActive and reverseDirection shared
 * between the scroll, animation and completion paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using _3DTools;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.NavigationControls.Carousel
{
    public partial class Panel3D : ConceptualPanel
    {
        #region Fields

        /// <summary>
        /// Converts item sizes in device-independent pixels to 3D units; an ItemWidth of 100 gives
        /// a half-width of 1 in GetVertices.
        /// </summary>
        private const double Scale = 0.01;
        /// <summary>
        /// Origin used as the top-left corner when the trackball decorator is arranged over the
        /// whole panel.
        /// </summary>
        private readonly Point carouselPosition = new Point(0, 0);
        private readonly TrackballDecorator trackballDecorator = new TrackballDecorator();
        /// <summary>
        /// Degrees between neighbouring items, 360 divided by numberOfItems; also the angle every
        /// scroll step animates by.
        /// </summary>
        private double angleChangePerItem;
        /// <summary>
        /// Set while a rotation step is running and cleared in RotationOnAnimationCompleted; manual
        /// scrolling does nothing while it is set.
        /// </summary>
        private bool animationIsActive;
        /// <summary>
        /// Number of 3D visuals built, the smaller of Children.Count and VisibleItems.
        /// </summary>
        private int numberOfItems;
        /// <summary>
        /// Becomes true after the first arrange that builds the model, so later arrange passes skip
        /// RecreateModel.
        /// </summary>
        private bool recalculationRequired;
        /// <summary>
        /// Scroll direction: true animates the second rotation by +angleChangePerItem and calls
        /// MoveRight on completion, false does the opposite and calls MoveLeft.
        /// </summary>
        private bool reverseDirection;
        private readonly Viewport3D viewport3D1;
        /// <summary>
        /// One visual per container; the list index is the container index used by
        /// CarouselMoveLogic, UpdateVisualBrush and hit testing.
        /// </summary>
        private readonly List<ModelVisual3D> visuals = new List<ModelVisual3D>();
        /// <summary>
        /// Tracks which child belongs in which container as the carousel turns, so children beyond
        /// numberOfItems can be shifted in.
        /// </summary>
        private readonly CarouselMoveLogic<UIElement> carouselMoveLogic;
        /// <summary>
        /// Fixed at 11 in the constructor; RecreateModel adds it to every item's angle.
        /// </summary>
        private readonly double zcam;
        /// <summary>
        /// zcam multiplied by Scale, 0.11.
        /// </summary>
        private readonly double xcam;


        #endregion Fields

        #region Constructors

        /// <summary>
        /// Each property reuses the Carousel property of the same name through AddOwner, keeping
        /// Carousel's default value but attaching Panel3D's own change callbacks, so both types
        /// share one property identifier.
        /// </summary>
        static Panel3D()
        {
            // Layout properties also invalidate measure and arrange, but ArrangeOverride rebuilds
            // only on its first pass and the callback rebuilds only in design mode, so at runtime
            // new values reach the carousel only through brushes built later by UpdateVisualBrush.
            var metadata = new FrameworkPropertyMetadata(Carousel.ItemHeightProperty.DefaultMetadata.DefaultValue,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange, OnPanelPropertyChanged);
            ItemHeightProperty = Carousel.ItemHeightProperty.AddOwner(typeof(Panel3D), metadata);

            metadata = new FrameworkPropertyMetadata(Carousel.ItemWidthProperty.DefaultMetadata.DefaultValue,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange, OnPanelPropertyChanged);
            ItemWidthProperty = Carousel.ItemWidthProperty.AddOwner(typeof(Panel3D), metadata);

            metadata = new FrameworkPropertyMetadata(Carousel.ItemBackgroundProperty.DefaultMetadata.DefaultValue,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPanelPropertyChanged);
            ItemBackgroundProperty = Carousel.ItemBackgroundProperty.AddOwner(typeof(Panel3D), metadata);

            metadata = new FrameworkPropertyMetadata(Carousel.ItemForegroundProperty.DefaultMetadata.DefaultValue,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPanelPropertyChanged);
            ItemForegroundProperty = Carousel.ItemForegroundProperty.AddOwner(typeof(Panel3D), metadata);

            metadata = new FrameworkPropertyMetadata(Carousel.ItemBorderBrushProperty.DefaultMetadata.DefaultValue,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPanelPropertyChanged);
            ItemBorderBrushProperty = Carousel.ItemBorderBrushProperty.AddOwner(typeof(Panel3D), metadata);

            metadata = new FrameworkPropertyMetadata(Carousel.UseReflectionProperty.DefaultMetadata.DefaultValue,
                OnPanelPropertyChanged);
            UseReflectionProperty = Carousel.UseReflectionProperty.AddOwner(typeof(Panel3D), metadata);

            // AutoScroll has its own callback that starts rotating as soon as the value becomes
            // true.
            metadata = new FrameworkPropertyMetadata(Carousel.AutoScrollProperty.DefaultMetadata.DefaultValue,
                OnAutoScrollPropertyChanged);
            AutoScrollProperty = Carousel.AutoScrollProperty.AddOwner(typeof(Panel3D), metadata);

            metadata = new FrameworkPropertyMetadata(Carousel.ScrollDurationProperty.DefaultMetadata.DefaultValue,
                OnPanelPropertyChanged);
            ScrollDurationProperty = Carousel.ScrollDurationProperty.AddOwner(typeof(Panel3D), metadata);

            // VisibleItems also pushes the new container count into carouselMoveLogic.
            metadata = new FrameworkPropertyMetadata(Carousel.VisibleItemsProperty.DefaultMetadata.DefaultValue,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange, OnNumberOfItemsDisplayedPropertyChanged);
            VisibleItemsProperty = Carousel.VisibleItemsProperty.AddOwner(typeof(Panel3D), metadata);

            metadata = new FrameworkPropertyMetadata(Carousel.ItemCornerRadiusProperty.DefaultMetadata.DefaultValue,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange, OnPanelPropertyChanged);
            ItemCornerRadiusProperty = Carousel.ItemCornerRadiusProperty.AddOwner(typeof(Panel3D), metadata);

            metadata = new FrameworkPropertyMetadata(Carousel.ItemMarginProperty.DefaultMetadata.DefaultValue,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange, OnPanelPropertyChanged);
            ItemMarginProperty = Carousel.ItemMarginProperty.AddOwner(typeof(Panel3D), metadata);

            metadata = new FrameworkPropertyMetadata(Carousel.ItemBorderThicknessProperty.DefaultMetadata.DefaultValue,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange, OnPanelPropertyChanged);
            ItemBorderThicknessProperty = Carousel.ItemBorderThicknessProperty.AddOwner(typeof(Panel3D), metadata);

            metadata = new FrameworkPropertyMetadata(Carousel.ShowTextProperty.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange, OnPanelPropertyChanged);
            ShowTextProperty = Carousel.ShowTextProperty.AddOwner(typeof(Panel3D), metadata);

            // Registered with the bubble strategy, so handlers on ancestor elements also receive
            // item selections.
            SelectedElementChangedEvent = EventManager.RegisterRoutedEvent("SelectedElementChangedEvent",
                RoutingStrategy.Bubble, typeof(EventHandler<SelectedElementChangedEventArgs>), typeof(Panel3D));
        }

        #endregion Constructors

        /// <summary>
        /// Expects the XAML resource's root to be a Viewport3D; any other root leaves viewport3D1
        /// null and the MouseDown subscription below throws.
        /// </summary>
        public Panel3D()
        {
            viewport3D1 = Application.LoadComponent(new Uri("/Peldevio.ApplicationFramework.Controls;component/Carousel/Panel3D.xaml",
                   UriKind.Relative)) as Viewport3D;
            
            // The decorator is added as the panel's visual child only later, on the first
            // MeasureOverride.
            trackballDecorator.Content = viewport3D1;

            zcam = 11.0;
            xcam = zcam*Scale;

            viewport3D1.MouseDown += OnMouseDown;

            // Starts with the default VisibleItems as container count;
            // OnNumberOfItemsDisplayedPropertyChanged updates it when the property changes.
            carouselMoveLogic = new CarouselMoveLogic<UIElement>((int)Panel3D.VisibleItemsProperty.DefaultMetadata.DefaultValue, 0);
        }

        #region Properties



        #region AutoScroll Property

        public bool AutoScroll
        {
            get { return (bool)GetValue(AutoScrollProperty); }
            set { SetValue(AutoScrollProperty, value); }
        }

        #endregion AutoScroll Property

        #region VisibleItems Property

        /// <summary>
        /// Upper limit on the number of 3D visuals; additional children are cycled in by
        /// carouselMoveLogic.
        /// </summary>
        public int VisibleItems
        {
            get { return (int)GetValue(VisibleItemsProperty); }
            set { SetValue(VisibleItemsProperty, value); }
        }

        #endregion VisibleItems Property

        #region ScrollDuration Property

        /// <summary>
        /// Duration in milliseconds of both animations in one scroll step.
        /// </summary>
        public int ScrollDuration
        {
            get { return (int)GetValue(ScrollDurationProperty); }
            set { SetValue(ScrollDurationProperty, value); }
        }

        #endregion ScrollDuration Property

        #region ItemWidth Property

        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set
            {
                SetValue(ItemWidthProperty, value);

            }
        }


        #endregion ItemWidth Property

        #region ItemHeight Property

        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set
            {
                SetValue(ItemHeightProperty, value);
            }
        }

        #endregion ItemHeight Property

        #region UseReflection Property
        public bool UseReflection
        {
            get { return (bool)GetValue(UseReflectionProperty); }
            set
            {
                SetValue(UseReflectionProperty, value);
            }
        }


        #endregion UseReflection Property

        #region ShowText Property


        /// <summary>
        /// Visibility given to the caption TextBlock built in GetItem.
        /// </summary>
        public Visibility ShowText
        {
            get { return (Visibility)GetValue(ShowTextProperty); }
            set
            {
                SetValue(ShowTextProperty, value);
            }
        }

        #endregion ShowText Property

        #region ItemCornerRadius Property

        /// <summary>
        /// GetItem uses all four corners for the item border but only TopLeft for the image
        /// rectangle's radii.
        /// </summary>
        public CornerRadius ItemCornerRadius
        {
            get { return (CornerRadius)GetValue(ItemCornerRadiusProperty); }
            set
            {
                SetValue(ItemCornerRadiusProperty, value);
            }
        }

        #endregion ItemCornerRadius Property

        #region ItemMargin Property

        public Thickness ItemMargin
        {
            get { return (Thickness)GetValue(ItemMarginProperty); }
            set
            {
                SetValue(ItemMarginProperty, value);
            }
        }


        #endregion ItemMargin Property

        #region ItemBorderThickness Property

        public Thickness ItemBorderThickness
        {
            get { return (Thickness)GetValue(ItemBorderThicknessProperty); }
            set
            {
                SetValue(ItemBorderThicknessProperty, value);
            }
        }

        #endregion ItemBorderThickness Property


        #region ItemBackground Property

        public Brush ItemBackground
        {
            get { return (Brush)GetValue(ItemBackgroundProperty); }
            set
            {
                SetValue(ItemBackgroundProperty, value);
            }
        }

        #endregion ItemBackground Property

        #region ItemForeground Property


        public Brush ItemForeground
        {
            get { return (Brush)GetValue(ItemForegroundProperty); }
            set
            {
                SetValue(ItemForegroundProperty, value);
            }
        }

        #endregion ItemForeground Property


        #region ItemBorderBrush Property

        public Brush ItemBorderBrush
        {
            get { return (Brush)GetValue(ItemBorderBrushProperty); }
            set
            {
                SetValue(ItemBorderBrushProperty, value);
            }
        }

        #endregion ItemBorderBrush Property


        #region Dependency Properties

        #region ItemHeightProperty

        public static readonly DependencyProperty ItemHeightProperty;

        #endregion ItemHeightProperty

        #region ItemWidthProperty

        public static readonly DependencyProperty ItemWidthProperty;

        #endregion ItemWidthProperty

        #region ItemBackgroundProperty

        public static readonly DependencyProperty ItemBackgroundProperty;

        #endregion ItemBackgroundProperty

        #region ItemForegroundProperty


        public static readonly DependencyProperty ItemForegroundProperty;

        #endregion ItemForegroundProperty

        #region ItemBorderBrushProperty

        public static readonly DependencyProperty ItemBorderBrushProperty;

        #endregion ItemBorderBrushProperty

        #region UseReflectionProperty

        public static readonly DependencyProperty UseReflectionProperty;

        #endregion UseReflectionProperty

        #region AutoScrollProperty

        /// <summary>
        /// Identifies the AutoScroll dependency property.
        /// </summary>
        public static readonly DependencyProperty AutoScrollProperty;

        #endregion AutoScrollProperty

        #region ScrollDurationProperty

        public static readonly DependencyProperty ScrollDurationProperty;

        #endregion ScrollDurationProperty

        #region VisibleItemsProperty

        public static readonly DependencyProperty VisibleItemsProperty;

        #endregion VisibleItemsProperty

        #region ItemCornerRadiusProperty

        public static readonly DependencyProperty ItemCornerRadiusProperty;

        #endregion ItemCornerRadiusProperty

        #region ItemMarginProperty

        public static readonly DependencyProperty ItemMarginProperty;

        #endregion ItemMarginProperty

        #region ItemBorderThicknessProperty

        public static readonly DependencyProperty ItemBorderThicknessProperty;

        #endregion ItemBorderThicknessProperty

        #region ShowTextProperty

        public static readonly DependencyProperty ShowTextProperty;

        #endregion ShowTextProperty

        #endregion Dependency Properties

        #endregion

        #region Events
        /// <summary>
        /// Identifies the SelectedElementChanged routed event.
        /// </summary>
        public static readonly RoutedEvent SelectedElementChangedEvent;


        /// <summary>
        /// Occurs when an item of the carousel is selected.
        /// </summary>
        public event EventHandler<SelectedElementChangedEventArgs> SelectedElementChanged
        {
            add { AddHandler(SelectedElementChangedEvent, value); }
            remove { RemoveHandler(SelectedElementChangedEvent, value); }
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Passes false, so the step uses the negative delta and completion calls MoveLeft; ignored
        /// during a running step or while AutoScroll is on.
        /// </summary>
        public void ScrollLeft()
        {
            StartErySet(false);
        }

        /// <summary>
        /// Passes true, the same direction AutoScroll uses.
        /// </summary>
        public void ScrollRight()
        {
            StartErySet(true);
        }

        /// <summary>
        /// Hit-test callback for OnMouseDown. Results that are not a mesh hit on a GeometryModel3D
        /// let testing continue to the next hit; the first one that is stops the test, whether or
        /// not it matches a carousel visual.
        /// </summary>
        public HitTestResultBehavior HitTestResultCallback(HitTestResult rawresult)
        {
            var raytestresult = rawresult as RayHitTestResult;
            if (raytestresult == null)
                return HitTestResultBehavior.Continue;

            var rayMeshResult =
                raytestresult as RayMeshGeometry3DHitTestResult;

            if (rayMeshResult == null)
                return HitTestResultBehavior.Continue;

            var geometryModel = rayMeshResult.ModelHit as GeometryModel3D;

            if (geometryModel == null)
                return HitTestResultBehavior.Continue;

            // Matches by reference against each visual's Content, then maps the container index to
            // a child index before raising the event.
            for (var i = 0; i < visuals.Count; i++)
            {
                if (visuals[i].Content != geometryModel)
                    continue;

                var index = CalculateCarouselItemIndex(i);
                FireSelectedElementChanged(index);
            }
            return HitTestResultBehavior.Stop;
        }

        #endregion

        #region Methods

        #region Public

        #endregion Public

        #region Protected

        /// <summary>
        /// Raises the event with an explicit index, as passed from hit testing.
        /// </summary>
        protected virtual void FireSelectedElementChanged(int index)
        {
            var eventArgs = new SelectedElementChangedEventArgs(SelectedElementChangedEvent, index);
            RaiseEvent(eventArgs);
        }

        /// <summary>
        /// Uses the container index that carouselMoveLogic last shifted an item into.
        /// </summary>
        protected virtual void FireSelectedElementChanged()
        {
            var eventArgs = new SelectedElementChangedEventArgs(SelectedElementChangedEvent, carouselMoveLogic.ContainerIndexToShift);
            RaiseEvent(eventArgs);
        }

        #endregion Protected

        #region Private

        /// <summary>
        /// AutoScroll drives its own chain of steps, so manual scrolling is refused while it is on.
        /// </summary>
        private void StartErySet(bool left)
        {
            if (animationIsActive || AutoScroll)
                return;
            reverseDirection = left;
            RotateNextItemIn();
        }

        /// <summary>
        /// Starts one step: each visual's two axis-angle rotations animate by plus or minus
        /// angleChangePerItem over ScrollDuration. All animations start together with the same
        /// duration, and only the last visual's second animation reports completion.
        /// </summary>
        private void RotateNextItemIn()
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
                return;

            // Fewer than two children leaves nothing to rotate; returning before the flag is set
            // keeps later calls unblocked.
            if (Children.Count < 2)
                return;

            animationIsActive = true;

            for (var i = 0; i < numberOfItems; i++)
            {
                var angleDelta = angleChangePerItem;
                if (!reverseDirection)
                    angleDelta = -angleChangePerItem;

                var visual = visuals[i].Content as GeometryModel3D;

                // Requires each visual's Transform to be a Transform3DGroup holding at least two
                // RotateTransform3D with AxisAngleRotation3D; otherwise the casts or ElementAt
                // throw.
                var transformGroup = (Transform3DGroup)visual.Transform;
                var rtX = transformGroup.Children.OfType<RotateTransform3D>().ElementAt(0);
                var rtY = transformGroup.Children.OfType<RotateTransform3D>().ElementAt(1);

                var aaX = (AxisAngleRotation3D)rtX.Rotation;
                var aaY = (AxisAngleRotation3D)rtY.Rotation;

                // By animations add to the current angle, so steps accumulate: with 4 items and
                // reverseDirection true, each step moves the first rotation by -90 and the second
                // by +90 degrees.
                var daX = new DoubleAnimation { By = -angleDelta, Duration = TimeSpan.FromMilliseconds(ScrollDuration) };
                var daY = new DoubleAnimation { By = angleDelta, Duration = TimeSpan.FromMilliseconds(ScrollDuration) };

                // Completion is hooked once per step, on the last visual only.
                if (i == numberOfItems - 1)
                    daY.Completed += RotationOnAnimationCompleted;

                aaX.BeginAnimation(AxisAngleRotation3D.AngleProperty, daX);
                aaY.BeginAnimation(AxisAngleRotation3D.AngleProperty, daY);
            }
        }

        /// <summary>
        /// Maps a visual index to a child index: indexes below Children.Count are returned
        /// unchanged, larger ones wrap through CalculateIndex.
        /// </summary>
        private int CalculateCarouselItemIndex(int i)
        {
            var result = 0;

            if (i >= Children.Count)
                result = CalculateIndex(i);
            else
                result = i;

            return result;
        }

        /// <summary>
        /// Reached only with j at least Children.Count, so the second branch applies: with 4
        /// children, j = 4 gives 0 and j = 6 gives 2.
        /// </summary>
        private int CalculateIndex(int j)
        {
            if(Children.Count > j)
                return Children.Count % j;
            else
                return j % Children.Count;
        }

        /// <summary>
        /// Retextures one existing container instead of rebuilding the model; expects the material
        /// to be a DiffuseMaterial, or the cast throws.
        /// </summary>
        private void UpdateVisualBrush(int cIndex, UIElement item)
        {
            var geometryModel = visuals[cIndex].Content as GeometryModel3D;
            if (geometryModel == null)
                return;

            var diffuseMaterial = (DiffuseMaterial)geometryModel.Material;

            diffuseMaterial.Brush = GetVisualBrush(item);
        }
        /// <summary>
        /// Carousel.UseImageAsItemShape is a static switch read by every panel. True builds the
        /// composed item with border, caption and optional reflection, and false uses the item's
        /// image alone.
        /// </summary>
        private Brush GetVisualBrush(Visual child)
        {
            return Carousel.UseImageAsItemShape
               ? (Brush) GetItemBrush(child)
               : GetImageBrush(child);
        }

        /// <summary>
        /// Returns null for children that are not a ListBoxItem with INavigationInfo content.
        /// </summary>
        private Brush GetImageBrush(Visual child)
        {
            var listBoxItem = child as ListBoxItem;
            if (listBoxItem == null)
                return null;

            var carouselItem = listBoxItem.Content as INavigationInfo;
            if (carouselItem == null)
                return null;

            var imageBrush = new ImageBrush(carouselItem.Image);
            imageBrush.FreezeFreezable();
            return imageBrush;
        }

        /// <summary>
        /// Builds a Grid of ItemWidth by ItemHeight whose first row takes the remaining space for
        /// the bordered image and whose second row sizes to the caption. Returns null under the
        /// same conditions as GetImageBrush.
        /// </summary>
        private Visual GetItem(Visual child)
        {
            var listBoxItem = child as ListBoxItem;
            if (listBoxItem == null)
                return null;

            var carouselItem = listBoxItem.Content as INavigationInfo;
            if (carouselItem == null)
                return null;

            var grid = new Grid { Width = ItemWidth, Height = ItemHeight, Background = ItemBackground };

            var gridRowDefinition = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };
            var gridRowDefinition2 = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) };

            grid.RowDefinitions.Add(gridRowDefinition);
            grid.RowDefinitions.Add(gridRowDefinition2);

            // Both radii come from the top-left corner only, while the Border below gets all four
            // corners.
            var imageRectangle = new Rectangle
            {
                Fill = new VisualBrush(GetImage(carouselItem)),
                RadiusX = ItemCornerRadius.TopLeft,
                RadiusY = ItemCornerRadius.TopLeft
            };

            Grid.SetRow(imageRectangle, 0);

            // No row is set on the border itself, so it sits in the grid's first row.
            var border = new Border
            {
                CornerRadius = ItemCornerRadius,
                BorderThickness = ItemBorderThickness,
                BorderBrush = ItemBorderBrush,
                Margin = ItemMargin,
                Background = Brushes.White,
                Child = imageRectangle
            };

            var textBlock = new TextBlock();
            textBlock.Text = carouselItem.Text;
            textBlock.Visibility = ShowText;
            textBlock.HorizontalAlignment = HorizontalAlignment.Center;
            textBlock.VerticalAlignment = VerticalAlignment.Stretch;
            textBlock.TextWrapping = TextWrapping.Wrap;
            textBlock.Foreground = ItemForeground;

            Grid.SetRow(textBlock, 1);

            grid.Children.Add(border);
            grid.Children.Add(textBlock);

            return grid;
        }

        private Image GetImage(INavigationInfo navigationInfo)
        {
            return new Image
            {
                Source = navigationInfo.Image,
                Stretch = Stretch.Uniform,
            };
        }

        /// <summary>
        /// Draws the item through a VisualBrush on a Canvas. With UseReflection the canvas is twice
        /// as tall and its lower half holds a mirrored, faded copy. If GetItem returns null the
        /// brushes have no visual to draw.
        /// </summary>
        private Brush GetItemBrush(Visual child)
        {
            var width = ItemWidth;
            var height = ItemHeight;

            var item = GetItem(child);

            var rectangle = new Rectangle();
            Rectangle reflectionRectangle = null;
            VisualBrush visualBrush = null;
            LinearGradientBrush linearGradientBrush = null;

            rectangle.Height = height;
            rectangle.Width = width;

            rectangle.Fill = new VisualBrush(item);

            if (UseReflection)
            {
                reflectionRectangle = new Rectangle();

                reflectionRectangle.Height = height;
                reflectionRectangle.Width = width;
                visualBrush = new VisualBrush(item);
                visualBrush.Opacity = .75;
                reflectionRectangle.Fill = visualBrush;
                // Mirrors vertically around the rectangle's own centre so it stays in its box;
                // Canvas.SetTop below then places it directly under the item.
                reflectionRectangle.RenderTransform = new ScaleTransform(1.0, -1.0, width / 2, height / 2);
                // Create opacity mask for reflection
                linearGradientBrush = new LinearGradientBrush();
                // The mask runs top to bottom in the rectangle's own coordinates: transparent at
                // 0, partly opaque at 0.5 and fully opaque from 0.75. Only alpha counts in an
                // opacity mask, and the flip turns the mask with the rectangle, so the transparent
                // end lands at the bottom.
                linearGradientBrush.StartPoint = new Point(0.5, 0);
                linearGradientBrush.EndPoint = new Point(0.5, 1);
                linearGradientBrush.GradientStops.Add(new GradientStop(Colors.Transparent, 0.0));
                linearGradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(0x90, 0x00, 0x00, 0x00), 0.5));
                linearGradientBrush.GradientStops.Add(new GradientStop(Colors.White, 0.75));
                reflectionRectangle.OpacityMask = linearGradientBrush;
                Canvas.SetTop(reflectionRectangle, height);
            }

            var canvas = new Canvas();
            canvas.Width = width;
            // Matches GetVertices, which doubles the quad height under the same flag, so the
            // texture keeps its proportions on the quad.
            canvas.Height = UseReflection ? height * 2 : height;
            canvas.Children.Add(rectangle);
            if (UseReflection)
                canvas.Children.Add(reflectionRectangle);

            var imageBrush = new VisualBrush();
            imageBrush.Visual = canvas;
            imageBrush.Opacity = 1;

            return imageBrush;

        }

        /// <summary>
        /// Quad corners centred on the origin in the z = 0 plane, listed counterclockwise when
        /// viewed from +z. Values are half-extents: ItemWidth 120 and ItemHeight 80 give corners at
        /// x ±1.2 and y ±0.8, or y ±1.6 with reflection.
        /// </summary>
        private Point3D[] GetVertices()
        {
            var w = ItemWidth * Scale;
            var h = ItemHeight * Scale;
            if (UseReflection)
                h *= 2;

            var v = new Point3D[4];

            v[0] = new Point3D(-w, -h, 0);
            v[1] = new Point3D(w, -h, 0);
            v[2] = new Point3D(w, h, 0);
            v[3] = new Point3D(-w, h, 0);

            return v;
        }

        /// <summary>
        /// Begins the removal of UIElements
        /// </summary>
        public void BeginRecreateModel()
        {
            // Only clears the items registered in carouselMoveLogic; the 3D visuals stay until
            // RecreateModel runs.
            carouselMoveLogic.ClearItems();
        }

        /// <summary>
        /// Removes the 3D UIElements and creates them again for the visible items
        /// </summary>
        public void RecreateModel()
        {
            // Emptying Content makes the previous visuals render nothing before the list is
            // rebuilt.
            foreach (var modelVisual3d in visuals)
                modelVisual3d.Content = null;

            visuals.Clear();

            numberOfItems = Math.Min(Children.Count, VisibleItems);

            // With no children or VisibleItems 0 the block is skipped, so 360 / 0 is never
            // computed and angleChangePerItem keeps its previous value.
            if(numberOfItems != 0)
            {
                // With 5 items they sit 72 degrees apart and item i gets zcam + 72 * i, giving 11,
                // 83, 155, 227 and 299.
                angleChangePerItem = 360.0 / numberOfItems;

                for (var i = 0; i < numberOfItems; i++)
                {
                    // Only the first numberOfItems children get visuals; later children enter
                    // through carouselMoveLogic as the carousel turns.
                    var visual = CreateNewVisual(Children[i], zcam + angleChangePerItem * i);
                    visuals.Add(visual);
                    viewport3D1.Children.Add(visual);
                }

            }

        }

        private static void OnPanelPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((Panel3D)sender).OnPanelPropertyChanged(e);
        }

        /// <summary>
        /// Rebuilds only in design mode; at runtime a property change leaves the existing visuals
        /// and brushes as they are.
        /// </summary>
        private void OnPanelPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (!PeldevioDesignerProperties.IsInDesignMode)
                return;

            RecreateModel();
        }

        /// <summary>
        /// Turning AutoScroll on starts a step at once, in the same direction as ScrollRight.
        /// RotationOnAnimationCompleted chains further steps until the property is false, after
        /// which the running step finishes and no new one starts.
        /// </summary>
        private static void OnAutoScrollPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var panel = (Panel3D)sender;
            if (panel.AutoScroll)
            {

                panel.reverseDirection = true;
                panel.RotateNextItemIn();
            }
            panel.OnPanelPropertyChanged(e);
        }

        /// <summary>
        /// Keeps carouselMoveLogic's container count in step with VisibleItems before the usual
        /// property handling.
        /// </summary>
        private static void OnNumberOfItemsDisplayedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var panel = (Panel3D)sender;
            panel.carouselMoveLogic.NumberOfContainers = panel.VisibleItems;
            panel.OnPanelPropertyChanged(e);
        }

        /// <summary>
        /// Point hit test at the click position; HitTestResultCallback turns the first quad hit
        /// into a SelectedElementChanged event.
        /// </summary>
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var point = e.GetPosition(viewport3D1);

            var pos = new Point3D(point.X, point.Y, 0);
            var dir = new Vector3D(point.X, point.Y, 10);

            var pointparams = new PointHitTestParameters(point);
            var rayparams = new RayHitTestParameters(pos, dir);
            VisualTreeHelper.HitTest(viewport3D1, null, HitTestResultCallback, pointparams);
        }

        /// <summary>
        /// Runs once per step. carouselMoveLogic is moved in the same direction, and if it reports
        /// an item to shift in, the container at ContainerIndexToShift is retextured with that
        /// item, so children beyond numberOfItems replace ones that rotated away.
        /// </summary>
        private void RotationOnAnimationCompleted(object sender, EventArgs eventArgs)
        {
            // With fewer than two visuals there is nothing to shift, so only the flag is reset and
            // auto scrolling continues.
            if (numberOfItems < 2)
            {
                animationIsActive = false;
                if (AutoScroll)
                    RotateNextItemIn();
                return;
            }

            if (reverseDirection)
            {
                carouselMoveLogic.MoveRight();
                if (carouselMoveLogic.ItemToShiftIn != null)
                    UpdateVisualBrush(carouselMoveLogic.ContainerIndexToShift, carouselMoveLogic.ItemToShiftIn);
            }
            else
            {
                carouselMoveLogic.MoveLeft();
                if (carouselMoveLogic.ItemToShiftIn != null)
                    UpdateVisualBrush(carouselMoveLogic.ContainerIndexToShift, carouselMoveLogic.ItemToShiftIn);
            }

            // Cleared before the next step starts, since RotateNextItemIn sets it again and manual
            // scrolling checks it.
            animationIsActive = false;

            if (AutoScroll)
                RotateNextItemIn();

        }

        #endregion Private
        #endregion Methods

        #region Overrides

        /// <summary>
        /// Builds the model on the first arrange that sees children and starts auto scrolling if it
        /// is on; every pass then arranges the decorator to fill finalSize.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (!recalculationRequired && Children.Count > 0)
            {
                RecreateModel();
                recalculationRequired = true;
                if (AutoScroll)
                {
                    reverseDirection = true;
                    RotateNextItemIn();
                }
            }

            trackballDecorator.Arrange(new Rect(carouselPosition, finalSize));
            return finalSize;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Tag marks that the decorator has been added, so AddVisualChild runs only on the
            // first measure.
            if (trackballDecorator.Tag == null)
            {
                trackballDecorator.Tag = string.Empty; // Any non-null object to show it has been initialized.
                AddVisualChild(trackballDecorator);
            }

            trackballDecorator.Measure(availableSize);

            // The panel asks for whatever size the decorator and its viewport want.
            return trackballDecorator.DesiredSize;
        }

        /// <summary>
        /// A child that already has a logical parent is rejected with an InvalidOperationException.
        /// Otherwise it becomes a logical child and is registered with carouselMoveLogic in the
        /// order added.
        /// </summary>
        protected override void OnChildAdded(UIElement child)
        {
            if (LogicalTreeHelper.GetParent(child) != null)
                throw new InvalidOperationException("PropertyMessages.CIO18");

            AddLogicalChild(child);
            carouselMoveLogic.AddItem(child);
        }
        #endregion Overrides
    }
}
