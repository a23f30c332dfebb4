/*
 * Adapts the date/time roller and drop-down picker controls to the framework's control interfaces,
 * and provides the WPF hosts that place them in the designer. DateTimeRollerControl and
 * DateTimePickerControl mostly forward explicit interface members to their base controls. The
 * exceptions are touch-scroll sensitivity and loop scrolling, which are stored in fields and
 * pushed into every inner roller. DateTimeRollerHost exposes Value and DefaultValueColor as
 * dependency properties, forwards Format to its hosted control, and pins its own size to that
 * control's size. DateTimePickerHost reuses all of this, swaps in a picker as the hosted control,
 * and adds ArrowBoxWidth.
 */
namespace Peldevio.ApplicationFramework.Controls.DateTimeRoller {
	[Core.Api.DI.PlatformFactory.PlatformFactoryAttribute(typeof(DateTimeRollerControl), typeof(IDateTimeRoller), (System.Type)null, 0)]
	[Core.Api.DI.PlatformFactory.PlatformFactoryDesignTimeUsageAttribute]
	[Core.Api.DI.PlatformFactory.PlatformFactorySimulationUsageAttribute]
	public class DateTimeRollerControl : Resco.UIElements.Controls.UIDateTimeRollerControl, IDateTimeRoller, Peldevio.ApplicationFramework.Controls.RollerPanel.IRollerPanelBase, Peldevio.ApplicationFramework.Controls.IRescoControl, Peldevio.ApplicationFramework.Controls.IThirdPartyControl {
		private bool isLoopScrollEnabled;

		/// <summary>
		/// The starting value comes from ResourceLoader. It is kept in this field only, so a new
		/// control reports it even before any roller has been given a sensitivity.
		/// </summary>
		private int touchScrollSensitivity = global::ResourceLoader.GetInt(35);

		/// <summary>
		/// Virtual so a subclass can change how sensitivity is stored or applied. The interface
		/// member below routes through here, so an override also covers callers that use
		/// IRescoControl.
		/// </summary>
		protected virtual int TouchScrollSensitivity {
			get {
				return touchScrollSensitivity;
			}
			set {
				// The field is written before the loop, so the getter returns the new value even
				// when Rollers is empty and no roller is touched. Only rollers already in the
				// collection at this moment are updated.
				touchScrollSensitivity = value;
				// This is the expanded form of a foreach over a non-generic collection: manual
				// MoveNext, then disposal in finally.
				System.Collections.IEnumerator enumerator = ((System.Collections.CollectionBase)base.Rollers).GetEnumerator();
				try {
					while (enumerator.MoveNext()) {
						((Resco.UIElements.UIScrollView)(Resco.UIElements.UIRoller)enumerator.Current).TouchScrollSensitivity = value;
					}
				}
				finally {
					// The non-generic IEnumerator is not itself IDisposable, so Dispose is called
					// only when the concrete enumerator also implements that interface. This runs
					// even if a cast or assignment in the loop throws.
					System.IDisposable disposable = enumerator as System.IDisposable;
					if (disposable != null) {
						disposable.Dispose();
					}
				}
			}
		}

		System.Drawing.Font Peldevio.ApplicationFramework.Controls.IThirdPartyControl.Font {
			get {
				// The cast selects the inherited Control.Font. A plain Font here would bind to the
				// class's own public member rather than recursing into this explicit
				// implementation.
				return ((System.Windows.Forms.Control)this).Font;
			}
			set {
				((System.Windows.Forms.Control)this).Font = value;
			}
		}

		/// <summary>
		/// The conversion between BrushCF and GradientColor goes through ToBrushCF and DoGradient, in both
		/// directions.
		/// </summary>
		Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF Peldevio.ApplicationFramework.Controls.IRescoControl.Background {
			get {
				// The getter builds a new BrushCF from the current gradient on every read.
				// Changing the returned object therefore does not change the control; assign it
				// back through the setter instead.
				return Peldevio.ApplicationFramework.Controls.Extensions.RescoGradientColorExtensions.ToBrushCF(base.BackgroundGradient);
			}
			set {
				Resco.Drawing.GradientColor gradient;
				// DoGradient fills the out parameter, and the gradient is applied only after that
				// conversion has returned.
				Peldevio.ApplicationFramework.Controls.Extensions.RescoGradientColorExtensions.DoGradient(value, out gradient);
				base.BackgroundGradient = gradient;
			}
		}

