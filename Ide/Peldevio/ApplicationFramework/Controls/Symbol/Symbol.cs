using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Peldevio.ApplicationFramework.Attributes;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Configuration;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;

using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Symbol
{
    /// <summary>
    /// Provides UI for a multi picture object.
    /// </summary>
    [ControlMetadata(
        typeof(Symbol),
        DefaultWidth = 100,
        DefaultHeight = 100,
        DisplayName = "MultiPictureObject",
        GroupName = "ObjectsGalleryGroupNameHmiControls",
        FontIconUniCodeCharacter = "\ue726",
        Priority = 21, IsKeyPanelType = true)]
    [HelpID("objects.html#multi-picture-object")]
    [MappedCFType(typeof(SymbolCF))]
    [MappedCFProperty("Visibility", "Visible")]
    [MappedCFEvent("MouseEnter", "MouseEnter")]
    [MappedCFEvent("MouseLeave", "MouseLeave")]
    [MappedCFEvent("MouseUp", "MouseUp")]
    [MappedCFEvent("MouseDown", "MouseDown")]
    [DefaultProperty("Value")]
    [ControlsDesignerHelper("Peldevio.ApplicationFramework.Controls.Designer.MultiSymbolDesigner, ControlsIde")]
    [RibbonDefaultContext("General")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Picture.MultiPictureViewModel, ControlsIde")]
    public class Symbol : SymbolBase, IMultiSymbol, INotifyPropertyChanged
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the Content dependency property.
        /// </summary>
        public static readonly DependencyProperty ContentProperty =
            ContentControl.ContentProperty.AddOwner(
            typeof(Symbol));

        /// <summary>
        /// Identifies the Value attached property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            Meter.ValueProperty.AddOwner(
            typeof(Symbol),
            new FrameworkPropertyMetadata(
            null,
            FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            OnValueChanged));

        /// <summary>
        /// Identifies the LockAspectRatio dependency property.
        /// </summary>
        public static readonly DependencyProperty LockAspectRatioProperty =
            DependencyProperty.Register("LockAspectRatio", typeof(bool),
            typeof(Symbol), new FrameworkPropertyMetadata(true,
            FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            OnLockAspectRatioChanged));

        /// <summary>
        /// Identifies the SymbolIntervalMapper dependency property.
        /// </summary>
        public static readonly DependencyProperty SymbolIntervalMapperProperty =
            DependencyProperty.Register("SymbolIntervalMapper",
            typeof(SymbolIntervalMapper), typeof(Symbol),
            new FrameworkPropertyMetadata(
                new PropertyChangedCallback(OnSymbolIntervalMapperChanged),
                new CoerceValueCallback(OnCoerceSymbolIntervalMapper)));

        /// <summary>
        /// Identifies the TempContent dependency property.
        /// </summary>
        public static readonly DependencyProperty TempContentProperty =
            DependencyProperty.Register("TempContent", typeof(object),
            typeof(Symbol), new FrameworkPropertyMetadata(null));

        #endregion Dependency properties

        #region Fields

        private const string GroupName = "SymbolIntervalsGroup";
        private readonly NotifyPropertyChangedHelper propertyChangedHelper;
        private IMultiSymbolItem currentSymbolItem;
        private double internalImageWidth;
        private double internalImageHeight;
        private double originalWidth;
        private double originalHeight;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="Symbol"/> class.
        /// </summary>
        static Symbol()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Symbol),
                new FrameworkPropertyMetadata(typeof(Symbol)));

            // Override the base default property values.
            StretchProperty.OverrideMetadata(typeof(Symbol),
                new FrameworkPropertyMetadata(OnStretchChanged) { DefaultValue = true });
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Symbol"/> class.
        /// </summary>
        public Symbol()
        {
            // The helper is created before the mapper is set on the next line, because the
            // mapper's change callback can reach code that raises property changes through it.
            propertyChangedHelper = new NotifyPropertyChangedHelper(this);

            // The registered default of this property is null and coercion does not run on a
            // default, so each instance gets its own mapper here. The SymbolIntervals getter and
            // HasSymbolIntervals rely on a mapper always being present.
            SetCurrentValue(SymbolIntervalMapperProperty, new SymbolIntervalMapper());
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the temp content.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object TempContent
        {
            get
            {
                return GetValue(TempContentProperty);
            }

            set
            {
                SetValue(TempContentProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the internal content of a multi symbol.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Content
        {
            get
            {
                return GetValue(ContentProperty);
            }

            set
            {
                SetValue(ContentProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the value this symbol should use to switch between its icons.
        /// </summary>
        [DisplayName("Property_TagName")]
        [Browsable(false)]
        [DependentPropertyGroup(GroupName = GroupName)]
        public object Value
        {
            get
            {
                return GetValue(ValueProperty);
            }

            set
            {
                SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to lock the aspect ratio of the graphics.
        /// </summary>
        [Category("PropertyCategory_Picture")]
        [DisplayName("Property_LockAspectRatio")]
        [DefaultValue(true)]
        public bool LockAspectRatio
        {
            get
            {
                return (bool)GetValue(LockAspectRatioProperty);
            }

            set
            {
                SetValue(LockAspectRatioProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that maps the changes on the value property to the symbol to display.
        /// </summary>
        [Browsable(false)]
        [DependentPropertyGroup(GroupName = GroupName)]
        public SymbolIntervalMapper SymbolIntervalMapper
        {
            get
            {
                return (SymbolIntervalMapper)GetValue(SymbolIntervalMapperProperty);
            }

            set
            {
                SetValue(SymbolIntervalMapperProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the symbol.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        [DependentPropertyGroup(GroupName = GroupName)]
        public override string SymbolName
        {
            get
            {
                return base.SymbolName;
            }

            set
            {
                base.SymbolName = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the AlphaMask should be shown.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public override bool Transparent
        {
            get
            {
                return base.Transparent;
            }

            set
            {
                base.Transparent = value;
            }
        }

        /// <summary>
        /// Gets a collection of symbol intervals that holds the mapping of the value of the symbol to an single bmp
        /// or an multi bmp.
        /// </summary>
        [Category("PropertyCategory_Picture")]
        [DisplayName("Property_Pictures")]
        [DependentPropertyGroup(GroupName = GroupName)]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.SymbolsEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public SymbolIntervalList SymbolIntervals
        {
            get
            {
                return SymbolIntervalMapper.Intervals;
            }

            set
            {
                // The comparison is by reference: reassigning the same list does nothing.
                if (SymbolIntervalMapper.Intervals == value)
                {
                    return;
                }

                SymbolIntervalMapper.Intervals = value;

                // After a swap, the picture is reselected from the current Value, ignoring design
                // mode. SetSymbolIntervals corrects that right after.
                OnValueChanged(Value);
                InvalidateVisual();
                propertyChangedHelper.FirePropertyChanged(() => SymbolIntervals);
            }
        }

        /// <summary>
        /// Gets a value indicating whether multiple symbols are available.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Property_MultiPicture")]
        [DependentPropertyGroup(GroupName = GroupName, SortOrder = 1)]
        public bool MultiPicture
        {
            get
            {
                // Always true; the setter discards any assignment.
                return true;
            }

            set { }
        }

        /// <summary>
        /// Gets or sets the internal image width.
        /// </summary>
        [Browsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public double InternalImageWidth
        {
            get
            {
                return internalImageWidth;
            }

            set
            {
                // NaN never equals NaN, so assigning NaN while already NaN still raises
                // PropertyChanged.
                if (internalImageWidth == value)
                {
                    return;
                }

                internalImageWidth = value;
                propertyChangedHelper.FirePropertyChanged(() => InternalImageWidth);
            }
        }

        /// <summary>
        /// Gets or sets the internal image height.
        /// </summary>
        [Browsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public double InternalImageHeight
        {
            get
            {
                return internalImageHeight;
            }

            set
            {
                if (internalImageHeight == value)
                {
                    return;
                }

                internalImageHeight = value;
                propertyChangedHelper.FirePropertyChanged(() => InternalImageHeight);
            }
        }

        /// <summary>
        /// Gets or sets the minimum height.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new double MinHeight
        {
            get
            {
                return base.MinHeight;
            }

            set
            {
                base.MinHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum width.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new double MinWidth
        {
            get
            {
                return base.MinWidth;
            }

            set
            {
                base.MinWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum height.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new double MaxHeight
        {
            get
            {
                return base.MaxHeight;
            }

            set
            {
                base.MaxHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum width.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new double MaxWidth
        {
            get
            {
                return base.MaxWidth;
            }

            set
            {
                base.MaxWidth = value;
            }
        }

        /// <summary>
        /// Gets the original width of the symbol image.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double OriginalWidth
        {
            get
            {
                // Vector content reports the size captured in UpdateCurrentSymbol, which is NaN
                // when the symbol had no explicit size. A bitmap reports PixelWidth, which is
                // pixels rather than device-independent units. For example, a 200 px wide image at
                // 192 DPI reports 200 although WPF lays it out 100 wide. With nothing loaded, this
                // returns 0.
                if (Content != null)
                {
                    return originalWidth;
                }
                else
                {
                    return BitmapSource != null
                       ? BitmapSource.PixelWidth
                       : 0;
                }
            }
        }

        /// <summary>
        /// Gets the original height of the symbol image.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double OriginalHeight
        {
            get
            {
                if (Content != null)
                {
                    return originalHeight;
                }
                else
                {
                    return BitmapSource != null
                       ? BitmapSource.PixelHeight
                       : 0;
                }
            }
        }

        #endregion

        #region Private Properties

        private IMultiSymbolItem CurrentSymbolItem
        {
            get
            {
                return currentSymbolItem;
            }

            set
            {
                // Reassigning the same item does nothing and does not reapply the picture.
                if (value == currentSymbolItem)
                {
                    return;
                }

                // The old item is unsubscribed before the new one is subscribed, so only edits to
                // the item on display trigger a redraw.
                if (currentSymbolItem != null)
                {
                    ((INotifyPropertyChanged)currentSymbolItem).PropertyChanged -= OnCurrentSymbolItemChanged;
                }

                currentSymbolItem = value;

                if (currentSymbolItem != null)
                {
                    ((INotifyPropertyChanged)currentSymbolItem).PropertyChanged += OnCurrentSymbolItemChanged;
                }

                // This also runs for null, which lets a control without intervals show its own
                // SymbolName.
                ApplySymbolItem(currentSymbolItem);
            }
        }

        /// <summary>
        /// Null becomes a fresh empty mapper, so SymbolIntervalMapper never returns null after an
        /// assignment and callers dereference it without checks.
        /// </summary>
        private static object OnCoerceSymbolIntervalMapper(DependencyObject d, object symbolIntervalMapper)
        {
            return symbolIntervalMapper == null
                       ? new SymbolIntervalMapper()
                       : symbolIntervalMapper;
        }

        private static void OnSymbolIntervalMapperChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Skipped while initializing; EndInit makes one selection pass after all properties
            // have been read.
            if (((Symbol)d).IsInitializing)
            {
                return;
            }

            ((Symbol)d).InitializeSymbolIntervalMapper();
        }

        /// <summary>
        /// Occurs when the SymbolName property changes.
        /// </summary>
        /// <param name="oldName">The old name.</param>
        /// <param name="newName">The new name.</param>
        protected override void SymbolNameChanged(string oldName, string newName)
        {
            if (IsInitializing)
            {
                return;
            }

            // With intervals present, the mapper decides the picture, so a name change alone does
            // not redraw. Only a single-picture control reapplies here. It passes a null item, so
            // UpdateCurrentSymbol falls back to SymbolName.
            if (SymbolIntervals.Count > 0)
            {
                return;
            }

            ApplySymbolItem(null);
        }

        /// <summary>
        /// The new value in e is not used. The selection re-reads Value, and in design mode it
        /// ignores the value entirely.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Symbol)d).InitializeSymbolIntervalMapper();
        }

        private static void OnStretchChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Symbol masterSymbol = (Symbol)d;
            // The reset must come first, so UpdateSize measures against a fresh layout rather than
            // the previous fixed image size.
            masterSymbol.ResetInternalImageSize();
            masterSymbol.UpdateSize();
        }

        private static void OnLockAspectRatioChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Symbol)d).UpdateSize();
        }

        /// <summary>
        /// Any property change on the shown item, such as its name or transparency, rebuilds the
        /// picture and size.
        /// </summary>
        private void OnCurrentSymbolItemChanged(object sender, PropertyChangedEventArgs e)
        {
            ApplySymbolItem(currentSymbolItem);
        }

        /// <summary>
        /// Called when the download of the bitmap source has completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">An instance of Event Arguments.</param>
        protected override void OnBitmapSourceDownloadCompleted(object sender, EventArgs e)
        {
            base.OnBitmapSourceDownloadCompleted(sender, e);
            this.InvalidateVisual();
        }

        /// <inheritdoc/>
        public override void EndInit()
        {
            // This pass replaces the per-property selections that were skipped while
            // IsInitializing was true.
            InitializeSymbolIntervalMapper();
            base.EndInit();
        }

        /// <summary>
        /// Fires when source has changed to bigger/smaller size.
        /// </summary>
        /// <param name="bitmapSource">New bitmapsource</param>
        protected override void SizeToBitmapSource(BitmapSource bitmapSource)
        {
            // The bitmap argument is not used; the size is recomputed from the current content.
            UpdateSize();
        }

        /// <summary>
        /// Invoked when the <see cref="E:System.Windows.FrameworkElement.SizeChanged"/> event is raised with the new size.
        /// </summary>
        /// <param name="sizeInfo">Details of the old and new size involved in the change.</param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // The fit depends on ActualWidth and ActualHeight, which have just changed.
            UpdateSize();
            base.OnRenderSizeChanged(sizeInfo);
        }

        /// <summary>
        /// Invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // GoToState in UpdateCurrentSymbol needs the template's visual states, so the picture
            // is reapplied once the template exists.
            UpdateCurrentSymbol(CurrentSymbolItem);
            base.OnApplyTemplate();
        }
        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Resets the size of the internal image.
        /// </summary>
        public void ResetInternalImageSize()
        {
            // Only vector content has an explicit internal size to clear. UpdateLayout runs layout
            // now, so ActualWidth and ActualHeight are current when OnStretchChanged calls
            // UpdateSize next.
            if (Content == null)
            {
                return;
            }

            InternalImageWidth = double.NaN;
            InternalImageHeight = double.NaN;
            UpdateLayout();
        }

        /// <summary>
        /// Resets the size of the symbol to be the same as the BitmapSource.
        /// </summary>
        public void UpdateSize()
        {
            // Either stretching is on or the image is larger than the control. In both cases the
            // picture is fitted, otherwise it is shown at its natural size. NaN leaves the
            // internal image size to layout.
            if (Stretch || MaximumImageExceeded)
            {
                // In the case of Stretch enabled, we need to limit the size of the detail symbol so that
                // the internal image size does not exceed the max size of the picture.
                if (LimitImageSize())
                {
                    return;
                }

                InternalImageWidth = double.NaN;
                InternalImageHeight = double.NaN;
                return;
            }

            InternalImageWidth = OriginalWidth;
            InternalImageHeight = OriginalHeight;
        }

        /// <summary>
        /// Limits the symbol size to the max size of the picture.
        /// </summary>
        /// <returns><see langword="true"/> if the symbol size limited; otherwise, <see langword="false"/>.</returns>
        private bool LimitImageSize()
        {
            if (Content == null)
            {
                return false;
            }

            // Viewbox.Stretch property is dependent on the symbol LockAspectRatio property.
            // This is to make sure that these two properties are applied synchronously.
            var viewbox = Content as Viewbox;

            if (viewbox != null)
            {
                // Scales viewbox to maximum size available while preserving its content's aspect ratio. 
                viewbox.Stretch = BooleanToStretchConverter.Convert(LockAspectRatio);
                viewbox.StretchDirection = StretchDirection.Both;
            }

            if (!LockAspectRatio)
            {
                // The graphics (as symbol) can be stretched in both directions as well as yield distorted appearance.
                // So, don't maintain the aspect ratio of the graphics, and don't limit the symbol size.
                return false;
            }

            double factor;
            try
            {
                // The smaller ratio fits both sides. For example, a 200x100 symbol with a 50x50
                // original gives min(4, 2) = 2, so the image becomes 100x100. Double division does
                // not throw: an original of 0 gives Infinity, and 0/0 gives NaN.
                factor = Math.Min(SymbolWidth / originalWidth, SymbolHeight / originalHeight);
            }
            catch
            {
                return false;
            }

            InternalImageWidth = originalWidth * factor;
            InternalImageHeight = originalHeight * factor;

            return true;
        }

        private void InitializeSymbolIntervalMapper()
        {
            // The editor always shows the first interval's picture, whatever the bound value is.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                SetCurrentSymbolItem(0);
            }
            else
            {
                OnValueChanged(Value);
            }
        }

        private bool MaximumImageExceeded
        {
            get
            {
                // ActualWidth and ActualHeight are 0 before the first layout, so any image with a
                // nonzero size counts as exceeding until then.
                return OriginalWidth > this.ActualWidth ||
                    OriginalHeight > this.ActualHeight;
            }
        }

        private void OnValueChanged(object value)
        {
            IMultiSymbolItem symbolItem;

            double doubleValue = 0.0;
            try
            {
                doubleValue = Convert.ToDouble(value);
            }
            catch (FormatException)
            {
            }
            catch (InvalidCastException)
            {
            }

            // When no interval covers the value, the current item is cleared. With intervals
            // present, CreateSymbol then yields no bitmap.
            if (!SymbolIntervalMapper.GetValue(
                doubleValue,
                out symbolItem))
            {
                CurrentSymbolItem = null;
                return;
            }

            CurrentSymbolItem = symbolItem;
        }

        /// <summary>
        /// Sets Symbol image based on sender.
        /// </summary>
        /// <param name="multiSymbolItem">The active multi symbol item is set.</param>
        private void UpdateCurrentSymbol(IMultiSymbolItem multiSymbolItem)
        {
            var frameworkElement = Content as FrameworkElement;

            // When switching the vector symbol to the different one, ImageSource
            // has to be updated as well because Content and ImageSource affect
            // each other.
            if (frameworkElement != null)
            {
                frameworkElement.Opacity = 0;
                TempContent = frameworkElement;
            }

            // Name precedence: the item's name wins. With no intervals, the control's own
            // SymbolName is used. With intervals but no matching item, the name stays empty.
            string symbolName = string.Empty;
            if (!HasSymbolIntervals)
            {
                symbolName = SymbolName;
            }

            if (multiSymbolItem != null)
            {
                symbolName = multiSymbolItem.SymbolName;
            }

            var symbol = SymbolService.GetVectorSymbol(symbolName);
            if (symbol != null)
            {
                symbol.Opacity = 1;

                // The natural width must be read before Width is set to NaN below, because NaN
                // lets the symbol size to its container. The same applies to the height, which is
                // read before it is reset.
                originalWidth = symbol.Width;
                symbol.VerticalAlignment = VerticalAlignment.Top;
                VisualStateManager.GoToState(this, "VectorGraphicsCenterState", false);

                symbol.HorizontalAlignment = HorizontalAlignment.Left;
                // Clearing the bitmap source keeps a previous bitmap from showing alongside the
                // vector content.
                Source = null;

                symbol.Width = double.NaN;
                originalHeight = symbol.Height;

                Content = symbol;
                symbol.Height = double.NaN;
            }
            else
            {
                // With Content null, OriginalWidth and OriginalHeight come from the bitmap's pixel
                // size instead of the captured vector size.
                Content = null;
                VisualStateManager.GoToState(this, "Normal", false);
                Source = CreateSymbol(multiSymbolItem);
            }
        }

        private void ApplySymbolItem(IMultiSymbolItem symbolItem)
        {
            UpdateCurrentSymbol(symbolItem);
            UpdateSize();
        }

        private bool HasSymbolIntervals
        {
            get
            {
                return SymbolIntervals.Count > 0;
            }
        }

        private BitmapSource CreateSymbol(IMultiSymbolItem sender)
        {
            // Without a symbol service, no bitmap is produced.
            if (SymbolService == null)
            {
                return null;
            }

            if (sender != null)
            {
                return GetImageSource(sender.SymbolName);
            }
            else
            {
                if (!HasSymbolIntervals && !string.IsNullOrEmpty(SymbolName))
                {
                    return GetImageSource(SymbolName);
                }
            }

            return null;
        }

        #endregion Private Methods

        #region Other Summit

        #region Protected Methods
        protected virtual IMultiSymbolItem AddSymbol(string symbolName)
        {
            var symbolItem = new MultiSymbolItem();

            // The new picture maps to exactly one value, one past the highest end used so far. For
            // example, with intervals ending at 0, 1 and 2 the new picture is shown for value 3.
            int nextScaleFactor = 0;
            for (int i = 0; i < SymbolIntervals.Count; i++)
            {
                if (SymbolIntervals[i].End >= nextScaleFactor)
                {
                    nextScaleFactor = (int)SymbolIntervals[i].End + 1;
                }
            }

            var symbolInterval = new SymbolInterval();
            symbolInterval.Value = symbolItem;
            symbolInterval.Start = nextScaleFactor;
            symbolInterval.End = symbolInterval.Start;

            // Notice that we don't set to symbolInterval.End = nextScaleFactor + 1, we pair the
            // SymbolInterval to a specified value of dynamic expression value.
            symbolItem.SymbolName = symbolName;

            // The call goes through the virtual overload, so subclasses see pictures added by name
            // as well.
            AddSymbol(symbolInterval);

            return symbolItem;
        }

        protected virtual void AddSymbol(SymbolInterval symbolInterval)
        {
            SymbolIntervals.Add(symbolInterval);
        }

        protected virtual void RemoveSymbol(int symbolIndex)
        {
            SymbolIntervals.RemoveAt(symbolIndex);
        }

        protected override void ResetSize()
        {
            // The first picture is selected before sizing, so OriginalWidth and OriginalHeight
            // refer to it.
            SetCurrentSymbolItem(0);

            Stretch = false;
            LockAspectRatio = true;

            // OriginalWidth is NaN when a vector symbol had no explicit width; NaN is not copied
            // onto the control.
            if (double.IsNaN(OriginalWidth) == false)
            {
                this.Width = OriginalWidth;
            }

            if (double.IsNaN(OriginalHeight) == false)
            {
                this.Height = OriginalHeight;
            }

            SizeToBitmapSource(null);
        }

        /// <summary>
        /// Refresh the displayed image.
        /// </summary>
        protected override void Refresh()
        {
            if (currentSymbolItem != null)
            {
                // The shown item's name is copied so the base refresh works with the picture on
                // display. SymbolNameChanged returns early here because intervals exist.
                SymbolName = currentSymbolItem.SymbolName;
            }

            base.Refresh();
            InitializeSymbolIntervalMapper();
            UpdateSize();
        }

        /// <summary>
        /// Handles any necessary processing to ready the bitmapsource for rendering.
        /// </summary>
        /// <param name="bitmapSource">The bitmapsource to be processed.</param>
        /// <returns>The new processed bitmapsource.</returns>
        protected override BitmapSource PerformPostProcessing(BitmapSource bitmapSource)
        {
            // Transparency is taken per item from the shown picture, and is applied before the
            // base post-processing.
            if (currentSymbolItem != null)
            {
                if (this.currentSymbolItem.Transparent)
                {
                    bitmapSource = BitmapHelper.MakeTransparent(bitmapSource);
                }
            }

            return base.PerformPostProcessing(bitmapSource);
        }

        protected virtual void SetCurrentSymbolItem(int value)
        {
            // Indexes at or past the end are ignored.
            if (value >= SymbolIntervals.Count)
            {
                return;
            }

            IMultiSymbolItem symbolItem = SymbolIntervals[value].Value;

            if (symbolItem == null)
            {
                return;
            }

            // SymbolName is set first. Since intervals exist here, SymbolNameChanged returns
            // early, and the CurrentSymbolItem setter does the single apply.
            SymbolName = symbolItem.SymbolName;
            CurrentSymbolItem = symbolItem;
        }
        #endregion Protected Methods

        #region IMultiSymbol Members

        bool IMultiSymbol.LockAspectRatio
        {
            get
            {
                return LockAspectRatio;
            }

            set
            {
                LockAspectRatio = value;
            }
        }

        bool IMultiSymbol.AutoSize
        {
            get
            {
                // Always false; the setter discards any assignment.
                return false;
            }

            set
            {
            }
        }

        IBindingList IMultiSymbol.SymbolIntervals
        {
            get
            {
                return SymbolIntervals;
            }
        }

        IMultiSymbolItem IMultiSymbol.AddSymbol(string symbolName)
        {
            return AddSymbol(symbolName);
        }

        void IMultiSymbol.AddSymbol(IInterval<IMultiSymbolItem> symbolInterval)
        {
            AddSymbol(symbolInterval as SymbolInterval);
        }

        void IMultiSymbol.RemoveSymbol(int symbolIndex)
        {
            RemoveSymbol(symbolIndex);
        }

        void IMultiSymbol.SetSymbolIntervals(IBindingList symbolIntervals)
        {
            // Anything but a SymbolIntervalList, including null, is rejected.
            if (!(symbolIntervals is SymbolIntervalList list))
            {
                throw new ArgumentException("Object Item of type SymbolInterval expected.", nameof(symbolIntervals));
            }

            SymbolIntervals = list;
            // This reapplies the design-mode rule that the setter bypasses: the editor shows the
            // first picture.
            InitializeSymbolIntervalMapper();
        }

        void IMultiSymbol.SetCurrentSymbolItem(int value)
        {
            SetCurrentSymbolItem(value);
        }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                // Subscribers are attached to the helper, so FirePropertyChanged in the setters
                // reaches them.
                propertyChangedHelper.PropertyChanged += value;
            }

            remove
            {
                propertyChangedHelper.PropertyChanged -= value;
            }
        }

        #endregion IMultiSymbol Members

        #endregion other summit
    }
}
