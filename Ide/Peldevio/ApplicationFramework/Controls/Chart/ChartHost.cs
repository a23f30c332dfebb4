/*
 * Hosts a chart inside a WPF element and keeps it in step with the element's dependency
 * properties. The constructor picks one of two chart implementations, a ChartControl shown as
 * Content or a ChartControlCF kept as HostedControl, and stores it in the chart field that every
 * other member works through. Each property change callback forwards the new value to that chart
 * through ExecuteChartAction or, for brushes, through ExecuteColorChange. Both helpers invalidate
 * the host, and the chart-type, automatic-scaling and axis-range callbacks also rebuild sample
 * data while in design mode. The explicit IChart members send most writes back through the host's
 * own properties, so coercion and callbacks still run. CreateBitmap renders the CF chart to an
 * image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Controls.Api;
using Core.Controls.Api.Mappings;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Attributes;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
  /// <summary>
  /// The attributes register the chart with the designer, ribbon and script layers. The two
  /// MappedCFProperty attributes pair FontWeight with IsBold and FontStyle with IsItalic, the same
  /// pairs that OnFontWeightChanged and OnFontStyleChanged turn into booleans. The ribbon context
  /// containers are named by type string and ordered by SortOrder from 1 to 6.
  /// </summary>
  [HelpID("Objects-ChartObject-E8690E17")]
  [DefaultProperty("XValues")]
  [MappedCFType(typeof(ChartControlCF))]
  [ScriptAdapter(typeof(Script.ChartAdapter))]
  [MappedCFProperty("FontWeight", "IsBold")]
  [MappedCFProperty("FontStyle", "IsItalic")]
  [ControlMetadata(typeof(ChartHost), DefaultWidth = 400, DefaultHeight = 300, DisplayName = "ChartObject", GroupName = "ObjectsGalleryGroupNameHmiControls", ImageName = "Chart", Priority = 34, IsKeyPanelType = true)]
  [RibbonDefaultContext("General")]
  [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Chart.ChartViewModel, ControlsIde", SortOrder = 1)]
  [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Chart.XAxisViewModel, ControlsIde", SortOrder = 2)]
  [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Chart.Y1AxisViewModel, ControlsIde", SortOrder = 3)]
  [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Chart.Y2AxisViewModel, ControlsIde", SortOrder = 4)]
  [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.StyleViewModel, ControlsIde", SortOrder = 5)]
  [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Chart.VisibilityViewModel, ControlsIde", SortOrder = 6)]
  public class ChartHost : Controls.ThirdPartyRenderableContentHost, IChart, ISubItems, ISubItemsBase, IParentContainer, IDisplayName
  {
    // Header defaults to the empty string and is coerced by HeaderCoerceValue, so a null
    // assignment is stored as empty and HeaderPropertyChanged hands the chart an empty string
    // rather than null.
    public static readonly DependencyProperty HeaderProperty           = DependencyProperty.Register(Properties.Chart.Header,           typeof(string),       typeof(ChartHost), new FrameworkPropertyMetadata(string.Empty,  HeaderPropertyChanged, HeaderCoerceValue));
    public static readonly DependencyProperty IsActiveProperty         = DependencyProperty.Register(Properties.Chart.IsActive,         typeof(bool),         typeof(ChartHost), new FrameworkPropertyMetadata(true,           IsActivePropertyChanged));
    public static readonly DependencyProperty IsXAxisGridVisibleProperty = DependencyProperty.Register(Properties.Chart.IsXAxisGridVisible, typeof(bool),        typeof(ChartHost), new FrameworkPropertyMetadata(true,           IsXAxisGridVisibleChangedPropertyChanged));
    public static readonly DependencyProperty IsY1AxisGridVisibleProperty = DependencyProperty.Register(Properties.Chart.IsY1AxisGridVisible, typeof(bool),       typeof(ChartHost), new FrameworkPropertyMetadata(true,           IsY1AxisGridVisiblePropertyChanged));
    public static readonly DependencyProperty IsY2AxisGridVisibleProperty = DependencyProperty.Register(Properties.Chart.IsY2AxisGridVisible, typeof(bool),       typeof(ChartHost), new FrameworkPropertyMetadata(true,           IsY2AxisGridVisiblePropertyChanged));
    public static readonly DependencyProperty IsLegendVisibleProperty  = DependencyProperty.Register(Properties.Chart.IsLegendVisible,  typeof(bool),         typeof(ChartHost), new FrameworkPropertyMetadata(true,           IsLegendVisiblePropertyChanged));
    public static readonly DependencyProperty IsHeaderVisibleProperty  = DependencyProperty.Register(Properties.Chart.IsHeaderVisible,  typeof(bool),         typeof(ChartHost), new FrameworkPropertyMetadata(true,           IsHeaderVisiblePropertyChanged));
    public static readonly DependencyProperty XAxisGridColorProperty   = DependencyProperty.Register(Properties.Chart.XAxisGridColor,   typeof(Brush),    typeof(ChartHost), new FrameworkPropertyMetadata(Brushes.Black,XAxisGridColorPropertyChanged));
    public static readonly DependencyProperty Y1AxisGridColorProperty  = DependencyProperty.Register(Properties.Chart.Y1AxisGridColor,  typeof(Brush),    typeof(ChartHost), new FrameworkPropertyMetadata(Brushes.Black,Y1AxisGridColorPropertyChanged));
    public static readonly DependencyProperty Y2AxisGridColorProperty  = DependencyProperty.Register(Properties.Chart.Y2AxisGridColor,  typeof(Brush),    typeof(ChartHost), new FrameworkPropertyMetadata(Brushes.Black,Y2AxisGridColorPropertyChanged));
    public static readonly DependencyProperty IsY1AxisVisibleProperty  = DependencyProperty.Register(Properties.Chart.IsY1AxisVisible,  typeof(bool),         typeof(ChartHost), new FrameworkPropertyMetadata(true,           IsY1AxisVisibleChanged));
    // Unlike the other visibility flags, the second Y axis starts hidden. The constructor also
    // writes false to it explicitly.
    public static readonly DependencyProperty IsY2AxisVisibleProperty  = DependencyProperty.Register(Properties.Chart.IsY2AxisVisible,  typeof(bool),         typeof(ChartHost), new FrameworkPropertyMetadata(false,          IsY2AxisVisibleChanged));
    public static readonly DependencyProperty IsY1AxisAutomaticProperty= DependencyProperty.Register(Properties.Chart.IsY1AxisAutomatic,typeof(bool),         typeof(ChartHost), new FrameworkPropertyMetadata(true,           IsY1AxisAutomaticChanged));
    public static readonly DependencyProperty IsY2AxisAutomaticProperty= DependencyProperty.Register(Properties.Chart.IsY2AxisAutomatic,typeof(bool),         typeof(ChartHost), new FrameworkPropertyMetadata(true,           IsY2AxisAutomaticChanged));
    // The six axis range properties give no default value, so they start at default(double), which
    // is 0.0 and matches their DefaultValue attributes. Each has a coercion callback that tests
    // the proposed value against the opposite end of the same axis before the change callback
    // runs.
    public static readonly DependencyProperty Y1AxisMaximumProperty    = DependencyProperty.Register(Properties.Chart.Y1AxisMaximum,     typeof(double),       typeof(ChartHost), new FrameworkPropertyMetadata(Y1AxisMaximumPropertyChanged, Y1AxisMaximumValueCoerce));
    public static readonly DependencyProperty Y1AxisMinimumProperty    = DependencyProperty.Register(Properties.Chart.Y1AxisMinimum,     typeof(double),       typeof(ChartHost), new FrameworkPropertyMetadata(Y1AxisMinimumPropertyChanged, Y1AxisMinimumValueCoerce));
    public static readonly DependencyProperty Y2AxisMaximumProperty    = DependencyProperty.Register(Properties.Chart.Y2AxisMaximum,     typeof(double),       typeof(ChartHost), new FrameworkPropertyMetadata(Y2AxisMaximumPropertyChanged, Y2AxisMaximumValueCoerce));
    public static readonly DependencyProperty Y2AxisMinimumProperty    = DependencyProperty.Register(Properties.Chart.Y2AxisMinimum,     typeof(double),       typeof(ChartHost), new FrameworkPropertyMetadata(Y2AxisMinimumPropertyChanged, Y2AxisMinimumValueCoerce));
    public static readonly DependencyProperty XAxisMaximumProperty     = DependencyProperty.Register(Properties.Chart.XAxisMaximum,      typeof(double),       typeof(ChartHost), new FrameworkPropertyMetadata(XAxisMaximumPropertyChanged,  XAxisMaximumValueCoerce));
    public static readonly DependencyProperty XAxisMinimumProperty     = DependencyProperty.Register(Properties.Chart.XAxisMinimum,      typeof(double),       typeof(ChartHost), new FrameworkPropertyMetadata(XAxisMinimumPropertyChanged,  XAxisMinimumValueCoerce));
    public static readonly DependencyProperty IsXAxisVisibleProperty   = DependencyProperty.Register(Properties.Chart.IsXAxisVisible,   typeof(bool),         typeof(ChartHost), new FrameworkPropertyMetadata(true,           IsXAxisVisiblePropertyChanged));
    public static readonly DependencyProperty IsXAxisAutomaticProperty = DependencyProperty.Register(Properties.Chart.IsXAxisAutomatic, typeof(bool),         typeof(ChartHost), new FrameworkPropertyMetadata(true,           IsXAxisAutomaticPropertyChanged));
    // The 3D flag is handled by IsView3DPropertyChangedEx, which forwards the value, invalidates
    // the host and raises a notification for IsView3D.
    public static readonly DependencyProperty IsView3DProperty         = DependencyProperty.Register(Properties.Chart.IsView3D,          typeof(bool),         typeof(ChartHost), new FrameworkPropertyMetadata(false,          IsView3DPropertyChangedEx));
    // ChartType starts as XY. Its callback asks ExecuteChartAction to rebuild sample data in
    // design mode and then raises a change notification for ChartType.
    public static readonly DependencyProperty ChartTypeProperty        = DependencyProperty.Register(Properties.Chart.ChartType,        typeof(ChartType),    typeof(ChartHost), new FrameworkPropertyMetadata(ChartType.XY,ChartTypePropertyChanged));

    // Holds the wrapped chart, either a ChartControl or a ChartControlCF, set once in the
    // constructor. All forwarding, rendering and IChart font members act on it, and IsChartPC
    // tests its concrete type.
    private readonly IChart chart;

    // Overrides the metadata of the inherited ScaleVisible and ScaleColor properties for this
    // type. This attaches IsScaleVisiblePropertyChanged and ScaleColorPropertyChanged, so changes
    // to those base properties also reach the wrapped chart.
    static ChartHost()
    {
      Controls.RenderableControl.ScaleVisibleProperty.OverrideMetadata(typeof(ChartHost), new FrameworkPropertyMetadata(IsScaleVisiblePropertyChanged));
      Controls.RenderableControl.ScaleColorProperty.OverrideMetadata(typeof(ChartHost), new FrameworkPropertyMetadata(ScaleColorPropertyChanged));
    }

    public ChartHost()
    {
      // On the PC target the WPF ChartControl becomes this element's Content. Otherwise the
      // ChartControlCF is kept as HostedControl. Only the chart from this second branch has the
      // type that CreateBitmap casts to.
      if (IsTargetPC)
      {
        ChartControl chartControl = new ChartControl();
        this.chart = chartControl;
        this.Content = chartControl;
      }
      else
      {
        ChartControlCF chartControlCF = new ChartControlCF();
        this.chart = chartControlCF;
        this.HostedControl = chartControlCF;
      }
      this.StyleName = "ArrowStaticChart";
      // In design mode the chart is filled with sample data and edits to the series list are
      // watched. The cast assumes Series is a BindingList<ISeries> and throws InvalidCastException
      // if it is any other list type. SeriesChanged is subscribed only on this path.
      if (PeldevioDesignerProperties.IsInDesignMode)
      {
        this.chart.CreateSampleData();
        ((BindingList<ISeries>) this.Series).ListChanged += new ListChangedEventHandler(this.SeriesChanged);
      }
      // These lines assign local values equal to the registered defaults, true and false. WPF
      // calls a change callback only when the effective value changes, so with the defaults in
      // place neither IsY1AxisVisibleChanged nor IsY2AxisVisibleChanged runs here.
      this.IsY1AxisVisible = true;
      this.IsY2AxisVisible = false;
    }

    // True only when the wrapped chart is a ChartControl, which happens when the constructor ran
    // with IsTargetPC set. ExecuteColorChange uses it to choose between a WPF color and a
    // System.Drawing color.
    [Browsable(false)]
    public bool IsChartPC
    {
      get
      {
        return this.chart is ChartControl;
      }
    }

    [DefaultValue("")]
    [Peldevio.ApplicationFramework.Attributes.PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.MultiLineTextEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    [Localizable(true)]
    [DisplayName("Property_Header")]
    public string Header
    {
      get
      {
        return (string) this.GetValue(ChartHost.HeaderProperty);
      }
      set
      {
        this.SetValue(ChartHost.HeaderProperty, (object) value);
      }
    }

    [DefaultValue(true)]
    [DisplayName("Property_IsActive")]
    [IsBindable(BindableTargets.Any)]
    public bool IsActive
    {
      get
      {
        return (bool) this.GetValue(ChartHost.IsActiveProperty);
      }
      set
      {
        this.SetValue(ChartHost.IsActiveProperty, (object) value);
      }
    }

    [DefaultValue(true)]
    [DisplayName("Property_IsXAxisGridVisible")]
    [IsBindable(BindableTargets.Any)]
    public bool IsXAxisGridVisible
    {
      get
      {
        return (bool) this.GetValue(ChartHost.IsXAxisGridVisibleProperty);
      }
      set
      {
        this.SetValue(ChartHost.IsXAxisGridVisibleProperty, (object) value);
      }
    }

    [DefaultValue(true)]
    [DisplayName("Property_IsY1AxisGridVisible")]
    [IsBindable(BindableTargets.Any)]
    public bool IsY1AxisGridVisible
    {
      get
      {
        return (bool) this.GetValue(ChartHost.IsY1AxisGridVisibleProperty);
      }
      set
      {
        this.SetValue(ChartHost.IsY1AxisGridVisibleProperty, (object) value);
      }
    }

    [DefaultValue(true)]
    [DisplayName("Property_IsY2AxisGridVisible")]
    [IsBindable(BindableTargets.Any)]
    public bool IsY2AxisGridVisible
    {
      get
      {
        return (bool) this.GetValue(ChartHost.IsY2AxisGridVisibleProperty);
      }
      set
      {
        this.SetValue(ChartHost.IsY2AxisGridVisibleProperty, (object) value);
      }
    }

    [DefaultValue(true)]
    [DisplayName("Property_IsLegendVisible")]
    [IsBindable(BindableTargets.Any)]
    public bool IsLegendVisible
    {
      get
      {
        return (bool) this.GetValue(ChartHost.IsLegendVisibleProperty);
      }
      set
      {
        this.SetValue(ChartHost.IsLegendVisibleProperty, (object) value);
      }
    }

    [DefaultValue(true)]
    [DisplayName("Property_IsHeaderVisible")]
    [IsBindable(BindableTargets.Any)]
    public bool IsHeaderVisible
    {
      get
      {
        return (bool) this.GetValue(ChartHost.IsHeaderVisibleProperty);
      }
      set
      {
        this.SetValue(ChartHost.IsHeaderVisibleProperty, (object) value);
      }
    }

    // Maps the inherited Visibility property to a bool. Only Visible reads as true, so Hidden and
    // Collapsed both read false, and writing false stores Collapsed, never Hidden.
    [DisplayName("Property_IsScaleVisible")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DefaultValue(true)]
    public virtual bool IsScaleVisible
    {
      get
      {
        return this.ScaleVisible == Visibility.Visible;
      }
      set
      {
        this.ScaleVisible = value ? Visibility.Visible : Visibility.Collapsed;
      }
    }

    [Peldevio.ApplicationFramework.Attributes.IsBindable(BindableTargets.Any)]
    [Category("PropertyCategory_Appearance")]
    [Description("Set and gets the grid lines color.")]
    [DisplayName("Property_XAxisGridColor")]
    public Brush XAxisGridColor
    {
      get
      {
        return (Brush) this.GetValue(ChartHost.XAxisGridColorProperty);
      }
      set
      {
        this.SetValue(ChartHost.XAxisGridColorProperty, (object) value);
      }
    }

    [Category("PropertyCategory_Appearance")]
    [Peldevio.ApplicationFramework.Attributes.IsBindable(BindableTargets.Any)]
    [Description("Set and gets the grid lines color.")]
    [DisplayName("Property_Y1AxisGridColor")]
    public Brush Y1AxisGridColor
    {
      get
      {
        return (Brush) this.GetValue(ChartHost.Y1AxisGridColorProperty);
      }
      set
      {
        this.SetValue(ChartHost.Y1AxisGridColorProperty, (object) value);
      }
    }

    [Peldevio.ApplicationFramework.Attributes.IsBindable(BindableTargets.Any)]
    [Description("Set and gets the grid lines color.")]
    [DisplayName("Property_Y2AxisGridColor")]
    [Category("PropertyCategory_Appearance")]
    public Brush Y2AxisGridColor
    {
      get
      {
        return (Brush) this.GetValue(ChartHost.Y2AxisGridColorProperty);
      }
      set
      {
        this.SetValue(ChartHost.Y2AxisGridColorProperty, (object) value);
      }
    }

    // Overridden only to add the IsBindable attribute. Storage stays in the base class, and the
    // value reaches the chart through ScaleColorPropertyChanged, attached in the static
    // constructor.
    [Peldevio.ApplicationFramework.Attributes.IsBindable(BindableTargets.Any)]
    public override Brush ScaleColor
    {
      get
      {
        return base.ScaleColor;
      }
      set
      {
        base.ScaleColor = value;
      }
    }

    // Overridden only to add IsBindable. Changes reach the chart through OnForegroundChanged.
    [Peldevio.ApplicationFramework.Attributes.IsBindable(BindableTargets.Any)]
    public override Brush Foreground
    {
      get
      {
        return base.Foreground;
      }
      set
      {
        base.Foreground = value;
      }
    }

    [DefaultValue(false)]
    [DisplayName("Property_IsView3D")]
    public bool IsView3D
    {
      get
      {
        return (bool) this.GetValue(ChartHost.IsView3DProperty);
      }
      set
      {
        this.SetValue(ChartHost.IsView3DProperty, (object) value);
      }
    }

    // Forwards the new type with sample data rebuilding requested, then invalidates and raises a
    // notification for ChartType. This Invalidate follows the one already made inside
    // ExecuteChartAction.
    private static void ChartTypePropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ChartHost chartHost = (ChartHost) instance;
      ExecuteChartAction(instance, chart => chart.ChartType = (ChartType) eventArgs.NewValue, true);
      chartHost.Invalidate();
      chartHost.FirePropertyChanged<ChartType>((Expression<Func<ChartType>>) (() => chartHost.ChartType));
    }

    // Follows the same pattern as the chart type callback, but the false flag means design-mode
    // sample data is left as it is.
    private static void IsView3DPropertyChangedEx(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ChartHost chartHost = (ChartHost) instance;
      ExecuteChartAction(instance, chart => chart.IsView3D = (bool) eventArgs.NewValue, false);
      chartHost.Invalidate();
      chartHost.FirePropertyChanged<bool>((Expression<Func<bool>>) (() => chartHost.IsView3D));
    }

    [DisplayName("Property_ChartType")]
    [DefaultValue(ChartType.XY)]
    public ChartType ChartType
    {
      get
      {
        return (ChartType) this.GetValue(ChartHost.ChartTypeProperty);
      }
      set
      {
        this.SetValue(ChartHost.ChartTypeProperty, (object) value);
      }
    }

    // A constant true, hidden from the property grid and from designer serialization.
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public bool StyleSupportAppearance
    {
      get
      {
        return true;
      }
    }

    // Returns the wrapped chart's own series list, so the host keeps no copy. The property editor,
    // the indexers and ISubItemsBase.Items all work on that same list.
    [DisplayName("Property_Series")]
    [Peldevio.ApplicationFramework.Attributes.PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.ChartSeriesEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Localizable(true)]
    public virtual ISeriesList Series
    {
      get
      {
        return this.chart.Series;
      }
    }

    // Delegates to the series list's index lookup. The result for an index out of range comes from
    // that list's indexer.
    public ISeries this[int index]
    {
      get
      {
        return this.Series[index];
      }
    }

    // Delegates to the series list's lookup by name. The result for an unknown name comes from
    // that list's indexer.
    public ISeries this[string name]
    {
      get
      {
        return this.Series[name];
      }
    }

    [DisplayName("Property_IsY1AxisVisible")]
    [DefaultValue(true)]
    public bool IsY1AxisVisible
    {
      get
      {
        return (bool) this.GetValue(ChartHost.IsY1AxisVisibleProperty);
      }
      set
      {
        this.SetValue(ChartHost.IsY1AxisVisibleProperty, (object) value);
      }
    }

    [DisplayName("Property_IsY2AxisVisible")]
    [DefaultValue(false)]
    public bool IsY2AxisVisible
    {
      get
      {
        return (bool) this.GetValue(ChartHost.IsY2AxisVisibleProperty);
      }
      set
      {
        this.SetValue(ChartHost.IsY2AxisVisibleProperty, (object) value);
      }
    }

    [DefaultValue(true)]
    [DisplayName("Property_IsY1AxisAutomatic")]
    public bool IsY1AxisAutomatic
    {
      get
      {
        return (bool) this.GetValue(ChartHost.IsY1AxisAutomaticProperty);
      }
      set
      {
        this.SetValue(ChartHost.IsY1AxisAutomaticProperty, (object) value);
      }
    }

    [DisplayName("Property_IsY2AxisAutomatic")]
    [DefaultValue(true)]
    public bool IsY2AxisAutomatic
    {
      get
      {
        return (bool) this.GetValue(ChartHost.IsY2AxisAutomaticProperty);
      }
      set
      {
        this.SetValue(ChartHost.IsY2AxisAutomaticProperty, (object) value);
      }
    }

    // Worked case: with both ends at the initial 0.0, setting the maximum to 10 makes the coercion
    // test "10 below minimum 0" false, while setting it to -5 makes the test true and leaves the
    // outcome to the shared helper.
    [DisplayName("Property_Y1AxisMaximum")]
    [DefaultValue(0.0)]
    public double Y1AxisMaximum
    {
      get
      {
        return (double) this.GetValue(ChartHost.Y1AxisMaximumProperty);
      }
      set
      {
        this.SetValue(ChartHost.Y1AxisMaximumProperty, (object) value);
      }
    }

    // To raise both ends of the Y1 range from 0, set the maximum first. Otherwise a new minimum
    // such as 5 is tested against the old maximum of 0.
    [DefaultValue(0.0)]
    [DisplayName("Property_Y1AxisMinimum")]
    public double Y1AxisMinimum
    {
      get
      {
        return (double) this.GetValue(ChartHost.Y1AxisMinimumProperty);
      }
      set
      {
        this.SetValue(ChartHost.Y1AxisMinimumProperty, (object) value);
      }
    }

    [DefaultValue(0.0)]
    [DisplayName("Property_Y2AxisMaximum")]
    public double Y2AxisMaximum
    {
      get
      {
        return (double) this.GetValue(ChartHost.Y2AxisMaximumProperty);
      }
      set
      {
        this.SetValue(ChartHost.Y2AxisMaximumProperty, (object) value);
      }
    }

    [DefaultValue(0.0)]
    [DisplayName("Property_Y2AxisMinimum")]
    public double Y2AxisMinimum
    {
      get
      {
        return (double) this.GetValue(ChartHost.Y2AxisMinimumProperty);
      }
      set
      {
        this.SetValue(ChartHost.Y2AxisMinimumProperty, (object) value);
      }
    }

    [DefaultValue(0.0)]
    [DisplayName("Property_XAxisMaximum")]
    public double XAxisMaximum
    {
      get
      {
        return (double) this.GetValue(ChartHost.XAxisMaximumProperty);
      }
      set
      {
        this.SetValue(ChartHost.XAxisMaximumProperty, (object) value);
      }
    }

    [DisplayName("Property_XAxisMinimum")]
    [DefaultValue(0.0)]
    public double XAxisMinimum
    {
      get
      {
        return (double) this.GetValue(ChartHost.XAxisMinimumProperty);
      }
      set
      {
        this.SetValue(ChartHost.XAxisMinimumProperty, (object) value);
      }
    }

    [DefaultValue(true)]
    [DisplayName("Property_IsXAxisVisible")]
    public bool IsXAxisVisible
    {
      get
      {
        return (bool) this.GetValue(ChartHost.IsXAxisVisibleProperty);
      }
      set
      {
        this.SetValue(ChartHost.IsXAxisVisibleProperty, (object) value);
      }
    }

    [DefaultValue(true)]
    [DisplayName("Property_IsXAxisAutomatic")]
    public bool IsXAxisAutomatic
    {
      get
      {
        return (bool) this.GetValue(ChartHost.IsXAxisAutomaticProperty);
      }
      set
      {
        this.SetValue(ChartHost.IsXAxisAutomaticProperty, (object) value);
      }
    }

    // Each chart action forwards straight to the wrapped chart, with no invalidation in this
    // class. The attribute lists the action for the action editor, with key panel and headless
    // support flags.
    [Action(true, Name = "ZoomInChart", ActionName = "Zoom In Chart", EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ChartActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/ChartZoomIn_32x32.png", GroupName = "ChartActionGroup", KeyPanelIsSupported = KeyPanelSupport.Actions, HeadlessIsSupported = HeadlessSupport.Actions)]
    public void ZoomIn()
    {
      this.chart.ZoomIn();
    }

    [Action(Name = "ZoomOutChart", ActionName = "Zoom Out Chart", EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ChartActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/ChartZoomOut_32x32.png", GroupName = "ChartActionGroup", KeyPanelIsSupported = KeyPanelSupport.Actions, HeadlessIsSupported = HeadlessSupport.Actions)]
    public void ZoomOut()
    {
      this.chart.ZoomOut();
    }

    [Action(Name = "ResetViewInChart", ActionName = "Reset View In Chart", EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ChartActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/ChartResetView_32x32.png", GroupName = "ChartActionGroup", KeyPanelIsSupported = KeyPanelSupport.Actions, HeadlessIsSupported = HeadlessSupport.Actions)]
    public void ResetView()
    {
      this.chart.ResetView();
    }

    [Action(Name = "PanLeftChart", ActionName = "Pan Left Chart", EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ChartActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/ChartPanLeft_32x32.png", GroupName = "ChartActionGroup", KeyPanelIsSupported = KeyPanelSupport.Actions, HeadlessIsSupported = HeadlessSupport.Actions)]
    public void PanLeft()
    {
      this.chart.PanLeft();
    }

    [Action(Name = "PanRightChart", ActionName = "Pan Right Chart", EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ChartActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/ChartPanRight_32x32.png", GroupName = "ChartActionGroup", KeyPanelIsSupported = KeyPanelSupport.Actions, HeadlessIsSupported = HeadlessSupport.Actions)]
    public void PanRight()
    {
      this.chart.PanRight();
    }

    [Action(Name = "PanUpChart", ActionName = "Pan Up Chart", EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ChartActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/ChartPanUp_32x32.png", GroupName = "ChartActionGroup", KeyPanelIsSupported = KeyPanelSupport.Actions, HeadlessIsSupported = HeadlessSupport.Actions)]
    public void PanUp()
    {
      this.chart.PanUp();
    }

    [Action(Name = "PanDownChart", ActionName = "Pan Down Chart", EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ChartActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/ChartPanDown_32x32.png", GroupName = "ChartActionGroup", KeyPanelIsSupported = KeyPanelSupport.Actions, HeadlessIsSupported = HeadlessSupport.Actions)]
    public void PanDown()
    {
      this.chart.PanDown();
    }

    // Passes the series to the wrapped chart, then invalidates the host. IChart.UpdateLabels calls
    // this virtual method, so an override also changes what interface callers get.
    protected virtual void UpdateLabels(ISeries series)
    {
      this.chart.UpdateLabels(series);
      this.Invalidate();
    }

    // Outside design mode the wrapped chart first finishes its own initialization, if it
    // implements ISupportInitialize, and the base class completes afterwards. In design mode the
    // chart's EndInit is skipped.
    public override void EndInit()
    {
      if (!PeldevioDesignerProperties.IsInDesignMode && this.chart is ISupportInitialize supportInitialize)
        supportInitialize.EndInit();
      base.EndInit();
    }

    // Any change to the list rebuilds sample data and invalidates the host. For an added item, the
    // entry at NewIndex gets this host as Parent when it is the concrete Series type; other
    // ISeries types are left alone. Last, a notification for Series lets bindings and the property
    // grid refresh.
    private void SeriesChanged(object sender, ListChangedEventArgs e)
    {
      this.chart.CreateSampleData();
      this.Invalidate();
      if (e.ListChangedType == ListChangedType.ItemAdded)
      {
        if (this.Series[e.NewIndex] is Series series)
          series.Parent = this;
      }
      this.FirePropertyChanged<ISeriesList>((Expression<Func<ISeriesList>>) (() => this.Series));
    }

    // Passes the family to the chart as its string form, then invalidates. FontName on the chart
    // is a plain string, so only this text reaches it.
    protected override void OnFontFamilyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
    {
      this.chart.FontName = ((FontFamily) args.NewValue).ToString();
      this.Invalidate();
    }

    // The size goes through float before it becomes a double again, so 12.3 arrives as
    // 12.300000190734863.
    protected override void OnFontSizeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
    {
      this.chart.FontSizePixels = (double) Convert.ToSingle(args.NewValue);
      this.Invalidate();
    }

    protected override void OnFontWeightChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
    {
      // Any weight other than Normal counts as bold, so Light or Thin set IsBold to true just as
      // Bold does.
      this.chart.IsBold = (FontWeight) args.NewValue != FontWeights.Normal;
      this.Invalidate();
    }

    protected override void OnFontStyleChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
    {
      // Both Italic and Oblique set IsItalic. Only Normal clears it.
      this.chart.IsItalic = (System.Windows.FontStyle) args.NewValue != System.Windows.FontStyles.Normal;
      this.Invalidate();
    }

    protected override void OnForegroundChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
    {
      // Foreground is sent to the chart as a color, so only solid brushes take effect. The PC and
      // CF setters receive different color types.
      ExecuteColorChange(dependencyObject, args.NewValue, (chart, color) => chart.Foreground = color, (chart, color) => chart.Foreground = color);
    }

    // Turns null into the empty string and leaves every other value unchanged, which matches the
    // registered default.
    private static object HeaderCoerceValue(DependencyObject instance, object baseValue)
    {
      if (baseValue == null)
        baseValue = (object) string.Empty;
      return baseValue;
    }

    private static void HeaderPropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteChartAction(instance, chart => chart.Header = (string) eventArgs.NewValue, false);
    }

    private static void IsActivePropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteChartAction(instance, chart => chart.IsActive = (bool) eventArgs.NewValue, false);
    }

    // ScaleVisible is a Visibility, so Visible maps to true, and Hidden and Collapsed both map to
    // false. The notification names the bool IsScaleVisible wrapper, so listeners bound to it
    // learn of the change.
    private static void IsScaleVisiblePropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ChartHost chartHost = (ChartHost) instance;
      ExecuteChartAction(instance, chart => chart.IsScaleVisible = (Visibility) eventArgs.NewValue == Visibility.Visible, false);
      chartHost.FirePropertyChanged<bool>((Expression<Func<bool>>) (() => chartHost.IsScaleVisible));
    }

    private static void ScaleColorPropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteColorChange(instance, eventArgs.NewValue, (chart, color) => chart.ScaleColor = color, (chart, color) => chart.ScaleColor = color);
    }

    private static void IsXAxisGridVisibleChangedPropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteChartAction(instance, chart => chart.IsXAxisGridVisible = (bool) eventArgs.NewValue, false);
    }

    private static void IsY1AxisGridVisiblePropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteChartAction(instance, chart => chart.IsY1AxisGridVisible = (bool) eventArgs.NewValue, false);
    }

    private static void IsY2AxisGridVisiblePropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteChartAction(instance, chart => chart.IsY2AxisGridVisible = (bool) eventArgs.NewValue, false);
    }

    private static void IsLegendVisiblePropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteChartAction(instance, chart => chart.IsLegendVisible = (bool) eventArgs.NewValue, false);
    }

    private static void IsHeaderVisiblePropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteChartAction(instance, chart => chart.IsHeaderVisible = (bool) eventArgs.NewValue, false);
    }

    private static void IsY1AxisVisibleChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteChartAction(instance, chart => chart.IsY1AxisVisible = (bool) eventArgs.NewValue, false);
    }

    private static void IsY2AxisVisibleChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteChartAction(instance, chart => chart.IsY2AxisVisible = (bool) eventArgs.NewValue, false);
    }

    // The new value is copied to a local before the lambda is built, while the other callbacks
    // read eventArgs inside it; both give the chart the same value. Switching automatic scaling
    // rebuilds design-mode sample data.
    private static void IsY1AxisAutomaticChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      bool newValue = (bool) eventArgs.NewValue;
      ExecuteChartAction(instance, chart => chart.IsY1AxisAutomatic = newValue, true);
    }

    private static void IsY2AxisAutomaticChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      bool newValue = (bool) eventArgs.NewValue;
      ExecuteChartAction(instance, chart => chart.IsY2AxisAutomatic = newValue, true);
    }

    private static void Y1AxisMaximumPropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteChartAction(instance, chart => chart.Y1AxisMaximum = (double) eventArgs.NewValue, true);
    }

    private static void Y1AxisMinimumPropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteChartAction(instance, chart => chart.Y1AxisMinimum = (double) eventArgs.NewValue, true);
    }
    private static void Y2AxisMaximumPropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteChartAction(instance, chart => chart.Y2AxisMaximum = (double) eventArgs.NewValue, true);
    }
    private static void Y2AxisMinimumPropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteChartAction(instance, chart => chart.Y2AxisMinimum = (double) eventArgs.NewValue, true);
    }

    // Hands the shared helper four things: this host, the proposed value, a getter for the current
    // maximum, and a test that is true when the proposed maximum is below the current minimum.
    // With a minimum of 2 and a proposed maximum of 1, the test is true. The helper's return value
    // is what gets stored.
    private static object XAxisMaximumValueCoerce(DependencyObject instance, object newValue)
    {
      return ChartControlCF.CoerceMinimumMaximumValue((object) instance, newValue, chart => chart.XAxisMaximum, (chart, updatedValue) => updatedValue < chart.XAxisMinimum);
    }

    private static object Y1AxisMaximumValueCoerce(DependencyObject instance, object newValue)
    {
      return ChartControlCF.CoerceMinimumMaximumValue((object) instance, newValue, chart => chart.Y1AxisMaximum, (chart, updatedValue) => updatedValue < chart.Y1AxisMinimum);
    }
    // Mirrors the maximum check: the test is true when the proposed minimum exceeds the current
    // maximum. For example, a minimum of 5 against the starting maximum of 0 makes it true.
    private static object Y1AxisMinimumValueCoerce(DependencyObject instance, object newValue)
    {
      return ChartControlCF.CoerceMinimumMaximumValue((object) instance, newValue, chart => chart.Y1AxisMinimum, (chart, updatedValue) => updatedValue > chart.Y1AxisMaximum);
    }
    private static object Y2AxisMaximumValueCoerce(DependencyObject instance, object newValue)
    {
      return ChartControlCF.CoerceMinimumMaximumValue((object) instance, newValue, chart => chart.Y2AxisMaximum, (chart, updatedValue) => updatedValue < chart.Y2AxisMinimum);
    }
    private static object Y2AxisMinimumValueCoerce(DependencyObject instance, object newValue)
    {
      return ChartControlCF.CoerceMinimumMaximumValue((object) instance, newValue, chart => chart.Y2AxisMinimum, (chart, updatedValue) => updatedValue > chart.Y2AxisMaximum);
    }
    // Applies the same minimum test to the X axis, checked against the current XAxisMaximum.
    private static object XAxisMinimumValueCoerce(DependencyObject instance, object newValue)
    {
      return ChartControlCF.CoerceMinimumMaximumValue((object) instance, newValue, chart => chart.XAxisMinimum, (chart, updatedValue) => updatedValue > chart.XAxisMaximum);
    }
    private static void IsXAxisVisiblePropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteChartAction(instance, chart => chart.IsXAxisVisible = (bool) eventArgs.NewValue, false);
    }

    private static void IsXAxisAutomaticPropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      bool newValue = (bool) eventArgs.NewValue;
      ExecuteChartAction(instance, chart => chart.IsXAxisAutomatic = newValue, true);
    }

    private static void XAxisMaximumPropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteChartAction(instance, chart => chart.XAxisMaximum = (double) eventArgs.NewValue, true);
    }

    private static void XAxisMinimumPropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteChartAction(instance, chart => chart.XAxisMinimum = (double) eventArgs.NewValue, true);
    }
    private static void XAxisGridColorPropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteColorChange(instance, eventArgs.NewValue, (chart, color) => chart.XAxisGridColor = color, (chart, color) => chart.XAxisGridColor = color);
    }
    private static void Y1AxisGridColorPropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteColorChange(instance, eventArgs.NewValue, (chart, color) => chart.Y1AxisGridColor = color, (chart, color) => chart.Y1AxisGridColor = color);
    }
    private static void Y2AxisGridColorPropertyChanged(DependencyObject instance, DependencyPropertyChangedEventArgs eventArgs)
    {
      ExecuteColorChange(instance, eventArgs.NewValue, (chart, color) => chart.Y2AxisGridColor = color, (chart, color) => chart.Y2AxisGridColor = color);
    }

    // Applies the setter to the wrapped chart. It rebuilds sample data only when the caller asks
    // and design mode is on, then always invalidates the host. Sample data is built after the
    // setting is applied, so the rebuild runs with the new value already in the chart.
    private static void ExecuteChartAction(DependencyObject instance, Action<IChart> action, bool createSampleData)
    {
      ChartHost chartHost = (ChartHost) instance;
      action(chartHost.chart);
      if (createSampleData && PeldevioDesignerProperties.IsInDesignMode)
        chartHost.chart.CreateSampleData();
      chartHost.Invalidate();
    }

    // Only SolidColorBrush values are forwarded; a null, gradient or other brush returns without
    // touching the chart. The PC chart takes the WPF Color directly and returns before the
    // Invalidate call. The CF chart gets a System.Drawing.Color from ColorConverterFX, and the
    // host is then invalidated.
    private static void ExecuteColorChange(DependencyObject instance, object newValue, Action<IChart, Color> chartAction, Action<IChart, System.Drawing.Color> chartActionCF)
    {
      ChartHost chartHost = (ChartHost) instance;
      SolidColorBrush brush = newValue as SolidColorBrush;
      if (brush == null)
        return;
      if (chartHost.IsChartPC)
      {
        chartAction(chartHost.chart, brush.Color);
        return;
      }
      chartActionCF(chartHost.chart, ColorConverterFX.ConvertFromFXColor(brush.Color));
      chartHost.Invalidate();
    }

    // Draws the CF chart into a GDI+ bitmap of the chart's size and converts it to a WPF image. A
    // width or height of 0 or less yields null. The cast requires the ChartControlCF that the
    // constructor creates when not on the PC target. A 400 by 300 chart gives a 400x300 bitmap.
    protected override ImageSource CreateBitmap()
    {
      ChartControlCF chart = (ChartControlCF) this.chart;
      if ((double) chart.Width <= 0.0 || (double) chart.Height <= 0.0)
        return (ImageSource) null;
      // The int casts set the bitmap size. The image source is created inside the using block,
      // while the bitmap still exists, and the Graphics object is disposed before that conversion.
      using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap((int) chart.Width, (int) chart.Height))
      {
        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage((System.Drawing.Image) bitmap))
        {
          OffscreenGraphics.ConfigureGraphics(graphics);
          chart.Draw(graphics);
        }
        return BitmapHelper.CreateImageSourceFromImage((System.Drawing.Image) bitmap);
      }
    }

    // The explicit IChart members below go through the public properties when those are backed by
    // dependency properties. Interface writes therefore pass through coercion and the change
    // callbacks just like any other write.
    ISeriesList IChart.Series
    {
      get
      {
        return this.Series;
      }
    }

    ISeries IChart.this[int index]
    {
      get
      {
        return this[index];
      }
    }

    ISeries IChart.this[string name]
    {
      get
      {
        return this[name];
      }
    }

    string IChart.Header
    {
      get
      {
        return this.Header;
      }
      set
      {
        this.Header = value;
      }
    }

    bool IChart.IsActive
    {
      get
      {
        return this.IsActive;
      }
      set
      {
        this.IsActive = value;
      }
    }

    bool IChart.IsView3D
    {
      get
      {
        return this.IsView3D;
      }
      set
      {
        this.IsView3D = value;
      }
    }

    bool IChart.IsXAxisGridVisible
    {
      get
      {
        return this.IsXAxisGridVisible;
      }
      set
      {
        this.IsXAxisGridVisible = value;
      }
    }

    bool IChart.IsY1AxisGridVisible
    {
      get
      {
        return this.IsY1AxisGridVisible;
      }
      set
      {
        this.IsY1AxisGridVisible = value;
      }
    }

    bool IChart.IsY2AxisGridVisible
    {
      get
      {
        return this.IsY2AxisGridVisible;
      }
      set
      {
        this.IsY2AxisGridVisible = value;
      }
    }

    bool IChart.IsScaleVisible
    {
      get
      {
        return this.IsScaleVisible;
      }
      set
      {
        this.IsScaleVisible = value;
      }
    }

    bool IChart.IsLegendVisible
    {
      get
      {
        return this.IsLegendVisible;
      }
      set
      {
        this.IsLegendVisible = value;
      }
    }

    bool IChart.IsHeaderVisible
    {
      get
      {
        return this.IsHeaderVisible;
      }
      set
      {
        this.IsHeaderVisible = value;
      }
    }

    // The setter casts to Brush, so an object that is not a Brush throws InvalidCastException;
    // null passes the cast.
    object IChart.Foreground
    {
      get
      {
        return (object) this.Foreground;
      }
      set
      {
        this.Foreground = (Brush) value;
      }
    }

    // These font members go straight to the wrapped chart. They bypass the host's FontWeight,
    // FontStyle and FontSize properties, so no Invalidate follows and those WPF properties keep
    // their old values.
    bool IChart.IsBold
    {
      get
      {
        return this.chart.IsBold;
      }
      set
      {
        this.chart.IsBold = value;
      }
    }

    bool IChart.IsItalic
    {
      get
      {
        return this.chart.IsItalic;
      }
      set
      {
        this.chart.IsItalic = value;
      }
    }
    bool IChart.IsUnderline
    {
      get
      {
        return this.chart.IsUnderline;
      }
      set
      {
        this.chart.IsUnderline = value;
      }
    }
    // Writes the pixel size straight to the chart. A later FontSize change on the host overwrites
    // it through OnFontSizeChanged.
    double IChart.FontSizePixels
    {
      get
      {
        return this.chart.FontSizePixels;
      }
      set
      {
        this.chart.FontSizePixels = value;
      }
    }
    string IChart.FontName
    {
      get
      {
        return this.chart.FontName;
      }
      set
      {
        this.chart.FontName = value;
      }
    }

    // Like the other color members, the setter casts to Brush. The change then reaches the chart
    // only if the brush is a SolidColorBrush.
    object IChart.ScaleColor
    {
      get
      {
        return (object) this.ScaleColor;
      }
      set
      {
        this.ScaleColor = (Brush) value;
      }
    }

    object IChart.XAxisGridColor
    {
      get
      {
        return (object) this.XAxisGridColor;
      }
      set
      {
        this.XAxisGridColor = (Brush) value;
      }
    }

    object IChart.Y1AxisGridColor
    {
      get
      {
        return (object) this.Y1AxisGridColor;
      }
      set
      {
        this.Y1AxisGridColor = (Brush) value;
      }
    }

    object IChart.Y2AxisGridColor
    {
      get
      {
        return (object) this.Y2AxisGridColor;
      }
      set
      {
        this.Y2AxisGridColor = (Brush) value;
      }
    }

    ChartType IChart.ChartType
    {
      get
      {
        return this.ChartType;
      }
      set
      {
        this.ChartType = value;
      }
    }

    // Interface zoom and pan calls route through the public action methods, which forward to the
    // wrapped chart.
    void IChart.ZoomIn()
    {
      this.ZoomIn();
    }

    void IChart.ZoomOut()
    {
      this.ZoomOut();
    }

    void IChart.ResetView()
    {
      this.ResetView();
    }

    void IChart.PanLeft()
    {
      this.PanLeft();
    }

    void IChart.PanRight()
    {
      this.PanRight();
    }

    void IChart.PanUp()
    {
      this.PanUp();
    }

    void IChart.PanDown()
    {
      this.PanDown();
    }

    // Rebuilds sample data on the wrapped chart without checking design mode and without
    // invalidating the host.
    void IChart.CreateSampleData()
    {
      this.chart.CreateSampleData();
    }

    // Goes through the virtual UpdateLabels, which also invalidates the host.
    void IChart.UpdateLabels(ISeries series)
    {
      this.UpdateLabels(series);
    }

    bool IChart.IsY1AxisVisible
    {
      get
      {
        return this.IsY1AxisVisible;
      }
      set
      {
        this.IsY1AxisVisible = value;
      }
    }
    bool IChart.IsY2AxisVisible
    {
      get
      {
        return this.IsY2AxisVisible;
      }
      set
      {
        this.IsY2AxisVisible = value;
      }
    }
    bool IChart.IsY1AxisAutomatic
    {
      get
      {
        return this.IsY1AxisAutomatic;
      }
      set
      {
        this.IsY1AxisAutomatic = value;
      }
    }
    bool IChart.IsY2AxisAutomatic
    {
      get
      {
        return this.IsY2AxisAutomatic;
      }
      set
      {
        this.IsY2AxisAutomatic = value;
      }
    }

    // Axis range writes made through the interface are coerced against the opposite end of the
    // axis like any other write.
    double IChart.Y1AxisMaximum
    {
      get
      {
        return this.Y1AxisMaximum;
      }
      set
      {
        this.Y1AxisMaximum = value;
      }
    }

    double IChart.Y1AxisMinimum
    {
      get
      {
        return this.Y1AxisMinimum;
      }
      set
      {
        this.Y1AxisMinimum = value;
      }
    }

    double IChart.Y2AxisMaximum
    {
      get
      {
        return this.Y2AxisMaximum;
      }
      set
      {
        this.Y2AxisMaximum = value;
      }
    }

    double IChart.Y2AxisMinimum
    {
      get
      {
        return this.Y2AxisMinimum;
      }
      set
      {
        this.Y2AxisMinimum = value;
      }
    }
    bool IChart.IsXAxisVisible
    {
      get
      {
        return this.IsXAxisVisible;
      }
      set
      {
        this.IsXAxisVisible = value;
      }
    }
    bool IChart.IsXAxisAutomatic
    {
      get
      {
        return this.IsXAxisAutomatic;
      }
      set
      {
        this.IsXAxisAutomatic = value;
      }
    }

    double IChart.XAxisMaximum
    {
      get
      {
        return this.XAxisMaximum;
      }
      set
      {
        this.XAxisMaximum = value;
      }
    }

    double IChart.XAxisMinimum
    {
      get
      {
        return this.XAxisMinimum;
      }
      set
      {
        this.XAxisMinimum = value;
      }
    }

    // Exposes the series list as the sub-item collection, using an explicit cast to ICollection.
    ICollection ISubItemsBase.Items
    {
      get
      {
        return (ICollection) this.Series;
      }
    }

    // Returns null, so the host reports no parent container of its own.
    object IParentContainer.Parent
    {
      get
      {
        return (object) null;
      }
    }

    // Uses the element's Name as its display name.
    string IDisplayName.DisplayName
    {
      get
      {
        return this.Name;
      }
    }
    
  }
}