		System.Drawing.Color Peldevio.ApplicationFramework.Controls.IRescoControl.BorderColor {
			get {
				return base.BorderColor;
			}
			set {
				base.BorderColor = value;
			}
		}

		System.Drawing.Color Peldevio.ApplicationFramework.Controls.IRescoControl.Foreground {
			get {
				return ((System.Windows.Forms.Control)this).ForeColor;
			}
			set {
				((System.Windows.Forms.Control)this).ForeColor = value;
			}
		}

		int Peldevio.ApplicationFramework.Controls.IRescoControl.BorderThickness {
			get {
				return base.BorderThickness;
			}
			set {
				base.BorderThickness = value;
			}
		}

		int Peldevio.ApplicationFramework.Controls.IRescoControl.TouchScrollSensitivity {
			get {
				// Goes through the protected virtual property, not the field, so setting through
				// the interface also updates the rollers.
				return TouchScrollSensitivity;
			}
			set {
				TouchScrollSensitivity = value;
			}
		}

		System.Drawing.Color Peldevio.ApplicationFramework.Controls.RollerPanel.IRollerPanelBase.TitleBackground {
			get {
				return base.TitleBackColor;
			}
			set {
				base.TitleBackColor = value;
			}
		}

		System.Drawing.Color Peldevio.ApplicationFramework.Controls.RollerPanel.IRollerPanelBase.TitleForeground {
			get {
				return base.TitleForeColor;
			}
			set {
				base.TitleForeColor = value;
			}
		}

		bool Peldevio.ApplicationFramework.Controls.RollerPanel.IRollerPanelBase.IsTitleVisible {
			get {
				return base.ShowRollerTitles;
			}
			set {
				base.ShowRollerTitles = value;
			}
		}

		int Peldevio.ApplicationFramework.Controls.RollerPanel.IRollerPanelBase.TouchScrollFriction {
			get {
				return base.TouchScrollFriction;
			}
			set {
				base.TouchScrollFriction = value;
			}
		}

		System.Drawing.Color Peldevio.ApplicationFramework.Controls.RollerPanel.IRollerPanelBase.SelectedForeground {
			get {
				return base.SelectedForeColor;
			}
			set {
				base.SelectedForeColor = value;
			}
		}

		System.Drawing.Font Peldevio.ApplicationFramework.Controls.RollerPanel.IRollerPanelBase.TitleFont {
			get {
				return base.TitleFont;
			}
			set {
				base.TitleFont = value;
			}
		}

		bool Peldevio.ApplicationFramework.Controls.RollerPanel.IRollerPanelBase.IsLoopScrollEnabled {
			get {
				// Returns the stored flag rather than reading the rollers back, so it reflects the
				// last value set through this interface.
				return isLoopScrollEnabled;
			}
			set {
				// Same pattern as TouchScrollSensitivity: the flag is stored first, then copied to
				// each roller currently in Rollers.
				isLoopScrollEnabled = value;
				System.Collections.IEnumerator enumerator = ((System.Collections.CollectionBase)base.Rollers).GetEnumerator();
				try {
					while (enumerator.MoveNext()) {
						((Resco.UIElements.UIRoller)enumerator.Current).EnableLoopScroll = value;
					}
				}
				finally {
					System.IDisposable disposable = enumerator as System.IDisposable;
					if (disposable != null) {
						disposable.Dispose();
					}
				}
			}
		}

		event System.EventHandler IDateTimeRoller.ValueChanged {
			add {
				// ValueChanged is an alias for the base SelectionChanged event. Handlers are
				// attached directly to that event, so a remove must pass the same delegate
				// instance that was added.
				base.SelectionChanged += value;
			}
			remove {
				base.SelectionChanged -= value;
			}
		}

		System.DateTime IDateTimeRoller.Value {
			get {
				return base.Value;
			}
			set {
				base.Value = value;
			}
		}

