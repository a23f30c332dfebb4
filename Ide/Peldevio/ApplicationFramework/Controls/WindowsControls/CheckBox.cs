/*
 * A WPF check box for a designer surface that keeps Text and Content in step, keeps conflicting
 * text-layout modes apart, and sizes itself from its content or from its parent. AutoSize,
 * AutoStretchFont, WordWrap and MultiLine are dependency properties whose change and coerce
 * callbacks switch the conflicting modes off. Alignment, MultiLine and WordWrap changes are
 * reported through a TextHelper, which also holds the ITextItem events and font info. While
 * AutoSize is on, Width and Height coercion rejects outside writes, and only OnRenderSizeChanged,
 * under the isinit flag, writes the rendered size back. FireEvents gates click and check handling.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.WindowsControls
{
	/// <summary>
	/// These attributes describe the control to the designer, mapping and script layers; none of
	/// the code in this class reads them.
	/// </summary>
	[RibbonDefaultContext("General")]
	[RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.AutoSizeDependentTextAlignmentViewModel, ControlsIde", SortOrder = 2)]
	[RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.AutoSizeTextViewModel, ControlsIde", SortOrder = 1)]
	[MappedCFProperty("Visibility", "Visible")]
	[MappedCFProperty("IsEnabled", "Enabled")]
	[MappedCFProperty("IsChecked", "Checked")]
	[MappedCFProperty("FontSize", "FontSizePixels")]
	[MappedCFProperty("FontWeight", "Bold")]
	[MappedCFProperty("FontStyle", "Italic")]
	[MappedCFProperty("Content", "Text")]
	[MappedCFProperty("Foreground", "ForeColor")]
	[MappedCFProperty("Background", "BackColor")]
	[MappedCFEvent("Click", "Click", null)]
	[MappedCFType(typeof(Peldevio.ApplicationFramework.Controls.Controls.CheckBox))]
	[DefaultProperty("IsChecked")]
	[ScriptAdapter(typeof(ToggleButtonAdapter))]
	[ControlMetadata(typeof(CheckBox), DefaultWidth = 250, DefaultHeight = 40, DisplayName = "CheckBoxObject", GroupName = "ObjectsGalleryGroupNameWindowsControls", IsKeyPanelType = true, FontIconUniCodeCharacter = "\xF28E")]
	[HelpID("objects.html#check-box-object")]
	public class CheckBox : System.Windows.Controls.CheckBox, ITextItem, ITextAlignmentItem, ILabelItem, IFireEvents, IDisposable, IFontInitialInfo
	{
		/// <summary>
		/// Text reuses TextBlock's Text property with this class as an extra owner, and its default
		/// is ContentControl's Content default. Its change callback copies the value into Content.
		/// </summary>
		public static readonly DependencyProperty TextProperty = TextBlock.TextProperty.AddOwner(typeof(CheckBox), new FrameworkPropertyMetadata(ContentControl.ContentProperty.DefaultMetadata.DefaultValue, (FrameworkPropertyMetadataOptions)ResourceLoader.GetInt(14), new PropertyChangedCallback(OnTextChanged)));

		/// <summary>
		/// AutoSize defaults to true, so until it is turned off the coercions below hold WordWrap
		/// and AutoStretchFont at false.
		/// </summary>
		public static readonly DependencyProperty AutoSizeProperty = DependencyProperty.Register("AutoSize", typeof(bool), typeof(CheckBox), new FrameworkPropertyMetadata((bool)true, (FrameworkPropertyMetadataOptions)ResourceLoader.GetInt(10), new PropertyChangedCallback(OnAutoSizeChanged)));

		public static readonly DependencyProperty AutoStretchFontProperty = DependencyProperty.Register("AutoStretchFont", typeof(bool), typeof(CheckBox), new FrameworkPropertyMetadata((bool)false, (FrameworkPropertyMetadataOptions)ResourceLoader.GetInt(10), new PropertyChangedCallback(OnAutoStretchFontChanged), new CoerceValueCallback(CoerceAutoStretchFont)));

		public static readonly DependencyProperty MultiLineProperty = DependencyProperty.Register("MultiLine", typeof(bool), typeof(CheckBox), new FrameworkPropertyMetadata((bool)false, (FrameworkPropertyMetadataOptions)ResourceLoader.GetInt(10), new PropertyChangedCallback(OnMultiLineChanged), new CoerceValueCallback(CoerceMultiLine)));

		public static readonly DependencyProperty WordWrapProperty = DependencyProperty.Register("WordWrap", typeof(bool), typeof(CheckBox), new FrameworkPropertyMetadata((bool)false, (FrameworkPropertyMetadataOptions)ResourceLoader.GetInt(10), new PropertyChangedCallback(OnWordWrapChanged), new CoerceValueCallback(CoerceWordWrap)));

		/// <summary>
		/// Owns the change events and font info that the ITextItem members forward to.
		/// </summary>
		private readonly TextHelper m_texthelpers;

		private TextBlock m_TextBlock;

		/// <summary>
		/// True only while OnRenderSizeChanged runs; CoerceSize lets Width and Height writes
		/// through during that time.
		/// </summary>
		private bool isinit;

		/// <summary>
		/// Set by Dispose so that later parent changes no longer subscribe to the parent's
		/// SizeChanged.
		/// </summary>
		private bool dispChange;

		/// <summary>
		/// While true, MeasureOverride returns the previous DesiredSize, so the measured size stays
		/// fixed.
		/// </summary>
		private bool m_isResizing;

		private bool m_fireEvents;

		/// <summary>
		/// Read and written only through IFontInitialInfo; nothing in this class acts on it.
		/// </summary>
		private FontFamily m_initialFont;

		private double m_initialFontSize;

		static CheckBox()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckBox), (PropertyMetadata)new FrameworkPropertyMetadata((object)typeof(CheckBox)));
			Control.BorderBrushProperty.OverrideMetadata(typeof(CheckBox), (PropertyMetadata)new FrameworkPropertyMetadata((object)Brushes.Black));
			// Width and Height get a resource default and the CoerceSize callback, which is what
			// lets AutoSize refuse external size writes.
			FrameworkElement.WidthProperty.OverrideMetadata(typeof(CheckBox), (PropertyMetadata)new FrameworkPropertyMetadata((object)ResourceLoader.GetDouble(2), (FrameworkPropertyMetadataOptions)ResourceLoader.GetInt(4), null, new CoerceValueCallback(CoerceSize)));
			FrameworkElement.HeightProperty.OverrideMetadata(typeof(CheckBox), (PropertyMetadata)new FrameworkPropertyMetadata((object)ResourceLoader.GetDouble(2), (FrameworkPropertyMetadataOptions)ResourceLoader.GetInt(4), null, new CoerceValueCallback(CoerceSize)));
			// Both content alignments get a change callback that raises AlignChanged on the
			// helper, so the TextHorizontalAlignment and TextVerticalAlignment wrappers report
			// changes too.
			FrameworkPropertyMetadata val2 = new FrameworkPropertyMetadata((object)Control.VerticalContentAlignmentProperty.DefaultMetadata.DefaultValue, new PropertyChangedCallback(OnAlignChanged));
			Control.VerticalContentAlignmentProperty.OverrideMetadata(typeof(CheckBox), (PropertyMetadata)val2);
			FrameworkPropertyMetadata val3 = new FrameworkPropertyMetadata((object)Control.HorizontalContentAlignmentProperty.DefaultMetadata.DefaultValue, new PropertyChangedCallback(OnAlignChanged));
			Control.HorizontalContentAlignmentProperty.OverrideMetadata(typeof(CheckBox), (PropertyMetadata)val3);
		}

		public CheckBox()
		{
			m_texthelpers = new TextHelper(this);
			// The backing field starts false, so events are switched on explicitly here.
			FireEvents = true;
		}

		/// <summary>
		/// Text and Content update each other. The loop stops because a dependency property raises
		/// no change when it is set to the value it already has.
		/// </summary>
		private static void OnTextChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
		{
			((CheckBox)element).Content = e.NewValue;
		}

		protected override void OnContentChanged(object oldContent, object newContent)
		{
			base.OnContentChanged(oldContent, newContent);
			// Non-string content makes Text null.
			Text = Content as string;
		}

		private static void OnAlignChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
		{
			((CheckBox)element).m_texthelpers.FireAlignChanged();
		}

		private static void OnMultiLineChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
		{
			CheckBox checkBox = (CheckBox)element;
			bool lineBreaks = (bool)e.NewValue;
			if (!string.IsNullOrEmpty(checkBox.Text))
			{
				// The new MultiLine value is passed to RemoveLineBreaks, and an empty or null Text
				// is left untouched.
				checkBox.Text = Peldevio.ApplicationFramework.Controls.Controls.TextBase.RemoveLineBreaks(lineBreaks, checkBox.Text);
			}
			checkBox.m_texthelpers.FireMultiLineChanged();
		}

		private static void OnWordWrapChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
		{
			CheckBox checkBox = (CheckBox)element;
			if ((bool)e.NewValue)
			{
				// Coercion already blocks WordWrap from becoming true while AutoSize or
				// AutoStretchFont is on, so these writes store false as local values.
				checkBox.AutoSize = false;
				checkBox.AutoStretchFont = false;
			}
			checkBox.m_texthelpers.FireWordWrapChanged();
		}

		/// <summary>
		/// Coerce callbacks run only when their own property is set, so turning AutoSize on clears
		/// the other modes here explicitly.
		/// </summary>
		private static void OnAutoSizeChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
		{
			CheckBox checkBox = (CheckBox)element;
			if ((bool)e.NewValue)
			{
				checkBox.WordWrap = false;
				checkBox.AutoStretchFont = false;
			}
		}

		/// <summary>
		/// Stretching the font needs single-line, unwrapped text, so both modes are cleared when
		/// AutoStretchFont turns on.
		/// </summary>
		private static void OnAutoStretchFontChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
		{
			CheckBox checkBox = (CheckBox)element;
			if ((bool)e.NewValue)
			{
				checkBox.WordWrap = false;
				checkBox.MultiLine = false;
				checkBox.Text = checkBox.Text;
			}
		}

		private static object CoerceSize(DependencyObject element, object value)
		{
			CheckBox checkBox = (CheckBox)element;
			if (!checkBox.isinit && checkBox.AutoSize && checkBox.IsInitialized)
			{
				// Returning UnsetValue from a coerce callback makes WPF reject the change and keep
				// the old value. After initialization, while AutoSize is on, only the write-back
				// in OnRenderSizeChanged changes Width or Height.
				return DependencyProperty.UnsetValue;
			}
			return value;
		}

		/// <summary>
		/// For example, with AutoSize true a request to set WordWrap to true resolves to false.
		/// </summary>
		private static object CoerceWordWrap(DependencyObject element, object value)
		{
			CheckBox checkBox = (CheckBox)element;
			if (!checkBox.AutoStretchFont && !checkBox.AutoSize)
			{
				return value;
			}
			return false;
		}

		private static object CoerceMultiLine(DependencyObject element, object value)
		{
			if (!((CheckBox)element).AutoStretchFont)
			{
				return value;
			}
			return false;
		}

		/// <summary>
		/// AutoSize wins over AutoStretchFont; both can be true only if AutoSize is set after
		/// AutoStretchFont, and OnAutoSizeChanged then clears AutoStretchFont.
		/// </summary>
		private static object CoerceAutoStretchFont(DependencyObject element, object value)
		{
			if (!((CheckBox)element).AutoSize)
			{
				return value;
			}
			return false;
		}

		/// <summary>
		/// Measure and arrange again whenever the parent resizes, because CalculateMeasureArea can
		/// depend on the parent's RenderSize.
		/// </summary>
		private void OnParentSizeChanged(object sender, SizeChangedEventArgs args)
		{
			InvalidateMeasure();
			InvalidateArrange();
		}

		protected override void OnVisualParentChanged(DependencyObject oldParent)
		{
			base.OnVisualParentChanged(oldParent);
			// Moves the SizeChanged subscription from the old parent to the new one. Nothing
			// happens after Dispose or before initialization.
			if (!dispChange && IsInitialized)
			{
				if (oldParent != null)
				{
					((FrameworkElement)oldParent).SizeChanged -= OnParentSizeChanged;
				}
				if (Parent != null)
				{
					((FrameworkElement)Parent).SizeChanged += OnParentSizeChanged;
				}
			}
		}

		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			// Raising isinit lets the Width and Height writes below get past CoerceSize. The
			// finally block lowers it again even if a write throws.
			isinit = true;
			try
			{
				base.OnRenderSizeChanged(sizeInfo);
				if (sizeInfo == null)
				{
					return;
				}
				// The rendered width is copied into Width when Width still holds the resource
				// default, or when the helper judges the change significant for the current
				// AutoSize mode. Height follows the same rule with its own resource threshold.
				if (sizeInfo.WidthChanged && (Width.Equals(ResourceLoader.GetDouble(2)) || WindowsControlsHelper.IsDifferenceSignificant(AutoSize, ResourceLoader.GetDouble(6), Width, sizeInfo.NewSize.Width)))
				{
					Width = sizeInfo.NewSize.Width;
				}
				if (sizeInfo.HeightChanged && (Height.Equals(ResourceLoader.GetDouble(2)) || WindowsControlsHelper.IsDifferenceSignificant(AutoSize, ResourceLoader.GetDouble(7), Height, sizeInfo.NewSize.Height)))
				{
					Height = sizeInfo.NewSize.Height;
				}
			}
			finally
			{
				isinit = false;
			}
		}

		/// <summary>
		/// Skipping the base call also skips ToggleButton's toggle step, so with FireEvents off a
		/// click neither changes IsChecked nor raises Click.
		/// </summary>
		protected override void OnClick()
		{
			if (FireEvents)
			{
				base.OnClick();
			}
		}

		protected override Size MeasureOverride(Size constraint)
		{
			Size result = new Size(0.0, 0.0);
			Size availableSize = CalculateMeasureArea(constraint);
			// Padding follows the font size on every measure; see CalculatePadding.
			Padding = CalculatePadding(FontSize);
			if (TextBlock != null)
			{
				if (AutoStretchFont)
				{
					Thickness margin = TextBlock.Margin;
					// The font fit is computed against the offered constraint minus the
					// TextBlock's vertical margin. The measure area was already taken from the
					// unreduced constraint above.
					constraint.Height = constraint.Height - (margin.Top + margin.Bottom);
					FontSize = FontSizeCalculationHelper.CalculateFontSize(this, Text, constraint);
				}
				TextBlock.Measure(availableSize);
				result = TextBlock.DesiredSize;
			}
			if (VisualChildrenCount > 0)
			{
				// When a template root exists, its desired size replaces the TextBlock's as the
				// result.
				UIElement templateRoot = (UIElement)GetVisualChild(0);
				if (templateRoot != null)
				{
					templateRoot.Measure(availableSize);
					result = templateRoot.DesiredSize;
				}
			}
			// While resizing, the previous DesiredSize is kept so the control does not jump during
			// the drag.
			return IsResizing ? DesiredSize : result;
		}

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			if (TextBlock != null)
			{
				TextBlock.Arrange(new Rect(new Point(0.0, 0.0), TextBlock.DesiredSize));
			}
			if (VisualChildrenCount > 0)
			{
				UIElement templateRoot = (UIElement)GetVisualChild(0);
				if (templateRoot != null)
				{
					// With AutoSize the template gets only what it asked for; otherwise it fills
					// the offered bounds. The returned size matches the size used.
					Size arrangedSize = (AutoSize ? templateRoot.DesiredSize : arrangeBounds);
					templateRoot.Arrange(new Rect(arrangedSize));
					return arrangedSize;
				}
			}
			return base.ArrangeOverride(arrangeBounds);
		}

		bool ITextItem.MultiLine
		{
			[DebuggerStepThrough]
			get
			{
				return MultiLine;
			}
			[DebuggerStepThrough]
			set
			{
				MultiLine = value;
			}
		}

		string ITextItem.Text
		{
			[DebuggerStepThrough]
			get
			{
				return Text;
			}
			[DebuggerStepThrough]
			set
			{
				Text = value;
			}
		}

		bool ITextItem.WordWrap
		{
			[DebuggerStepThrough]
			get
			{
				return WordWrap;
			}
			[DebuggerStepThrough]
			set
			{
				WordWrap = value;
			}
		}

		IFontInfo ITextItem.FontInfo
		{
			[DebuggerStepThrough]
			get
			{
				return FontInfo;
			}
			[DebuggerStepThrough]
			set
			{
				FontInfo = value;
			}
		}

		/// <summary>
		/// Kept by the TextHelper; this class stores no font info of its own.
		/// </summary>
		protected virtual IFontInfo FontInfo
		{
			get
			{
				return m_texthelpers.FontInfo;
			}
			set
			{
				m_texthelpers.FontInfo = value;
			}
		}

		/// <summary>
		/// Both setters discard the value; brushes are set through the inherited Background and
		/// Foreground properties.
		/// </summary>
		Brush ITextItem.Background
		{
			set
			{
			}
		}

		Brush ITextItem.Foreground
		{
			set
			{
			}
		}

		/// <summary>
		/// All ITextItem events are forwarded to the helper, so handlers attach to the helper's
		/// events and are raised by its Fire methods.
		/// </summary>
		event EventHandler ITextItem.FontChanged
		{
			add
			{
				m_texthelpers.FontChanged += value;
			}
			remove
			{
				m_texthelpers.FontChanged -= value;
			}
		}

		event EventHandler ITextItem.AlignChanged
		{
			add
			{
				m_texthelpers.AlignChanged += value;
			}
			remove
			{
				m_texthelpers.AlignChanged -= value;
			}
		}

		event EventHandler ITextItem.MultiLineChanged
		{
			add
			{
				m_texthelpers.MultiLineChanged += value;
			}
			remove
			{
				m_texthelpers.MultiLineChanged -= value;
			}
		}

		event EventHandler ITextItem.WordWrapChanged
		{
			add
			{
				m_texthelpers.WordWrapChanged += value;
			}
			remove
			{
				m_texthelpers.WordWrapChanged -= value;
			}
		}

		event EventHandler ITextItem.TextChanged
		{
			add
			{
				m_texthelpers.TextChanged += value;
			}
			remove
			{
				m_texthelpers.TextChanged -= value;
			}
		}

		HorizontalAlignment ITextAlignmentItem.TextHorizontalAlignment
		{
			[DebuggerStepThrough]
			get
			{
				return TextHorizontalAlignment;
			}
			[DebuggerStepThrough]
			set
			{
				TextHorizontalAlignment = value;
			}
		}

		VerticalAlignment ITextAlignmentItem.TextVerticalAlignment
		{
			[DebuggerStepThrough]
			get
			{
				return TextVerticalAlignment;
			}
			[DebuggerStepThrough]
			set
			{
				TextVerticalAlignment = value;
			}
		}

		/// <summary>
		/// Redeclares IsChecked and forwards it to the inherited ToggleButton property, so designer
		/// attributes can be attached without separate storage.
		/// </summary>
		[DisplayName("Property_TagName")]
		[Category("Misc")]
		[PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.DataSourceSelectorEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		public bool? IsChecked
		{
			get
			{
				return ((ToggleButton)this).IsChecked;
			}
			set
			{
				((ToggleButton)this).IsChecked = value;
			}
		}

		[Category("PropertyCategory_Text")]
		[DisplayName("Property_Text")]
		[Localizable(true)]
		[PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.MultiLineTextEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		public virtual string Text
		{
			get
			{
				return (string)GetValue(TextProperty);
			}
			set
			{
				SetValue(TextProperty, (object)value);
			}
		}

		/// <summary>
		/// Wraps HorizontalContentAlignment; a change raises AlignChanged through the callback set
		/// in the static constructor.
		/// </summary>
		[PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TextHorizontalAlignmentEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[DisplayName("Property_TextHorizontalAlignment")]
		[Category("PropertyCategory_Text")]
		public virtual HorizontalAlignment TextHorizontalAlignment
		{
			get
			{
				return ((Control)this).HorizontalContentAlignment;
			}
			set
			{
				((Control)this).HorizontalContentAlignment = value;
			}
		}

		[PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TextVerticalAlignmentEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[Category("PropertyCategory_Text")]
		[DisplayName("Property_TextVerticalAlignment")]
		public virtual VerticalAlignment TextVerticalAlignment
		{
			get
			{
				return ((Control)this).VerticalContentAlignment;
			}
			set
			{
				((Control)this).VerticalContentAlignment = value;
			}
		}

		[Bindable(false)]
		[DisplayName("Property_AutoSize")]
		public virtual bool AutoSize
		{
			get
			{
				return (bool)GetValue(AutoSizeProperty);
			}
			set
			{
				SetValue(AutoSizeProperty, (object)value);
			}
		}

		[Bindable(false)]
		[Category("PropertyCategory_Text")]
		[DisplayName("Property_AutoStretchFont")]
		public virtual bool AutoStretchFont
		{
			get
			{
				return (bool)GetValue(AutoStretchFontProperty);
			}
			set
			{
				SetValue(AutoStretchFontProperty, (object)value);
			}
		}

		[DisplayName("Property_MultiLine")]
		[Bindable(false)]
		public virtual bool MultiLine
		{
			get
			{
				return (bool)GetValue(MultiLineProperty);
			}
			set
			{
				SetValue(MultiLineProperty, (object)value);
			}
		}

		[DisplayName("Property_WordWrap")]
		[Bindable(false)]
		public virtual bool WordWrap
		{
			get
			{
				return (bool)GetValue(WordWrapProperty);
			}
			set
			{
				SetValue(WordWrapProperty, (object)value);
			}
		}

		bool ILabelItem.AutoSize
		{
			get
			{
				return AutoSize;
			}
			set
			{
				AutoSize = value;
			}
		}

		bool ILabelItem.AutoStretchFont
		{
			get
			{
				return AutoStretchFont;
			}
			set
			{
				AutoStretchFont = value;
			}
		}

		bool IFireEvents.FireEvents
		{
			get
			{
				return FireEvents;
			}
			set
			{
				FireEvents = value;
			}
		}

		FontFamily IFontInitialInfo.InitialFont
		{
			get
			{
				return m_initialFont;
			}
			set
			{
				m_initialFont = value;
			}
		}

		double IFontInitialInfo.InitialFontSize
		{
			get
			{
				return m_initialFontSize;
			}
			set
			{
				m_initialFontSize = value;
			}
		}

		/// <summary>
		/// Virtual so that derived classes can decide when a resize is in progress; this class only
		/// reads it in measurement.
		/// </summary>
		protected virtual bool IsResizing
		{
			get
			{
				return m_isResizing;
			}
			set
			{
				m_isResizing = value;
			}
		}

		protected virtual bool FireEvents
		{
			get
			{
				return m_fireEvents;
			}
			set
			{
				m_fireEvents = value;
			}
		}

		/// <summary>
		/// Looked up lazily in the visual tree and cached once found. Before the template is
		/// applied it returns null, and the lookup repeats on each access.
		/// </summary>
		private TextBlock TextBlock
		{
			get
			{
				if (m_TextBlock == null)
				{
					ElementHelper.FindVisual<TextBlock>((DependencyObject)this, ref m_TextBlock);
				}
				return m_TextBlock;
			}
		}

		/// <summary>
		/// True only when the logical parent is a Control; CalculateMeasureArea then measures
		/// against that parent's inner area.
		/// </summary>
		private bool CanControlManageAutoSize
		{
			get
			{
				if (Parent != null && Parent is Control)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// With FireEvents off, IsChecked still changes but the base handler that raises Checked is
		/// skipped; the same holds for Unchecked.
		/// </summary>
		protected override void OnChecked(RoutedEventArgs e)
		{
			if (FireEvents)
			{
				base.OnChecked(e);
			}
		}

		protected override void OnUnchecked(RoutedEventArgs e)
		{
			if (FireEvents)
			{
				base.OnUnchecked(e);
			}
		}

		void IDisposable.Dispose()
		{
			Dispose();
		}

		/// <summary>
		/// Unsubscribes from the current parent's SizeChanged, then sets dispChange so that
		/// OnVisualParentChanged stops subscribing.
		/// </summary>
		protected virtual void Dispose()
		{
			if (Parent != null)
			{
				((FrameworkElement)Parent).SizeChanged -= OnParentSizeChanged;
			}
			dispChange = true;
		}

		/// <summary>
		/// Left and right padding both scale linearly with font size, so doubling the size doubles
		/// them. Top is zero and bottom is a fixed resource value.
		/// </summary>
		internal static Thickness CalculatePadding(double fontSize)
		{
			return new Thickness(fontSize / ResourceLoader.GetDouble(4), 0.0, fontSize / ResourceLoader.GetDouble(4), ResourceLoader.GetDouble(1));
		}

		/// <summary>
		/// Subtracts the control's padding from a size and clamps at zero. For example, 100 by 40
		/// with padding 5 on every side gives 90 by 30, and a height of 8 with top and bottom
		/// padding of 5 gives 0.
		/// </summary>
		private Size GetControlInnerDimension(Control ctl, Size controlSize)
		{
			Size result = new Size(controlSize.Width, controlSize.Height);
			Thickness padding = ctl.Padding;
			result.Height = Math.Max(controlSize.Height - padding.Top - padding.Bottom, 0.0);
			result.Width = Math.Max(controlSize.Width - padding.Left - padding.Right, 0.0);
			return result;
		}

		/// <summary>
		/// Order of choice: the parent Control's inner area, then a fixed resource square when
		/// AutoSize is on, then the current Width and Height when wrapping (the offered constraint for
		/// an unset one). Next comes the previous DesiredSize while resizing, and otherwise the offered
		/// constraint.
		/// </summary>
		private Size CalculateMeasureArea(Size maxSize)
		{
			Size result;
			if (!CanControlManageAutoSize)
			{
				result = (AutoSize ? new Size(ResourceLoader.GetDouble(5), ResourceLoader.GetDouble(5)) : (WordWrap ? new Size(double.IsNaN(Width) ? maxSize.Width : Width, double.IsNaN(Height) ? maxSize.Height : Height) : (IsResizing ? DesiredSize : maxSize)));
			}
			else
			{
				// This cast holds because CanControlManageAutoSize has just checked that the
				// parent is a Control.
				Control val = (Control)Parent;
				result = GetControlInnerDimension(val, val.RenderSize);
			}
			return result;
		}
	}
}
