/*
 * Hosts a WPF list of alarm events with a dockable button bar and an optional context menu, and
 * hands almost all alarm work to an AlarmViewerViewModel. The constructor links the view model
 * back to this control through AlarmViewerGui, applies styling for the current target terminal,
 * and indexes the grid columns by binding path so columns can later be shown, hidden and
 * translated by name. Many properties either wrap dependency properties or pass straight through
 * to the view model. Actions arrive from button clicks, from routed commands raised by the context
 * menu, and from the explicit IAlarmViewerGUI members. Click and command handlers write an
 * audit-trail entry first and then call the shared public action methods, which call the view
 * model. Enabling, disabling and managing alarm items stop early when the view model reports that
 * the alarm server is remote.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Alarm;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Api.ProjectTarget;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Lifecycle;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Utilities.Features;
using Peldevio.ApplicationFramework.Common.Graphics.Controls;
using Peldevio.ApplicationFramework.Resources.Texts;
using System.Windows.Threading;

namespace Peldevio.ApplicationFramework.Controls.Alarm
{
   // The attributes register the control for the designer gallery and the property grid, pair it
   // with AlarmViewer, and map the listed properties and mouse events to that type by name; the
   // class itself is partial, so members such as the named controls and ButtonIsVisibleCoerceValue
   // come from its other part.
   [Core.Controls.Api.Attributes.HelpIDAttribute("objects.html#alarm-viewer-object")]
   [Core.Controls.Api.ControlMetadataAttribute(typeof(Peldevio.ApplicationFramework.Controls.Alarm.AlarmViewerFX), DefaultWidth=800, DefaultHeight=550, DisplayName="AlarmViewerObject", GroupName="ObjectsGalleryGroupNameHmiControls", FontIconUniCodeCharacter="\uE2C5", Priority=41, IsKeyPanelType=true)]
   [MappedCFType(typeof(Peldevio.ApplicationFramework.Controls.Alarm.AlarmViewer))]
   [MappedCFProperty("Visibility", "Visible")]
   [MappedCFProperty("FontSize", "FontSizePixels")]
   [MappedCFProperty("FontWeight", "Bold")]
   [MappedCFProperty("FontStyle", "Italic")]
   [MappedCFProperty("RowHeight", "RowHeight")]
   [MappedCFProperty("RowHeightAutosize", "RowHeightAutosize")]
   [Core.Controls.Api.Mappings.MappedCFEvent("MouseEnter", "MouseEnter", null)]
   [Core.Controls.Api.Mappings.MappedCFEvent("MouseLeave", "MouseLeave", null)]
   [Core.Controls.Api.Mappings.MappedCFEvent("MouseUp", "MouseUp", null)]
   [Core.Controls.Api.Mappings.MappedCFEvent("MouseDown", "MouseDown", null)]
   [Peldevio.ApplicationFramework.Attributes.ScriptAdapterAttribute(typeof(AlarmViewerAdapter))]
   [NoDefaultDataItemAttribute]
   [Core.Controls.Api.Visualization.NonRotatableAttribute]
   [Core.Controls.Api.Variations.SupportsSaveVariationAttribute(true)]
   [NoAction]
   [ControlsDesignerHelper("Peldevio.ApplicationFramework.Controls.Designer.AlarmViewerDesigner, ControlsIde")]
   [RibbonDefaultContext("General")]
   [Peldevio.ApplicationFramework.Attributes.RibbonContextContainerAttribute("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.AlarmViewer.DisplaySettingsViewModel, ControlsIde", SortOrder = 2)]
   [Peldevio.ApplicationFramework.Attributes.RibbonContextContainerAttribute("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.AlarmViewer.ButtonsViewModel, ControlsIde", SortOrder = 1)]
   public partial class AlarmViewerFX : UserControl, IAlarmViewerGUI, INotifyPropertyChanged, IDisposable, ISupportApplyResource, IScreenOwner, IHibernation, IFontInitialInfo
   {
      // Written to only through LogAction, which calls it without a null check, so every logged
      // click or command needs a non-null audit-trail service.
      private readonly IAuditTrailService auditTrail;
      // Owns the alarm list, filter, sorting, columns and the acknowledge, clear and enable logic.
      // The constructor accepts null, but most members below call it without checking.
      private readonly AlarmViewerViewModel viewModel;
      // May be null when the default constructor's GetServiceSafe finds no target service; every
      // target-specific setup step returns early in that case.
      private readonly ITargetService m_TargetService;
      private IFeatureSecurityService m_FeatureSecurityService;
      private const string ExtraLarge_StyleSheetFileName = "_ExtraLargePanels";
      // SetBrowsableAttributeVisibility looks properties up by these strings, so they must match
      // the ServerAddress and ServerPort property names exactly.
      private const string ServerAddressPropertyName = "ServerAddress";
      private const string ServerPortPropertyName = "ServerPort";
      private const string vNextStaticResourceKeyExtraLargeStyleResources = "vNext";
      // Each routed command is only a name owned by this type. SetContextMenu puts them on menu
      // items and binds them to the Execute and CanExecute handlers further down.
      public static readonly RoutedUICommand RoutedUIAckSelectedCommand = new RoutedUICommand("AcknowledgeSelected", "AcknowledgeSelected", typeof(AlarmViewerFX));
      public static readonly RoutedUICommand RoutedUIAckAllCommand = new RoutedUICommand("AcknowledgeAll", "AcknowledgeAll", typeof(AlarmViewerFX));
      public static readonly RoutedUICommand RoutedUIAckVisibleCommand = new RoutedUICommand("AcknowledgeVisible", "AcknowledgeVisible", typeof(AlarmViewerFX));
      public static readonly RoutedUICommand RoutedUIClearCommand = new RoutedUICommand("Clear", "Clear", typeof(AlarmViewerFX));
      public static readonly RoutedUICommand RoutedUIClearVisibleCommand = new RoutedUICommand("ClearVisible", "ClearVisible", typeof(AlarmViewerFX));
      public static readonly RoutedUICommand RoutedUISearchCommand = new RoutedUICommand("Search", "Search", typeof(AlarmViewerFX));
      public static readonly RoutedUICommand RoutedUIFilterCommand = new RoutedUICommand("Filter", "Filter", typeof(AlarmViewerFX));
      public static readonly RoutedUICommand RoutedUIInfoCommand = new RoutedUICommand("Info", "Info", typeof(AlarmViewerFX));
      public static readonly RoutedUICommand RoutedUIPauseCommand = new RoutedUICommand("Pause", "Pause", typeof(AlarmViewerFX));
      public static readonly RoutedUICommand RoutedUIEnableCommand = new RoutedUICommand("Enable", "Enable", typeof(AlarmViewerFX));
      public static readonly RoutedUICommand RoutedUIDisableCommand = new RoutedUICommand("Disable", "Disable", typeof(AlarmViewerFX));
      public static readonly RoutedUICommand RoutedUIManageCommand = new RoutedUICommand("ManageAlarms", "ManageAlarms", typeof(AlarmViewerFX));
      // The default is parsed from "90" so that it matches the string given in the DefaultValue
      // attribute on ButtonWidth.
      public static readonly DependencyProperty ButtonWidthProperty = DependencyProperty.Register("ButtonWidth", typeof(double), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)double.Parse("90"), FrameworkPropertyMetadataOptions.AffectsRender));
      public static readonly DependencyProperty ButtonHeightProperty = DependencyProperty.Register("ButtonHeight", typeof(double), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)double.Parse("40"), FrameworkPropertyMetadataOptions.AffectsRender));
      // The change callback re-docks the button panel and switches its orientation each time the
      // position changes.
      public static readonly DependencyProperty ButtonPositionProperty = DependencyProperty.Register("ButtonPosition", typeof(Position), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)Position.Right, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(ButtonPositionPropertyChangedHandler)));
      public static readonly DependencyProperty ButtonMarginProperty = DependencyProperty.Register("ButtonMargin", typeof(int), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)5, FrameworkPropertyMetadataOptions.AffectsRender));
      public static readonly DependencyProperty ButtonBackgroundProperty = DependencyProperty.Register("ButtonBackground", typeof(Brush), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender));
      public static readonly DependencyProperty GridBackgroundProperty = DependencyProperty.Register("GridBackground", typeof(Brush), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender));
      public static readonly DependencyProperty ColumnHeaderBackgroundProperty = DependencyProperty.Register("ColumnHeaderBackground", typeof(Brush), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)Brushes.LightGray, FrameworkPropertyMetadataOptions.None));
      public static readonly DependencyProperty SelectedBorderColorProperty = DependencyProperty.Register("SelectedBorderColor", typeof(Brush), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)Brushes.Black, FrameworkPropertyMetadataOptions.None));
      // The change callbacks registered for the button-visibility properties have empty bodies.
      // The values take effect only where the code reads them, for example ManageButtonIsVisible
      // in SetContextMenu and ToggleIsEnabledButtonIsVisible in AddToggleIsEnabledMenuItem.
      public static readonly DependencyProperty AcknowledgeSelectedButtonIsVisibleProperty = DependencyProperty.Register("AcknowledgeSelectedButtonIsVisible", typeof(bool), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)true, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(AcknowledgeSelectedButtonIsVisibleValueChanged)));
      public static readonly DependencyProperty AcknowledgeAllButtonIsVisibleProperty = DependencyProperty.Register("AcknowledgeAllButtonIsVisible", typeof(bool), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)true, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(AcknowledgeAllButtonIsVisibleValueChanged)));
      public static readonly DependencyProperty AcknowledgeVisibleButtonIsVisibleProperty = DependencyProperty.Register("AcknowledgeVisibleButtonIsVisible", typeof(bool), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(AcknowledgeVisibleButtonIsVisibleValueChanged)));
      public static readonly DependencyProperty ClearButtonIsVisibleProperty = DependencyProperty.Register("ClearButtonIsVisible", typeof(bool), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)true, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(ClearButtonIsVisibleValueChanged)));
      public static readonly DependencyProperty ClearVisibleButtonIsVisibleProperty = DependencyProperty.Register("ClearVisibleButtonIsVisible", typeof(bool), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(ClearVisibleButtonIsVisibleValueChanged)));
      public static readonly DependencyProperty SearchButtonIsVisibleProperty = DependencyProperty.Register("SearchButtonIsVisible", typeof(bool), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)false, FrameworkPropertyMetadataOptions.AffectsRender));
      public static readonly DependencyProperty FilterButtonIsVisibleProperty = DependencyProperty.Register("FilterButtonIsVisible", typeof(bool), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)true, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(filterButtonIsVisibleValueChanged)));
      public static readonly DependencyProperty PauseButtonIsVisibleProperty = DependencyProperty.Register("PauseButtonIsVisible", typeof(bool), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)true, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(PauseButtonIsVisibleValueChanged)));
      public static readonly DependencyProperty InfoButtonIsVisibleProperty = DependencyProperty.Register("InfoButtonIsVisible", typeof(bool), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)true, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(InfoButtonIsVisibleValueChanged)));
      // ToggleIsEnabled and Manage visibility also go through ButtonIsVisibleCoerceValue, so the
      // stored effective value can differ from the value that was assigned.
      public static readonly DependencyProperty ToggleIsEnabledButtonIsVisibleProperty = DependencyProperty.Register("ToggleIsEnabledButtonIsVisible", typeof(bool), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(ToggleIsEnabledButtonIsVisiblePropertyChanged), new CoerceValueCallback(ButtonIsVisibleCoerceValue)));
      public static readonly DependencyProperty ManageButtonIsVisibleProperty = DependencyProperty.Register("ManageButtonIsVisible", typeof(bool), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)false, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(ManageButtonIsVisiblePropertyChanged), new CoerceValueCallback(ButtonIsVisibleCoerceValue)));
      // A non-empty address turns off the Manage and ToggleIsEnabled buttons through
      // ServerAddressValueChanged.
      public static readonly DependencyProperty ServerAddressProperty = DependencyProperty.Register("ServerAddress", typeof(string), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)"", FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(ServerAddressValueChanged)));
      public static readonly DependencyProperty CustomizeScrollbarColorProperty = DependencyProperty.Register("CustomizeScrollbarColor", typeof(bool), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)false));
      // Starts as the Disable caption, the same text UpdateToggleIsEnabledButtonText shows when
      // nothing is selected.
      public static readonly DependencyProperty ToggleIsEnabledButtonTextProperty = DependencyProperty.Register("ToggleIsEnabledButtonText", typeof(string), typeof(AlarmViewerFX), new FrameworkPropertyMetadata((object)Texts.AlarmViewerFX_DisableButton, FrameworkPropertyMetadataOptions.None));
      // Static, so one flag is shared by every AlarmViewerFX in the process. While a manage dialog
      // from any viewer is open, OpenManageAlarmsDialog in every other viewer returns without
      // opening another.
      private static bool AlarmItemViewerPopupIsOpen = false;
      // Backing delegate for the explicitly implemented PropertyChanged event. OnPropertyChanged
      // invokes it.
      private PropertyChangedEventHandler m_propertyChanged;
      // Maps a column's binding path to its GridViewColumn. AlarmViewerFX_InitialLoad fills it
      // with every column before the hidden-by-default ones are removed, so the VisibleColumns
      // setter can add them back later.
      private IDictionary<string, GridViewColumn> m_ColumnDictionary;
      // The last array given to the VisibleColumns setter. SetColumnsTranslations looks there
      // first for a column's header name.
      private IColumnInfo[] m_InitialColumns;
      private bool m_ContextMenusEnabled = true;
      private string m_ScreenOwnerName;
      private int m_SelectedBorderThickness;
      private bool m_ShowMilliseconds;
      private bool m_RowHeightAutosize;
      private bool m_VistaStyleEnabled = false;
      private int m_RowHeight;
      private ScrollBarVisibility m_HorizontalScrollbarVisibility;
      private ScrollBarVisibility m_VerticalScrollbarVisibility;
      private bool m_ColumnHeadersVisible = true;
      private int m_SelectedRowBrightness;
      private string m_ServerName;
      private int m_ServerPort;
      // Remembers the previous header so a second click on the same header flips the sort
      // direction instead of choosing a new column.
      private GridViewColumnHeader lastHeaderClicked;

      // Takes the audit-trail and target services from the service container and creates its own
      // view model.
      public AlarmViewerFX()
         : this(ServiceContainerCF.GetService<IAuditTrailService>(), new AlarmViewerViewModel(500), ServiceContainerCF.GetServiceSafe<ITargetService>())
      {
      }

      // The order of steps matters. The named child controls exist only after InitializeComponent,
      // and the column index must be built before any VisibleColumns assignment.
      public AlarmViewerFX(IAuditTrailService auditTrailService, AlarmViewerViewModel alarmViewerViewModel, ITargetService targetService)
      {
         // Bindings declared on the control resolve against its own properties, such as
         // ButtonWidth, ToggleIsEnabledButtonText and FilteredAlarmEvents.
         this.DataContext = this;

         auditTrail = auditTrailService;
         viewModel = alarmViewerViewModel;
         m_TargetService = targetService;

         // The view model gets its link back to this control before any control state is created.
         if (viewModel != null)
            viewModel.AlarmViewerGui = this;

         InitializeComponent();

         // These three steps read the current target and return early when no target information
         // is present.
         SetAlarmViewerFXStyle();
         SetBackgroundForTarget();
         SetFilterButtonVisibilityForTarget();
         // Builds the column index and the available column list, then drops the columns that are
         // hidden by default.
         AlarmViewerFX_InitialLoad();

         if (viewModel != null)
         {
            // Subscribed only after setup, so the view model cannot call back into half-built
            // state. Dispose removes both handlers.
            viewModel.RefreshStatusChanged += OnRefreshStatusChanged;
            ((INotifyPropertyChanged)viewModel).PropertyChanged += OnViewModelPropertyChanged;
         }

         this.Name = string.Empty;
         // An empty address leaves the Manage and ToggleIsEnabled buttons untouched, because
         // ServerAddressValueChanged acts only on non-empty values.
         ServerAddress = string.Empty;
         HorizontalScrollbarVisibility = ScrollBarVisibility.Auto;
         VerticalScrollbarVisibility = ScrollBarVisibility.Auto;
         m_ScreenOwnerName = string.Empty;
         // Turning autosize on here also sets RowHeight to twice the current FontSize through the
         // RowHeightAutosize setter.
         RowHeightAutosize = true;
         VistaStyle = true;
         // The field starts at 0, so this assignment passes the equality check and raises a
         // SelectedBorderThickness change.
         SelectedBorderThickness = 1;
         SelectedRowBrightness = 0;
         SelectedBorderColor = new SolidColorBrush(Color.FromRgb(0, 0, 0));
         ButtonBackground = new SolidColorBrush(Color.FromRgb(240, 240, 240));
         // Column headers start visible, matching the default of m_ColumnHeadersVisible.
         m_GridView.ColumnHeaderContainerStyle = m_MainPanel.Resources["ColumnHeaders_Show"] as Style;
         // Registered with handledEventsToo set to true, so the handler runs even after the list
         // view has already marked the left-button press as handled.
         m_ListView.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnListView_MouseLeftButtonDown), true);
         // Sets the toggle caption to its no-selection state, because nothing is selected yet.
         UpdateToggleIsEnabledButtonText();
         m_FeatureSecurityService = ServiceContainerCF.GetService<IFeatureSecurityService>();
         // Forces ServerAddress and ServerPort to show in the property grid by changing their
         // BrowsableAttribute through reflection.
         SetBrowsableTrue();
      }

      [DisplayName("Property_GridColor")]
      public Brush GridBackground
      {
         get { return (Brush)GetValue(GridBackgroundProperty); }
         set { SetValue(GridBackgroundProperty, value); }
      }

      [DisplayName("Property_ColumnHeaderBackgroundColor")]
      public Brush ColumnHeaderBackground
      {
         get { return (Brush)GetValue(ColumnHeaderBackgroundProperty); }
         set { SetValue(ColumnHeaderBackgroundProperty, value); }
      }

      [CategoryAttribute("PropertyCategory_Colors")]
      [DisplayName("Property_CustomizeScrollbarColor")]
      [DefaultValue(false)]
      [BindableAttribute(false)]
      public bool CustomizeScrollbarColor
      {
         get
         {
           return (bool)GetValue(CustomizeScrollbarColorProperty); 
         }
         set
         {
            SetValue(CustomizeScrollbarColorProperty, value);
         }
      }

      // The DefaultValue is the string "90", which matches the parsed default registered for
      // ButtonWidthProperty.
      [DisplayName("Property_ButtonWidth")]
      [DefaultValue("90")]
      public double ButtonWidth
      {
         get { return (double)GetValue(ButtonWidthProperty); }
         set { SetValue(ButtonWidthProperty, value); }
      }

      [DisplayName("Property_ButtonHeight")]
      [DefaultValue("40")]
      public double ButtonHeight
      {
         get { return (double)GetValue(ButtonHeightProperty); }
         set { SetValue(ButtonHeightProperty, value); }
      }

      [CategoryAttribute("PropertyCategory_Buttons")]
      [DisplayName("Property_ButtonPosition")]
      [DefaultValue(Position.Right)]
      public Position ButtonPosition
      {
         get { return (Position)GetValue(ButtonPositionProperty); }
         set { SetValue(ButtonPositionProperty, value); }
      }

      [BrowsableAttribute(false)]
      [DefaultValue(5)]
      public int ButtonMargin
      {
         get { return (int)GetValue(ButtonMarginProperty); }
         set { SetValue(ButtonMarginProperty, value); }
      }

      // Serialized as content but hidden from the property grid. UpdateToggleIsEnabledButtonText
      // rewrites it whenever the selection or an alarm item's enabled state may have changed.
      [Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibilityAttribute(Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility.Content)]
      [BrowsableAttribute(false)]
      public string ToggleIsEnabledButtonText
      {
         get { return (string)GetValue(ToggleIsEnabledButtonTextProperty); }
         set { SetValue(ToggleIsEnabledButtonTextProperty, value); }
      }

      [DisplayName("Property_ButtonColor")]
      public Brush ButtonBackground
      {
         get { return (Brush)GetValue(ButtonBackgroundProperty); }
         set { SetValue(ButtonBackgroundProperty, value); }
      }

      [CategoryAttribute("PropertyCategory_Buttons")]
      [DisplayName("Property_AcknowledgeSelectedButtonIsVisible")]
      [DefaultValue(true)]
      public bool AcknowledgeSelectedButtonIsVisible
      {
         get { return (bool)GetValue(AcknowledgeSelectedButtonIsVisibleProperty); }
         set { SetValue(AcknowledgeSelectedButtonIsVisibleProperty, value); }
      }

      [CategoryAttribute("PropertyCategory_Buttons")]
      [DisplayName("Property_AcknowledgeAllButtonIsVisible")]
      [DefaultValue(true)]
      public bool AcknowledgeAllButtonIsVisible
      {
         get { return (bool)GetValue(AcknowledgeAllButtonIsVisibleProperty); }
         set { SetValue(AcknowledgeAllButtonIsVisibleProperty, value); }
      }

      [CategoryAttribute("PropertyCategory_Buttons")]
      [DisplayName("Property_AcknowledgeVisibleButtonIsVisible")]
      [DefaultValue(false)]
      public bool AcknowledgeVisibleButtonIsVisible
      {
         get { return (bool)GetValue(AcknowledgeVisibleButtonIsVisibleProperty); }
         set { SetValue(AcknowledgeVisibleButtonIsVisibleProperty, value); }
      }

      [CategoryAttribute("PropertyCategory_Buttons")]
      [DisplayName("Property_ClearButtonIsVisible")]
      [DefaultValue(true)]
      public bool ClearButtonIsVisible
      {
         get { return (bool)GetValue(ClearButtonIsVisibleProperty); }
         set { SetValue(ClearButtonIsVisibleProperty, value); }
      }

      [CategoryAttribute("PropertyCategory_Buttons")]
      [DisplayName("Property_ClearVisibleButtonIsVisible")]
      [DefaultValue(false)]
      public bool ClearVisibleButtonIsVisible
      {
         get { return (bool)GetValue(ClearVisibleButtonIsVisibleProperty); }
         set { SetValue(ClearVisibleButtonIsVisibleProperty, value); }
      }

      [BrowsableAttribute(false)]
      public bool SearchButtonIsVisible
      {
         get { return (bool)GetValue(SearchButtonIsVisibleProperty); }
         set { SetValue(SearchButtonIsVisibleProperty, value); }
      }

      [CategoryAttribute("PropertyCategory_Buttons")]
      [DisplayName("Property_FilterButtonIsVisible")]
      [DefaultValue(true)]
      [KeyPanelIsSupported(KeyPanelIsSupported = false, ValueWhenNotSupported = false)]
      public bool FilterButtonIsVisible
      {
         get { return (bool)GetValue(FilterButtonIsVisibleProperty); }
         set { SetValue(FilterButtonIsVisibleProperty, value); }
      }

      [CategoryAttribute("PropertyCategory_Buttons")]
      [DisplayName("Property_InfoButtonIsVisible")]
      [DefaultValue(true)]
      public bool InfoButtonIsVisible
      {
         get { return (bool)GetValue(InfoButtonIsVisibleProperty); }
         set { SetValue(InfoButtonIsVisibleProperty, value); }
      }

      [CategoryAttribute("PropertyCategory_Buttons")]
      [DisplayName("Property_PauseButtonIsVisible")]
      [DefaultValue(true)]
      public bool PauseButtonIsVisible
      {
         get { return (bool)GetValue(PauseButtonIsVisibleProperty); }
         set { SetValue(PauseButtonIsVisibleProperty, value); }
      }

      [CategoryAttribute("PropertyCategory_Buttons")]
      [DisplayName("Property_ToggleIsEnabledButtonIsVisible")]
      [DefaultValue(false)]
      [KeyPanelIsSupported(KeyPanelIsSupported = false, ValueWhenNotSupported = false)]
      public bool ToggleIsEnabledButtonIsVisible
      {
         get { return (bool)GetValue(ToggleIsEnabledButtonIsVisibleProperty); }
         set { SetValue(ToggleIsEnabledButtonIsVisibleProperty, value); }
      }

      [CategoryAttribute("PropertyCategory_Buttons")]
      [DisplayName("Property_ManageButtonIsVisible")]
      [DefaultValue(false)]
      [KeyPanelIsSupported(KeyPanelIsSupported = false, ValueWhenNotSupported = false)]
      public bool ManageButtonIsVisible
      {
         get { return (bool)GetValue(ManageButtonIsVisibleProperty); }
         set { SetValue(ManageButtonIsVisibleProperty, value); }
      }

      // Switches the header container style between two resources of m_MainPanel. If a resource is
      // missing or is not a Style, the "as" cast gives null and the grid falls back to its default
      // header style.
      [DisplayName("Property_ColumnHeadersVisible")]
      public bool ColumnHeadersVisible
      {
         get { return m_ColumnHeadersVisible; }
         set
         {
            m_ColumnHeadersVisible = value;

            if (value)
            {
               m_GridView.ColumnHeaderContainerStyle = m_MainPanel.Resources["ColumnHeaders_Show"] as Style;
            }
            else
            {
               m_GridView.ColumnHeaderContainerStyle = m_MainPanel.Resources["ColumnHeaders_Hide"] as Style;
            }
         }
      }

      // Reads its value from the label's own Visibility instead of a field. Hiding uses Hidden,
      // not Collapsed, so the label keeps its layout space.
      [DisplayName("Property_SummaryRowVisible")]
      public bool SummaryRowVisible
      {
         get { return (m_SummaryTextLabel.Visibility == Visibility.Visible); }
         set
         {
            if (value == this.SummaryRowVisible)
               return;

            m_SummaryTextLabel.Visibility = value ? Visibility.Visible : Visibility.Hidden;
         }
      }

      // When the view model reports no access to the milliseconds feature, the getter returns true
      // whatever was stored. For example, stored false without access reads back as true; with
      // access it reads back as false.
      [DefaultValue(false)]
      [DisplayName("Property_ShowMilliseconds")]
      [BrowsableOnFeature(typeof(ShowMillisecondsInAlarmViewerFeature), true, false)]
      public bool ShowMilliseconds
      {
         get { return viewModel.HasAccessToShowMillisecondsFeature ? m_ShowMilliseconds : true; }
         set { m_ShowMilliseconds = value; }
      }

      /// <summary>
      /// Returns the Date/Time display format used by the Alarm Viewer.
      /// </summary>
      [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
      [BrowsableAttribute(false)]
      public string DateTimePattern
      {
         get { return viewModel.DateTimePattern; }
      }

      // Holds every column the grid can show, including the hidden-by-default ones, as built by
      // CreateAvailableColumns during construction.
      [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
      [BrowsableAttribute(false)]
      public IColumnInfo[] AvailableColumns
      {
        get { return viewModel.AvailableColumns; }
        set { viewModel.AvailableColumns = value; }
      }

      [DisplayName("Property_HorizontalScrollbar")]
      [BrowsableAttribute(true)]
      [DefaultValue(ScrollBarVisibility.Auto)]
      public ScrollBarVisibility HorizontalScrollbarVisibility
      {
         get { return m_HorizontalScrollbarVisibility; }
         set
         {
            m_HorizontalScrollbarVisibility = value;
            ScrollViewer.SetHorizontalScrollBarVisibility(this.m_ListView, m_HorizontalScrollbarVisibility);
         }
      }

      [DisplayName("Property_VerticalScrollbar")]
      [BrowsableAttribute(true)]
      [DefaultValue(ScrollBarVisibility.Auto)]
      public ScrollBarVisibility VerticalScrollbarVisibility
      {
         get { return m_VerticalScrollbarVisibility; }
         set
         {
            m_VerticalScrollbarVisibility = value;
            ScrollViewer.SetVerticalScrollBarVisibility(this.m_ListView, m_VerticalScrollbarVisibility);
         }
      }

      // Getter and setter use the same format: one IColumnInfo per shown column, in display order,
      // holding the binding path, header and width.
      [DisplayName("Property_VisibleColumns")]
      [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.ViewerColumnsEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
      [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
      public IColumnInfo[] VisibleColumns
      {
        get
        {
          AlarmColumnInfo v_AlarmColumn;
          // The getter reads the live grid, so it returns the current headers, which may already
          // be translated, and the current widths, including changes the user made by dragging.
          IColumnInfo[] retVal = new IColumnInfo[m_GridView.Columns.Count];

          // The array length equals the column count, with one entry for each column in grid
          // order.
          for(int i = 0; i < m_GridView.Columns.Count; i++)
          {
            string v_Header = m_GridView.Columns[i].Header.ToString();
            string columnName = GetColumnName(m_GridView.Columns[i]);
            double columnWidth = m_GridView.Columns[i].Width;

            v_AlarmColumn = new Logic.AlarmColumnInfo(columnName, v_Header, columnWidth);
            retVal[i] = v_AlarmColumn;
          }
          return retVal;
        }
        set
        {
          // Kept for SetColumnsTranslations, which later re-translates headers from these entries.
          m_InitialColumns = value;
          // The grid is rebuilt in the order of the given array. For example, [State, Name] shows
          // State first and Name second, whatever their order when the columns were created.
          m_GridView.Columns.Clear();
          if (m_ColumnDictionary != null)
          {
            foreach (IColumnInfo v_Column in value)
            {
              GridViewColumn v_GridViewColumn;
              // Entries whose mapping name is not a known binding path are skipped quietly. If the
              // column index has not been built yet, the grid stays empty.
              m_ColumnDictionary.TryGetValue(v_Column.MappingName, out v_GridViewColumn);
              if(v_GridViewColumn != null)
              {
                // The grid shows the translated header, while the view model gets the untranslated
                // header name together with the width.
                v_GridViewColumn.Header = v_Column.HeaderName.GetTranslation();
                v_GridViewColumn.Width = v_Column.ColumnWidth;

                m_GridView.Columns.Add(v_GridViewColumn);

                viewModel.UpdateColumn(v_Column.MappingName, v_Column.HeaderName, v_Column.ColumnWidth);
              }
            }
          }
        }
      }

      [DisplayName("Property_SortColumn")]
      public string SortColumn
      {
         get { return viewModel.SortColumn; }
         set { viewModel.SortColumn = value; }
      }

      public ListSortDirection SortDirection
      {
        get { return viewModel.SortDirection; }
        set { viewModel.SortDirection = value; }
      }

      // In design mode only the flag is stored; the menu itself is changed at runtime only.
      [CategoryAttribute("PropertyCategory_Buttons")]
      [DisplayName("Property_ContextMenusEnabled")]
      public bool ContextMenusEnabled
      {
         get { return m_ContextMenusEnabled; }
         set
         {
            m_ContextMenusEnabled = value;

            if (!PeldevioDesignerProperties.IsInDesignMode)
               SetContextMenuStyle(m_ContextMenusEnabled);
         }
      }

      [DisplayName("Property_MaximumRows")]
      public int MaximumAlarmViewerRows
      {
        get { return viewModel.MaximumAlarmViewerRows; }
        set { viewModel.MaximumAlarmViewerRows = value; }
      }

      [DisplayName("Property_AlarmEventFilter")]
      [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.AlarmViewerFilterEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
      [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
      public IAlarmEventFilter AlarmEventFilter
      {
        get { return viewModel.AlarmEventFilter; }
        set { viewModel.AlarmEventFilter = value; }
      }

      // Read-only in effect: the getter returns the view model's combined status text and the
      // setter ignores any value, so a deserializer can assign it without error.
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [BrowsableAttribute(false)]
      public string SummaryText
      {
        get { return viewModel.CombinedAlarmStatusText; }
        set { }
      }

      [DefaultValue(true)]
      [DisplayName("Property_VistaStyle")]
      public bool VistaStyle
      {
         get { return m_VistaStyleEnabled; }
         set
         {
            m_VistaStyleEnabled = value;
         }
      }

      [DisplayName("Property_SelectedBorderColor")]
      public Brush SelectedBorderColor
      {
         get { return (Brush)GetValue(SelectedBorderColorProperty); }
         set { SetValue(SelectedBorderColorProperty, value); }
      }

      // Values below 1 are clamped to 1. The early return compares the raw value, so assigning 0
      // while 1 is stored still passes the check, stores 1 again and raises the change.
      [DefaultValue(1)]
      [DisplayName("Property_SelectedBorderThickness")]
      public int SelectedBorderThickness
      {
         get { return m_SelectedBorderThickness; }
         set
         {
            if (m_SelectedBorderThickness == value)
               return;

            m_SelectedBorderThickness = value < 1 ? 1 : value;
            OnPropertyChanged("SelectedBorderThickness");
         }
      }

      [DefaultValue(0)]
      [DisplayName("Property_SelectedRowBrightness")]
      public int SelectedRowBrightness
      {
        get { return m_SelectedRowBrightness; }
        set { m_SelectedRowBrightness = value; }
      }

      // Turning autosize on recomputes RowHeight at once from the font size. Turning it off keeps
      // the current height until RowHeight is assigned.
      [DisplayName("Property_RowHeightAutosize")]
      [DefaultValue(true)]
      public bool RowHeightAutosize
      {
         get { return m_RowHeightAutosize; }
         set
         {
            m_RowHeightAutosize = value;
            if (this.m_RowHeightAutosize)
               RowHeight = getAutosizedRowHeight();
         }
      }

      // While autosize is on, any assigned value is replaced. With FontSize 12, assigning 30
      // stores 24. A change is raised on every assignment, even when the value did not change.
      [DisplayName("Property_RowHeight")]
      public int RowHeight
      {
         get { return m_RowHeight; }
         set
         {
            m_RowHeight = this.RowHeightAutosize ? getAutosizedRowHeight() : value;
            OnPropertyChanged("RowHeight");
         }
      }

      // In design mode the name comes from the designer root component's site when a designer host
      // is available; otherwise the stored field is returned.
      [DisplayName("Property_ScreenOwnerName")]
      public virtual string ScreenOwnerName
      {
         get
         {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
               IDesignerHost v_DesignerHost = this.GetServiceSafe<IDesignerHost>();
               if (v_DesignerHost != null)
               {
                  return v_DesignerHost.RootComponent.Site.Name;
               }
            }

            return m_ScreenOwnerName;
         }
         set
         {
            m_ScreenOwnerName = value;

            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
               // At runtime a non-empty owner name builds the view model's ClientId as owner,
               // underscore, then Name after RemoveFieldPrefix. Owner "Screen1" with
               // "AlarmViewer1" gives "Screen1_AlarmViewer1". Name must therefore be set before
               // this property, or the suffix will be missing.
               if (!string.IsNullOrEmpty(m_ScreenOwnerName))
               {
                  viewModel.ClientId = string.Format("{0}_{1}", m_ScreenOwnerName, this.Name.RemoveFieldPrefix());
               }
            }
         }
      }

      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [BrowsableAttribute(false)]
      public StackPanel ButtonStackPanel
      {
         get { return m_ButtonStackPanel; }
      }

      // Returns null when the control was built without a view model, instead of throwing.
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [BrowsableAttribute(false)]
      public IBindingList FilteredAlarmEvents
      {
        get
        {
          if (viewModel == null)
            return null;

          return viewModel.FilteredAlarmEvents;
        }
      }

      // The list view's live selection collection, not a copy, so callers see later selection
      // changes.
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public IList SelectedItems
      {
        get { return (m_ListView.SelectedItems); }
      }

      // Only stored. The rest of the control reads ServerAddress, not ServerName.
      [BrowsableAttribute(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Obsolete("ServerAddress replaces this property")]
      public string ServerName
      {
         get { return m_ServerName; }
         set { m_ServerName = value; }
      }

      [BrowsableAttribute(true)]
      [DisplayName("Property_ServerAddress")]
      [DefaultValue("")]
      public string ServerAddress
      {
         get { return (string)GetValue(ServerAddressProperty); }
         set { SetValue(ServerAddressProperty, value); }
      }

      [BrowsableAttribute(true)]
      [DisplayName("Property_ServerPort")]
      public int ServerPort
      {
         get { return m_ServerPort; }
         set { m_ServerPort = value; }
      }

      private void SetBrowsableTrue()
      {
        SetBrowsableAttributeVisibility(true);
      }

      // Changes the private "browsable" field of the BrowsableAttribute instance that
      // TypeDescriptor reports for the named property. If the property, the attribute or that
      // field is missing, the method returns without doing anything and raises no error.
      private void SetBrowsableAttributeVisibility(string pResourceName, bool pVisibility)
      {
        PropertyDescriptor pPropDescriptor = TypeDescriptor.GetProperties(GetType())[pResourceName];
        BrowsableAttribute pBrowsableAttribute = (BrowsableAttribute)((pPropDescriptor == null) ? null : pPropDescriptor.Attributes[typeof(BrowsableAttribute)]);
        System.Reflection.FieldInfo fieldInfo = ((pBrowsableAttribute == null) ? null : pBrowsableAttribute.GetType().GetField("browsable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance));
        if (fieldInfo == null)
          return;
        fieldInfo.SetValue(pBrowsableAttribute, pVisibility);
      }

      // Applies the same Browsable value to both connection properties, found by the name
      // constants above.
      private void SetBrowsableAttributeVisibility(bool pVisibility)
      {
        SetBrowsableAttributeVisibility(ServerAddressPropertyName, pVisibility);
        SetBrowsableAttributeVisibility(ServerPortPropertyName, pVisibility);
      }

      // Explicit accessors keep the handlers in m_propertyChanged, the delegate OnPropertyChanged
      // invokes.
      public event PropertyChangedEventHandler PropertyChanged
      {
        add
        {
           m_propertyChanged += value;
         }
         remove
         {
            m_propertyChanged -= value;
        }
      }

     // Raised by ShowInfo after the view model has handled the same alarm; handlers get the first
     // selected alarm event.
     [Core.Controls.Api.Mappings.MappedCFEvent("AlarmEventInfoRequested")]
      public virtual event EventHandler<AlarmEventEventArgs> AlarmEventInfoRequested;

      /// <summary>
      /// Acknowledges all the alarms that have not yet been acknowledged.
      /// </summary>
      [Action(buildAndSortActionsForAlarmViewers: true, 
              Name = "AlarmViewerAcknowledgeAllAlarms", 
              ActionName = "Acknowledge All Alarms",
              EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.AlarmViewerActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", 
              Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/AlarmViewerAcknowledgeAll.png", 
              GroupName = "AlarmViewerActionGroup",
              KeyPanelIsSupported = KeyPanelSupport.VirtualKeyboardAndHardKeys,
              HeadlessIsSupported = HeadlessSupport.DisplayedAndLoadedOrNot)]
      public void AcknowledgeAll()
      {
         // Calls from other threads are queued to the UI thread and return at once, so the
         // acknowledgement happens after this call returns.
         if (PeldevioApplication.InvokeRequired)
         {
            PeldevioApplication.InvokeAsynchronous(new System.Action(AcknowledgeAll));
            return;
         }

         viewModel.AcknowledgeAll();
      }

      /// <summary>
      /// Acknowledges all the visible alarms that are not closed.
      /// </summary>
      [Action(buildAndSortActionsForAlarmViewers: true, 
              Name = "AlarmViewerAcknowledgeVisibleAlarms", 
              ActionName = "Acknowledge Visible Alarms",
              EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.AlarmViewerActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", 
              Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/AlarmViewerAcknowledgeVisible.png", 
              GroupName = "AlarmViewerActionGroup",
              KeyPanelIsSupported = KeyPanelSupport.VirtualKeyboardAndHardKeys,
              HeadlessIsSupported = HeadlessSupport.DisplayedAndLoadedOrNot)]
      public void AcknowledgeVisible()
      {
         // Marshalled like AcknowledgeAll because finding the visible rows reads the list's visual
         // tree, which only the UI thread may touch. Closed alarms among the visible rows are left
         // out.
         if (PeldevioApplication.InvokeRequired)
         {
            PeldevioApplication.InvokeAsynchronous(new System.Action(AcknowledgeVisible));
            return;
         }

         viewModel.Acknowledge(GetAlarmsForCurrentlyVisibleGridViewItems().Where(alarm => alarm.State != AlarmState.Closed).ToList());
      }

      /// <summary>
      /// Acknowledges the selected alarms
      /// </summary>
      [Action(buildAndSortActionsForAlarmViewers: true, 
              Name = "AlarmViewerAcknowledgeSelectedAlarm", 
              ActionName = "Acknowledge Selected Alarm",
              EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.AlarmViewerActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", 
              Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/AlarmViewerAcknowledgeSelected.png", 
              GroupName = "AlarmViewerActionGroup",
              KeyPanelIsSupported = KeyPanelSupport.VirtualKeyboardAndHardKeys,
              HeadlessIsSupported = HeadlessSupport.DisplayedAndLoadedOrNot)]
      public void AcknowledgeSelected()
      {
        // Passes the live selection as it is, with no thread check. An empty selection gives the
        // view model an empty list.
        viewModel.Acknowledge(m_ListView.SelectedItems);
      }

      /// <summary>
      /// Removes all closed alarms after they have been acknowledged.
      /// </summary>
      [Action(buildAndSortActionsForAlarmViewers: true,
              Name = "AlarmViewerClearAlarms",
              ActionName = "Clear All Alarms", 
              EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.AlarmViewerActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", 
              Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/AlarmViewerClear.png", 
              GroupName = "AlarmViewerActionGroup",
              KeyPanelIsSupported = KeyPanelSupport.VirtualKeyboardAndHardKeys,
              HeadlessIsSupported = HeadlessSupport.DisplayedAndLoadedOrNot)]
      public void ClearNormalAlarms()
      {
         viewModel.ClearNormalAlarms();
      }

      /// <summary>
      /// Removes visible closed alarms.
      /// </summary>
      [Action(buildAndSortActionsForAlarmViewers: true, 
              Name = "AlarmViewerClearVisibleAlarms",
              ActionName = "Clear Visible Alarms", 
              EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.AlarmViewerActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", 
              Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/AlarmViewerClearVisible.png", 
              GroupName = "AlarmViewerActionGroup",
              KeyPanelIsSupported = KeyPanelSupport.VirtualKeyboardAndHardKeys,
              HeadlessIsSupported = HeadlessSupport.DisplayedAndLoadedOrNot)]
      public void ClearVisibleNormalAlarms()
      {
         // The opposite filter to AcknowledgeVisible: only visible alarms whose state is Closed
         // are passed on for clearing. Unlike that method, there is no marshalling here.
         viewModel.ClearVisibleNormalAlarms(GetAlarmsForCurrentlyVisibleGridViewItems().Where(alarm => alarm.State == AlarmState.Closed).ToList());
      }

      public void Search()
      {
      }

      /// <summary>
      /// Shows information for the first selected alarm and raises the AlarmEventInfoRequested event.
      /// </summary>
      [Action(buildAndSortActionsForAlarmViewers: true, 
              Name = "AlarmViewerAlarmInfo",
              ActionName = "Alarm Info", 
              EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.AlarmViewerActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", 
              Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/AlarmViewerInfo.png", 
              GroupName = "AlarmViewerActionGroup",
              KeyPanelIsSupported = KeyPanelSupport.VirtualKeyboardAndHardKeys,
              HeadlessIsSupported = HeadlessSupport.DisplayedAndLoadedOrNot)]
      public void ShowInfo()
      {
        // Only the first selected item is used, and it must be an IAlarmEventLight; otherwise
        // nothing happens and no event is raised.
        var selectedItems = m_ListView.SelectedItems;
        if (selectedItems == null || selectedItems.Count < 1)
          return;

        var alarm = selectedItems[0] as IAlarmEventLight;
        if (alarm == null)
          return;

        viewModel.ShowInfo(alarm);
        RaiseAlarmEventInfoRequestedEvent(alarm);
      }

      /// <summary>
      /// Toggles between Pause and Resume state
      /// </summary>
      [Action(buildAndSortActionsForAlarmViewers: true,
              Name = "AlarmViewerPause",
              ActionName = "Pause Viewer", 
              EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.AlarmViewerActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", 
              Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/AlarmViewerPause.png", 
              GroupName = "AlarmViewerActionGroup",
              KeyPanelIsSupported = KeyPanelSupport.VirtualKeyboardAndHardKeys,
              HeadlessIsSupported = HeadlessSupport.DisplayedAndLoadedOrNot)]
      public void TogglePause()
      {
         // The button caption is not changed here. It follows through the view model's
         // RefreshStatusChanged event and TogglePauseButtonState.
         viewModel.TogglePauseRefresh();
      }

      /// <summary>
      /// Display the Alarm Filter viewer
      /// </summary>
      [Action(buildAndSortActionsForAlarmViewers: true, 
              Name = "AlarmViewerFilterAlarms",
              ActionName = "Filter Alarms", 
              EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.AlarmViewerActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", 
              Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/AlarmViewerFilter.png", 
              GroupName = "AlarmViewerActionGroup",
              KeyPanelIsSupported = KeyPanelSupport.OnlyHardKeys,
              HeadlessIsSupported = HeadlessSupport.DisplayedAndLoadedOrNot)]
      public void ShowFilterDialog()
      {
         ShowAlarmEventFilterViewer();
      }

      /// <summary>
      /// Toggles the IsEnabled state of the selected AlarmItem
      /// </summary>
      [Action(Name = "AlarmViewerToggleIsEnable",
              ActionName = "Toggle IsEnabled State on Selected Alarm", 
              EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.AlarmViewerActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", 
              Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/AlarmViewerEnableDisable.png", 
              GroupName = "AlarmViewerActionGroup",
              KeyPanelIsSupported = KeyPanelSupport.OnlyHardKeys,
              HeadlessIsSupported = HeadlessSupport.DisplayedAndLoadedOrNot)]
      public void ToggleIsEnabledOnSelected()
      {
        // Passes no audit callback, so toggling through the action or the interface writes no
        // audit entry. Only the toggle button click does.
        ChangeIsEnabledOnSelected(null);
      }

      /// <summary>
      /// Manages the active alarm items with dialog window
      /// </summary>
      [Action(Name = "AlarmViewerManage",
              ActionName = "Manage Alarms", 
              EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.AlarmViewerActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", 
              Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/AlarmViewerManage.png", 
              GroupName = "AlarmViewerActionGroup",
              KeyPanelIsSupported = KeyPanelSupport.OnlyHardKeys,
              HeadlessIsSupported = HeadlessSupport.DisplayedAndLoadedOrNot)]
      public void ManageAlarms()
      {
         // Queued on the dispatcher, so the caller returns before the dialog opens and the dialog
         // opens from a fresh dispatcher call.
         BeginInvokeMethod(new System.Action(OpenManageAlarmsDialog));
      }

      public void OnDeactivated()
      {
         viewModel.OnDeactivated();
      }

      public void OnActivated()
      {
         viewModel.OnActivated();
      }

      protected virtual void Dispose()
      {
         // Both handlers are removed before the view model is disposed, so no further callbacks
         // reach this control once disposal starts.
         viewModel.RefreshStatusChanged -= OnRefreshStatusChanged;
         ((INotifyPropertyChanged)viewModel).PropertyChanged -= OnViewModelPropertyChanged;
         viewModel.Dispose();
      }

      protected virtual void BeginInvokeMethod(Delegate method)
      {
         // The delegate is invoked with no arguments at Normal priority, so callers must pass a
         // parameterless delegate.
         this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, method);
      }

      protected virtual void Update()
      {
        this.UpdateLayout();
      }

      #region Helper Methods

      private static Visibility GetVisibilityFromBoolean(bool isVisible)
      {
         // Hidden, not Collapsed, so a hidden element still takes its space.
         return isVisible ? Visibility.Visible : Visibility.Hidden;
      }

      private static string GetTranslatedStateText(IList<IAlarmEvent> alarms, bool isEnabledTranslation)
      {
         // Alarms without an AlarmItem are left out. Names are joined with " ,", so items A and B
         // give the chosen state text, a space, then "A ,B".
         const string v_Separator = " ,";
         var alarmNames = alarms.Where(alarm => alarm.AlarmItem != null)
            .Select(alarm => alarm.AlarmItem.Name);

         var alarmsString = string.Join(v_Separator, alarmNames);
         return string.Format(
            "{0} {1}",
            (isEnabledTranslation ? Texts.AlarmItem_IsEnabledChanged : Texts.AlarmItem_IsEnabledChanged_False),
            alarmsString);
      }

      private void RaiseAlarmEventInfoRequestedEvent(IAlarmEventLight selectedAlarmEvent)
      {
         // A null alarm raises nothing. Otherwise the event goes to subscribers with this control
         // as sender.
         if (selectedAlarmEvent == null)
         {
            return;
         }

         if (this.AlarmEventInfoRequested != null)
         {
            this.AlarmEventInfoRequested(this, new AlarmEventEventArgs(selectedAlarmEvent));
         }
      }

      #endregion Helper Methods

      #region Events

      private void OnListView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
        // Marking the press handled stops ordinary handlers further up the route. The args are
        // then passed straight to this control's own OnMouseLeftButtonDown.
        e.Handled = true;

        OnMouseLeftButtonDown(e);
      }

      private void SetBackgroundForTarget()
      {
        if (m_TargetService == null || m_TargetService.CurrentTarget == null)
          return;

        // On a ColorMono target the background is forced to white; other targets keep the
        // background they already have.
        if (m_TargetService.CurrentTarget.Id == Core.Api.Platform.TargetPlatform.ColorMono)
          this.Background = new SolidColorBrush(Colors.White);
      }

      private void SetFilterButtonVisibilityForTarget()
      {
        if (m_TargetService == null || m_TargetService.CurrentTargetInfo == null)
          return;

        // Key panels get no filter button, which matches the KeyPanelIsSupported setting on
        // FilterButtonIsVisible.
        if (m_TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().IsKeyPanel)
        {
          FilterButtonIsVisible = false;
        }
      }

      // The menu is rebuilt each time it opens, so the Enable or Disable entry matches the current
      // selection. When menus are disabled, the handled flag stops it from opening.
      private void OnListView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
      {
        if (!ContextMenusEnabled)
        {
          e.Handled = true;
          return;
        }

        SetContextMenu();
      }

      private void OnListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
        UpdateToggleIsEnabledButtonText();
      }

      private void OnRefreshStatusChanged(object sender, EventArgs e)
      {
        TogglePauseButtonState();
      }

      private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
        DispatchPropertyChanging(e.PropertyName);
      }

      // Disabling hides the menu and empties it. Enabling shows it and rebuilds its items and
      // command bindings.
      private void SetContextMenuStyle(bool pContextMenusEnabled)
      {
        if (pContextMenusEnabled == false)
        {
          m_ContextMenu.Visibility = Visibility.Hidden;
          m_ContextMenu.Items.Clear();
        }
        else
        {
          m_ContextMenu.Visibility = Visibility.Visible;
          SetContextMenu();
        }
      }

      // Items are added in a fixed order. Only the Enable or Disable entry and the Manage entry
      // depend on state: the first on ToggleIsEnabledButtonIsVisible and the current selection,
      // the second on ManageButtonIsVisible.
      private void SetContextMenu()
      {
        m_ContextMenu.Items.Clear();
        AddMenuItem(Texts.AlarmViewerFXAcknowledge.GetTranslation(), RoutedUIAckSelectedCommand);
        AddMenuItem(Texts.AlarmViewerFXAcknowledgeAll.GetTranslation(), RoutedUIAckAllCommand);
        AddMenuItem(Texts.AlarmViewerFXAcknowledgeVisible.GetTranslation(), RoutedUIAckVisibleCommand);
        AddMenuItem(Texts.AlarmViewerFXClear.GetTranslation(), RoutedUIClearCommand);
        AddMenuItem(Texts.AlarmViewerFXClearVisible.GetTranslation(), RoutedUIClearVisibleCommand);
        AddMenuItem(Texts.AlarmViewerFXSearch.GetTranslation(), RoutedUISearchCommand);
        AddMenuItem(Texts.AlarmViewerFXFilter.GetTranslation(), RoutedUIFilterCommand);
        AddMenuItem(Texts.AlarmViewerFXInfo.GetTranslation(), RoutedUIInfoCommand);
        AddMenuItem(Texts.AlarmViewerFXPause.GetTranslation(), RoutedUIPauseCommand);
        AddToggleIsEnabledMenuItem();
      
        if (ManageButtonIsVisible == true)
        {
          AddMenuItem(Texts.AlarmViewerFXManage.GetTranslation(), RoutedUIManageCommand);
        }
        // The bindings join each menu command to the same handlers used for execution, so a menu
        // choice logs an audit entry and runs the public action. Enable and Disable are bound
        // without a CanExecute handler.
        this.CommandBindings.Add(new CommandBinding(AlarmViewerFX.RoutedUIAckSelectedCommand, this.AcknowledgeSelectedButton_Click, this.AcknowledgeSelectedButton_CanExecute));
        this.CommandBindings.Add(new CommandBinding(AlarmViewerFX.RoutedUIAckAllCommand, this.AcknowledgeAllButton_Click, this.AcknowledgeAllButton_CanExecute));
        this.CommandBindings.Add(new CommandBinding(AlarmViewerFX.RoutedUIAckVisibleCommand, this.AcknowledgeVisibleButton_Click, this.AcknowledgeVisibleButton_CanExecute));
        this.CommandBindings.Add(new CommandBinding(AlarmViewerFX.RoutedUIClearCommand, this.ClearButton_Click, this.ClearButton_CanExecute));
        this.CommandBindings.Add(new CommandBinding(AlarmViewerFX.RoutedUIClearVisibleCommand, this.ClearVisibleButton_Click, this.ClearVisibleButton_CanExecute));
        this.CommandBindings.Add(new CommandBinding(AlarmViewerFX.RoutedUISearchCommand, this.SearchButton_Click, this.SearchButton_CanExecute));
        this.CommandBindings.Add(new CommandBinding(AlarmViewerFX.RoutedUIFilterCommand, this.FilterButton_Click, this.FilterButton_CanExecute));
        this.CommandBindings.Add(new CommandBinding(AlarmViewerFX.RoutedUIInfoCommand, this.InfoButton_Click, this.InfoButton_CanExecute));
        this.CommandBindings.Add(new CommandBinding(AlarmViewerFX.RoutedUIPauseCommand, this.PauseButton_Click, this.PauseButton_CanExecute));
        this.CommandBindings.Add(new CommandBinding(AlarmViewerFX.RoutedUIEnableCommand, this.EnableSelectedButton_Click));
        this.CommandBindings.Add(new CommandBinding(AlarmViewerFX.RoutedUIDisableCommand, this.DisableSelectedButton_Click));
        this.CommandBindings.Add(new CommandBinding(AlarmViewerFX.RoutedUIManageCommand, this.ManageButton_Click, this.ManageButton_CanExecute));
      }

      private void AddToggleIsEnabledMenuItem()
      {
        if (ToggleIsEnabledButtonIsVisible == false)
        {
          return;
        }

        // The entry appears only when exactly one item is selected; with zero or several selected
        // alarms no toggle entry is added.
        if (m_ListView == null || SelectedItems == null || SelectedItems.Count != 1)
        {
          return;
        }

        var selectedAlarm = SelectedItems[0] as IAlarmEvent;
        if (selectedAlarm == null)
        {
          return;
        }

        // The label is the opposite of the item's current state: an enabled item offers Disable,
        // and a disabled item or a missing AlarmItem offers Enable.
        if (selectedAlarm.AlarmItem != null && selectedAlarm.AlarmItem.IsEnabledItem == true)
        {
          AddMenuItem(Texts.AlarmViewerFXDisable.GetTranslation(), AlarmViewerFX.RoutedUIDisableCommand);
        }
        else
        {
          AddMenuItem(Texts.AlarmViewerFXEnable.GetTranslation(), AlarmViewerFX.RoutedUIEnableCommand);
        }
      }

      private void AddMenuItem(string menuText, ICommand command)
      {
        // Only the header and the command are set. Clicking routes the command up to the
        // CommandBindings registered on this control.
        var item = new MenuItem
        {
          Header = menuText,
          Command = command,
        };

        m_ContextMenu.Items.Add(item);
      }

      private void SetAlarmViewerFXStyle()
      {
        if (m_TargetService != null && m_TargetService.CurrentTargetInfo != null)
        {
          // && binds tighter than ||, so the test reads (tall scale AND touch terminal) OR (key
          // panel AND width over the threshold). A wide key panel therefore shows date and time
          // whatever its height scale.
          ITerminal currentTerminal = m_TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>();
          // Show date and time on tall touch terminals or on key panels with wide screens
          var showDateTime = (currentTerminal.ItemHeightScaleFactor >= ControlsDefinitions.AlarmViewerFXShowDateTimeHeightScaleThreshold &&
                              currentTerminal.TerminalGroup == TerminalGroup.TouchTerminals || (currentTerminal.TerminalGroup == TerminalGroup.KeyPanels && currentTerminal.ScreenSize.Width > ControlsDefinitions.AlarmViewerFXShowDateTimeWidthThreshold))
                                ? true
                                : false;

          // The style name is "DefaultStyle", with "_ShowTimeDate" appended when date and time
          // should be shown; StyleHelper resolves it for the terminal group.
          string styleName = "DefaultStyle" + (showDateTime ? "_ShowTimeDate" : string.Empty);

          Style style = StyleHelper.LoadStyleFromResourceBasedOnTerminalGroup(this,styleName);
          StyleHelper.SetStyleOnElement(this, style);
        }
      }

      private void AlarmViewerFX_InitialLoad()
      {
        // Every column is indexed, including hidden-by-default ones, before RemoveUnusedColumns
        // runs, so they stay reachable by name. Columns without a binding path are skipped.
        // Dictionary.Add throws on a duplicate key, so binding paths must be unique.
        m_ColumnDictionary = new Dictionary<string, GridViewColumn>();
        foreach(GridViewColumn column in m_GridView.Columns)
        {
         string columnName = GetColumnName(column);
          if(columnName != string.Empty)
            m_ColumnDictionary.Add(columnName, column);
        }

        // The available column list is built from the full index, so it also holds the columns
        // about to be removed from the grid.
        if (viewModel != null)
          viewModel.AvailableColumns = CreateAvailableColumns();
        RemoveUnusedColumns();
      }

      private void RemoveUnusedColumns()
      {
        // Walks backwards so that RemoveAt does not shift columns that still have to be checked.
        for(int i = this.m_GridView.Columns.Count - 1; i >= 0; i--)
        {
          DefaultVisibleGridViewColumn column = this.m_GridView.Columns[i] as DefaultVisibleGridViewColumn;
          // Only DefaultVisibleGridViewColumn instances marked not visible by default are removed;
          // ordinary GridViewColumns always stay.
          if(column != null && column.IsVisibleByDefault == false)
          {
            this.m_GridView.Columns.RemoveAt(i);
          }
        }
      }

      private IColumnInfo[] CreateAvailableColumns()
      {
        List<IColumnInfo> columInfos = new List<IColumnInfo>();
        foreach (GridViewColumn column in this.m_ColumnDictionary.Values)
        {
          string v_MappingName = GetColumnName(column);
          if (v_MappingName != string.Empty)
          {
            // The header is taken as it is at construction time. An auto-sized column reports a
            // Width of NaN, and that is copied into the entry.
            IColumnInfo v_AlarmColumn = new AlarmColumnInfo(v_MappingName, column.Header.ToString(), column.Width);
            columInfos.Add(v_AlarmColumn);
          }
        }

        // The array is created as AlarmColumnInfo[] and returned as IColumnInfo[] through array
        // covariance. Storing any other IColumnInfo type into it would throw
        // ArrayTypeMismatchException.
        IColumnInfo[] retVal = new AlarmColumnInfo[columInfos.Count];
        columInfos.CopyTo(retVal);
        return retVal;
      }

      #endregion Events

      #region AlarmViewer Actions

      private List<IAlarmEventLight> GetAlarmsForCurrentlyVisibleGridViewItems()
      {
        // With no rows there is nothing visible, so an empty list is returned without looking at
        // the visual tree.
        if (m_ListView.Items.Count == 0)
        {
          return new List<IAlarmEventLight>();  // No alarms are currently being displayed
        }

        var itemsHost = ElementHelper.FindVisual<VirtualizingStackPanel>(m_ListView);
        var scrollViewer = ElementHelper.FindVisual<ScrollViewer>(m_ListView);

        // Convert.ToInt32 rounds to the nearest integer, with halves going to the even number:
        // offset 12.5 gives 12 and 13.5 gives 14. Under item-based scrolling these values count
        // rows, so the view model receives a first row and a row count.
        return viewModel.GetAlarms(Convert.ToInt32(scrollViewer.VerticalOffset), Convert.ToInt32(itemsHost.ViewportHeight));
      }

      private void OpenManageAlarmsDialog()
      {
         // When the server is remote the view model shows its own message and returns true, and no
         // dialog opens.
         if (viewModel.ShowErrorIfAlarmServerIsRemote(
               this.ServerAddress,
               TextsCF.AlarmViewerRemoteManageAlarmsNotAvailable))
         {
            // Info/Error popup shown.
            return;
         }

         // Lock: Only one instance of this window can be displayed.
         if (AlarmItemViewerPopupIsOpen)
         {
            return;
         }

         var window = Window.GetWindow(this);
         // The owner window must be loaded and have a native handle before it can own a modal
         // dialog; otherwise the request is dropped.
         if (window == null || !window.IsLoaded || new WindowInteropHelper(window).Handle == IntPtr.Zero)
         {
            return;
         }

         try
         {
            // The flag is cleared in the finally block, so an exception from the dialog does not
            // leave every viewer locked out.
            AlarmItemViewerPopupIsOpen = true;

            // The popup model gets this control and a dispatcher call that runs its work
            // synchronously on this control's thread.
            var alarmItemViewerModel = new AlarmItemsViewModel(this, (method) => this.Dispatcher.Invoke(method));

            // Use .ShowDialog() to force user action.
            new AlarmItemViewerPopupFx(alarmItemViewerModel) {Owner = window}.ShowDialog();

            // Refresh the toggle button text, the enabled state may have changed
            UpdateToggleIsEnabledButtonText();
            // ShowDialog blocks, so these steps run only after the dialog closes and bring the
            // toggle caption and the disabled-item count up to date with any changes made in it.
            viewModel.UpdateNumberOfDisabledAlarms(alarmItemViewerModel.DisabledAlarmItemCount);
         }
         finally
         {
            AlarmItemViewerPopupIsOpen = false;
         }
      }

      private void ShowAlarmEventFilterViewer()
      {
        // A Windows Forms dialog working on the current filter. The using block disposes it on
        // every path, including cancel.
        using (var viewer = new AlarmEventFilterViewer())
        {
          viewer.AlarmEventFilter = this.AlarmEventFilter;

          // Only Cancel throws the edit away. Any other result is treated as acceptance, and the
          // edited filter is stored and the filtered list rebuilt.
          if (((DialogForm)viewer).ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
          {
            return;
          }

          this.AlarmEventFilter = viewer.AlarmEventFilter;
          viewModel.UpdateFilteredAlarmEventsList();
        }
      }

      private void SelectItemInGrid()
      {
         // Scrolls the first filtered event into view without changing the selection. Nothing
         // happens when there is no view model, no list or an empty list.
         if (viewModel != null)
         {
            if (viewModel.FilteredAlarmEvents != null)
            {
               if (viewModel.FilteredAlarmEvents.Count > 0)
               {
                  m_ListView.ScrollIntoView(viewModel.FilteredAlarmEvents[0]);
               }
            }
         }
      }

      // A column's name is the path of its DisplayMemberBinding, or of the first binding inside a
      // MultiBinding. A column bound with Binding("Text") is named "Text"; a column with no such
      // binding gets an empty name.
      private string GetColumnName(GridViewColumn column)
      {
        if(column == null)
          return string.Empty;

        Binding binding;
        if(column.DisplayMemberBinding is MultiBinding)  
          binding = ((MultiBinding)column.DisplayMemberBinding).Bindings[0] as Binding;
        else
          binding = column.DisplayMemberBinding as Binding;

        if(binding == null)
          return string.Empty;

        return binding.Path.Path;
      }

      // Expects VisibleColumns to have been assigned, because m_InitialColumns is searched first.
      // A column missing there is looked up in AvailableColumns, and First throws if it is missing
      // from both lists.
      private void SetColumnsTranslations()
      {
        foreach (GridViewColumn column in m_GridView.Columns)
        {
          string columnName = GetColumnName(column);

          IColumnInfo v_CorrespondColumn = m_InitialColumns.FirstOrDefault(columnInfo => columnInfo.MappingName == columnName);
          if (v_CorrespondColumn == null)
          {
                v_CorrespondColumn = AvailableColumns.First(columnInfo => columnInfo.MappingName == columnName);
          }

          string v_Translation = v_CorrespondColumn.HeaderName.GetTranslation();
          column.Header = v_Translation;
          // Unlike the VisibleColumns setter, the view model here receives the translated header
          // and no width.
          viewModel.UpdateColumn(columnName, v_Translation);
        }
      }

      private void ChangeIsEnabledOnSelected(Action<IList<IAlarmEvent>, bool> invokeWithAlarmsAndIsEnabled)
      {
         // Remote servers stop the change before any selection is read, with the view model
         // showing the message.
         if (viewModel.ShowErrorIfAlarmServerIsRemote(
            this.ServerAddress,
               TextsCF.AlarmViewerRemoteEnableDisableNotAvailable))
         {
            // Info/Error popup shown.
            return;
         }

         var selectedAlarms = GetSelectedAlarms();
         // The direction is "enable" only when no selected item is enabled. A mixed selection such
         // as A enabled and B disabled gives false, so both are disabled. An empty selection gives
         // true with an empty list.
         var isEnableChange = !selectedAlarms.Any(alarm => alarm.AlarmItem != null && alarm.AlarmItem.IsEnabledItem);

         if (invokeWithAlarmsAndIsEnabled != null)
         {
            // The optional callback runs before the change is applied. The click and command
            // handlers use it to write the audit entry.
            invokeWithAlarmsAndIsEnabled(selectedAlarms, isEnableChange);
         }

         viewModel.ChangeIsEnabledOnSelected(selectedAlarms, isEnableChange);
         UpdateToggleIsEnabledButtonText();
      }

      private List<IAlarmEvent> GetSelectedAlarms()
      {
         // Keeps one event per AlarmItemId, the first one in selection order. Three selected
         // events where two share id 7 give two alarms.
         return this.SelectedItems.OfType<IAlarmEvent>()
            .GroupBy(alarm => alarm.AlarmItemId)
            .Select(alarmItemGroup => alarmItemGroup.First())
            .ToList();
      }

      // Every enable or disable audit entry uses the change-alarm-status operation and has the
      // names and new state as its details.
      private void RaiseStateChanedEvent(string componentName, string operation, IList<IAlarmEvent> alarms, bool isEnabled)
      {
         var details = GetTranslatedStateText(alarms, isEnabled);
         LogAction(componentName, operation, Texts.AuditLog_ChangeAlarmStatus, details);
      }

      // The isEnabled argument is the direction computed from the selection in
      // ChangeIsEnabledOnSelected, not from the operation name.
      private void RaiseToggleIsEnabledStateChangedEvent(IList<IAlarmEvent> alarms, bool isEnabled)
      {
         RaiseStateChanedEvent(Texts.AuditLog_ComponentName_AlarmViewerFX, "ToggleIsEnabled", alarms, isEnabled);
      }

      // Even for the Enable command, isEnabled is false when any selected item is currently
      // enabled; the command name only sets the audit action label.
      private void RaiseEnableStateChangedEvent(IList<IAlarmEvent> alarms, bool isEnabled)
      {
         RaiseStateChanedEvent(Texts.AuditLog_ComponentName_AlarmViewerFX, "Enable", alarms, isEnabled);
      }

      private void RaiseDisableStateChangedEvent(IList<IAlarmEvent> alarms, bool isEnabled)
      {
         RaiseStateChanedEvent(Texts.AuditLog_ComponentName_AlarmViewerFX, "Disable", alarms, isEnabled);
      }

      // Values outside the four named docks map to Right, the same fallback used by GetDock.
      private Position GetPosition(Dock dock)
      {
        switch (dock)
        {
          case Dock.Left:
            return Position.Left;
          case Dock.Top:
            return Position.Top;
          case Dock.Right:
            return Position.Right;
          case Dock.Bottom:
            return Position.Bottom;
          default:
            return Position.Right;
        }
      }

      // Maps a Position to the matching Dock, with Right as the fallback for undefined values,
      // which matches the default ButtonPosition.
      private Dock GetDock(Position position)
      {
        switch (position)
        {
          case Position.Left:
            return Dock.Left;
          case Position.Top:
            return Dock.Top;
          case Position.Right:
            return Dock.Right;
          case Position.Bottom:
            return Dock.Bottom;
          default:
            return Dock.Right;
        }
      }

      private void TogglePauseButtonState()
      {
        // Shows Resume while paused. When refresh starts again the caption goes back to Pause and
        // the selection is cleared.
        if (viewModel.PauseRefresh)
        {
          m_PauseButton.Content = Texts.AlarmViewerFXButtonResume;
        }
        else
        {
          m_PauseButton.Content = Texts.AlarmViewerFXButtonPause;
          m_ListView.SelectedItem = null;
        }
      }

      private void UpdateToggleIsEnabledButtonText()
      {
        // With no selection the caption goes back to Disable. If the first selected item is not an
        // IAlarmEvent the caption stays as it was; otherwise Disable is shown when any selected
        // item is enabled, and Enable when none is.
        if (m_ListView.SelectedItems != null && m_ListView.SelectedItems.Count != 0)
        {
          if (m_ListView.SelectedItems[0] is IAlarmEvent)
          {
            if (m_ListView.SelectedItems.Cast<IAlarmEvent>().Any(alarmEvent => alarmEvent.AlarmItem != null && alarmEvent.AlarmItem.IsEnabledItem == true))
            {
              ToggleIsEnabledButtonText = Texts.AlarmViewerFX_DisableButton;
            }
            else
            {
              ToggleIsEnabledButtonText = Texts.AlarmViewerFX_EnableButton;
            }
          }
        }
        else
        {
          ToggleIsEnabledButtonText = Texts.AlarmViewerFX_DisableButton;
        }
      }

      private void DispatchPropertyChanging(string propertyName)
      {
        // A filter change is announced as a FilteredAlarmEvents change, so bindings to the list
        // refresh. The AlarmEventFilter name itself is not raised again.
        if (propertyName == "AlarmEventFilter")
        {
          OnPropertyChanged("FilteredAlarmEvents");
          return;
        }

        OnPropertyChanged(propertyName);
      }

      private bool IsOnScreen()
      {
         // Reads IsLoaded on the UI thread, calling itself there synchronously and blocking the
         // calling thread until the answer comes back.
         if (PeldevioApplication.InvokeRequired)
         {
            return (bool)PeldevioApplication.InvokeSynchronized(new Func<bool>(IsOnScreen));
         }
         return this.IsLoaded;
      }

      private void LogAction(string componentName, string action, string operation, string details = "")
      {
        // Nothing is written unless the audit trail enables this operation. The user field is a
        // fixed text followed by this control's Name, and empty details are replaced by the
        // operation text.
        if (this.auditTrail.IsLogActionEnabled(operation))
        {
          this.auditTrail.LogAction(
              componentName,
              action,
              operation,
              Texts.AuditLog_Action_User + this.Name,
              string.IsNullOrEmpty(details) ? operation : details);
        }
      }

      private string AckOrClearMessageDetail()
      {
        // Names come from the selected alarm events in selection order, joined with "-": selecting
        // Pump1 and Pump2 gives "Pump1-Pump2". With no alarm events selected, a generic list-item
        // text is used instead.
        IEnumerable<IAlarmEvent> selectedAlarms = m_ListView.SelectedItems.OfType<IAlarmEvent>();
        List<string> allAlarms = selectedAlarms.Select(alarm => alarm.AlarmItemDisplayName).ToList();

        var alarmString = allAlarms.Count > 0 ? String.Join("-", allAlarms) : Texts.AlarmViewerListViewItem;
        return String.Format(Texts.AlarmViewerAcknowledgeClearAlarms, alarmString);
      }


      private int getAutosizedRowHeight()
      {
         // Twice the font size, with the fraction dropped by the int cast: FontSize 13.5 gives 27
         // and 12.3 gives 24.
         return (int)(this.FontSize * 2);
      }

      #endregion AlarmViewer Actions

      #region Button Click handlers

      // Each button click writes its audit entry first and then calls the same public action used
      // by the commands and the IAlarmViewerGUI members.
      private void m_AcknowledgeAllButton_Click(object sender, RoutedEventArgs e)
      {
        LogAction(Texts.AuditLog_ComponentName_AlarmViewerFX, Texts.AuditLog_AlarmViewer_AcknowlegeAllAlarms, Texts.AuditLog_TaskTitle_AckAlarm, "");
        AcknowledgeAll();
      }

      private void m_AcknowledgeVisibleButton_Click(object sender, RoutedEventArgs e)
      {
        // This entry uses the acknowledge-visible text for both the action and the operation.
        LogAction(Texts.AuditLog_ComponentName_AlarmViewerFX, Texts.AuditLog_AlarmViewer_AcknowlegeVisibleAlarms, Texts.AuditLog_AlarmViewer_AcknowlegeVisibleAlarms, "");
        AcknowledgeVisible();
      }

      private void m_AcknowledgeSelectedButton_Click(object sender, RoutedEventArgs e)
      {
        // Only acknowledge-selected records details, naming the selected alarms through
        // AckOrClearMessageDetail.
        LogAction(Texts.AuditLog_ComponentName_AlarmViewerFX, Texts.AuditLog_AlarmViewer_AlarmAck, Texts.AuditLog_TaskTitle_NewAlarmAck, AckOrClearMessageDetail());
        AcknowledgeSelected();
      }

      private void m_ClearButton_Click(object sender, RoutedEventArgs e)
      {
        LogAction(Texts.AuditLog_ComponentName_AlarmViewerFX, Texts.AuditLog_AlarmViewer_ClearAlarms, Texts.AuditLog_TaskTitle_ClearAlarm, "");
        ClearNormalAlarms();
      }

      private void m_ClearVisibleButton_Click(object sender, RoutedEventArgs e)
      {
        LogAction(Texts.AuditLog_ComponentName_AlarmViewerFX, Texts.AuditLog_AlarmViewer_ClearVisibleAlarms, Texts.AuditLog_TaskTitle_ClearVisibleAlarm, "");
        ClearVisibleNormalAlarms();
      }

      private void m_SearchButton_Click(object sender, RoutedEventArgs e)
      {
      }

      private void m_FilterButton_Click(object sender, RoutedEventArgs e)
      {
        LogAction(Texts.AuditLog_ComponentName_AlarmViewerFX, Texts.AuditLog_AlarmViewer_Filter, Texts.AuditLog_TaskTitle_AlarmViewerFilter, "");
        ShowFilterDialog();
      }

      private void m_InfoButton_Click(object sender, RoutedEventArgs e)
      {
        LogAction(Texts.AuditLog_ComponentName_AlarmViewerFX, Texts.AuditLog_AlarmViewer_Info, Texts.AuditLog_TaskTitle_AlarmViewerInfo, "");
        ShowInfo();
      }

      private void m_PauseButton_Click(object sender, RoutedEventArgs e)
      {
        LogAction(Texts.AuditLog_ComponentName_AlarmViewerFX, Texts.AuditLog_AlarmViewer_Pause, Texts.AuditLog_TaskTitle_AlarmViewerPause, "");
        // Calls the view model directly; it has the same effect as TogglePause.
        viewModel.TogglePauseRefresh();
      }

      private void m_ToggleIsEnabledButton_Click(object sender, RoutedEventArgs e)
      {
        // Writes no LogAction entry here; the audit callback passed in logs the enable or disable
        // change, but only after the remote-server check has passed.
        ChangeIsEnabledOnSelected(RaiseToggleIsEnabledStateChangedEvent);
      }

      private void m_ManageButton_Click(object sender, RoutedEventArgs e)
      {
        LogAction(Texts.AuditLog_ComponentName_AlarmViewerFX, Texts.AuditLog_AlarmViewer_Manage, Texts.AuditLog_TaskTitle_AlarmViewerManage, "");
        ManageAlarms();
      }

      #endregion

      #region Property Changed

      private static void ButtonPositionPropertyChangedHandler(DependencyObject sender, DependencyPropertyChangedEventArgs e)
      {
        // Top and Bottom lay the buttons out in a row; Left and Right stack them in a column. The
        // panel is then docked on that side of its DockPanel.
        AlarmViewerFX obj = (AlarmViewerFX)sender;

        Dock dock = obj.GetDock((Position)e.NewValue);

        if (dock == Dock.Top || dock == Dock.Bottom)
        {
          obj.m_ButtonStackPanel.Orientation = Orientation.Horizontal;
        }
        else
        {
          obj.m_ButtonStackPanel.Orientation = Orientation.Vertical;
        }

        DockPanel.SetDock(obj.m_ButtonStackPanel, dock);
      }

      private static void AcknowledgeSelectedButtonIsVisibleValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
      {
      }

      private static void AcknowledgeAllButtonIsVisibleValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
      {
      }

      private static void AcknowledgeVisibleButtonIsVisibleValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
      {
      }

      private static void ClearButtonIsVisibleValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
      {
      }

      private static void ClearVisibleButtonIsVisibleValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
      {
      }

      private static void filterButtonIsVisibleValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
      {
      }

      private static void PauseButtonIsVisibleValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
      {
      }

      private static void InfoButtonIsVisibleValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
      {
      }

      private static void ToggleIsEnabledButtonIsVisiblePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
      {
      }

      private static void ManageButtonIsVisiblePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
      {
      }

      // Any non-empty address turns both item-management buttons off. Setting the address back to
      // empty does not turn them on again.
      private static void ServerAddressValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
      {
         var self = (AlarmViewerFX)sender;
         if (!String.IsNullOrEmpty(e.NewValue.ToString()))
         {
            self.ManageButtonIsVisible = false;
            self.ToggleIsEnabledButtonIsVisible = false;
         }
      }

      // Raises the change only when handlers are subscribed through the explicit PropertyChanged
      // accessors.
      private void OnPropertyChanged(string propertyname)
      {
        if (m_propertyChanged != null)
        {
          m_propertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }
      }
      #endregion

      #region HEADER
      #region AlarmName HEADER

      /// <summary>
      /// Unused.  The localization of these comments are handled in the VisibleColumns property.
      /// </summary>
      [PeldevioLocalizable(false)]
      [BrowsableAttribute(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public string NameColumnText
      {
         get { return string.Empty; }
         set { }
      }

      /// <summary>
      /// Unused.  The localization of these comments are handled in the VisibleColumns property.
      /// </summary>
      [PeldevioLocalizable(false)]
      [BrowsableAttribute(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public string GroupNameColumnText
      {
         get { return string.Empty; }
         set { }
      }

      /// <summary>
      /// Unused.  The localization of these comments are handled in the VisibleColumns property.
      /// </summary>
      [PeldevioLocalizable(false)]
      [BrowsableAttribute(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public string TextColumnText
      {
         get { return string.Empty; }
         set { }
      }

      /// <summary>
      /// Unused.  The localization of these comments are handled in the VisibleColumns property.
      /// </summary>
      [PeldevioLocalizable(false)]
      [BrowsableAttribute(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public string StateColumnText
      {
         get { return string.Empty; }
         set { }
      }

      /// <summary>
      /// Unused.  The localization of these comments are handled in the VisibleColumns property.
      /// </summary>
      [PeldevioLocalizable(false)]
      [BrowsableAttribute(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public string ActiveTimeColumnText
      {
         get { return string.Empty; }
         set { }
      }

      /// <summary>
      /// Unused.  The localization of these comments are handled in the VisibleColumns property.
      /// </summary>
      [PeldevioLocalizable(false)]
      [BrowsableAttribute(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public string InActiveTimeColumnText
      {
         get { return string.Empty; }
         set { }
      }

      /// <summary>
      /// Unused.  The localization of these comments are handled in the VisibleColumns property.
      /// </summary>
      [PeldevioLocalizable(false)]
      [BrowsableAttribute(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public string AcknowledgeTimeColumnText
      {
         get { return string.Empty; }
         set { }
      }

      /// <summary>
      /// Unused.  The localization of these comments are handled in the VisibleColumns property.
      /// </summary>
      [PeldevioLocalizable(false)]
      [BrowsableAttribute(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public string NormalTimeColumnText
      {
         get { return string.Empty; }
         set { }
      }

      #endregion
      #region Command HEADER

      #region AcknowledgeSelectedCommand handlers

      // Enabled whenever the selection collection exists, even when it is empty. Marking the args
      // handled ends the CanExecute route at this control.
      private void AcknowledgeSelectedButton_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
        e.CanExecute = SelectedItems != null;
        e.Handled = true;
      }

      private void AcknowledgeSelectedButton_Click(object sender, ExecutedRoutedEventArgs e)
      {
        // Logs the selected alarm names as details before acknowledging, like the matching button
        // click.
        LogAction(Texts.AuditLog_ComponentName_AlarmViewerFX, Texts.AuditLog_AlarmViewer_AlarmAck, Texts.AuditLog_TaskTitle_NewAlarmAck, AckOrClearMessageDetail());
        AcknowledgeSelected();
        e.Handled = true;
      }

      #endregion

      #region AcknowledgeAllCommand handlers

      private void AcknowledgeAllButton_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
        // Always executable; the same holds for the other commands that have a CanExecute handler,
        // apart from acknowledge-selected.
        e.CanExecute = true;
        e.Handled = true;
      }

      private void AcknowledgeAllButton_Click(object sender, ExecutedRoutedEventArgs e)
      {
        // Details are left to their default of "", so LogAction writes the operation text as the
        // details.
        LogAction(Texts.AuditLog_ComponentName_AlarmViewerFX, Texts.AuditLog_AlarmViewer_AcknowlegeAllAlarms, Texts.AuditLog_TaskTitle_AckAlarm);
        AcknowledgeAll();
        e.Handled = true;
      }

      #endregion

      #region AcknowledgeVisibleCommand handlers

      private void AcknowledgeVisibleButton_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
        e.CanExecute = true;
        e.Handled = true;
      }

      private void AcknowledgeVisibleButton_Click(object sender, ExecutedRoutedEventArgs e)
      {
        LogAction(Texts.AuditLog_ComponentName_AlarmViewerFX, Texts.AuditLog_AlarmViewer_AcknowlegeVisibleAlarms, Texts.AuditLog_AlarmViewer_AcknowlegeVisibleAlarms);
        AcknowledgeVisible();
        e.Handled = true;
      }

      #endregion

      #region ClearCommand handlers

      private void ClearButton_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
        e.CanExecute = true;
        e.Handled = true;
      }

      private void ClearButton_Click(object sender, ExecutedRoutedEventArgs e)
      {
        LogAction(Texts.AuditLog_ComponentName_AlarmViewerFX, Texts.AuditLog_AlarmViewer_ClearAlarms, Texts.AuditLog_TaskTitle_ClearAlarm);
        ClearNormalAlarms();
        e.Handled = true;
      }

      #endregion

      #region ClearVisibleCommand handlers

      private void ClearVisibleButton_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
        e.CanExecute = true;
        e.Handled = true;
      }

      private void ClearVisibleButton_Click(object sender, ExecutedRoutedEventArgs e)
      {
        LogAction(Texts.AuditLog_ComponentName_AlarmViewerFX, Texts.AuditLog_AlarmViewer_ClearVisibleAlarms, Texts.AuditLog_TaskTitle_ClearVisibleAlarm);
        ClearVisibleNormalAlarms();
        e.Handled = true;
      }

      #endregion

      #region InfoCommand handlers

      private void InfoButton_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
        e.CanExecute = true;
        e.Handled = true;
      }

      private void InfoButton_Click(object sender, ExecutedRoutedEventArgs e)
      {
        LogAction(Texts.AuditLog_ComponentName_AlarmViewerFX, Texts.AuditLog_AlarmViewer_Info, Texts.AuditLog_TaskTitle_AlarmViewerInfo);
        ShowInfo();
        e.Handled = true;
      }

      #endregion

      #region SearchCommand handlers

      private void SearchButton_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
        e.CanExecute = true;
        e.Handled = true;
      }

      private void SearchButton_Click(object sender, ExecutedRoutedEventArgs e)
      {
        // No audit entry is written for search.
        Search();
        e.Handled = true;
      }

      #endregion

      #region FilterCommand handlers

      private void FilterButton_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
        e.CanExecute = true;
        e.Handled = true;
      }

      private void FilterButton_Click(object sender, ExecutedRoutedEventArgs e)
      {
        LogAction(Texts.AuditLog_ComponentName_AlarmViewerFX, Texts.AuditLog_AlarmViewer_Filter, Texts.AuditLog_TaskTitle_AlarmViewerFilter);
        ShowFilterDialog();
        e.Handled = true;
      }

      #endregion

      #region PauseCommand handlers

      private void PauseButton_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
        e.CanExecute = true;
        e.Handled = true;
      }

      private void PauseButton_Click(object sender, ExecutedRoutedEventArgs e)
      {
        LogAction(Texts.AuditLog_ComponentName_AlarmViewerFX, Texts.AuditLog_AlarmViewer_Pause, Texts.AuditLog_TaskTitle_AlarmViewerPause);
        viewModel.TogglePauseRefresh();
        e.Handled = true;
      }
      #endregion PauseCommand handlers

      #region Alarm Item Enabled/Disabled commands

      private void EnableSelectedButton_Click(object sender, ExecutedRoutedEventArgs e)
      {
         // Enable and Disable both go through the same toggle logic, so the real direction comes
         // from the selection; each command only chooses which audit action label is written.
         this.ChangeIsEnabledOnSelected(RaiseEnableStateChangedEvent);
         e.Handled = true;
      }

      private void DisableSelectedButton_Click(object sender, ExecutedRoutedEventArgs e)
      {
         this.ChangeIsEnabledOnSelected(RaiseDisableStateChangedEvent);
         e.Handled = true;
      }

      #endregion

      #region ManageCommand handlers

      // The command is executable even when ManageButtonIsVisible is false. The menu entry is
      // simply left out in that case.
      private void ManageButton_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
        e.CanExecute = true;
        e.Handled = true;
      }

      private void ManageButton_Click(object sender, ExecutedRoutedEventArgs e)
      {
        LogAction(Texts.AuditLog_ComponentName_AlarmViewerFX, Texts.AuditLog_AlarmViewer_Manage, Texts.AuditLog_TaskTitle_AlarmViewerManage);
        ManageAlarms();
        e.Handled = true;
      }

      #endregion

      #endregion
      #region VisibleColumns
      void OnColumnHeader_Click(object sender, RoutedEventArgs e)
      {
        // Clicks that do not come from a column header are ignored.
        var headerClicked = e.OriginalSource as GridViewColumnHeader;
        if (headerClicked == null)
          return;

        // Headers are compared by reference. A click on a new header sets the sort column and
        // keeps the current direction; a second click on the same header flips it. For example,
        // State then State gives State descending if it was ascending before.
        if (headerClicked != lastHeaderClicked)
        {
          // A header with no column, or a column without a binding path, gives an empty sort
          // column name.
          this.SortColumn = GetColumnName(headerClicked.Column);
        }
        else
        {
          viewModel.SortDirection = viewModel.SortDirection == ListSortDirection.Descending
            ? ListSortDirection.Ascending
            : ListSortDirection.Descending;
        }

        lastHeaderClicked = headerClicked;
      }

      #endregion

      #endregion HEADER

      #region IAlarmViewerGUI Members

      // The IAlarmViewerGUI members pass straight to the public members of the same name, so the
      // view model goes through the same dependency properties, view model forwarding and side
      // effects as the designer does.
      bool IAlarmViewerGUI.AcknowledgeAllButtonIsVisible
      {
         get { return AcknowledgeAllButtonIsVisible; }
         set { AcknowledgeAllButtonIsVisible = value; }
      }

      bool IAlarmViewerGUI.AcknowledgeVisibleButtonIsVisible
      {
         get { return AcknowledgeVisibleButtonIsVisible; }
         set { AcknowledgeVisibleButtonIsVisible = value; }
      }

      bool IAlarmViewerGUI.AcknowledgeSelectedButtonIsVisible
      {
         get { return AcknowledgeSelectedButtonIsVisible; }
         set { AcknowledgeSelectedButtonIsVisible = value; }
      }

      IAlarmEventFilter IAlarmViewerGUI.AlarmEventFilter
      {
        get { return this.AlarmEventFilter; }
        set { this.AlarmEventFilter = value; }
      }

      IColumnInfo[] IAlarmViewerGUI.AvailableColumns
      {
        get { return AvailableColumns; }
        set { AvailableColumns = value; }
      }

      Position IAlarmViewerGUI.ButtonPosition
      {
         get { return ButtonPosition; }
         set { ButtonPosition = value; }
      }

      bool IAlarmViewerGUI.ClearButtonIsVisible
      {
         get { return ClearButtonIsVisible; }
         set { ClearButtonIsVisible = value; }
      }

      bool IAlarmViewerGUI.ClearVisibleButtonIsVisible
      {
         get { return ClearVisibleButtonIsVisible; }
         set { ClearVisibleButtonIsVisible = value; }
      }

      bool IAlarmViewerGUI.ColumnHeadersVisible
      {
         get { return ColumnHeadersVisible; }
         set { ColumnHeadersVisible = value; }
      }

      bool IAlarmViewerGUI.SummaryRowVisible
      {
         get { return SummaryRowVisible; }
         set { SummaryRowVisible = value; }
      }

      bool IAlarmViewerGUI.ContextMenusEnabled
      {
         get { return ContextMenusEnabled; }
         set { ContextMenusEnabled = value; }
      }

      bool IAlarmViewerGUI.FilterButtonIsVisible
      {
         get { return FilterButtonIsVisible; }
         set { FilterButtonIsVisible = value; }
      }

      bool IAlarmViewerGUI.InfoButtonIsVisible
      {
         get { return InfoButtonIsVisible; }
         set { InfoButtonIsVisible = value; }
      }

      bool IAlarmViewerGUI.PauseButtonIsVisible
      {
         get { return PauseButtonIsVisible; }
         set { PauseButtonIsVisible = value; }
      }

      bool IAlarmViewerGUI.ToggleIsEnabledButtonIsVisible
      {
         get { return ToggleIsEnabledButtonIsVisible; }
         set { ToggleIsEnabledButtonIsVisible = value; }
      }

      bool IAlarmViewerGUI.ManageButtonIsVisible
      {
         get { return ManageButtonIsVisible; }
         set { ManageButtonIsVisible = value; }
      }

      int IAlarmViewerGUI.MaximumAlarmViewerRows
      {
        get { return MaximumAlarmViewerRows; }
        set { MaximumAlarmViewerRows = value; }
      }

      bool IAlarmViewerGUI.SearchButtonIsVisible
      {
         get { return SearchButtonIsVisible; }
         set { SearchButtonIsVisible = value; }
      }

      string IAlarmViewerGUI.SortColumn
      {
         get { return SortColumn; }
         set { SortColumn = value; }
      }

      ListSortDirection IAlarmViewerGUI.SortDirection
      {
         get { return SortDirection; }
         set { SortDirection = value; }
      }

      IColumnInfo[] IAlarmViewerGUI.VisibleColumns
      {
         get { return VisibleColumns; }
         set { VisibleColumns = value; }
      }

      string IAlarmViewerGUI.ServerAddress
      {
         get { return ServerAddress; }
         set { ServerAddress = value; }
      }

      // Goes through IsOnScreen, so the view model may ask from any thread and gets the answer
      // from the UI thread.
      bool IAlarmViewerGUI.IsLoaded
      {
         get { return IsOnScreen(); }
      }

      // Get-only here, and it follows the feature rule of ShowMilliseconds: without feature access
      // it reports true.
      bool IAlarmViewerGUI.ShowMilliseconds
      {
         get { return ShowMilliseconds; }
      }

      event EventHandler<AlarmEventEventArgs> IAlarmViewerGUI.AlarmEventInfoRequested
      {
         add { AlarmEventInfoRequested += value; }
         remove { AlarmEventInfoRequested -= value; }
      }

      void IAlarmViewerGUI.AcknowledgeAll()
      {
         this.AcknowledgeAll();
      }

      void IAlarmViewerGUI.AcknowledgeVisible()
      {
         AcknowledgeVisible();
      }

      void IAlarmViewerGUI.AcknowledgeSelected()
      {
        AcknowledgeSelected();
      }

      void IAlarmViewerGUI.BeginInvokeMethod(Delegate delegated)
      {
         BeginInvokeMethod(delegated);
      }

      void IAlarmViewerGUI.ClearNormalAlarms()
      {
         this.ClearNormalAlarms();
      }

      void IAlarmViewerGUI.ClearVisibleNormalAlarms()
      {
         this.ClearVisibleNormalAlarms();
      }

      // The interface names map to differently named actions: Filter opens the filter dialog, Info
      // shows alarm info, and Pause toggles pause and resume.
      void IAlarmViewerGUI.Filter()
      {
        ShowFilterDialog();
      }

      void IAlarmViewerGUI.Info()
      {
        ShowInfo();
      }

      void IAlarmViewerGUI.Search()
      {
         this.Search();
      }

      void IAlarmViewerGUI.Pause()
      {
        TogglePause();
      }

      void IAlarmViewerGUI.ToggleIsEnabledOnSelected()
      {
        ToggleIsEnabledOnSelected();
      }

      void IAlarmViewerGUI.ManageAlarms()
      {
        this.ManageAlarms();
      }

      void IAlarmViewerGUI.Update()
      {
        this.Update();
      }

      void IAlarmViewerGUI.RefreshGridIfRequiredByTarget()
      {
      }

      // Scrolls the first filtered event into view without changing the selection.
      void IAlarmViewerGUI.ScrollToTop()
      {
         SelectItemInGrid();
      }


      #endregion

      #region IDisposable Members

      // Forwards to the protected virtual Dispose, so derived types can take part in teardown.
      void IDisposable.Dispose()
      {
         Dispose();
      }

      #endregion

      #region ISupportApplyResource Members

      // Grid headers are translated first, then the view model applies its own resources.
      void ISupportApplyResource.ApplyResources()
      {
         SetColumnsTranslations();
         viewModel.ApplyResources();
      }

      #endregion

    #region IScreenOwner

      string IScreenOwner.ScreenOwnerName
      {
         get { return ScreenOwnerName; }
         set { ScreenOwnerName = value; }
      }

      #endregion

    // Auto-properties that only store the initial font and font size; nothing in this class reads
    // them.
    System.Windows.Media.FontFamily IFontInitialInfo.InitialFont
    {
      get;
      set;
    }

    double IFontInitialInfo.InitialFontSize
    {
      get;
      set;
    }

   }
}