		System.Windows.Forms.DateTimePickerFormat IDateTimeRoller.Format {
			get {
				return base.Format;
			}
			set {
				base.Format = value;
			}
		}

		string IDateTimeRoller.CustomFormat {
			get {
				return base.CustomFormat;
			}
			set {
				base.CustomFormat = value;
			}
		}

		System.Drawing.Color IDateTimeRoller.DefaultValueColor {
			get {
				return base.DefaultValueColor;
			}
			set {
				base.DefaultValueColor = value;
			}
		}

		public DateTimeRollerControl() {
		}
	}

	/// <summary>
	/// The WPF-side element used in the designer. It wraps a DateTimeRollerHostCF and exposes its
	/// settings as bindable properties that change notification and redraw.
	/// </summary>
	[Peldevio.ApplicationFramework.Attributes.RibbonDefaultContextAttribute("General")]
	[Peldevio.ApplicationFramework.Attributes.RibbonContextContainerAttribute("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.DateTimeRoller.SettingsViewModel, ControlsIde", SortOrder = 0)]
	[Peldevio.ApplicationFramework.Attributes.ScriptAdapterAttribute(typeof(Peldevio.ApplicationFramework.Controls.Script.DateTimeRollerAdapter))]
	[Core.Controls.Api.Mappings.MappedCFTypeAttribute(typeof(DateTimeRollerHostCF))]
	public class DateTimeRollerHost : Peldevio.ApplicationFramework.Controls.RollerPanel.RollerPanelHostBase {
		/// <summary>
		/// Created by AddOwner on the Meter control's ValueProperty, not registered anew, so both
		/// types share one property identity with per-owner metadata.
		/// </summary>
		public static readonly System.Windows.DependencyProperty ValueProperty;

		/// <summary>
		/// Holds a WPF Brush. The change callback converts it to a Color for the hosted control.
		/// </summary>
		public static readonly System.Windows.DependencyProperty DefaultValueColorProperty;

