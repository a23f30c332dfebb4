using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Attributes.CloneStrategy;
using Peldevio.ApplicationFramework.Common.Graphics.Controls;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Controls.Shapes;
using Core.Api.Platform;
using Core.Component.Api;
using Peldevio.ApplicationFramework.Attributes;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	/// <summary>
	/// Implements base appearance and functionality of all screen controls used in 
	/// software 
	/// </summary>
	[MappedCFEvent("MouseEnter", "MouseEnter")]
	[MappedCFEvent("MouseLeave", "MouseLeave")]
	[MappedCFEvent("MouseUp", "MouseUp")]
	[MappedCFEvent("MouseDown", "MouseDown")]
	[ScriptAdapter(typeof(RenderableAdapter))]
  [NonRenderableTemplatePart("PART_Indicator")]
  [TemplatePart(Name = "PART_Indicator", Type = typeof(Indicator))]
  [FillProperty("Background", new string[] { })]
  [StrokeProperty("BorderBrush", new string[] { })]
  [FontProperty("Foreground")]
	[MappedCFProperty("Visibility", "Visible")]
	[MappedCFProperty("IsEnabled", "Enabled")]
	public class RenderableControl : Control, IRenderable, ISupportsTransparency, IFontInitialInfo
	{
		public const string StyleNamePropertyName = "StyleName";
		public const string StyleNamesPropertyName = "StyleNames";

		public static readonly DependencyProperty ScaleColorProperty;
		public static readonly DependencyProperty TransparentProperty;
		public static readonly DependencyProperty ScaleVisibleProperty;

		#region Constructor
		static RenderableControl()
		{
			FrameworkPropertyMetadata opts = new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender);
      // This shares the identifier registered by Scale, with Black as the default and a re-render
      // on change for this owner.
      ScaleColorProperty = Scale.ScaleColorProperty.AddOwner(typeof(RenderableControl), opts);

			opts = new FrameworkPropertyMetadata(Visibility.Visible, FrameworkPropertyMetadataOptions.AffectsRender);
			// Transparency is held as a Visibility value rather than a bool, and it defaults to
			// Visible.
			TransparentProperty = DependencyProperty.Register("Transparent", typeof(Visibility),
			typeof(RenderableControl), opts);

			opts = new FrameworkPropertyMetadata(Visibility.Visible, FrameworkPropertyMetadataOptions.AffectsRender);
			ScaleVisibleProperty = DependencyProperty.Register("ScaleVisible", typeof(Visibility),
				typeof(RenderableControl), opts);

			// These points are static, so all instances share them. The top-left corner stays at
			// the origin, while the bottom-right corner is rewritten on every margin calculation.
			m_TopLeft = new Point(0, 0);
			m_BottomRight = new Point(0, 0);
		}
		#endregion

		#region member variables
		RenderableControlHelper m_renderableControlHelper;
		protected static Point m_TopLeft;
		protected static Point m_BottomRight;
    protected FrameworkElement m_Indicator;

		bool m_requiresTransparency;
		bool m_forceTransparency;
		FontFamily m_fontName;
		double m_fontSize;
		#endregion

		#region properties
		RenderableControlHelper renderableControlHelper
		{
			get
			{
				// The helper is created on first use and then reused for rendering and styling.
				if (m_renderableControlHelper == null)
				{
					m_renderableControlHelper = new RenderableControlHelper();
				}
				return m_renderableControlHelper;
			}
		}

		/// <summary>
		/// Gets and sets the Background brush used to fill control.
		/// </summary>
		[DisplayName("Property_Background")]
		[IsBindable(BindableTargets.BindableProperty)]
		public virtual Brush Background
		{
			get { return base.Background; }
			set { base.Background = value; }
		}

		/// <summary>
		/// Gets or sets the brush of the control border.
		/// </summary>
		[DisplayName("Property_BorderBrush")]
		[IsBindable(BindableTargets.BindableProperty)]
		public virtual Brush BorderBrush
		{
			get { return base.BorderBrush; }
			set { base.BorderBrush = value; }
		}

		/// <summary>
		/// Gets or sets the foreground. 
		/// </summary>
		[DisplayName("Property_Foreground")]
		[IsBindable(BindableTargets.BindableProperty)]
		public virtual Brush Foreground
		{
			get { return base.Foreground; }
			set { base.Foreground = value; }
		}

		/// <summary>
		/// Gets or sets the FontSize. 
		/// </summary>
		[DisplayName("Property_FontSize")]
		[IsBindable(BindableTargets.BindableProperty)]
		public double FontSize
		{
			get { return base.FontSize; }
			set { base.FontSize = value; }
		}
 		
		/// <summary>
		/// Gets and sets the Width of control.
		/// </summary>
		[DisplayName("Property_Width")]
		[Category("PropertyCategory_Layout")]
		[IsBindable(BindableTargets.BindableProperty)]
		public double Width
		{
			get { return base.Width; }
			set { base.Width = value; }
		}

		/// <summary>
		/// Gets and sets the Height of control.
		/// </summary>
		[DisplayName("Property_Height")]
		[IsBindable(BindableTargets.BindableProperty)]
		public double Height
		{
			get { return base.Height; }
			set { base.Height = value; }
		}

		/// <summary>
		/// Gets and sets the visibility of Control.
		/// </summary>
		[DisplayName("Property_ScaleVisible")]
		[PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.VisibilityEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[IsBindable(BindableTargets.BindableProperty)]
		public virtual Visibility ScaleVisible
		{
			get { return (Visibility)GetValue(ScaleVisibleProperty); }
			set { SetValue(ScaleVisibleProperty, value); }
		}

		/// <summary>
		/// Gets and sets the transparency of the controls.
		/// </summary>
		[PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TransparentEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[DefaultValue(Visibility.Visible)]
		[DisplayName("Property_Transparency")]
		[IsBindable(BindableTargets.BindableProperty)]
		public virtual Visibility Transparent
		{
			get { return (Visibility)GetValue(TransparentProperty); }
			set { SetValue(TransparentProperty, value); }
		}

    /// <summary>
    /// Set and gets the scale color.
    /// </summary>
    [Description("Set and gets the scale color.")]
    [Category("PropertyCategory_Appearance")]
    [DisplayName("Property_ScaleColor")]
    [IsBindable(BindableTargets.BindableProperty)]
    public virtual Brush ScaleColor
    {
      get { return (Brush)GetValue(ScaleColorProperty); }
      set  { SetValue(ScaleColorProperty, value); }
    }

    #region IndicatorMargins

    // The four side margins always read 0 and ignore assignment. They are hidden from the property
    // grid and from serialization.
    [Browsable(false)]
    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
    public double LeftIndicatorMargin
    {
      get { return 0.0; }
      set {}
    }

    [Browsable(false)]
    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
    public virtual double RightIndicatorMargin
    {
      get { return 0.0; }
      set { }
    }

    [Browsable(false)]
    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
    public double TopIndicatorMargin
    {
      get { return 0.0; }
      set { }
    }

    [Browsable(false)]
    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
    public virtual double BottomIndicatorMargin
    {
      get { return 0.0; }
      set { }
    }

    [Browsable(false)]
    public virtual Thickness IndicatorMargin
    {
      // The value is recomputed on every read from the template indicator. It is zero until the
      // template has been applied or when the indicator part is absent. Assignments are ignored.
      get { return GetMargin(m_Indicator); }
      set { }
    }
    #endregion
    
		/// <summary>
		/// Gets or sets if control requires transparency. If set to false, this 
		/// control will overlay control requiring transparency.
		/// </summary>
		[Browsable(false)]
		public virtual bool RequiresTransparency
		{
			// This is a plain field and is not a dependency property, so it cannot be bound or
			// styled.
			get { return m_requiresTransparency; }
			set { m_requiresTransparency = value; }
		}

		/// <summary>
		/// Gets or sets if transparency should be forced even it the parent 
		/// doesn't require it.
		/// </summary>
		[Category("PropertyCategory_Appearance")]
		[DisplayName("Property_ForceTransparency")]
		public virtual bool ForceTransparency
		{
			get { return m_forceTransparency; }
			set { m_forceTransparency = value; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Calculates the margin that should be applied to the element relative
		/// to this control.
		/// </summary>
		/// <param name="element">The element to calculate the margin for.</param>
    /// <returns>The calculated margin.</returns>
		protected Thickness GetMargin(FrameworkElement element)
		{
      // A missing element gives zero on all sides, with no transform lookup.
      if(element == null)
      {
        return new Thickness(0.0);
      }

      Thickness indicatorMargins = new Thickness();

      // The transform is computed once and reused for all four sides.
      GeneralTransform transform = GetTransformFrom(element);

      indicatorMargins.Left = GetLeftMargin(element, transform);
      indicatorMargins.Top = GetTopMargin(element, transform);
      indicatorMargins.Right = GetRightMargin(element, transform);
      indicatorMargins.Bottom = GetBottomMargin(element, transform);

      return indicatorMargins;
    }

    /// <summary>
    /// Calculates the Left margin for a given element.
    /// </summary>
    protected double GetLeftMargin(FrameworkElement element, GeneralTransform parentTransform)
    {
      return parentTransform.Transform(m_TopLeft).X;
    }

    /// <summary>
    /// Calculates the Right margin for a given element.
    /// </summary>
    protected double GetRightMargin(FrameworkElement element, GeneralTransform parentTransform)
    {
      // The shared bottom-right point gets its X set here and its Y set in GetBottomMargin.
      // GetMargin calls this before GetBottomMargin, so Y may still hold an earlier element's
      // height. Only X of the result is read, so that leftover Y has no effect.
      m_BottomRight.X = element.ActualWidth;
      Point indicatorPoint = parentTransform.Transform(m_BottomRight);
      // The result is the gap from the element's right edge to this control's right edge. For
      // example, a width of 200 with the edge mapped to x = 180 gives 20.
      return ActualWidth - indicatorPoint.X;
    }

    /// <summary>
    /// Calculates the Top margin for a given element.
    /// </summary>
    protected double GetTopMargin(FrameworkElement element, GeneralTransform parentTransform)
    {
      return parentTransform.Transform(m_TopLeft).Y;
    }

    /// <summary>
    /// Calculates the Bottom margin for a given element.
    /// </summary>
    protected double GetBottomMargin(FrameworkElement element, GeneralTransform parentTransform)
    {
      m_BottomRight.Y = element.ActualHeight;
      Point indicatorPoint = parentTransform.Transform(m_BottomRight);
      // This mirrors the right margin on the vertical axis: ActualHeight minus the mapped bottom
      // edge.
      return ActualHeight - indicatorPoint.Y;
    }

		/// <summary>
		/// Gets or sets the style name by its style resource key name.
		/// </summary>
		[Category("PropertyCategory_Appearance")]
		[DisplayName("Property_StyleName")]
		[PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.StyleNameEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string StyleName
		{
			get { return StyleHelper.GetCurrentStyleOnElement(this); }
			// A resource key is resolved into a style and applied. Reading the property returns
			// the name of the style currently on the element.
			set { StyleHelper.SetStyleOnElement(this, StyleHelper.LoadStyleFromResource(this, value)); }
		}

		/// <summary>
		/// Gets the style names available for the type of this control.
		/// </summary>
		[Browsable(false)]
		public virtual string[] StyleNames
		{
			// The list depends on the runtime type, so each derived control gets its own style
			// names.
			get { return StyleHelper.GetStylesFromResource(GetType()); }
		}

		/// <summary>
		/// Returns a <see cref="GeneralTransform"/> object that can be used
		/// to transform points from the given element to this object. 
		/// </summary>
		/// <param name="element">The element to transform points from.</param>
		/// <returns>The <see cref="GeneralTransform"/> object.</returns>
		protected GeneralTransform GetTransformFrom(UIElement element)
		{
			// If the element is not a visual descendant, the identity transform is used. Then Left
			// and Top come out as 0, and Right and Bottom as this control's size minus the
			// element's size.
			if (element == null || this.IsAncestorOf(element) == false)
			{
				return Transform.Identity;
			}

			return element.TransformToAncestor(this);
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

      // The indicator stays null if the template has no PART_Indicator of a FrameworkElement type.
      this.m_Indicator = base.GetTemplateChild("PART_Indicator") as FrameworkElement;
		}
		#endregion

		#region IRenderable Interfaces and Members 
		protected virtual BitmapSource Render()
		{
			return renderableControlHelper.Render(this);
		}

		protected virtual bool SetStyle(string resourceKey)
		{
			return renderableControlHelper.SetStyle(this, resourceKey);
		}

		protected virtual bool SetDefaultStyle()
		{
			// The key is always the base type's full name, not the runtime type's, unless a
			// derived class overrides this method.
			return renderableControlHelper.SetDefaultStyle(this, typeof(RenderableControl).FullName);
		}
		
		// The explicit interface member forwards to the virtual Render, so overrides also apply
		// through IRenderable.
		BitmapSource IRenderable.Render()
		{
			return Render();
		}
		// These values only store what the interface caller sets. They do not change the control's
		// current font.
		FontFamily IFontInitialInfo.InitialFont
		{
			get { return m_fontName; }
			set { m_fontName = value; }
		}
		double IFontInitialInfo.InitialFontSize
		{
			get { return m_fontSize; }
			set { m_fontSize = value; }
		}
		#endregion
	}



  public abstract class Scale : ItemsControl
  {
    #region Constructor

    static Scale()
    {
      FrameworkPropertyMetadata opts = new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender);
      // Minimum and Maximum reuse the RangeBase identifiers, with defaults of 0 and 100 that
      // re-render on change.
      MinimumProperty = RangeBase.MinimumProperty.AddOwner(typeof(Scale), opts);

      opts = new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.AffectsRender);
      MaximumProperty = RangeBase.MaximumProperty.AddOwner(typeof(Scale), opts);

      // The defaults are taken from Arc, so a scale starts with the same angle span as an arc.
      opts = new FrameworkPropertyMetadata(Arc.StartAngleProperty.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.AffectsRender);
      StartAngleProperty = Arc.StartAngleProperty.AddOwner(typeof(Scale), opts);

      opts = new FrameworkPropertyMetadata(Arc.EndAngleProperty.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.AffectsRender);
      EndAngleProperty = Arc.EndAngleProperty.AddOwner(typeof(Scale), opts);

      opts = new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.Inherits);
      // This is registered as inherited, so descendants pick up the scale colour unless they set
      // their own.
      ScaleColorProperty = DependencyProperty.Register("ScaleColor", typeof(Brush), typeof(Scale), opts);
    }

    protected ObservableCollection<Tick> m_Ticks;
    /// <summary>
    /// Creates a new Scale control.
    /// </summary>
    protected Scale()
    {
      m_Ticks = new ObservableCollection<Tick>();
      // The items come from the tick collection, so clearing or adding ticks updates the shown
      // items directly.
      ItemsSource = m_Ticks;
      // This runs from the base constructor, so a derived TotalTickCount runs before the derived
      // constructor body. It must not depend on fields set there.
      AddTicks();
    }

    #endregion

    #region Dependency Properties

    /// <summary>
    /// Identifies the Minimum dependency property.
    /// </summary>
    public static readonly DependencyProperty MinimumProperty;

    public double Minimum
    {
      get { return (double)GetValue(MinimumProperty); }
      set { SetValue(MinimumProperty, value); }
    }

    /// <summary>
    /// Identifies the Maximum dependency property.
    /// </summary>
    public static readonly DependencyProperty MaximumProperty;

    public double Maximum
    {
      get { return (double)GetValue(MaximumProperty); }
      set { SetValue(MaximumProperty, value); }
    }

    public static readonly DependencyProperty StartAngleProperty;

    public double StartAngle
    {
      get { return (double)GetValue(StartAngleProperty); }
      set { SetValue(StartAngleProperty, value); }
    }

    public static readonly DependencyProperty EndAngleProperty;

    public double EndAngle
    {
      get { return (double)GetValue(EndAngleProperty); }
      set { SetValue(EndAngleProperty, value); }
    }

    #region ScaleColor

    public static readonly DependencyProperty ScaleColorProperty;

    /// <summary>
    /// Scale color.
    /// </summary>
    public Brush ScaleColor
    {
      get { return (Brush)GetValue(ScaleColorProperty); }
      set { SetValue(ScaleColorProperty, value); }
    }

    #endregion

    #region TotalTickCount

    protected abstract int TotalTickCount { get; }

    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// Method called after a change to the <see cref="StartAngle"/> or
    /// <see cref="EndAngle"/> properties.
    /// </summary>
    protected virtual void OnStartOrEndAngleChanged()
    {
      // The tick set is rebuilt whenever either angle changes.
      AddTicks();
    }

    protected virtual void AddTicks()
    {
      // Clearing first means a rebuild replaces the ticks instead of adding to them.
      m_Ticks.Clear();

      // One tick is made for every index from 0 up to TotalTickCount, exclusive. For
      // example, 10 gives 10 ticks. A count of 0 or less gives no ticks.
      for (int i = 0; i < TotalTickCount; i++)
      {
        // Each tick comes from CreateTick, so a derived scale can supply its own tick type.
        Tick tick = CreateTick();
        m_Ticks.Add(tick);
      }
    }

    /// <summary>
    /// Creates a tick instance.
    /// </summary>
    protected virtual Tick CreateTick()
    {
      return new Tick();
    }

    #endregion
  }

  /// <summary>
  /// Represents a linear style <see cref="RangeBase"/>. Similar to the WPF Slider, but with better visuals.
  /// </summary>
  [CloneWithBindings]
  [ControlMetadata(typeof(Slider), DefaultWidth = 300d, DefaultHeight = 82d, DisplayName = "SliderObject", GroupName = "ObjectsGalleryGroupNameHmiControls", FontIconUniCodeCharacter = "\udb81\udfcd", Priority = 31, IsKeyPanelType = true)]
  [HelpID("objects.html#slider-object")]
  [MappedCFType(typeof(SliderCF))]
  [MappedCFProperty("Visibility", "Visible")]
  [MappedCFProperty("IsEnabled", "Enabled")]
  [RibbonDefaultContext("General")]
  [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.ValueScaleViewModel, ControlsIde", SortOrder = 1)]
  // PRQA S 3208 13
  public class Slider : LinearMeterBase
  {
    static Slider()
    {
      // The default style key points to Slider, so the theme style is looked up for this type
      // rather than the base meter.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(Slider),
                new FrameworkPropertyMetadata(typeof(Slider)));

      FrameworkPropertyMetadata opts;

      // The slider's Value defaults to 0. It is journaled and re-renders on change.
      opts = new FrameworkPropertyMetadata(0.0,
          FrameworkPropertyMetadataOptions.Journal | FrameworkPropertyMetadataOptions.AffectsRender);
      Meter.ValueProperty.OverrideMetadata(typeof(Slider), opts);
    }

    public Slider()
    {
      // The default style is applied at construction, before any properties are set from outside.
      SetDefaultStyle();
    }
  }
}
