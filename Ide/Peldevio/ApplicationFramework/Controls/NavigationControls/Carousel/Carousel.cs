/*
 * A templated WPF carousel control whose template must supply a ListBox; a Panel3D found beneath
 * that ListBox lays out the items and drives selection. The static constructor registers
 * dependency properties for item appearance and behaviour, plus a bubbling ItemClicked routed
 * event. OnApplyTemplate stores the ListBox. The Loaded handler then finds the panel from it and
 * subscribes to SelectedElementChanged, copying each new selected index back into the ListBox.
 * ScrollLeft and ScrollRight forward to that panel, so they depend on Loaded having found it
 * first.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Controls.NavigationControls.Carousel
{
  /// <summary>
  /// Declares the ListBox the template is expected to contain; OnApplyTemplate looks it up by a
  /// name taken from a shared constant, and OnLoaded starts its panel lookup from the result.
  /// </summary>
  [TemplatePart(Name = "PART_ListBox", Type = typeof(ListBox))]
  public class Carousel : Control
  {
    private const int m_MaxZ = 5;
    private const int m_AnimationDurationInMilliseconds = 500;
    /// <summary>
    /// Assigned in the static constructor; the CLR wrappers below read and write through these
    /// identifiers, so values set by styles, bindings or animations are what the wrappers return.
    /// </summary>
    public static readonly DependencyProperty ItemHeightProperty;
    public static readonly DependencyProperty ItemWidthProperty;
    public static readonly DependencyProperty ItemBackgroundProperty;
    public static readonly DependencyProperty ItemForegroundProperty;
    public static readonly DependencyProperty ItemBorderBrushProperty;

    public static readonly DependencyProperty UseReflectionProperty;
    public static readonly DependencyProperty AutoScrollProperty;

    public static readonly DependencyProperty ScrollDurationProperty;
    public static readonly DependencyProperty VisibleItemsProperty;
    public static readonly DependencyProperty ItemCornerRadiusProperty;
    public static readonly DependencyProperty ItemMarginProperty;
    public static readonly DependencyProperty ItemBorderThicknessProperty;
    public static readonly DependencyProperty ShowTextProperty;
    /// <summary>
    /// Bubbling routed event identifier, so a handler on any ancestor element can observe clicks
    /// raised by this control.
    /// </summary>
    public static readonly RoutedEvent ItemClickedEvent;

    /// <summary>
    /// Set by OnApplyTemplate; null until the template is applied, or when the template has no
    /// matching ListBox, since the lookup uses an as cast.
    /// </summary>
    protected ListBox m_ListBox;
    /// <summary>
    /// Filled through the ref argument in OnLoaded; stays null until a Loaded event finds the
    /// panel, and ScrollLeft and ScrollRight use it without a check.
    /// </summary>
    protected Panel3D m_Panel;

    static Carousel()
    {
      // Points the default style key at this type, so WPF applies the theme style and template
      // keyed by typeof(Carousel) rather than the base Control's.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(Carousel), new FrameworkPropertyMetadata(typeof(Carousel)));

      // Item width and height both default to 24 device-independent units, and the foreground
      // defaults to white.
      ItemWidthProperty = DependencyProperty.Register(Sr.ItemWidthProperty, typeof(double), typeof(Carousel), new FrameworkPropertyMetadata(24d));
      ItemHeightProperty = DependencyProperty.Register(Sr.ItemHeightProperty, typeof(double), typeof(Carousel), new FrameworkPropertyMetadata(24d));
      ItemForegroundProperty = DependencyProperty.Register(Sr.ItemForegroundProperty, typeof(Brush), typeof(Carousel), new FrameworkPropertyMetadata(Brushes.White));

      // Registered under a literal name rather than an Sr constant, like ShowText below; the
      // registered name is the one that property paths resolve.
      UseReflectionProperty = DependencyProperty.Register("UseReflection", typeof (bool), typeof (Carousel), new FrameworkPropertyMetadata(false));

      // Defaults to 5 visible items.
      VisibleItemsProperty = DependencyProperty.Register(Sr.VisibleItemsProperty, typeof(int), typeof(Carousel), new FrameworkPropertyMetadata(5));

      ItemCornerRadiusProperty = DependencyProperty.Register(Sr.ItemCornerRadiusProperty, typeof(CornerRadius), typeof(Carousel), new FrameworkPropertyMetadata(new CornerRadius(10)));
      ItemMarginProperty = DependencyProperty.Register(Sr.ItemMarginProperty, typeof(Thickness), typeof(Carousel), new FrameworkPropertyMetadata(new Thickness(3)));
      ItemBorderThicknessProperty = DependencyProperty.Register(Sr.ItemBorderThicknessProperty, typeof(Thickness), typeof(Carousel), new FrameworkPropertyMetadata(new Thickness(3)));

      // AutoScroll defaults to off, item background to black, border brush to gray and scroll
      // duration to 500.
      AutoScrollProperty = DependencyProperty.Register(Sr.AutoScrollProperty, typeof(bool), typeof(Carousel), new FrameworkPropertyMetadata(false));
      ItemBackgroundProperty = DependencyProperty.Register(Sr.ItemBackgroundProperty, typeof(Brush), typeof(Carousel), new FrameworkPropertyMetadata(Brushes.Black));
      ItemBorderBrushProperty = DependencyProperty.Register(Sr.ItemBorderBrushProperty, typeof(Brush), typeof(Carousel), new FrameworkPropertyMetadata(Brushes.Gray));
      ScrollDurationProperty = DependencyProperty.Register(Sr.ScrollDurationProperty, typeof(int), typeof(Carousel), new FrameworkPropertyMetadata(500));
      // The event name comes from Sr; handlers attached through ItemClicked receive plain
      // RoutedEventArgs.
      ItemClickedEvent = EventManager.RegisterRoutedEvent(Sr.ItemClick, RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Carousel));

      // Typed as Visibility rather than bool, so a template can bind an element's Visibility to it
      // without a converter; the default shows the text.
      ShowTextProperty = DependencyProperty.Register("ShowText", typeof (Visibility), typeof (Carousel), new FrameworkPropertyMetadata(Visibility.Visible ));
    }

    public Carousel()
    {
      // Defers the panel lookup to Loaded, by which point WPF has applied the template and built
      // the visual tree below the ListBox.
      Loaded += OnLoaded;
    }

    /// <summary>
    /// Checks if the system renders with the highest rendering tier.
    /// </summary>
    internal static bool IsHighRenderTier
    {
      // RenderCapability.Tier keeps the tier in its high 16 bits, so shifting yields 0, 1 or 2;
      // for example 0x00020000 >> 16 = 2 gives true, while 0x00010000 gives 1 and false.
      get { return RenderCapability.Tier >> 16 > 1; }
    }

    /// <summary>
    /// Gets/Sets if containers should be continuously animated to scroll if the mouse is over the Listbox. The default value is <c>false</c>.
    /// </summary>
    [DisplayName("Property_AutoScroll")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public bool AutoScroll
    {
      get { return (bool) this.GetValue(AutoScrollProperty); }
      set { this.SetValue(AutoScrollProperty, value); }
    }
    
    /// <summary>
    /// Gets/Sets the number of Items the carousel should display.
    /// </summary>
    [DisplayName("Property_VisibleItems")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public int VisibleItems
    {
      get { return (int)GetValue(VisibleItemsProperty); }
      set { SetValue(VisibleItemsProperty, value); }
    }

    /// <summary>
    /// Gets/Sets the scroll duration when changing the current position of the Carousel programmatically. The default value is 500 milliseconds.
    /// </summary>
    [DisplayName("Property_ScrollDuration")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public int ScrollDuration
    {
      get { return (int)GetValue(ScrollDurationProperty); }
      set { SetValue(ScrollDurationProperty, value); }
    }

    /// <summary>
    /// Gets/Sets the width of an Item. The default value is 24.
    /// </summary>
    [DisplayName("Property_ItemWidth")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public double ItemWidth
    {
      get { return (double)GetValue(ItemWidthProperty); }
      set { SetValue(ItemWidthProperty, value); }
    }

    /// <summary>
    /// Gets/Sets the height of an Item. The default value is 24.
    /// </summary>
    [DisplayName("Property_ItemHeight")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public double ItemHeight
    {
      get { return (double)GetValue(ItemHeightProperty); }
      set { SetValue(ItemHeightProperty, value); }
    }

    /// <summary>
    /// Gets/Sets if items are shown with a reflection. The default value is <c>false</c>.
    /// </summary>
    [DisplayName("Property_UseReflection")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public bool UseReflection
    {
      get { return (bool)GetValue(UseReflectionProperty); }
      set { SetValue(UseReflectionProperty, value); }
    }
    
    /// <summary>
    /// Gets/sets the visibility of the text items short descriptions. 
    /// </summary>
    [DisplayName("Property_ShowText")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.VisibilityEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    public Visibility ShowText
    {
      get { return (Visibility)GetValue(ShowTextProperty); }
      set { SetValue(ShowTextProperty, value); }
    }

    /// <summary>
    /// Gets/Sets the corner radius applied to items.
    /// </summary>
    [DisplayName("Property_ItemCornerRadius")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public CornerRadius ItemCornerRadius
    {
      get { return (CornerRadius)GetValue(ItemCornerRadiusProperty); }
      set { SetValue(ItemCornerRadiusProperty, value); }
    }

    /// <summary>
    /// Gets/Sets the margin applied to the items.
    /// </summary>
    [DisplayName("Property_ItemMargin")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public Thickness ItemMargin
    {
      get { return (Thickness)GetValue(ItemMarginProperty); }
      set { SetValue(ItemMarginProperty, value); }
    }

    /// <summary>
    /// Gets/Sets the thickness of the item's border.
    /// </summary>
    [DisplayName("Property_ItemBorderThickness")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public Thickness ItemBorderThickness
    {
      get { return (Thickness)GetValue(ItemBorderThicknessProperty); }
      set { SetValue(ItemBorderThicknessProperty, value); }
    }

    /// <summary>
    /// Gets/Sets the background of the item.
    /// </summary>
    [DisplayName("Property_ItemBackground")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public Brush ItemBackground
    {
      get { return (Brush)GetValue(ItemBackgroundProperty); }
      set { SetValue(ItemBackgroundProperty, value); }
    }

    /// <summary>
    /// Gets/Sets the foreground of the item.
    /// </summary>
    [DisplayName("Property_ItemForeground")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public Brush ItemForeground
    {
      get { return (Brush)GetValue(ItemForegroundProperty); }
      set { SetValue(ItemForegroundProperty, value); }
    }

    /// <summary>
    /// Gets/Sets the border brush applied to items.
    /// </summary>
    [DisplayName("Property_ItemBorderBrush")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public Brush ItemBorderBrush
    {
      get { return (Brush)GetValue(ItemBorderBrushProperty); }
      set { SetValue(ItemBorderBrushProperty, value); }
    }

    [EditorBrowsable(EditorBrowsableState.Always)]
    public event RoutedEventHandler ItemClicked
    {
      // Forwards to the routed event system, so handlers added here and ItemClickedEvent handlers
      // added with AddHandler on ancestors share one route.
      add { AddHandler(ItemClickedEvent, value); }
      remove { RemoveHandler(ItemClickedEvent, value); }
    }

    protected void RaiseEventItemClickEvent(object itemClicked)
    {
      // The clicked item becomes the args' source object, which is how handlers learn which item
      // was clicked; subclasses call this because it is protected.
      var eventArgs = new RoutedEventArgs(ItemClickedEvent, itemClicked);
      RaiseEvent(eventArgs);
    }

    [EditorBrowsable(EditorBrowsableState.Always)]
    public void ScrollLeft()
    {
      // Delegates to the panel; if OnLoaded has not yet found it, m_Panel is null and this call
      // throws NullReferenceException.
      m_Panel.ScrollLeft();
    }

    [EditorBrowsable(EditorBrowsableState.Always)]
    public void ScrollRight()
    {
      // Same precondition as ScrollLeft: m_Panel must have been found on Loaded.
      m_Panel.ScrollRight();
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      // The as cast leaves m_ListBox null instead of throwing when the part is missing or of
      // another type.
      m_ListBox = GetTemplateChild(DevComponents.Utilities.TemplateParts.ListBox) as ListBox;
    }

    protected virtual void OnLoaded(object sender, RoutedEventArgs e)
    {
      // The lookup starts from m_ListBox and writes the panel into m_Panel through ref. The
      // handler is attached only when the lookup reports success; without a Panel3D, selection is
      // not mirrored.
      if (ElementHelper.FindVisual(m_ListBox, ref m_Panel))
      {
        m_Panel.SelectedElementChanged += OnSelectedElementChanged;
      }
    }

    protected virtual void OnSelectedElementChanged(object sender, SelectedElementChangedEventArgs e)
    {
      // Copies the panel's selected element index into the ListBox, so its selection and anything
      // bound to SelectedIndex follow the panel.
      m_ListBox.SelectedIndex = e.SelectedElement;
    }
  }
}