		static DateTimeRollerHost() {
			// This initial value is never read; it is replaced before first use.
			System.Windows.FrameworkPropertyMetadata metadata = default(System.Windows.FrameworkPropertyMetadata);
			System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DateTimeRollerHost), (System.Windows.PropertyMetadata)new System.Windows.FrameworkPropertyMetadata((object)typeof(DateTimeRollerHost)));
			// DateTime.UtcNow is evaluated once, when the type is initialized, so every host that
			// never sets Value shares that same default timestamp.
			metadata = new System.Windows.FrameworkPropertyMetadata((object)global::System.DateTime.UtcNow);
			// The two-way binding default is taken from a ResourceLoader integer: any non-zero
			// value turns it on.
			metadata.BindsTwoWayByDefault = global::ResourceLoader.GetInt(4) != 0;
			ValueProperty = Peldevio.ApplicationFramework.Controls.Controls.Meter.ValueProperty.AddOwner(typeof(DateTimeRollerHost), (System.Windows.PropertyMetadata)metadata);
			// The Gray brush is only the metadata default. OnDefaultValueColorChanged runs only
			// when the effective value changes, so the default alone pushes nothing to the hosted
			// control.
			metadata = new System.Windows.FrameworkPropertyMetadata((object)global::System.Windows.Media.Brushes.Gray, new System.Windows.PropertyChangedCallback(OnDefaultValueColorChanged));
			DefaultValueColorProperty = System.Windows.DependencyProperty.Register(global::adf.bry(39318), typeof(System.Windows.Media.Brush), typeof(DateTimeRollerHost), (System.Windows.PropertyMetadata)metadata);
		}

		public DateTimeRollerHost() {
			// In a derived host the base constructor runs first and assigns this control, then the
			// derived constructor replaces it. DateTimePickerHost does exactly that.
			base.HostedControl = new DateTimeRollerHostCF();
		}

		[Peldevio.ApplicationFramework.Attributes.IsBindable(Peldevio.ApplicationFramework.Attributes.BindableTargets.Display | Peldevio.ApplicationFramework.Attributes.BindableTargets.In)]
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("Set and gets the default value color.")]
		public System.Windows.Media.Brush DefaultValueColor {
			get {
				return (System.Windows.Media.Brush)GetValue(DefaultValueColorProperty);
			}
			set {
				SetValue(DefaultValueColorProperty, value);
			}
		}

		public DateTimeRollerFormat Format {
			get {
				return HostedDateTimeRoller.Format;
			}
			set {
				// Returning on an equal value suppresses both the change notification and the
				// repaint.
				if (HostedDateTimeRoller.Format == value) {
					return;
				}
				// The order matters: the hosted control is updated, then listeners are notified
				// (so a read of Format inside a handler already sees the new value), and then the
				// host is invalidated.
				HostedDateTimeRoller.Format = value;
				this.FirePropertyChanged((System.Linq.Expressions.Expression<System.Func<DateTimeRollerFormat>>)(() => Format));
				Invalidate();
			}
		}

		private DateTimeRollerHostCF HostedDateTimeRoller {
			get {
				// A hard cast: it throws InvalidCastException if HostedControl holds something
				// that is not a DateTimeRollerHostCF.
				return (DateTimeRollerHostCF)HostedControl;
			}
		}

		private static void OnDefaultValueColorChanged(System.Windows.DependencyObject dependencyObject, System.Windows.DependencyPropertyChangedEventArgs e) {
			DateTimeRollerHost host = (DateTimeRollerHost)(object)dependencyObject;
			// Changes that arrive after the hosted control is disposed are ignored, so a late
			// binding update does not touch a dead control.
			if (host.IsHostedControlDisposed) {
				return;
			}
			// SetColorProperty receives the raw new value and hands the lambda a
			// System.Drawing.Color, which the lambda stores on the hosted control.
			host.SetColorProperty<DateTimeRollerHostCF>(host.HostedDateTimeRoller, e.NewValue, delegate(DateTimeRollerHostCF control, System.Drawing.Color color) {
				control.DefaultValueColor = color;
			});
		}

		protected override void OnHostedResize(object sender, System.EventArgs e) {
			// Pins min, max and actual size to the hosted control, so WPF layout can neither
			// stretch nor shrink the host. For a 200×120 hosted control, MinWidth, MaxWidth and
			// Width all become 200, and MinHeight, MaxHeight and Height all become 120.
			MinHeight = (double)HostedControl.Height;
			MinWidth = (double)HostedControl.Width;
			MaxWidth = (double)HostedControl.Width;
			MaxHeight = (double)HostedControl.Height;
			Width = MaxWidth;
			Height = MaxHeight;
		}

		/// <summary>
		/// Typed as object, so the CLR wrapper does no DateTime check. Its default, though, is the
		/// DateTime set in the static constructor.
		/// </summary>
		public object Value {
			get {
				return GetValue(ValueProperty);
			}
			set {
				SetValue(ValueProperty, value);
			}
		}
	}
}

namespace Peldevio.ApplicationFramework.Controls.DateTimePicker {
	/// <summary>
	/// The drop-down counterpart of DateTimeRollerControl. It also implements IDateTimeRoller, and
	/// its roller settings reach the inner rollers through DropDownRoller rather than its own
	/// Rollers collection.
	/// </summary>
	[Core.Api.DI.PlatformFactory.PlatformFactoryAttribute(typeof(DateTimePickerControl), typeof(IDateTimePicker), (System.Type)null, 0)]
	[Core.Api.DI.PlatformFactory.PlatformFactoryDesignTimeUsageAttribute]
	[Core.Api.DI.PlatformFactory.PlatformFactorySimulationUsageAttribute]
	public class DateTimePickerControl : Resco.UIElements.Controls.UIDateTimePickerControl, IDateTimePicker, Peldevio.ApplicationFramework.Controls.DateTimeRoller.IDateTimeRoller, Peldevio.ApplicationFramework.Controls.RollerPanel.IRollerPanelBase, Peldevio.ApplicationFramework.Controls.IRescoControl, Peldevio.ApplicationFramework.Controls.IThirdPartyControl {
		private bool isLoopScrollEnabled;

