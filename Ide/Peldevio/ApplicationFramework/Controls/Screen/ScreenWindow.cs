/*
 * Represents one application screen as a WPF content control that holds a canvas of elements,
 * binds them to data through proxies recorded under a per-instance cookie, and is shown either
 * inline through the screen manager or inside a popup window. The public navigation calls queue
 * private workers on the application dispatcher, and those workers consult the screen manager and
 * the security service before showing, closing or navigating. From construction until the canvas
 * loads, new proxies are recorded under the cookie; afterwards they are activated, deactivated or
 * disconnected as the screen enters the cache, leaves it and closes. A screen may name a template
 * screen: a fresh instance of it is created, its canvas is moved under this screen's canvas, and
 * its activation, proxies, language and cached open and close follow this screen. Activation and
 * display timestamps give the activation time passed to Shown subscribers.
 */
namespace Peldevio.ApplicationFramework.Controls.Screen
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Data;

    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Events;
    using Peldevio.ApplicationFramework.Interfaces.ScreenNavigation;
    using Peldevio.ApplicationFramework.Interfaces.Tag;
    using Peldevio.ApplicationFramework.Common.Graphics.Controls;
    using Core.Controls.Api.Lifecycle;
    using Peldevio.ApplicationFramework.Controls.Controls;
    using Peldevio.ApplicationFramework.Common.Converters;
    using Peldevio.ApplicationFramework.Common.Alias;
    using Peldevio.ApplicationFramework.Common.Data;
    using Peldevio.ApplicationFramework.Common.Alias.Entities;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Core.Controls.Api.Designer;
    using Core.Controls.Api.Attributes;
    using Core.Controls.Api.Mappings;
    using Peldevio.ApplicationFramework.Controls.Screen.Momentary;
    using Peldevio.ApplicationFramework.Common.Runtime;
    using Peldevio.ApplicationFramework.SignatureInterfaces.Screen;
    using Core.Api.Utilities;
    using Core.Api.Service;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Controls.Script;

    /// <summary>
    /// Maps the screen to the Form type and its Opened, Closed and Closing events, names the ribbon
    /// context view models by assembly-qualified strings, and picks ScreenWindowAdapter as the
    /// script adapter.
    /// </summary>
    [NoDefaultDataItem()]
    [StrokeProperty("")]
    [FillProperty("Background")]
    [RibbonDefaultContext("General")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Screen.ScreenViewModel, ControlsIde")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.DataSourceSelectorSecurityViewModel, ControlsIde")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.StyleViewModel, ControlsIde")]
    [MappedCFType(typeof(Form))]
    [MappedCFEvent("Opened", "Opened")]
    [MappedCFEvent("Closed", "Closed")]
    [MappedCFEvent("Closing", "Closing")]
    [ScriptAdapter(typeof(ScreenWindowAdapter))]
    public class ScreenWindow : ContentControl, IScreenWindow, IScreen, IInstantiatable, IScreenSignature, ISupportMultiLanguage, IServiceProvider, IDisposable, IScreenCacheInfo, ICachedScreenWindow
    {
        /// <summary>
        /// StyleName returns this value when no style is stored, and setting it stores null, so
        /// "Default", null and the empty string all read back as "Default".
        /// </summary>
        internal const string DefaultName = "Default";

        #region public static readonly DependencyProperty

        /// <summary>
        /// TemplateScreenProperty DependencyProperty
        /// </summary>
        public static readonly DependencyProperty TemplateScreenProperty =
            DependencyProperty.Register("TemplateScreen", typeof(ITemplateScreen), typeof(ScreenWindow), new UIPropertyMetadata(null));

        /// <summary>
        /// ScreenTitle DependencyProperty
        /// </summary>
        public static readonly DependencyProperty ScreenTitleProperty =
            DependencyProperty.Register("ScreenTitle", typeof(string), typeof(ScreenWindow), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// ScreenSize DependencyProperty
        /// </summary>
        public static readonly DependencyProperty ScreenSizeProperty =
            DependencyProperty.Register("ScreenSize", typeof(System.Drawing.Size), typeof(ScreenWindow), new UIPropertyMetadata(System.Drawing.Size.Empty, OnScreenSizeChanged));

        /// <summary>
        /// ModalScreen DependencyProperty
        /// </summary>
        public static readonly DependencyProperty ModalScreenProperty =
            DependencyProperty.Register("ModalScreen", typeof(bool), typeof(ScreenWindow), new UIPropertyMetadata(true));

        /// <summary>
        /// window popup
        /// </summary>
        public static readonly DependencyProperty PopupScreenProperty =
            DependencyProperty.Register("PopupScreen", typeof(bool), typeof(ScreenWindow), new UIPropertyMetadata(false, OnPopupScreenChanged));

        /// <summary>
        /// Get and Set the position of the popup screen 
        /// </summary>
        public static readonly DependencyProperty ScreenPositionProperty =
            DependencyProperty.Register("ScreenPosition", typeof(System.Drawing.Point), typeof(ScreenWindow), new UIPropertyMetadata(System.Drawing.Point.Empty, OnScreenPositionChanged));

        /// <summary>
        /// Top Property
        /// </summary>
        public static readonly DependencyProperty TopProperty =
            DependencyProperty.Register("Top", typeof(int), typeof(ScreenWindow), new FrameworkPropertyMetadata(OnTopOrLeftPropertyChanged));

        /// <summary>
        /// Left Property
        /// </summary>
        public static readonly DependencyProperty LeftProperty =
            DependencyProperty.Register("Left", typeof(int), typeof(ScreenWindow), new FrameworkPropertyMetadata(OnTopOrLeftPropertyChanged));

        /// <summary>
        /// Topmost Property
        /// </summary>
        public static readonly DependencyProperty TopmostProperty =
            DependencyProperty.Register("Topmost", typeof(bool), typeof(ScreenWindow));

        /// <summary>
        /// Title Property
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(ScreenWindow));

        /// <summary>
        /// ResizeMode Property
        /// </summary>
        public static readonly DependencyProperty ResizeModeProperty =
            DependencyProperty.Register("ResizeMode", typeof(ResizeMode), typeof(ScreenWindow));

        /// <summary>
        /// SizeToContent Property
        /// </summary>
        public static readonly DependencyProperty SizeToContentProperty =
            DependencyProperty.Register("SizeToContent", typeof(SizeToContent), typeof(ScreenWindow));

        /// <summary>
        /// WindowStartupLocation Property
        /// </summary>
        public static readonly DependencyProperty WindowStartupLocationProperty =
            DependencyProperty.Register("WindowStartupLocation", typeof(WindowStartupLocation), typeof(ScreenWindow));

        /// <summary>
        /// WindowState Property
        /// </summary>
        public static readonly DependencyProperty WindowStateProperty =
            DependencyProperty.Register("WindowState", typeof(WindowState), typeof(ScreenWindow));

        /// <summary>
        /// Nullable, null by default; FireActiveScreenChanged casts a set value to short for the
        /// event arguments.
        /// </summary>
        public static readonly DependencyProperty ScreenIDProperty =
            DependencyProperty.Register("ScreenID", typeof(UInt16?),
                                        typeof(ScreenWindow),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// True by default. ShowPopupWindow sets it to false, so a screen shown as a popup is never
        /// treated as cached. It decides whether BeforeClosing is raised, whether the screen
        /// manager hears about closing, whether the screen's own proxies are deactivated, and
        /// whether InvokeClose does anything besides recursing.
        /// </summary>
        public static readonly DependencyProperty IsCacheableProperty =
            DependencyProperty.Register("IsCacheable", typeof(bool), typeof(ScreenWindow), new UIPropertyMetadata(true));

        #endregion

        /// <summary>
        /// Static and shared by every instance. It is keyed by the concrete screen type and filled
        /// on demand in GetBindingValue from that type's CreateInstanceData, then queried with an
        /// instance name and alias name, so instances of one type share one lookup.
        /// </summary>
        private static readonly Dictionary<Type, AliasLookup> FormAliasLookUeCF = new Dictionary<Type, AliasLookup>();

        /// <summary>
        /// Resolved on first use in GetPropertyBinderFactory, not at construction.
        /// </summary>
        private readonly ILazy<IPropertyBinderFactory> propertyBinderFactory;
        /// <summary>
        /// Global reference service; GetBoundDataItem resolves a tag name to an ITagActions object
        /// through it.
        /// </summary>
        private readonly ILazy<Core.Api.GlobalReference.IGlobalReferenceService> tagSourceManager;
        /// <summary>
        /// Supplies the language set time and current language that DoTranslateHandling compares
        /// against timeOfLanguageApplied.
        /// </summary>
        private readonly IMultiLanguageServiceCF multiLanguageServiceCF;
        private readonly FontHelperCF fontHelperCF;
        /// <summary>
        /// UTC ticks at construction; Age and Created read it.
        /// </summary>
        private readonly long created;

        /// <summary>
        /// Created on the first read of Styler when no helper was assigned.
        /// </summary>
        private StyleHelper styleHelper;
        /// <summary>
        /// Filled by the ScreenManager getter. It stays null until a lookup succeeds.
        /// </summary>
        private IScreenManager screenManager;
        /// <summary>
        /// Set once by the AdapterService getter and reused afterwards.
        /// </summary>
        private IAdapterService adapterService;
        /// <summary>
        /// A separate instance created from TemplateScreen.Name in DoTemplateHandling. Its canvas
        /// is taken over, and activation, proxies, language, instance name and cached open/close
        /// are forwarded to it.
        /// </summary>
        private ScreenWindow templateWindow;
        private string instanceName = String.Empty;

        /// <summary>
        /// Event that occur before the window is close
        /// </summary>
        private CancelEventHandler cancelEventHandler;

        /// <summary>
        /// Raised only through FireBeforeClosing, which skips it for cacheable screens.
        /// </summary>
        private CancelEventHandler beforeClosingEventHandler;

        /// <summary>
        /// Event that occur when the window is show
        /// </summary>
        private EventHandler onOpenedEventHandler;

        /// <summary>
        /// Backing field for proxyCookie. It is not the element Name.
        /// </summary>
        private string name;

        /// <summary>
        /// UTC ticks when the screen was last marked activated. NotifyShown resets it to 0, and 0
        /// means the current activation has already been reported.
        /// </summary>
        private long ticksActivated;

        /// <summary>
        /// UTC ticks taken in NotifyShown; the activation time is this minus ticksActivated.
        /// </summary>
        private long ticksShown;

        /// <summary>
        /// Makes the Loaded handler run once per opening. InvokeClose clears it after a cached
        /// close that was not cancelled, so the next Loaded binds aliases again.
        /// </summary>
        private bool hasBeenOpened;

        /// <summary>
        /// Set when Loaded ran and cleared in OnCanvasLoaded, which then calls InvokeOpen exactly
        /// once for that opening.
        /// </summary>
        private bool isOpenPending;

        /// <summary>
        /// Once set, DisconnectProxies returns at once; nothing in this class clears it, so the
        /// disconnect runs at most once per instance.
        /// </summary>
        private bool proxiesDisconnected;

        /// <summary>
        /// True after ActivateProxies or ActivateProxiesIfClientDisconnected, false after
        /// deactivate or disconnect; IScreen.IsCachedDeactivated reads it.
        /// </summary>
        private bool isActivated;

        /// <summary>
        /// Default value means no language has been applied yet; DoTranslateHandling treats that
        /// case specially.
        /// </summary>
        private DateTime timeOfLanguageApplied;

        /// <summary>
        /// Null whenever the default style is meant; see StyleName.
        /// </summary>
        private string style;
        private EventHandler closedEventHandler;
        /// <summary>
        /// Set by SetInTemplateWindow. While true, OnScreenClosing does not call
        /// ScreenManager.ClosingScreen.
        /// </summary>
        private bool nullClosingHandler;
        /// <summary>
        /// True while CloseInternal raises Closing and closes the popup, so the popup's Closing and
        /// Closed handlers do not re-raise this screen's events.
        /// </summary>
        private bool processingCloseEvents;
        /// <summary>
        /// Tells DisconnectProxies whether proxy recording is still open and has to be ended first.
        /// </summary>
        private bool isCanvasLoaded;
        private bool shown;
        /// <summary>
        /// Raised only by IncreaseUsage. Any value above zero means the screen is in the stack, and
        /// exactly 1 makes OnCanvasLoaded reactivate proxies.
        /// </summary>
        private int usageCount;
        /// <summary>
        /// The popup currently showing this screen, or null. OnPopupWindowClosed clears it.
        /// </summary>
        private ScreenPopupWindow popupWindow;
        /// <summary>
        /// Backing delegate shared by the private Shown event and IScreen.Shown.
        /// </summary>
        EventHandler<ActiveScreenChangedEventArgs> shownEvent;

        static ScreenWindow()
        {
            // Makes the theme style keyed by ScreenWindow apply to this control.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScreenWindow), new FrameworkPropertyMetadata(typeof(ScreenWindow)));
            // Width and height changes are copied into ScreenSize, whose callback writes Width and
            // Height back. The round trip stops because a dependency property reports no change
            // when set to its current value.
            WidthProperty.OverrideMetadata(typeof(ScreenWindow), new FrameworkPropertyMetadata(OnPropertyChanged));
            HeightProperty.OverrideMetadata(typeof(ScreenWindow), new FrameworkPropertyMetadata(OnPropertyChanged));
            // Screens default to a white background. A screen whose background is cleared to null
            // or transparent takes one from its template in DoTemplateHandling.
            BackgroundProperty.OverrideMetadata(typeof(ScreenWindow), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        }

        /// <summary>
        /// Passes a null service provider, so AdapterService falls back to a new
        /// ElementAdapterService and IServiceProvider.GetService cannot be used.
        /// </summary>
        public ScreenWindow()
            : this(null)
        {
        }

        /// <summary>
        /// Pulls the binder factory, global reference service and language service from
        /// ServiceContainerCF; the first two stay lazy.
        /// </summary>
        public ScreenWindow(IServiceProvider serviceProvider)
            : this(
                ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>(),
                serviceProvider,
                ServiceContainerCF.GetServiceLazy<Core.Api.GlobalReference.IGlobalReferenceService>(),
                ServiceContainerCF.GetService<IMultiLanguageServiceCF>())
        {
        }

        /// <summary>
        /// Takes all dependencies explicitly; the other constructors chain into this one.
        /// </summary>
        public ScreenWindow(
            ILazy<IPropertyBinderFactory> propertyBinderFactory,
            IServiceProvider serviceProvider,
            ILazy<Core.Api.GlobalReference.IGlobalReferenceService> globalReferenceService,
            IMultiLanguageServiceCF multiLanguageServiceCF)
        {
            this.propertyBinderFactory = propertyBinderFactory;
            tagSourceManager = globalReferenceService;
            this.multiLanguageServiceCF = multiLanguageServiceCF;
            // The font helper shares the same language service, so GetCurrentLanguage and
            // FontTemplatesEnabled follow the language this screen translates with.
            fontHelperCF = new FontHelperCF(this.multiLanguageServiceCF);
            ServiceProvider = serviceProvider;
            screenManager = null;
            // Both timestamps start at construction, so a screen shown without a prior
            // MarkActivated still reports an activation time measured from creation.
            created = DateTime.UtcNow.Ticks;
            ticksActivated = DateTime.UtcNow.Ticks;
            isOpenPending = false;
            isCanvasLoaded = false;
            // Value inheritance and resource lookup skip the parent elements and go straight to
            // the application.
            InheritanceBehavior = InheritanceBehavior.SkipToAppNow;

            // Reading proxyCookie here creates the cookie, and recording opens under it. Recording
            // ends in OnCanvasLoaded, or in DisconnectProxies if the canvas never loaded.
            DataItemProxyFactory.Instance.StartRecordProxies(proxyCookie);

            // Loaded may be raised more than once; OnScreenWindowLoaded guards with hasBeenOpened.
            Loaded += OnScreenWindowLoaded;
            // This goes through the custom Closing accessor into cancelEventHandler, so
            // OnScreenClosing is the first handler run by OnClosing and by OnPopupWindowClosing.
            Closing += OnScreenClosing;
        }

        /// <summary>
        /// Event that occur before the window is close
        /// </summary>
        public event CancelEventHandler Closing
        {
            add => cancelEventHandler += value;
            remove => cancelEventHandler -= value;
        }
        /// <summary>
        /// Event that occur when the window is closed
        /// </summary>
        public event EventHandler Closed
        {
            add => closedEventHandler += value;
            remove => closedEventHandler -= value;
        }

        /// <summary>
        /// Event that occur when window is shown (after binding and applying styles)
        /// </summary>
        public event EventHandler Opened
        {
            add => onOpenedEventHandler += value;
            remove => onOpenedEventHandler -= value;
        }

        /// <summary>
        /// Virtual so derived screens can override the accessors. The IScreenWindow event forwards
        /// here.
        /// </summary>
        public virtual event CancelEventHandler BeforeClosing
        {
            add => beforeClosingEventHandler += value;
            remove => beforeClosingEventHandler -= value;
        }

        /// <summary>
        /// Private, but another ScreenWindow can still attach, which OnInitialized does on its
        /// template instance. It shares shownEvent with IScreen.Shown.
        /// </summary>
        private event EventHandler<ActiveScreenChangedEventArgs> Shown
        {
            add => shownEvent += value;
            remove => shownEvent -= value;
        }

        /// <summary>
        /// Gets or sets the value of Top
        /// </summary>
        public int Top
        {
            // Setting Top or Left runs OnTopOrLeftPropertyChanged, which rebuilds ScreenPosition
            // from both values.
            get => (int)GetValue(TopProperty);
            set => SetValue(TopProperty, value);
        }

        /// <summary>
        /// Gets or sets the value of Left
        /// </summary>
        public int Left
        {
            get => (int)GetValue(LeftProperty);
            set => SetValue(LeftProperty, value);
        }

        /// <summary>
        /// Gets or sets the value of Topmost
        /// </summary>
        public bool Topmost
        {
            get => (bool)GetValue(TopmostProperty);
            set => SetValue(TopmostProperty, value);
        }

        /// <summary>
        /// Gets or sets the value of Title
        /// </summary>
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// Gets or sets the value of ResizeMode
        /// </summary>
        public ResizeMode ResizeMode
        {
            get => (ResizeMode)GetValue(ResizeModeProperty);
            set => SetValue(ResizeModeProperty, value);
        }

        /// <summary>
        /// Gets or sets the value of SizeToContent
        /// </summary>
        public SizeToContent SizeToContent
        {
            get => (SizeToContent)GetValue(SizeToContentProperty);
            set => SetValue(SizeToContentProperty, value);
        }

        /// <summary>
        /// Gets or sets the value of WindowStartupLocation
        /// </summary>
        public WindowStartupLocation WindowStartupLocation
        {
            get => (WindowStartupLocation)GetValue(WindowStartupLocationProperty);
            set => SetValue(WindowStartupLocationProperty, value);
        }

        /// <summary>
        /// Gets or sets the value of WindowState
        /// </summary>
        public WindowState WindowState
        {
            get => (WindowState)GetValue(WindowStateProperty);
            set => SetValue(WindowStateProperty, value);
        }

        /// <summary>
        /// Gets or sets the value of ServiceProvider
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// Asks the adapter service for an adapter on each read; any reuse of adapter instances is
        /// left to that service.
        /// </summary>
        [Browsable(false)]
        public virtual ScreenWindowAdapter Adapter => AdapterService.CreateAdapter<ScreenWindowAdapter>(this);

        /// <summary>
        /// Gets the screen manager
        /// </summary>
        /// <value>The IScreenManager of the screen</value>
        private IScreenManager ScreenManager
        {
            // Looks the manager up on each read until a lookup returns a non-null value; callers
            // below handle a null manager in most places.
            get
            {
                if (screenManager == null)
                {
                    screenManager = ServiceContainerCF.GetServiceSafe<IScreenManager>();
                }

                return screenManager;
            }
        }

        /// <summary>
        /// Gets or sets the border style of the screen
        /// </summary>
        [Browsable(false)]
        public ScreenBorderStyle BorderStyle { get; set; }

        /// <summary>
        /// Gets or sets the windows security groups.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [TypeConverter("Peldevio.ApplicationFramework.Tools.Security.SecurityGroupsConverter, Tools, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public virtual SecurityGroups SecurityGroups
        {
            // Stored as an attached value through SecurityProperties, not in a field of this
            // class.
            get => SecurityProperties.GetSecurityGroupsRequired(this);
            set => SecurityProperties.SetSecurityGroupsRequired(this, value);
        }

        /// <summary>
        /// Gets or sets the value of ModalScreen
        /// </summary>
        [Browsable(false)]
        [KeyPanelIsSupported(KeyPanelIsSupported = false, ValueWhenNotSupported = true)]
        public bool ModalScreen
        {
            // Only read when the screen is shown as a popup, where true opens the popup with
            // ShowDialog.
            get => (bool)GetValue(ModalScreenProperty);
            set => SetValue(ModalScreenProperty, value);
        }

        /// <summary>
        /// Gets or sets the value of screen size
        /// </summary>
        [Browsable(false)]
        public System.Drawing.Size ScreenSize
        {
            // Setting it writes Width and Height through OnScreenSizeChanged.
            get => (System.Drawing.Size)GetValue(ScreenSizeProperty);
            set => SetValue(ScreenSizeProperty, value);
        }

        /// <summary>
        /// Gets or sets the value of ScreenPosition
        /// </summary>
        [Browsable(false)]
        public System.Drawing.Point ScreenPosition
        {
            // Setting it writes Top and Left through OnScreenPositionChanged.
            get => (System.Drawing.Point)GetValue(ScreenPositionProperty);
            set => SetValue(ScreenPositionProperty, value);
        }

        /// <summary>
        /// Gets or sets the value of ScreenTitle
        /// </summary>
        [DisplayName("Property_ScreenTitle")]
        [Bindable(false)]
        public string ScreenTitle
        {
            get => (string)GetValue(ScreenTitleProperty);
            set => SetValue(ScreenTitleProperty, value);
        }

        /// <summary>
        /// gets or sets the value of the screen ID
        /// </summary>
        [DisplayName("Property_ScreenID")]
        [Bindable(true)]
        public UInt16? ScreenID
        {
            get => (UInt16?)GetValue(ScreenIDProperty);
            set => SetValue(ScreenIDProperty, value);
        }

        /// <summary>
        /// TemplateScreen Property
        /// </summary>
        [Browsable(false)]
        public ITemplateScreen TemplateScreen
        {
            get => (ITemplateScreen)GetValue(TemplateScreenProperty);
            set => SetValue(TemplateScreenProperty, value);
        }

        [Browsable(false)]
        public bool PopupScreen
        {
            get => (bool)GetValue(PopupScreenProperty);
            set => SetValue(PopupScreenProperty, value);
        }

        /// <summary>
        /// Gets or sets the name of the StyleName
        /// </summary>
        [Browsable(false)]
        public virtual string StyleName
        {
            get
            {
                // Null or empty storage is reported as DefaultName.
                if (string.IsNullOrEmpty(style))
                {
                    return DefaultName;
                }
                else
                {
                    return style;
                }
            }

            // For example, "Blue" is stored as is, while "Default" or "" store null and read back
            // as "Default".
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (value != DefaultName)
                    {
                        style = value;
                        return;
                    }
                }

                style = null;
            }
        }


        /// <summary>
        /// Gets or sets the font family.
        /// This is overridden to hide it from the Style Manager.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new FontFamily FontFamily
        {
            // Forwards to the base property unchanged.
            get => base.FontFamily;
            set => base.FontFamily = value;
        }

        /// <summary>
        /// Gets the names of the styles available for the popup window.
        /// </summary>
        [Browsable(false)]
        public virtual string[] StyleNames => StyleHelper.GetStylesFromResource(typeof(ScreenPopupWindow));

        /// <summary>
        /// Gets or sets a value indicating whether this screen is cacheable.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is cacheable; otherwise, <c>false</c>.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool IsCacheable
        {
            get => (bool)GetValue(IsCacheableProperty);
            set => SetValue(IsCacheableProperty, value);
        }

        /// <summary>
        /// With a service provider, the provider's IElementAdapterService is cast and cached.
        /// Without one, a new ElementAdapterService is created and cached.
        /// </summary>
        protected IAdapterService AdapterService
        {
            get
            {
                if (adapterService == null)
                {
                    if (ServiceProvider != null)
                    {
                        adapterService = (IElementAdapterService)ServiceProvider.GetService(typeof(IElementAdapterService));
                    }
                    else
                    {
                        adapterService = new ElementAdapterService();
                    }
                }

                return adapterService;
            }
        }

        /// <summary>
        /// Canvas content is reported as exactly one visual child, and GetVisualChild returns it
        /// when the base control has no visual children of its own.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                if (Content != null)
                {
                    if (typeof(Canvas).IsAssignableFrom(Content.GetType()))
                    {
                        return 1;
                    }
                }

                return base.VisualChildrenCount;
            }
        }

        /// <summary>
        /// Content must be null or a Canvas, because any other content makes the final cast throw.
        /// When Content is null, the screen is the active one and the program is not in design
        /// mode, the canvas is searched for in the main screen's visual tree; otherwise null is
        /// returned.
        /// </summary>
        protected virtual Canvas Canvas
        {
            get
            {
                if (Content == null)
                {
                    if (!PeldevioDesignerProperties.IsInDesignMode)
                    {
                        // Uses GetService, not GetServiceSafe, so the screen manager must be
                        // registered whenever this branch runs.
                        var activeScreenManager = ServiceContainerCF.GetService<IScreenManager>();
                        if (activeScreenManager.ActiveScreen == this)
                        {
                            return ElementHelper.FindVisual<Canvas>((DependencyObject)activeScreenManager.MainScreen);
                        }
                    }
                }

                return (Canvas)Content;
            }
        }

        protected ScreenWindow TemplateWindow => templateWindow;

        /// <summary>
        /// Falls back to the type name when no element name is set, for example a screen class
        /// Screen1 without x:Name reports "Screen1". Popup titles, IScreen.Name and the shown event
        /// arguments use it.
        /// </summary>
        protected new string Name
        {
            get => string.IsNullOrEmpty(base.Name) ? this.GetType().Name : base.Name;
            set => base.Name = value;
        }

        /// <summary>
        /// Made on first read as the type name, an underscore and a new GUID, for example
        /// "Screen1_" plus a fresh GUID, and then kept. The same text identifies this screen's
        /// proxies to DataItemProxyFactory throughout its life.
        /// </summary>
        private string proxyCookie
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                {
                    name = this.GetType().Name + "_" + Guid.NewGuid();
                }

                return name;
            }
        }

        private bool isShown
        {
            get => shown;
            set => shown = value;
        }

        /// <summary>
        /// Becomes true after the first IncreaseUsage call and never returns to false.
        /// </summary>
        private bool isScreenInStack => usageCount > 0;

        /// <summary>
        /// Gets or sets the style helper.
        /// </summary>
        /// <value>The style helper.</value>
        internal StyleHelper Styler
        {
            // Creates a StyleHelper on first read unless one was assigned.
            get => styleHelper ?? (styleHelper = new StyleHelper());
            set => styleHelper = value;
        }

        #region IScreen members
        Peldevio.ApplicationFramework.Interfaces.SecurityGroups IScreen.SecurityGroups
        {
            get => SecurityGroups;
            set => SecurityGroups = value;
        }

        string IInstantiatable.InstanceName
        {
            get => InstanceName;
            set => InstanceName = value;
        }

        System.Drawing.Point IScreen.ScreenPosition
        {
            get => ScreenPosition;
            set => ScreenPosition = value;
        }

        bool IScreen.IsEnabled { get => this.IsEnabled; set => this.IsEnabled = value; }

        bool IScreen.PopupScreen
        {
            get => PopupScreen;
            set => PopupScreen = value;
        }

        bool IScreen.ModalScreen
        {
            get => ModalScreen;
            set => ModalScreen = value;
        }

        System.Drawing.Size IScreen.ScreenSize
        {
            get => ScreenSize;
            set => ScreenSize = value;
        }

        string IScreen.ScreenTitle
        {
            get => ScreenTitle;
            set => ScreenTitle = value;
        }

        string IScreen.Name => Name;

        ScreenBorderStyle IScreen.BorderStyle
        {
            get => BorderStyle;
            set => BorderStyle = value;
        }

        ITemplateScreen IScreen.TemplateScreen { get => TemplateScreen; set => TemplateScreen = value; }

        string IScreen.StyleName
        {
            get => StyleName;
            set => StyleName = value;
        }

        IScreenAdapter IScreen.Adapter => Adapter;
        IScreenAdapter IScreenWindow.ScreenAdapter => Adapter;

        string IScreen.ProxyCookie => proxyCookie;

        /// <summary>
        /// In the cache but with proxies not active, for example after DeactivateProxies or
        /// DisconnectProxies.
        /// </summary>
        bool IScreen.IsCachedDeactivated => isScreenInStack && !isActivated;

        bool IScreen.IsInCache => isScreenInStack;

        event EventHandler<ActiveScreenChangedEventArgs> IScreen.Shown
        {
            add => shownEvent += value;
            remove => shownEvent -= value;
        }

        void IScreen.UpdateScreenSize(System.Drawing.Size size) { }

        void IScreen.InitializeSecurity() => InitializeSecurity();

        /// <summary>
        /// Navigation closes use the queued Close, which asks the screen manager to close the
        /// active screen. IScreen.Close runs the close sequence immediately with a full proxy
        /// disconnect, while CloseOnMemoryBoundaryReached only removes the proxy cookie.
        /// </summary>
        void IScreen.CloseNavigation() => Close();

        void IScreen.Close() => CloseScreen(true);

        void IScreen.CloseOnMemoryBoundaryReached() => CloseScreen(false);

        void IScreen.Hide() => Hide();

        void IScreen.Show() => Show();

        void IScreen.Show(System.Drawing.Point point) => Show(point);

        void IScreen.Show(int left, int top) => Show(left, top);

        void IScreen.ForwardScreen() => ForwardScreen();

        void IScreen.BackScreen() => BackScreen();

        string IScreen.GetText() => GetText();

        void IScreen.StartScreen() => StartScreen();

        /// <summary>
        /// Runs the derived BindAliases through the BindAliasHandleErrors helper.
        /// </summary>
        void IScreen.BindAliases() => this.BindAliasHandleErrors(BindAliases);

        void IScreen.DisconnectProxies() => DisconnectProxies(true);

        void IScreen.DeactivateProxies() => DeactivateProxies();

        void IScreen.ActivateProxies() => ActivateProxies();

        void IScreen.InvokeCloseHandlers() { }
        #endregion
        #region IScreenWindow members

        Brush IScreenWindow.Background { get => Background; set => Background = value; }

        Canvas IScreenWindow.Canvas => Canvas;

        WindowState IScreenWindow.WindowState
        {
            get => WindowState;
            set => WindowState = value;
        }

        event CancelEventHandler IScreenWindow.BeforeClosing
        {
            add => BeforeClosing += value;
            remove => BeforeClosing -= value;
        }

        event EventHandler IScreenWindow.Closed
        {
            add => Closed += value;
            remove => Closed -= value;
        }

        event KeyEventHandler IScreenWindow.KeyUp
        {
            add => KeyUp += value;
            remove => KeyUp -= value;
        }

        void IScreenWindow.NavigatedClose() => Close();
        #endregion
        #region ISupportMultiLanguage members
        void ISupportMultiLanguage.ApplyLanguage() => ApplyLanguage();
        #endregion

        /// <summary>
        /// Forwards to ServiceProvider, which must be set; the parameterless constructor leaves it
        /// null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType) => ServiceProvider.GetService(serviceType);

        #region overrid Function

        /// <summary>
        /// Security is set after the template is applied; InitializeSecurity returns early while
        /// there is no canvas.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            InitializeSecurity();
        }

        #endregion

        #region public function

        /// <summary>
        /// Displays this instance.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual void Show()
        {
            // The momentary service is told about the screen switch immediately; the show itself
            // runs later on the dispatcher.
            MomentaryEventsStarting();
            InvokeAsynchronousScreenWindowMethod(ShowScreenWindow);
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close() => InvokeAsynchronousScreenWindowMethod(CloseScreenWindow);

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public virtual void StartScreen() => InvokeAsynchronousScreenWindowMethod(StartScreenWindow);

        /// <summary>
        /// Forwards this instance.
        /// </summary>
        public virtual void ForwardScreen()
        {
            // Notifies the momentary service before queuing, the same as Show.
            MomentaryEventsStarting();
            InvokeAsynchronousScreenWindowMethod(ForwardScreenWindow);
        }

        /// <summary>
        /// Backscreens this instance.
        /// </summary>
        public virtual void BackScreen()
        {
            MomentaryEventsStarting();
            InvokeAsynchronousScreenWindowMethod(BackScreenWindow);
        }

        /// <summary>
        /// Refreshes the bindings of the element and all its children.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void RefreshBindings(DependencyObject dependencyObject)
        {
            // Gets a binder for the given object from the factory and casts it to
            // IPropertyBinderWpf. UpdateBindings is then run on that object and every descendant.
            var binder = (IPropertyBinderWpf)GetPropertyBinderFactory().GetPropertyBinder(dependencyObject);
            ElementHelper.PerformActionRecursively(dependencyObject, binder.UpdateBindings);
        }

        /// <summary>
        /// Forces Topmost to false after markup has set its values, so a Topmost given during
        /// initialization does not survive EndInit.
        /// </summary>
        public override void EndInit()
        {
            Topmost = false;

            base.EndInit();
        }

        /// <summary>
        /// Identifies the screen by its type and instance name in the jump log.
        /// </summary>
        public void LogClose(string objectName, string eventName, string action, string description)
        {
            var screenStackInfo = new ScreenStackInfo(this.GetType(), InstanceName);
            ScreenManager.LogScreenJumpAction(screenStackInfo, objectName, eventName, action, description);
        }

        #endregion

        #region protected function

        /// <summary>
        /// Gets the current language.
        /// </summary>
        /// <returns> ILanguageInfo</returns>
        protected ILanguageInfo GetCurrentLanguage()
        {
            return fontHelperCF.GetCurrentLanguage();
        }

        /// <summary>
        /// Fonts the templates enabled.
        /// </summary>
        /// <returns>bool value indicating if the font template exists</returns>
        protected bool FontTemplatesEnabled()
        {
            return fontHelperCF.FontTemplatesEnabled();
        }

        /// <summary>
        /// The first call resolves the lazy factory.
        /// </summary>
        protected IPropertyBinderFactory GetPropertyBinderFactory()
        {
            return propertyBinderFactory.Value;
        }

        /// <summary>
        /// handle event that occur before the window is closed
        /// </summary>
        /// <param name="e"></param>
        protected void FireBeforeClosing( CancelEventArgs e )
        {
            // Raised only when subscribers exist and the screen is not cacheable, so cacheable
            // screens never raise BeforeClosing.
            if (beforeClosingEventHandler != null)
            {
                if (!IsCacheable)
                {
                    beforeClosingEventHandler( this, e );
                }
            }
        }

        /// <summary>
        /// Order matters: the title is set, the canvas Loaded hook is attached, the template canvas
        /// is merged, the template's Shown event is subscribed, and only then does the base raise
        /// Initialized.
        /// </summary>
        protected override void OnInitialized( EventArgs e )
        {
            // A popup without its own ScreenTitle takes the element name or, failing that, the
            // type name.
            if (this.PopupScreen && string.IsNullOrEmpty( ScreenTitle ))
            {
                Title = this.Name;
            }
            else
            {
                Title = ScreenTitle;
            }

            // At this point Content may still be null, in which case Canvas may look for the main
            // screen's canvas or return null.
            if (Canvas != null)
            {
                Canvas.Loaded += OnCanvasLoaded;
            }

            DoTemplateHandling();

            if (templateWindow != null)
            {
                // The template instance's Shown ends in this screen's NotifyShown, so an outer
                // screen reports being shown when its template does.
                templateWindow.Shown += ActiveScreenChanged;
                // The template instance follows this screen's caching, which decides how it
                // deactivates proxies and handles cached close.
                templateWindow.IsCacheable = IsCacheable;
            }

            base.OnInitialized( e );
        }

        /// <summary>
        /// Show this instance of the screen.
        /// </summary>
        /// <param name="point">The position of the screen.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        protected virtual void Show(System.Drawing.Point point)
        {
            // Setting ScreenPosition updates Top and Left through its callback before the show is
            // queued.
            this.ScreenPosition = point;
            this.Show();
        }

        /// <summary>
        /// Show this instance of the screen.
        /// </summary>
        /// <param name="left">The left position.</param>
        /// <param name="top">The top position.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        protected virtual void Show(int left, int top)
        {
            this.ScreenPosition = new System.Drawing.Point(left, top);
            this.Show();
        }

        /// <summary>
        /// Initializes the security on all bound visual elements on the screen.
        /// </summary>
        protected virtual void InitializeSecurity()
        {
            // Returns without changes when no security service is registered or there is no
            // canvas.
            var securityService = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();

            if (securityService == null || Canvas == null)
            {
                return;
            }

            securityService.UpdateVisibility(Canvas);

        }

        /// <summary>
        /// Proxies are disconnected before the template instance is closed and before Closed is
        /// raised, so Closed handlers see a screen whose bindings are already removed.
        /// </summary>
        protected void OnClosed(bool disconnectProxies)
        {
            DisconnectProxies(disconnectProxies);

            if (templateWindow != null)
            {
                // Marks the template instance so its closing does not notify the screen manager,
                // then closes it with a full proxy disconnect.
                templateWindow.SetInTemplateWindow(true);
            }

            FireClosedEvent();

            isShown = false;
        }

        protected void FireWindowLoaded()
        {
            // Queued, so Opened subscribers run after the current dispatcher work finishes.
            PeldevioApplication.InvokeAsynchronous(FireOnOpenedEvent);
        }

        /// <summary>
        /// Returns Content for index 0 only when this control reports one child that the base does
        /// not have; every other case goes to the base.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            if (index == 0)
            {
                if (VisualChildrenCount == 1)
                {
                    if (base.VisualChildrenCount == 0)
                    {
                        return Content as Visual;
                    }
                }
            }

            return base.GetVisualChild(index);
        }

        /// <summary>
        /// The template instance is translated first, and then the time is recorded;
        /// DoTranslateHandling compares the time against the service's language set time.
        /// </summary>
        protected virtual void ApplyLanguage()
        {
            if (templateWindow != null)
            {
                templateWindow.ApplyLanguage();
            }

            timeOfLanguageApplied = DateTime.UtcNow;
        }

        protected virtual string GetText()
        {
            // Falls back to the type name when Title is null or empty.
            return string.IsNullOrEmpty(Title) ? this.GetType().Name : Title;
        }
        #endregion

        #region private static function

        /// <summary>
        /// Invokes a method on a ScreenWindow object in a ScreenWindow thread
        /// </summary>
        /// <param name="del">The delegate to invoke</param>
        private static void InvokeAsynchronousScreenWindowMethod(Action del)
        {
            // All public navigation entry points go through this, so their workers run on the
            // application dispatcher, not inside the caller.
            PeldevioApplication.InvokeAsynchronous(del);
        }

        /// <summary>
        /// Walks the template chain until one screen has a background that is neither null nor
        /// transparent. Each step calls GetTemplateWindow, which creates a new instance, and every
        /// instance created here is closed afterwards with SetInTemplateWindow(true). For example,
        /// called with template T (transparent) whose template U has blue: the result is blue, U is
        /// closed, and T is left to its caller. Returns null when no screen in the chain has a
        /// background.
        /// </summary>
        private static Brush GetPopupBackground(ScreenWindow screen)
        {
            Brush result = null;
            var parents = new List<ScreenWindow>();            
            while (screen != null && result == null)
            {
                if (!screen.Background.IsNullOrTransparent())
                {
                    result = screen.Background;
                }

                if (result == null)
                {
                    screen = screen.GetTemplateWindow();
                    if (screen != null)
                    {
                        parents.Add(screen);
                    }
                }
            }

            foreach (var parent in parents)
            {
                parent.SetInTemplateWindow(true);
            }

            return result;
        }

        /// <summary>
        /// Attached to the popup's PreviewMouseDown. A press on an element the user may not access
        /// is marked handled so it goes no further; user activity is reported either way.
        /// </summary>
        private static void OnGotMouseCapture( object sender, MouseButtonEventArgs e )
        {
            var securityCF = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
            if (securityCF == null)
            {
                return;
            }

            if (!securityCF.IsAccessGranted(e.Source))
            {
                e.Handled = true;
            }

            securityCF.UserActive();
        }

        /// <summary>
        /// Same rule for PreviewMouseUp on the popup.
        /// </summary>
        private static void OnLostMouseCapture( object sender, MouseButtonEventArgs e )
        {
            var securityCF = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
            if (securityCF == null)
            {
                return;
            }

            if (!securityCF.IsAccessGranted(e.Source))
            {
                e.Handled = true;
            }

            securityCF.UserActive();
        }

        /// <summary>
        /// Alt combinations arrive as Key.System with the real key in SystemKey. The key is
        /// converted to a Keys value, and the event is handled when the message filter consumes it.
        /// </summary>
        private static void OnScreenKeyDown(object sender, KeyEventArgs e)
        {
            var messageFilterService = ServiceContainerCF.GetServiceSafe<IMessageFilterService>();
            if (messageFilterService == null)
            {
                return;
            }

            Key key = e.Key == Key.System ? e.SystemKey : e.Key;

            if (messageFilterService.HandleKeyDown(KeyToKeysConverter.ConvertKeyToKeys(key)))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Mirrors OnScreenKeyDown for key release.
        /// </summary>
        private static void OnScreenKeyUp(object sender, KeyEventArgs e)
        {
            var messageFilterService = ServiceContainerCF.GetServiceSafe<IMessageFilterService>();
            if (messageFilterService == null)
            {
                return;
            }

            Key key = e.Key == Key.System ? e.SystemKey : e.Key;

            if (messageFilterService.HandleKeyUp(KeyToKeysConverter.ConvertKeyToKeys(key)))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Called when the width or height of the screen is modified.
        /// </summary>
        /// <param name="obj">The source of change.</param>
        /// <param name="eventArgs">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnPropertyChanged(object obj, DependencyPropertyChangedEventArgs eventArgs)
        {
            // Runs for Width and Height. An auto (NaN) dimension leaves ScreenSize alone, and
            // fractions are truncated, so 800.7 by 600 becomes 800 by 600.
            var canvasScreen = obj as ScreenWindow;
            if (canvasScreen == null)
            {
                return;
            }

            if (double.IsNaN(canvasScreen.Width) || double.IsNaN(canvasScreen.Height))
            {
                return;
            }

            canvasScreen.ScreenSize = new System.Drawing.Size((int)canvasScreen.Width, (int)canvasScreen.Height);
        }

        /// <summary>
        /// Called when the top or left position of the screen is modified.
        /// </summary>
        /// <param name="obj">The source of change.</param>
        /// <param name="eventArgs">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnTopOrLeftPropertyChanged(object obj, DependencyPropertyChangedEventArgs eventArgs)
        {
            var canvasScreen = obj as ScreenWindow;
            if (canvasScreen == null)
            {
                return;
            }

            if (double.IsNaN(canvasScreen.Left) || double.IsNaN(canvasScreen.Top))
            {
                return;
            }

            canvasScreen.ScreenPosition = new System.Drawing.Point(canvasScreen.Left, canvasScreen.Top);
        }

        /// <summary>
        /// Called when popup screen modified.
        /// </summary>
        /// <param name="source">The source of change.</param>
        /// <param name="eventArgs">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnPopupScreenChanged(DependencyObject source, DependencyPropertyChangedEventArgs eventArgs)
        {
            // A popup screen cannot be resized. Turning the flag off restores the default
            // ResizeMode of a WPF Window.
            var screen = source as ScreenWindow;
            if ((bool)eventArgs.NewValue)
            {
                screen.ResizeMode = ResizeMode.NoResize;
            }
            else
            {
                screen.ResizeMode = (ResizeMode)Window.ResizeModeProperty.DefaultMetadata.DefaultValue;
            }
        }

        /// <summary>
        /// Point(120, 40) gives Left 120 and Top 40. Each write runs OnTopOrLeftPropertyChanged,
        /// which rebuilds the same or an intermediate point.
        /// </summary>
        private static void OnScreenPositionChanged(DependencyObject source, DependencyPropertyChangedEventArgs eventArgs)
        {
            var screen = source as ScreenWindow;
            if (screen == null)
            {
                return;
            }

            var position = (System.Drawing.Point)eventArgs.NewValue;

            screen.Top = position.Y;
            screen.Left = position.X;
        }

        /// <summary>
        /// Size(1024, 768) sets Width 1024 and Height 768, which in turn set ScreenSize again
        /// through OnPropertyChanged.
        /// </summary>
        private static void OnScreenSizeChanged(DependencyObject source, DependencyPropertyChangedEventArgs eventArgs)
        {
            var screen = source as ScreenWindow;

            if (screen != null)
            {
                var size = (System.Drawing.Size)eventArgs.NewValue;

                screen.Width = size.Width;
                screen.Height = size.Height;
            }
        }

        /// <summary>
        /// Uses GetService, so the momentary service must be registered before any show, navigation
        /// or internal close.
        /// </summary>
        private static void MomentaryEventsStarting()
        {
            ServiceContainerCF.GetService<IMomentaryServiceWpf>().HandleSwitchingScreen();
        }
        #endregion

        /// <summary>
        /// Fires the active screen changed.
        /// </summary>
        private void FireActiveScreenChanged()
        {
            // Raised only when subscribers exist; the event carries the screen name, the
            // activation time in milliseconds and the ID as a short.
            if (shownEvent != null)
            {
                long activationTime = GetActivationTime();
                string shortName = Name;
                ushort? id = ScreenID;

                var eventArgs = new ActiveScreenChangedEventArgs(
                    shortName,
                    activationTime,
                    id.HasValue ? (short?)(short)id.GetValueOrDefault() : null);

                shownEvent( this, eventArgs );
            }
        }

        /// <summary>
        /// Gets the activation time is mSec.
        /// </summary>
        /// <returns></returns>
        private long GetActivationTime()
        {
            // Ticks are 100 ns, so 2,500,000 ticks between activation and display give 250 ms.
            // Convert.ToInt64 rounds fractional milliseconds.
            var timeSpan = new TimeSpan( ticksShown - ticksActivated );
            return Convert.ToInt64( timeSpan.TotalMilliseconds );
        }

        /// <summary>
        /// Restarts the activation clock on this screen and every template below it, so each level
        /// times its own show.
        /// </summary>
        internal void MarkActivated()
        {
            ticksActivated = DateTime.UtcNow.Ticks;
            if (templateWindow == null)
            {
                return;
            }

            templateWindow.MarkActivated();
        }

        /// <summary>
        /// The template instance reporting shown causes this screen to report as well.
        /// </summary>
        private void ActiveScreenChanged( object sender, ActiveScreenChangedEventArgs e )
        {
            NotifyShown();
        }

        /// <summary>
        /// Handles a popup closed by any means. Proxies have their cookie removed unless they were
        /// already disconnected. Closed is forwarded only when CloseInternal is not running, since
        /// OnClosed raises it in that case. The handlers are then detached and the popup reference
        /// is dropped.
        /// </summary>
        private void OnPopupWindowClosed( object sender, EventArgs e )
        {
            DisconnectProxies(false);

            if (!processingCloseEvents)
            {
                closedEventHandler?.Invoke( this, e );
            }

            DetachPopupEvents();

            isShown = false;
            popupWindow = null;
        }

        /// <summary>
        /// Forwards the popup's Closing to this screen's subscribers, which include
        /// OnScreenClosing, unless CloseInternal is already raising them.
        /// </summary>
        private void OnPopupWindowClosing( object sender, CancelEventArgs e )
        {
            if (!processingCloseEvents)
            {
                cancelEventHandler?.Invoke( this, e );
            }
        }

        /// <summary>
        /// Runs first among the Closing handlers. BeforeClosing is raised, and if nothing
        /// cancelled, hibernating children are told they are deactivated.
        /// </summary>
        private void OnScreenClosing( object sender, CancelEventArgs e )
        {
            FireBeforeClosing( e );
            if (!e.Cancel)
            {
                DeactivateHibernatingElements();
            }

            // A popup that is really closing disposes its content when the content is disposable.
            if (PopupScreen)
            {
                if (!e.Cancel)
                {
                    IDisposable disposable = Content as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }

            // The screen manager is told unless this is a template instance being closed or the
            // screen is cacheable. Popups notify only when not cancelled; other screens notify
            // even after a cancel.
            if (ScreenManager != null)
            {
                if (!nullClosingHandler)
                {
                    if ((!e.Cancel || !PopupScreen) && !IsCacheable)
                    {
                        ScreenManager.ClosingScreen(this);
                    }
                }
            }
        }

        /// <summary>
        /// Runs once per opening: aliases are bound, the screen manager's reference count for this
        /// screen goes up, and the open is left pending until the canvas loads.
        /// </summary>
        private void OnScreenWindowLoaded( object sender, RoutedEventArgs e )
        {
            if (hasBeenOpened)
            {
                return;
            }

            hasBeenOpened = true;

            ((IScreen)this).BindAliases();

            ScreenManager.IncreaseReferenceCounter(this);

            isOpenPending = true;

            ActivateHibernatingElements();
        }

        /// <summary>
        /// Notifies every logical child implementing IHibernation, at any depth found by
        /// FindLogicalChildren.
        /// </summary>
        private void DeactivateHibernatingElements()
        {
            foreach (IHibernation hibernation in ElementHelper.FindLogicalChildren<IHibernation>(this))
            {
                hibernation.OnDeactivated();
            }
        }

        /// <summary>
        /// Screens not yet in the stack skip activation.
        /// </summary>
        private void ActivateHibernatingElements()
        {
            if (!isScreenInStack)
            {
                return;
            }

            foreach (IHibernation hibernation in ElementHelper.FindLogicalChildren<IHibernation>(this))
            {
                hibernation.OnActivated();
            }
        }

        /// <summary>
        /// A screen reached by forward or back navigation skips the security check and stack push
        /// done in ShowScreenWindow.
        /// </summary>
        private void ShowNavigatedScreen()
        {
            if (Application.Current == null)
            {
                return;
            }

            ShowScreen();
        }

        /// <summary>
        /// Does nothing without a running application object.
        /// </summary>
        private void ShowScreenWindow()
        {
            if (Application.Current == null)
            {
                return;
            }

            if (ScreenManager != null)
            {
                // Showing the screen that is already active only closes every loaded popup screen.
                if (ScreenManager.ActiveScreen == this)
                {
                    foreach (IScreen popupScreen in ScreenManager.LoadedPopupScreens)
                    {
                        popupScreen.CloseNavigation();
                    }

                    return;
                }

                // A popup already shown is left alone. Other screens need a security service that
                // grants access, and the current active screen is pushed onto the stack before
                // this one is shown.
                if (PopupScreen)
                {
                    if (isShown)
                    {
                        return;
                    }
                }
                else
                {
                    var securityService = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
                    if (securityService == null)
                    {
                        return;
                    }

                    if (!securityService.IsAccessGranted(this))
                    {
                        return;
                    }

                    ScreenManager.PushActiveScreenToStack();
                }
            }

            // Reached directly when no screen manager is available, skipping security and stack
            // handling.
            ShowScreen();
        }

        /// <summary>
        /// Requires a screen manager; any popup showing this screen is closed afterwards.
        /// </summary>
        private void CloseScreenWindow()
        {
            ScreenManager.CloseActiveScreen(this);

            if (popupWindow != null)
            {
                popupWindow.Close();
            }
        }

        private void StartScreenWindow()
        {
            if (Application.Current == null)
            {
                return;
            }

            // Requires a running application and a screen manager; the manager decides which
            // screen starts.
            ScreenManager.StartScreen();
        }

        private void ForwardScreenWindow()
        {
            if (Application.Current == null)
            {
                return;
            }

            if (ScreenManager == null)
            {
                return;
            }

            // Only ScreenWindow instances can be navigated to; any other screen type ends the
            // navigation.
            var forwardScreen = ScreenManager.ForwardScreen as ScreenWindow;
            if (forwardScreen == null)
            {
                return;
            }

            forwardScreen.ShowNavigatedScreen();
        }

        private void BackScreenWindow()
        {
            if (Application.Current == null)
            {
                return;
            }

            if (ScreenManager == null)
            {
                return;
            }

            // Reads BackScreen again for as long as the result is this screen or one the user may
            // not access, and stops at the first suitable screen or at null. Without a security
            // service nothing is shown.
            var backScreen = ScreenManager.BackScreen as ScreenWindow;
            var securityService = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
            if (securityService == null)
            {
                return;
            }

            while (backScreen != null && (!securityService.IsAccessGranted(backScreen) || backScreen == this))
            {
                backScreen = ScreenManager.BackScreen as ScreenWindow;
            }

            if (backScreen == null)
            {
                return;
            }

            backScreen.ShowNavigatedScreen();
        }

        /// <summary>
        /// If the canvas never loaded, recording is still open and is ended first. A full
        /// disconnect then disconnects the proxies; otherwise only the cookie is removed. Bindings
        /// are cleared on this element and all children, and the work is never repeated.
        /// </summary>
        private void DisconnectProxies(bool disconnect = true)
        {
            if (proxiesDisconnected)
            {
                return;
            }

            if (!isCanvasLoaded)
            {
                DataItemProxyFactory.Instance.EndRecordProxies(proxyCookie);
            }

            if (disconnect)
            {
                DataItemProxyFactory.Instance.DisconnectProxies(proxyCookie);
            }
            else
            {
                DataItemProxyFactory.Instance.RemoveProxyCookie(proxyCookie);
            }

            RemoveBindings(this);

            proxiesDisconnected = true;
            isActivated = false;
        }

        /// <summary>
        /// Activates this screen's proxies and then the template chain's proxies.
        /// </summary>
        private void ActivateProxies()
        {
            DataItemProxyFactory.Instance.ActivateProxies(proxyCookie);

            if (templateWindow != null)
            {
                templateWindow.ActivateProxies();
            }

            isActivated = true;
        }

        /// <summary>
        /// Same recursion as ActivateProxies, but the factory is asked to activate only where its
        /// client was disconnected.
        /// </summary>
        private void ActivateProxiesIfClientDisconnected()
        {
            DataItemProxyFactory.Instance.ActivateProxiesIfClientDisconnected(proxyCookie);

            if (templateWindow != null)
            {
                templateWindow.ActivateProxiesIfClientDisconnected();
            }

            isActivated = true;
        }

        /// <summary>
        /// Only cacheable screens deactivate their own proxies, but the template chain is always
        /// asked, and the screen is marked not activated either way.
        /// </summary>
        private void DeactivateProxies()
        {
            if (IsCacheable)
            {
                DataItemProxyFactory.Instance.DeactivateProxies(proxyCookie);
            }

            if (templateWindow != null)
            {
                templateWindow.DeactivateProxies();
            }

            isActivated = false;
        }

        /// <summary>
        /// Raises Closing with fresh arguments, OnScreenClosing first, and returns true when any
        /// handler cancelled.
        /// </summary>
        private bool OnClosing()
        {
            var canceleventArgs = new CancelEventArgs();

            if (cancelEventHandler != null)
            {
                cancelEventHandler( this, canceleventArgs );
            }

            return canceleventArgs.Cancel;
        }

        private void FireClosedEvent()
        {
            if (closedEventHandler != null)
            {
                closedEventHandler( this, EventArgs.Empty );
            }
        }

        private void FireOnOpenedEvent()
        {
            if (onOpenedEventHandler != null)
            {
                onOpenedEventHandler( this, EventArgs.Empty );
            }
        }

        /// <summary>
        /// Each element implementing IFireEvents has FireEvents switched off before its bindings
        /// are cleared; this runs on the element and every descendant.
        /// </summary>
        private void RemoveBindings( DependencyObject element )
        {
            DependencyObject dependencyObject = element;
            ElementHelper.PerformActionRecursively( dependencyObject, delegate ( DependencyObject child )
            {
                var fireEventsChild = child as IFireEvents;
                if (fireEventsChild != null)
                {
                    fireEventsChild.FireEvents = false;
                }

                BindingOperations.ClearAllBindings( child );
            } );
        }

        /// <summary>
        /// Closes a template instance with a full proxy disconnect, after marking it so its closing
        /// does not reach the screen manager.
        /// </summary>
        private void SetInTemplateWindow( bool isInTemplateWindow )
        {
            nullClosingHandler = isInTemplateWindow;
            CloseScreen( true );
        }

        /// <summary>
        /// Tells the momentary service first, then runs the close sequence on the calling thread.
        /// </summary>
        private void CloseScreen( bool disconnectProxies = true )
        {
            MomentaryEventsStarting();
            CloseInternal( disconnectProxies );
        }

        /// <summary>
        /// Key and mouse filtering plus the delay input hook are set up on the popup;
        /// DetachPopupEvents must remove the same set.
        /// </summary>
        private void AttachPopupEvents( ScreenPopupWindow popupWindow )
        {
            popupWindow.PreviewKeyDown += OnScreenKeyDown;
            popupWindow.PreviewKeyUp += OnScreenKeyUp;
            popupWindow.PreviewMouseDown += OnGotMouseCapture;
            popupWindow.PreviewMouseUp += OnLostMouseCapture;

            var dialogService = ServiceContainerCF.GetService<IDelayInputService>();
            dialogService.HookupPopup(popupWindow);

            popupWindow.Closed += OnPopupWindowClosed;
            popupWindow.Closing += OnPopupWindowClosing;
        }

        /// <summary>
        /// Does nothing when no popup exists.
        /// </summary>
        private void DetachPopupEvents()
        {
            if (popupWindow != null)
            {
                popupWindow.PreviewKeyDown -= OnScreenKeyDown;
                popupWindow.PreviewKeyUp -= OnScreenKeyUp;
                popupWindow.PreviewMouseDown -= OnGotMouseCapture;
                popupWindow.PreviewMouseUp -= OnLostMouseCapture;
                IDelayInputService service = ServiceContainerCF.GetService<IDelayInputService>();
                popupWindow.Closing -= OnPopupWindowClosing;
                popupWindow.Closed -= OnPopupWindowClosed;
                service.UnhookPopup(popupWindow);
            }
        }

        /// <summary>
        /// Popups are never cacheable, so that is set first. The popup is created for this screen,
        /// its handlers are attached and the style is applied. Its position is then shifted by the
        /// main screen's content location; for example, Top 50 with a content location Y of 30
        /// gives 80. The popup is owned by the main window, sizes to its content and stays out of
        /// the taskbar.
        /// </summary>
        private void ShowPopupWindow(bool isModal)
        {
            IsCacheable = false;
            popupWindow = new ScreenPopupWindow(this);
            AttachPopupEvents(popupWindow);

            UpdateScreenStyle();
            popupWindow.Top += ScreenManager.MainScreen.ContentLocation.Y;

            popupWindow.MakeMainWindowOwner();
            popupWindow.SizeToContent = SizeToContent.WidthAndHeight;

            popupWindow.Left += ScreenManager.MainScreen.ContentLocation.X;
            popupWindow.ShowInTaskbar = false;

            if (isModal)
            {
                // ShowDialog blocks until the popup closes, so the queued show worker finishes
                // only after the popup is gone.
                popupWindow.ShowDialog();
            }
            else
            {
                popupWindow.Show();
            }
        }

        private void UpdateScreenStyle()
        {
            // The style is looked up by StyleName for the popup; when none is found, the popup
            // keeps its current style.
            var style = Styler.LoadStyle(popupWindow, StyleName);
            if (style == null)
            {
                return;
            }

            Styler.SetStyle(popupWindow, style);
        }

        /// <summary>
        /// Marks activation first. A non-popup screen then deactivates and closes the current
        /// active screen if that screen is in the cache. Proxies are activated when this screen is
        /// in the stack. If the screen manager refuses registration, the show ends before
        /// translation. Otherwise the screen is translated, marked shown, and opened in a popup
        /// when it is a popup screen.
        /// </summary>
        private void ShowScreen()
        {
            MarkActivated();
            if (!PopupScreen)
            {
                if (ScreenManager != null && ScreenManager.ActiveScreen != null && ScreenManager.ActiveScreen.IsInCache)
                {
                    ScreenManager.ActiveScreen.DeactivateProxies();
                    ((ICachedScreenWindow)ScreenManager.ActiveScreen).InvokeClose();
                }
            }

            if (isScreenInStack)
            {
                ActivateProxies();
            }

            if (ScreenManager != null)
            {
                if (!ScreenManager.RegisterScreenWindow(this))
                {
                    return;
                }
            }

            DoTranslateHandling();

            isShown = true;

            if (PopupScreen)
            {
                ShowPopupWindow( ModalScreen );
            }
        }

        /// <summary>
        /// An unset language time in the service is first set there. The screen is translated when
        /// its last applied time is older than the service's time. On the first pass (no time
        /// applied yet), a null or empty current language skips translation.
        /// </summary>
        private void DoTranslateHandling()
        {
            if (multiLanguageServiceCF.CurrentLanguageSetTime == default(DateTime))
            {
                multiLanguageServiceCF.UpdateCurrentLanguageSetTime();
            }

            DateTime currentLanguageSetTime = multiLanguageServiceCF.CurrentLanguageSetTime;

            if (timeOfLanguageApplied < currentLanguageSetTime)
            {
                if (timeOfLanguageApplied == default(DateTime))
                {
                    if (multiLanguageServiceCF.CurrentLanguage.IsNullOrEmpty())
                    {
                        return;
                    }
                }

                ApplyLanguage();
            }
        }

        /// <summary>
        /// The processing flag blocks forwarding from the popup while Closing runs. The finally
        /// block still closes the popup and calls OnClosed when not cancelled, even if a Closing
        /// handler throws, and then clears the flag before the exception goes on.
        /// </summary>
        private void CloseInternal( bool disconnectProxies )
        {
            bool isCanceled = false;
            try
            {
                processingCloseEvents = true;
                isCanceled = OnClosing();
            }
            finally
            {
                if (!isCanceled)
                {
                    if (PopupScreen)
                    {
                        if (popupWindow != null)
                        {
                            popupWindow.Close();
                        }
                    }

                    OnClosed( disconnectProxies );
                }

                processingCloseEvents = false;
            }
        }

        /// <summary>
        /// Template proxies are moved under this cookie before recording ends so they are handled
        /// together. A screen used exactly once has proxies activated where clients were
        /// disconnected. A pending open is completed, and screens without a template report shown
        /// here, while templated screens report when their template does.
        /// </summary>
        private void OnCanvasLoaded( object sender, RoutedEventArgs e )
        {
            isCanvasLoaded = true;

            TransferTemplateProxies();

            DataItemProxyFactory.Instance.EndRecordProxies( proxyCookie );

            if (usageCount == 1)
            {
                ActivateProxiesIfClientDisconnected();
            }

            if (isOpenPending)
            {
                isOpenPending = false;
                ((ICachedScreenWindow)this).InvokeOpen();
            }

            if (templateWindow == null)
            {
                NotifyShown();
            }
        }

        /// <summary>
        /// No-op without a template instance; otherwise its proxies move from its cookie to this
        /// one.
        /// </summary>
        private void TransferTemplateProxies()
        {
            if (templateWindow == null)
            {
                return;
            }

            DataItemProxyFactory.Instance.TransferProxies(templateWindow.proxyCookie, proxyCookie);
        }

        /// <summary>
        /// Reports shown only once per activation, because ticksActivated is zeroed right after the
        /// event.
        /// </summary>
        private void NotifyShown()
        {
            if (ticksActivated != 0)
            {
                ticksShown = DateTime.UtcNow.Ticks;
                FireActiveScreenChanged();
                ticksActivated = 0;
            }
        }

        /// <summary>
        /// Hides the popup when there is one, otherwise the parent, which must then be a Window.
        /// </summary>
        private void Hide()
        {
            Window window = popupWindow;
            if (window == null)
            {
                window = (Window)this.Parent;
            }

            window.Hide();
        }

        /// <summary>
        /// Creates a fresh template instance and, when this screen has no usable background, takes
        /// one from the template chain. The template's canvas is detached from the template first,
        /// since a WPF element can have only one parent, then placed at 0,0 and inserted as the
        /// first child of this screen's canvas. Its z-index comes from ResourceLoader, chosen by
        /// whether the template renders in flow mode.
        /// </summary>
        private void DoTemplateHandling()
        {
            templateWindow = GetTemplateWindow();
            if (templateWindow == null)
            {
                return;
            }

            // A screen without a background of its own takes the background of its templates.
            if (Background.IsNullOrTransparent())
            {
                Background = GetPopupBackground(templateWindow);
            }

            var screenCanvasPanel = templateWindow.Content as Canvas;
            templateWindow.Content = null;

            if (screenCanvasPanel != null)
            {
                Canvas.SetLeft(screenCanvasPanel, 0);
                Canvas.SetTop(screenCanvasPanel, 0);

                var zIndex = TemplateScreen.RenderMode == RenderModes.FlowMode
                                 ? ResourceLoader.GetInt(69)
                                 : ResourceLoader.GetInt(68);

                Panel.SetZIndex(screenCanvasPanel, zIndex);

                Canvas.Children.Insert(0, screenCanvasPanel);
            }
        }

        /// <summary>
        /// Gets the template window.
        /// </summary>        
        /// <value>Gets the template window.</value>
        private ScreenWindow GetTemplateWindow()
        {
            // Creates a new instance by name on each call; null in design mode or when there is no
            // named template.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                if (TemplateScreen != null && !string.IsNullOrEmpty(TemplateScreen.Name))
                {
                    return GlobalsBase.CreateObject(this.TemplateScreen.Name) as ScreenWindow;
                }
            }

            return null;
        }

        /// <summary>
        /// Setting it also sets the template instance's name, so alias lookups in both use the same
        /// instance.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue("")]
        public string InstanceName
        {
            get => instanceName;
            set
            {
                instanceName = value;
                if (TemplateWindow != null)
                {
                    TemplateWindow.InstanceName = value;
                }
            }
        }

        /// <summary>
        /// Get the data item bound to the specified alias.
        /// </summary>
        /// <param name="aliasName">Name of the alias.</param>
        /// <returns>The bound data item, or null when the alias is not bound.</returns>
        public ITagActions GetBoundDataItem(string aliasName)
        {
            // Reads the lookup entry that GetBindingValue adds for this screen type, using the
            // current instance name. An alias without a tag name gives null.
            var alias = FormAliasLookUeCF[this.GetType()].GetValue(this.InstanceName, aliasName);

            var tagName = alias.Value;

            if (tagName.IsNullOrEmpty())
            {
                return null;
            }

            return tagSourceManager.Value.GetObject<ITagActions>(tagName);
        }

        /// <summary>
        /// Bind an element to an alias.
        /// </summary>
        /// <param name="dependencyProperty">The dependency property.</param>
        /// <param name="aliasName">Name of the alias.</param>
        public void BindAlias(DependencyProperty dependencyProperty, string aliasName)
        {
            // Binds the property two-way to the proxy factory's indexer, so an alias mapped to tag
            // "Motor1.Speed" gets the path "[Motor1.Speed]". Conversion goes through
            // VariantValueConverter, and exceptions become validation errors. An unbound alias
            // leaves the property unbound.
            var bindingValue = this.GetBindingValue(this.InstanceName, aliasName);

            if (string.IsNullOrEmpty(bindingValue))
            {
                return;
            }

            var binding = new Binding();

            binding.Source = DataItemProxyFactory.Instance;
            binding.Path = new PropertyPath( bindingValue );
            binding.Mode = BindingMode.TwoWay;
            binding.ValidatesOnExceptions = true;
            binding.Converter = new VariantValueConverter();

            this.SetBinding( dependencyProperty, binding );
        }

        /// <summary>
        /// All Aliases are bound here
        /// </summary>
        /// <remarks>
        /// This method will be implemented in the derived screen in the Screens assembly.
        /// </remarks>
        protected virtual void BindAliases()
        {
        }

        /// <summary>
        /// Creates the instance data.
        /// </summary>
        /// <returns>The alias instances of the screen.</returns>
        /// <exception cref="NotImplementedException">This operation is not supported.</exception>
        protected virtual AliasInstancesCF CreateInstanceData()
        {
            // Derived screens must override this before their first alias lookup, because
            // GetBindingValue calls it once per screen type.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the binding value.
        /// </summary>
        /// <param name="instanceName">Name of the instance.</param>
        /// <param name="aliasName">Name of the alias.</param>
        /// <returns>The binding path of the alias, or null when the alias is not bound.</returns>
        protected string GetBindingValue(string instanceName, string aliasName)
		{
            // The first call for a screen type builds and stores its AliasLookup; later calls
            // reuse it. A tag name is wrapped in brackets for use as an indexer path, and an empty
            // one returns null.
            var type = this.GetType();
            
            if(!FormAliasLookUeCF.ContainsKey(type))
            {
                FormAliasLookUeCF.Add(type, new AliasLookup(this.CreateInstanceData()));
            }

            var alias = FormAliasLookUeCF[type].GetValue(instanceName, aliasName);

			string tagName = alias.Value;

			if (string.IsNullOrEmpty(tagName))
			{
				return null;
			}

			return string.Format("[{0}]", tagName);
		}

        /// <summary>
        /// Disposes only the canvas contents; this object has no finalizer to pass false.
        /// </summary>
        public void Dispose() => Dispose(true);

        /// <summary>
        /// Disposes the content of the screen when the <see cref="ScreenWindow"/> is disposed.
        /// </summary>
        protected virtual void Dispose( bool isDisposing )
        {
            if (isDisposing)
            {
                // Reads Canvas, which for a null Content may search the main screen's canvas.
                Canvas.DisposeDisposable();
            }
        }

        /// <summary>
        /// time in ticks of when the screen was created
        /// </summary>
        [Browsable(false)]
        public long Created => created;

        /// <summary>
        /// number of hops in the screen stack
        /// </summary>
        [Browsable(false)]
        public int UsageCount => usageCount;

        /// <summary>
        /// Age in ticks of how long the screen has been created
        /// </summary>
        /// <returns>ticks</returns>
        public long Age() => DateTime.UtcNow.Ticks - created;

        /// <summary>
        /// The first call puts the screen in the stack, which turns on hibernation activation and
        /// proxy activation in ShowScreen.
        /// </summary>
        public void IncreaseUsage() => usageCount++;

        /// <summary>
        /// Completes a cached open: the adapter opens, Opened is queued, and the template instance
        /// opens the same way.
        /// </summary>
        void ICachedScreenWindow.InvokeOpen()
        {
            ((ICachedScreenAdapter)Adapter).OpenCached();
            
            FireWindowLoaded();

            if (templateWindow != null)
            {
                ((ICachedScreenWindow)templateWindow).InvokeOpen();
            }
        }

        /// <summary>
        /// Marks the screen not shown. A cacheable screen closes its adapter and raises Closing; if
        /// nothing cancels, it raises Closed and clears hasBeenOpened so the next Loaded binds
        /// aliases and opens again. The template instance is always passed the call.
        /// </summary>
        void ICachedScreenWindow.InvokeClose()
        {
            isShown = false;

            if (IsCacheable)
            {
                ((ICachedScreenAdapter)Adapter).CloseCached(true);

                if (OnClosing() == false)
                {
                    FireClosedEvent();

                    hasBeenOpened = false;
                }
            }

            if (templateWindow != null)
            {
                ((ICachedScreenWindow)templateWindow).InvokeClose();
            }
        }

        /// <summary>
        /// Queues Opened without touching the adapter or the template.
        /// </summary>
        void ICachedScreenWindow.InvokeActionOpened()
        {
            FireWindowLoaded();
        }

        /// <summary>
        /// Forwards to the dependency property, so caching set through IInstantiatable also reaches
        /// the template instance in OnInitialized.
        /// </summary>
        bool IInstantiatable.IsCacheable
        {
            get => IsCacheable;
            set => IsCacheable = value;
        }
    }
}
