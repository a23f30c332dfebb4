/*
 * Shows the local time as a text control that refreshes itself once per second. Outside design
 * mode a DispatcherTimer calls UpdateTimeAndString on each tick. That method reads LocalTime from
 * an IDateTimeEditService, fetched lazily from the service container, and writes both the
 * read-only Time and the formatted TimeString. Changes to display format, seconds, day of week,
 * font, border or padding recompute MinWidth and MinHeight by measuring a fixed sample time. Width
 * and Height are coerced so an explicit size never falls below those minimums, and Dispose stops
 * the timer and detaches its handler.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Bevel;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Controls.Effects;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
namespace Peldevio.ApplicationFramework.Controls
{
    [HelpID("objects.html#digital-clock-object")]
    [ControlMetadata(typeof(DigitalClock), DefaultWidth = 100, DefaultHeight = 30, DisplayName = "DigitalClockObject", GroupName = "ObjectsGalleryGroupNameHmiControls", FontIconUniCodeCharacter = "\uDB81\uDFC4", Priority = 40, IsKeyPanelType = true)]
    [MappedCFType(typeof(DigitalClockCF))]
    [MappedCFProperty("FontSize", "FontSizePixels")]
    [MappedCFProperty("FontWeight", "Bold")]
    [MappedCFProperty("FontStyle", "Italic")]
    [MappedCFProperty("TextDecorations", "Underline")]
    [MappedCFProperty("Visibility", "Visible")]
    [MappedCFProperty("IsEnabled", "Enabled")]
    [MappedCFEvent("MouseEnter", "MouseEnter")]
    [MappedCFEvent("MouseLeave", "MouseLeave")]
    [MappedCFEvent("PreviewMouseUp", "MouseUp")]
    [MappedCFEvent("PreviewMouseDown", "MouseDown")]
    [ScriptAdapter(typeof(ColorElementAdapter))]
    [RibbonDefaultContext("General")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.DateTimeViewModel, ControlsIde")]
    [MappedCFProperty("BevelEffectInfo", "BitmapEffect")]
    [EffectsProperty("BevelEffectInfo")]
    [SupportEffectsProperty(true, true)]
    public class DigitalClock : Control, IDisposable, IFontInitialInfo
    {
        public readonly static DependencyProperty BevelEffectInfoProperty;
        /// <summary>
        /// Time and TimeString are read-only dependency properties: only code holding these keys
        /// can set them, which here means the private setters below.
        /// </summary>
        public readonly static DependencyPropertyKey TimeStringPropertyKey;
        public readonly static DependencyProperty TimeStringProperty;
        public readonly static DependencyPropertyKey TimePropertyKey;
        public readonly static DependencyProperty TimeProperty;
        public readonly static DependencyProperty ShowSecondsProperty;
        public readonly static DependencyProperty DisplayFormatProperty;
        /// <summary>
        /// Stays null in design mode, where the constructor creates no timer, so Dispose has to
        /// check for null.
        /// </summary>
        private readonly DispatcherTimer _timer;
        /// <summary>
        /// A plain field rather than a dependency property, so ShowDayOfWeek gets no change
        /// callback from the property system and its setter does the refresh itself.
        /// </summary>
        private bool _showDayOfWeek;
        private IDateTimeEditService _timeEditServiceObject;
        /// <summary>
        /// A fixed sample time that CalculateMinimumHeight formats in place of the current time, so
        /// the measured minimum depends only on format and font settings and stays the same from
        /// tick to tick.
        /// </summary>
        private readonly static DateTime MaxTime;
        private FontFamily _initialFont;
        /// <summary>
        /// Stored only to satisfy IFontInitialInfo; nothing in this class reads the value back.
        /// </summary>
        FontFamily IFontInitialInfo.InitialFont
        {
            get { return _initialFont; }
            set { _initialFont = value; }
        }
        private double _initialFontSize;
        double IFontInitialInfo.InitialFontSize
        {
            get { return _initialFontSize; }
            set { _initialFontSize = value; }
        }
        static DigitalClock()
        {
            MaxTime = new DateTime(9999, 12, 31, 23, 59, 59, 999);
            // Both time properties are marked AffectsRender, so each timer tick that writes them
            // invalidates rendering.
            TimeStringPropertyKey = DependencyProperty.RegisterReadOnly("TimeString", typeof(string), typeof(DigitalClock), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
            TimeStringProperty = TimeStringPropertyKey.DependencyProperty;
            TimePropertyKey = DependencyProperty.RegisterReadOnly("Time", typeof(DateTime), typeof(DigitalClock), new FrameworkPropertyMetadata(DateTime.MinValue, FrameworkPropertyMetadataOptions.AffectsRender));
            TimeProperty = TimePropertyKey.DependencyProperty;
            // A DisplayFormat change both remeasures the minimum size and rebuilds the text
            // through the shared callback.
            FrameworkPropertyMetadata metadataDateTimeDisplayFormat = new FrameworkPropertyMetadata(DateTimeDisplayFormat.ShortDateLongTime, FrameworkPropertyMetadataOptions.AffectsMeasure, CalculateMinimumWidthHeightCallback);
            DisplayFormatProperty = DependencyProperty.Register("DisplayFormat", typeof(DateTimeDisplayFormat), typeof(DigitalClock), metadataDateTimeDisplayFormat);
            // ShowSeconds defaults to true; on change, UpdateTimeCallback rebuilds the text and
            // the minimum size.
            FrameworkPropertyMetadata metadataBool = new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsMeasure, UpdateTimeCallback);
            ShowSecondsProperty = DependencyProperty.Register("ShowSeconds", typeof(bool), typeof(DigitalClock), metadataBool);
            // Width and Height default to NaN for auto sizing. The coercion compares the value
            // with MinHeight or MinWidth, and any comparison with NaN is false, so NaN passes
            // through unchanged. An explicit Width of 40 with MinWidth 98 comes back as 98.
            HeightProperty.OverrideMetadata(typeof(DigitalClock), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsMeasure, null, new CoerceValueCallback(CoerceMinHeightValue)));
            WidthProperty.OverrideMetadata(typeof(DigitalClock), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsMeasure, null, new CoerceValueCallback(CoerceMinWidthValue)));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DigitalClock), new FrameworkPropertyMetadata(typeof(DigitalClock)));
            // These overrides keep each font property's inherited default and only add the
            // callback that recomputes the minimum size.
            FontFamilyProperty.OverrideMetadata(typeof(DigitalClock), new FrameworkPropertyMetadata(FontFamilyProperty.DefaultMetadata.DefaultValue, new PropertyChangedCallback(CalculateMinimumWidthHeightCallback)));
            FontSizeProperty.OverrideMetadata(typeof(DigitalClock), new FrameworkPropertyMetadata(FontSizeProperty.DefaultMetadata.DefaultValue, new PropertyChangedCallback(CalculateMinimumWidthHeightCallback)));
            FontStretchProperty.OverrideMetadata(typeof(DigitalClock), new FrameworkPropertyMetadata(FontStretchProperty.DefaultMetadata.DefaultValue, new PropertyChangedCallback(CalculateMinimumWidthHeightCallback)));
            FontStyleProperty.OverrideMetadata(typeof(DigitalClock), new FrameworkPropertyMetadata(FontStyleProperty.DefaultMetadata.DefaultValue, new PropertyChangedCallback(CalculateMinimumWidthHeightCallback)));
            FontWeightProperty.OverrideMetadata(typeof(DigitalClock), new FrameworkPropertyMetadata(FontWeightProperty.DefaultMetadata.DefaultValue, new PropertyChangedCallback(CalculateMinimumWidthHeightCallback)));
            // BorderThickness and Padding are terms in the minimum size sum, so changing either
            // one triggers a recompute.
            BorderThicknessProperty.AddOwner(typeof(DigitalClock), new FrameworkPropertyMetadata(CalculateMinimumWidthHeightCallback));
            PaddingProperty.AddOwner(typeof(DigitalClock), new FrameworkPropertyMetadata(CalculateMinimumWidthHeightCallback));
            // A transparent default background is still a brush, so the whole area remains
            // hit-testable, unlike a null background.
            BackgroundProperty.AddOwner(typeof(DigitalClock), new FrameworkPropertyMetadata(Brushes.Transparent));
            BevelEffectInfoProperty = BevelVisual.BevelEffectInfoProperty.AddOwner(typeof(DigitalClock), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));
        }
        public DigitalClock()
        {
            // In the designer no timer is created, so the control shows the time captured at
            // construction and never updates it.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                _timer = new DispatcherTimer();
                // DispatcherTimer raises Tick on the dispatcher thread it was created on, so
                // OnTimerTick can set dependency properties directly.
                _timer.Interval = new TimeSpan(0, 0, 1);
                _timer.Tick += OnTimerTick;
                _timer.IsEnabled = true;
            }
            // The setter already computes the string and minimum size once. The call after it
            // refreshes the string again, and the call after that requests a redraw.
            ShowDayOfWeek = false;
            UpdateTimeAndString();
            InvalidateVisual();
        }
        /// <summary>
        /// Shared by DisplayFormat and the font, border and padding properties, because all of them
        /// change either the text or the size needed to show it.
        /// </summary>
        private static void CalculateMinimumWidthHeightCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            DigitalClock digitalClock = (DigitalClock)sender;
            digitalClock.CalculateMinimumHeight();
            digitalClock.UpdateTimeAndString();
        }
        private void UpdateTimeAndString()
        {
            // Both values come from the service's LocalTime, so the displayed clock follows that
            // service and not DateTime.Now directly.
            Time = _timeEditService.LocalTime;
            TimeString = DateTimeStringHelper.CreateTimeString(_timeEditService.LocalTime, DisplayFormat, ShowSeconds, ShowDayOfWeek);
        }
        private void OnTimerTick(object sender, EventArgs e)
        {
            UpdateTimeAndString();
        }
        [IsBindable(BindableTargets.None)]
        public BevelEffectInfo BevelEffectInfo
        {
            get { return (BevelEffectInfo)GetValue(BevelEffectInfoProperty); }
            set { SetValue(BevelEffectInfoProperty, value); }
        }
        [Browsable(false)]
        public string TimeString
        {
            get { return (string)GetValue(TimeStringProperty); }
            private set { SetValue(TimeStringPropertyKey, value); }
        }
        [Browsable(false)]
        public DateTime Time
        {
            get { return (DateTime)GetValue(TimeProperty); }
            private set { SetValue(TimePropertyKey, value); }
        }
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_DisplayFormat")]
        public DateTimeDisplayFormat DisplayFormat
        {
            get { return (DateTimeDisplayFormat)GetValue(DisplayFormatProperty); }
            set { SetValue(DisplayFormatProperty, value); }
        }
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_ShowSeconds")]
        public bool ShowSeconds
        {
            get { return (bool)GetValue(ShowSecondsProperty); }
            set { SetValue(ShowSecondsProperty, value); }
        }
        /// <summary>
        /// The order of the two calls does not matter, because CalculateMinimumHeight formats
        /// MaxTime rather than reading TimeString.
        /// </summary>
        private static void UpdateTimeCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            DigitalClock digitalClock = (DigitalClock)sender;
            digitalClock.UpdateTimeAndString();
            digitalClock.CalculateMinimumHeight();
        }
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_ShowDayOfWeek")]
        public bool ShowDayOfWeek
        {
            get { return _showDayOfWeek; }
            set
            {
                // The field is set before the refresh calls, so both of them see the new value.
                _showDayOfWeek = value;
                UpdateTimeAndString();
                CalculateMinimumHeight();
            }
        }
        /// <summary>
        /// The service is fetched on first use and cached. A null result is not cached, because the
        /// ?? check runs again on the next access and retries the lookup.
        /// </summary>
        private IDateTimeEditService _timeEditService => _timeEditServiceObject ?? (_timeEditServiceObject = ServiceContainerCF.GetServiceSafe<IDateTimeEditService>());
        private static object CoerceMinHeightValue(DependencyObject sender, object result)
        {
            DigitalClock digitalClock = (DigitalClock)sender;
            // Returns MinHeight in place of any smaller requested height. NaN is left untouched,
            // since the comparison is false.
            if ((double)result < digitalClock.MinHeight)
                result = digitalClock.MinHeight;
            return result;
        }
        private static object CoerceMinWidthValue(DependencyObject sender, object result)
        {
            DigitalClock digitalClock = (DigitalClock)sender;
            if ((double)result < digitalClock.MinWidth)
                result = digitalClock.MinWidth;
            return result;
        }
        private void CalculateMinimumHeight()
        {
            // The text is built with the same helper and flags as TimeString, so the measured
            // width matches what is shown, except that the sample time stands in for the current
            // time.
            string timeString = DateTimeStringHelper.CreateTimeString(MaxTime, DisplayFormat, ShowSeconds, ShowDayOfWeek);
            // Measured with the control's current font settings and its DPI scale, so the result
            // is in device-independent units that match layout.
            var textFormatted = new FormattedText(timeString, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, Foreground, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            // Sets MinWidth as well as MinHeight. Example: text 80 wide, border 1 and 1, padding 2
            // and 2, FontSize 12 gives a MinWidth of 98. The extra FontSize adds room beyond the
            // measured text.
            this.MinWidth = textFormatted.Width + BorderThickness.Left + BorderThickness.Right + Padding.Left + Padding.Right + FontSize;
            this.MinHeight = textFormatted.Height + BorderThickness.Top + BorderThickness.Bottom + Padding.Top + Padding.Bottom;
            // Raises only explicit sizes that are too small, since a NaN auto size fails the
            // comparison. Setting Height or Width also runs the coercion callbacks registered in
            // the static constructor.
            if (Height < MinHeight)
                Height = MinHeight;
            if (Width < MinWidth)
                Width = MinWidth;
        }
        /// <summary>
        /// Stopping the timer ends the ticks, and removing the handler means the timer no longer
        /// holds a reference to this control.
        /// </summary>
        protected virtual void Dispose()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Tick -= OnTimerTick;
            }
        }
        /// <summary>
        /// The explicit interface method forwards to the protected virtual Dispose, so derived
        /// classes can extend cleanup by overriding it.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }
    }
}