		private int touchScrollSensitivity = global::ResourceLoader.GetInt(35);

		protected virtual int TouchScrollSensitivity {
			get {
				return touchScrollSensitivity;
			}
			set {
				touchScrollSensitivity = value;
				// Sensitivity is pushed to the rollers inside the drop-down panel. As in the
				// roller control, the field is stored first and only rollers existing now are
				// updated.
				System.Collections.IEnumerator enumerator = ((System.Collections.CollectionBase)base.DropDownRoller.Rollers).GetEnumerator();
				try {
					while (enumerator.MoveNext()) {
						((Resco.UIElements.UIScrollView)(Resco.UIElements.UIRoller)enumerator.Current).TouchScrollSensitivity = value;
					}
				}
				finally {
					System.IDisposable disposable = enumerator as System.IDisposable;
					if (disposable != null) {
						disposable.Dispose();
					}
				}
			}
		}

		System.Drawing.Font Peldevio.ApplicationFramework.Controls.IThirdPartyControl.Font {
			get {
				return ((System.Windows.Forms.Control)this).Font;
			}
			set {
				((System.Windows.Forms.Control)this).Font = value;
			}
		}

		Peldevio.ApplicationFramework.Common.Graphics.Logic.BrushCF Peldevio.ApplicationFramework.Controls.IRescoControl.Background {
			get {
				return Peldevio.ApplicationFramework.Controls.Extensions.RescoGradientColorExtensions.ToBrushCF(base.BackgroundGradient);
			}
			set {
				Resco.Drawing.GradientColor gradient;
				Peldevio.ApplicationFramework.Controls.Extensions.RescoGradientColorExtensions.DoGradient(value, out gradient);
				base.BackgroundGradient = gradient;
			}
		}

		System.Drawing.Color Peldevio.ApplicationFramework.Controls.IRescoControl.BorderColor {
			get {
				return base.BorderColor;
			}
			set {
				base.BorderColor = value;
			}
		}

		System.Drawing.Color Peldevio.ApplicationFramework.Controls.IRescoControl.Foreground {
			get {
				return ((System.Windows.Forms.Control)this).ForeColor;
			}
			set {
				((System.Windows.Forms.Control)this).ForeColor = value;
			}
		}

		int Peldevio.ApplicationFramework.Controls.IRescoControl.BorderThickness {
			get {
				return base.BorderThickness;
			}
			set {
				base.BorderThickness = value;
			}
		}

		int Peldevio.ApplicationFramework.Controls.IRescoControl.TouchScrollSensitivity {
			get {
				return TouchScrollSensitivity;
			}
			set {
				TouchScrollSensitivity = value;
			}
		}

		int IDateTimePicker.ArrowBoxWidth {
			get {
				// ArrowBoxWidth and DropDownButtonWidth below both read and write the same base
				// DropDownButtonWidth. Setting either one changes what the other returns.
				return base.DropDownButtonWidth;
			}
			set {
				base.DropDownButtonWidth = value;
			}
		}

		System.Drawing.Color Peldevio.ApplicationFramework.Controls.RollerPanel.IRollerPanelBase.TitleBackground {
			get {
				return base.TitleBackColor;
			}
			set {
				base.TitleBackColor = value;
			}
		}

		System.Drawing.Color Peldevio.ApplicationFramework.Controls.RollerPanel.IRollerPanelBase.TitleForeground {
			get {
				return base.TitleForeColor;
			}
			set {
				base.TitleForeColor = value;
			}
		}

		bool Peldevio.ApplicationFramework.Controls.RollerPanel.IRollerPanelBase.IsTitleVisible {
			get {
				return base.ShowRollerTitles;
			}
			set {
				base.ShowRollerTitles = value;
			}
		}

		int Peldevio.ApplicationFramework.Controls.RollerPanel.IRollerPanelBase.TouchScrollFriction {
			get {
				// Friction is read from and written to the drop-down roller panel, not the picker
				// itself.
				return ((Resco.UIElements.UIRollerPanel)base.DropDownRoller).TouchScrollFriction;
			}
			set {
				((Resco.UIElements.UIRollerPanel)base.DropDownRoller).TouchScrollFriction = value;
			}
		}

		System.Drawing.Color Peldevio.ApplicationFramework.Controls.RollerPanel.IRollerPanelBase.SelectedForeground {
			get {
				return base.SelectedForeColor;
			}
			set {
				base.SelectedForeColor = value;
			}
		}

		bool Peldevio.ApplicationFramework.Controls.RollerPanel.IRollerPanelBase.IsLoopScrollEnabled {
			get {
				return isLoopScrollEnabled;
			}
			set {
				// The stored flag is copied to each roller currently held by the drop-down roller.
				isLoopScrollEnabled = value;
				System.Collections.IEnumerator enumerator = ((System.Collections.CollectionBase)base.DropDownRoller.Rollers).GetEnumerator();
				try {
					while (enumerator.MoveNext()) {
						((Resco.UIElements.UIRoller)enumerator.Current).EnableLoopScroll = value;
					}
				}
				finally {
					System.IDisposable disposable = enumerator as System.IDisposable;
					if (disposable != null) {
						disposable.Dispose();
					}
				}
			}
		}

		System.Drawing.Font Peldevio.ApplicationFramework.Controls.RollerPanel.IRollerPanelBase.TitleFont {
			get {
				return base.TitleFont;
			}
			set {
				base.TitleFont = value;
			}
		}

		int IDateTimePicker.DropDownButtonWidth {
			get {
				return base.DropDownButtonWidth;
			}
			set {
				base.DropDownButtonWidth = value;
			}
		}

		System.Drawing.Color IDateTimePicker.DropDownBackColor {
			get {
				return base.DropDownBackColor;
			}
			set {
				base.DropDownBackColor = value;
			}
		}

		event System.EventHandler Peldevio.ApplicationFramework.Controls.DateTimeRoller.IDateTimeRoller.ValueChanged {
			add {
				// Unlike the roller control, which maps to SelectionChanged, this maps to the base
				// ValueChanged event.
				base.ValueChanged += value;
			}
			remove {
				base.ValueChanged -= value;
			}
		}

		System.DateTime Peldevio.ApplicationFramework.Controls.DateTimeRoller.IDateTimeRoller.Value {
			get {
				return base.Value;
			}
			set {
				base.Value = value;
			}
		}

		System.Windows.Forms.DateTimePickerFormat Peldevio.ApplicationFramework.Controls.DateTimeRoller.IDateTimeRoller.Format {
			get {
				return base.Format;
			}
			set {
				base.Format = value;
			}
		}

		string Peldevio.ApplicationFramework.Controls.DateTimeRoller.IDateTimeRoller.CustomFormat {
			get {
				return base.CustomFormat;
			}
			set {
				base.CustomFormat = value;
			}
		}

		System.Drawing.Color Peldevio.ApplicationFramework.Controls.DateTimeRoller.IDateTimeRoller.DefaultValueColor {
			get {
				// Maps to RollerDefaultValueColor, the base member used here instead of the
				// DefaultValueColor the roller control uses.
				return base.RollerDefaultValueColor;
			}
			set {
				base.RollerDefaultValueColor = value;
			}
		}

		public DateTimePickerControl() {
		}
	}

	/// <summary>
	/// A WPF container whose Format setter falls back to a default, and whose info object reports
	/// the bounds of three named template parts.
	/// </summary>
	[Core.Controls.Api.Mappings.MappedCFTypeAttribute(typeof(Peldevio.ApplicationFramework.Controls.DateTimePicker.IncDecDateTimePickerControlCF))]
	public class IncDecDateTimePickerControl : Peldevio.ApplicationFramework.Controls.Controls.RenderableContainerControl {
		private Peldevio.ApplicationFramework.Controls.DateTimeRoller.DateTimeRollerFormat format;

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public virtual IncDecDateTimePickerControlInfo IncDecDateTimePickerControlInfo {
			get {
				// A new info object is built on every read, so each caller gets a fresh snapshot
				// of the part bounds at that moment.
				return CreateIncDecDateTimePickerControlInfo();
			}
		}

		public Peldevio.ApplicationFramework.Controls.DateTimeRoller.DateTimeRollerFormat Format {
			get {
				return format;
			}
			set {
				// Enum.IsDefined is false for any value matching no named member, such as an
				// integer cast with no member of that value. Such values are replaced by a
				// fallback read from ResourceLoader instead of being stored.
				if (!System.Enum.IsDefined(typeof(Peldevio.ApplicationFramework.Controls.DateTimeRoller.DateTimeRollerFormat), (object)value)) {
					value = (Peldevio.ApplicationFramework.Controls.DateTimeRoller.DateTimeRollerFormat)global::ResourceLoader.GetInt(3);
				}
				format = value;
			}
		}

		static IncDecDateTimePickerControl() {
			System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(IncDecDateTimePickerControl), (System.Windows.PropertyMetadata)new System.Windows.FrameworkPropertyMetadata((object)typeof(IncDecDateTimePickerControl)));
		}

		public IncDecDateTimePickerControl() {
		}

		protected virtual IncDecDateTimePickerControlInfo CreateIncDecDateTimePickerControlInfo() {
			// Virtual so a subclass can compute the bounds differently. Each bound is looked up
			// through GetBounds with a part name obtained from adf.bry.
			return new IncDecDateTimePickerControlInfo {
				IncrementButtonBounds = GetBounds(global::adf.bry(39168)),
				DecrementButtonBounds = GetBounds(global::adf.bry(39282)),
				DateTimeControlBounds = GetBounds(global::adf.bry(39270))
			};
		}
	}

	/// <summary>
	/// Reuses all of DateTimeRollerHost (Value, DefaultValueColor, Format and resize pinning) but
	/// hosts a DateTimePickerHostCF and adds ArrowBoxWidth.
	/// </summary>
	[Core.Controls.Api.Mappings.MappedCFTypeAttribute(typeof(DateTimePickerHostCF))]
	[Peldevio.ApplicationFramework.Attributes.RibbonDefaultContextAttribute("General")]
	[Peldevio.ApplicationFramework.Attributes.RibbonContextContainerAttribute("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.DateTimeRoller.SettingsViewModel, ControlsIde", SortOrder = 0)]
	[Peldevio.ApplicationFramework.Attributes.ScriptAdapterAttribute(typeof(Peldevio.ApplicationFramework.Controls.Script.DateTimePickerAdapter))]
	public class DateTimePickerHost : Peldevio.ApplicationFramework.Controls.DateTimeRoller.DateTimeRollerHost {
		static DateTimePickerHost() {
			System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DateTimePickerHost), (System.Windows.PropertyMetadata)new System.Windows.FrameworkPropertyMetadata((object)typeof(DateTimePickerHost)));
			// This only changes the MinHeight default. The inherited OnHostedResize sets MinHeight
			// as a local value on each hosted resize, and a local value takes precedence over this
			// default.
			System.Windows.FrameworkElement.MinHeightProperty.OverrideMetadata(typeof(DateTimePickerHost), (System.Windows.PropertyMetadata)new System.Windows.FrameworkPropertyMetadata((object)global::ResourceLoader.GetDouble(11)));
		}

		public DateTimePickerHost() {
			// Replaces the DateTimeRollerHostCF that the base constructor assigned just before.
			base.HostedControl = new DateTimePickerHostCF();
		}

		public int ArrowBoxWidth {
			get {
				return HostedDateTimePicker.ArrowBoxWidth;
			}
			set {
				// Same pattern as Format: equal values are ignored, otherwise the value is set,
				// then the change is notified, then the host is invalidated.
				if (HostedDateTimePicker.ArrowBoxWidth == value) {
					return;
				}
				HostedDateTimePicker.ArrowBoxWidth = value;
				this.FirePropertyChanged((System.Linq.Expressions.Expression<System.Func<int>>)(() => ArrowBoxWidth));
				Invalidate();
			}
		}

		private DateTimePickerHostCF HostedDateTimePicker {
			get {
				// A hard cast: it throws InvalidCastException if HostedControl holds anything
				// other than a DateTimePickerHostCF.
				return (DateTimePickerHostCF)HostedControl;
			}
		}
	}
}
