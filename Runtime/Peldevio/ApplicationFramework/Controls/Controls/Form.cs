using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Alias;
using Peldevio.ApplicationFramework.Common.Alias.Entities;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.DelayInput;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Blink;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.KeyPanel;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.SignatureInterfaces.Screen;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// Base of every runtime form: the generated screens, the dialogs and the main form. The
    /// screen's elements are drawing primitives that the form paints itself (background pass,
    /// then foreground pass through <see cref="OffscreenGraphics"/>) and to which it routes the
    /// mouse; child controls stay ordinary Windows Forms controls.
    /// </summary>
    public class Form : System.Windows.Forms.Form, IScreen, IInstantiatable, IScreenSignature, IForm, ISupportMultiLanguage, IScreenCacheInfo
    {
        private const string RoundedStyleName = "Rounded";

        /// <summary>
        /// Height of the title bar drawn for rounded popup screens.
        /// </summary>
        private const int RoundedTitleBarHeight = 30;

        private static readonly Dictionary<Type, AliasLookup> FormAliasLookup = new Dictionary<Type, AliasLookup>();

        /// <summary>
        /// Every binding the generated ConnectDataBindings creates; disposed with the form.
        /// </summary>
        protected readonly List<DynamicBinding> m_DynamicBindings = new List<DynamicBinding>();

        private readonly BaseObjectList drawingPrimitives;
        private readonly List<object> extenders = new List<object> { new DelayInputExtender() };
        private readonly long created = DateTime.UtcNow.Ticks;
        private readonly string proxyCookie;

        private BrushCF background;
        private IAdapterService adapterService;
        private ScreenBlinkServiceCF screenBlinkService;
        private BaseObject capturedPrimitive;
        private string instanceName = string.Empty;
        private bool dataBindingsInitialized;
        private bool proxiesDisconnected;
        private bool isActivated;
        private int usageCount;

        private CancelEventHandler beforeClosing;
        private EventHandler<ActiveScreenChangedEventArgs> screenShown;
        private EventHandler<ActiveScreenChangedEventArgs> preloadShown;

        public Form()
        {
            drawingPrimitives = new BaseObjectList(this);
            proxyCookie = GetType().Name + "_" + Guid.NewGuid();
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque, true);
        }

        #region Events

        /// <summary>
        /// Raised before the form closes; a handler may cancel.
        /// </summary>
        public event CancelEventHandler BeforeClosing
        {
            add { beforeClosing += value; }
            remove { beforeClosing -= value; }
        }

        event EventHandler<ActiveScreenChangedEventArgs> IScreen.Shown
        {
            add { screenShown += value; }
            remove { screenShown -= value; }
        }

        event EventHandler<ActiveScreenChangedEventArgs> IForm.PreloadShown
        {
            add { preloadShown += value; }
            remove { preloadShown -= value; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The brush the form's background is filled with.
        /// </summary>
        public BrushCF Background
        {
            get { return background ?? (background = new BrushCF(BackColor)); }
            set
            {
                background = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The screen elements the form paints, in drawing order.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BaseObjectList DrawingPrimitives
        {
            get { return drawingPrimitives; }
        }

        public ScreenBorderStyle BorderStyle { get; set; }

        public bool IsCacheable { get; set; }

        public bool ModalScreen { get; set; }

        public bool PopupScreen { get; set; }

        public ushort? ScreenID { get; set; }

        public string ScreenTitle { get; set; } = string.Empty;

        public string StyleName { get; set; } = string.Empty;

        public SecurityGroups SecurityGroups { get; set; }

        public ITemplateScreen TemplateScreen { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string InstanceName
        {
            get { return instanceName; }
            set { instanceName = value ?? string.Empty; }
        }

        public Point ScreenPosition
        {
            get { return Location; }
            set { Location = value; }
        }

        public Size ScreenSize
        {
            get { return ClientSize; }
            set { ClientSize = value; }
        }

        /// <summary>
        /// The script object of this screen.
        /// </summary>
        public virtual ScreenAdapter Adapter
        {
            get { return AdapterService.CreateAdapter<ScreenAdapter>(this); }
        }

        /// <summary>
        /// Cookie under which the data item proxies of this screen are recorded.
        /// </summary>
        public string ProxyCookie
        {
            get { return proxyCookie; }
        }

        /// <summary>
        /// True while the screen is built ahead of being shown.
        /// </summary>
        public bool IsPreloading { get; set; }

        public long Created
        {
            get { return created; }
        }

        public int UsageCount
        {
            get { return usageCount; }
        }

        protected IAdapterService AdapterService
        {
            get { return adapterService ?? (adapterService = new ComponentAdapterService()); }
        }

        protected TerminalNavigationStrategy NavigationStrategy { get; set; }

        protected IKeyPanelNavigator KeyPanelNavigator { get; set; }

        protected static bool IsKeyPanel
        {
            get
            {
                ISettings settings = GlobalsBase.Instance;
                return settings != null && settings.SystemSettings != null && settings.SystemSettings.IsKeyPanel;
            }
        }

        protected static IScreenManager ScreenManager
        {
            get { return ServiceContainerCF.GetServiceSafe<IScreenManager>(); }
        }

        private bool IsScreenInStack
        {
            get { return usageCount > 0; }
        }

        #endregion

        #region Generated screen hooks

        /// <summary>
        /// Adds the generated controls and drawing primitives to the form.
        /// </summary>
        public virtual void AddControlsAndPrimitives()
        {
            AddControls();
            AddDrawingPrimitives();
        }

        public virtual void AddControls()
        {
        }

        public virtual void AddDrawingPrimitives()
        {
        }

        /// <summary>
        /// Called once by the constructor of a generated screen, after its components exist.
        /// </summary>
        public virtual void ApplyLanguageInitialize()
        {
        }

        /// <summary>
        /// Creates the data bindings of the screen; generated screens add theirs to the
        /// controls and to <see cref="m_DynamicBindings"/>.
        /// </summary>
        public virtual void ConnectDataBindings()
        {
        }

        /// <summary>
        /// Applies the current language's fonts; generated screens set their texts first.
        /// </summary>
        protected virtual void ApplyLanguage()
        {
            var fontHelper = new FontHelperCF(ServiceContainerCF.GetServiceSafe<IMultiLanguageServiceCF>());
            this.ApplyLanguageFont(fontHelper.GetCurrentLanguage(), fontHelper.FontTemplatesEnabled());
            Invalidate();
        }

        /// <summary>
        /// Binds the aliases of the screen to their tags; generated screens override it.
        /// </summary>
        protected virtual void BindAliases()
        {
        }

        /// <summary>
        /// The alias instances of the screen; generated screens override it.
        /// </summary>
        protected virtual AliasInstancesCF CreateInstanceData()
        {
            return new AliasInstancesCF { Instances = new AliasInstanceCF[0] };
        }

        /// <summary>
        /// Connects the bindings while the data item proxies they create are recorded under the
        /// screen's cookie, so they can be activated, deactivated and disconnected together.
        /// </summary>
        protected virtual void InitDataBindings()
        {
            DataItemProxyFactory.Instance.StartRecordProxies(proxyCookie);
            try
            {
                ConnectDataBindings();
            }
            finally
            {
                DataItemProxyFactory.Instance.EndRecordProxies(proxyCookie);
            }

            DataItemProxyFactory.Instance.ActivateProxiesIfClientDisconnected(proxyCookie);
        }

        /// <summary>
        /// Places the form when it loads; a screen keeps its designed location.
        /// </summary>
        protected virtual void SetInitialLocation()
        {
        }

        protected virtual void InitKeyPanelNavigator()
        {
            if (!IsKeyPanel)
            {
                return;
            }

            NavigationStrategy = new TerminalNavigationStrategy(DrawingPrimitives, Controls);
            KeyPanelNavigator = new KeyPanelScreenNavigator(this, NavigationStrategy, null, InvalidateRect);
        }

        /// <summary>
        /// Adds a control outside the visible area that can hold the keyboard focus, so key
        /// strokes reach the form when no child control is focused.
        /// </summary>
        protected virtual void AddOutsideScreenFocusableControl()
        {
            Controls.Add(new System.Windows.Forms.TextBox { Left = -100, Top = -100, TabStop = false });
        }

        /// <summary>
        /// Whether the form draws a rounded title bar (rounded popup screens).
        /// </summary>
        public virtual bool HasRoundTitleBackground()
        {
            return PopupScreen && StyleName == RoundedStyleName;
        }

        #endregion

        #region Screen navigation

        /// <summary>
        /// Shows the screen through the screen manager, which makes it the active screen (or
        /// opens it as a popup).
        /// </summary>
        public new void Show()
        {
            IScreenManager screenManager = ScreenManager;
            if (screenManager != null && !ReferenceEquals(screenManager.ActiveScreen, this))
            {
                if (!PopupScreen)
                {
                    screenManager.PushActiveScreenToStack();
                    if (screenManager.ActiveScreen is Form previous && previous.IsCacheable)
                    {
                        previous.DeactivateProxies();
                    }
                }

                if (IsScreenInStack)
                {
                    ActivateProxies();
                }

                bool registered = PopupScreen ? screenManager.RegisterScreenWindow(this) : screenManager.RegisterScreen(this);
                if (!registered)
                {
                    return;
                }
            }

            isActivated = true;
            base.Show();
            BringToFront();
        }

        public void Show(Point position)
        {
            ScreenPosition = position;
            Show();
        }

        public void Show(int left, int top)
        {
            Show(new Point(left, top));
        }

        /// <summary>
        /// Closes the screen; with a screen manager the close goes through it (a normal screen
        /// returns to the previous one, a popup closes).
        /// </summary>
        public new void Close()
        {
            IScreenManager screenManager = ScreenManager;
            if (screenManager != null && screenManager.OpenScreens.Contains(this))
            {
                screenManager.CloseActiveScreen(this);
                return;
            }

            base.Close();
        }

        public void StartScreen()
        {
            ScreenManager?.StartScreen();
        }

        public void ForwardScreen()
        {
            IScreenManager screenManager = ScreenManager;
            if (screenManager == null)
            {
                return;
            }

            (screenManager.ForwardScreen as Form)?.Show();
        }

        public void BackScreen()
        {
            IScreenManager screenManager = ScreenManager;
            if (screenManager == null)
            {
                return;
            }

            IScreen backScreen = screenManager.BackScreen;
            while (ReferenceEquals(backScreen, this))
            {
                backScreen = screenManager.BackScreen;
            }

            backScreen?.Show();
        }

        /// <summary>
        /// Closes the screen when the screen cache needs room.
        /// </summary>
        public void CloseOnMemoryBoundaryReached()
        {
            IsCacheable = false;
            base.Close();
        }

        public string GetText()
        {
            return string.IsNullOrEmpty(ScreenTitle) ? GetType().Name : ScreenTitle;
        }

        public void IncreaseUsage()
        {
            usageCount++;
        }

        public long Age()
        {
            return DateTime.UtcNow.Ticks - created;
        }

        public void UpdateScreenSize(Size newSize)
        {
            ClientSize = newSize;
        }

        protected virtual void InitializeSecurity()
        {
            ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>()?.UpdateVisibility(this);
        }

        #endregion

        #region Proxies and aliases

        private void DisconnectProxies()
        {
            if (proxiesDisconnected)
            {
                return;
            }

            proxiesDisconnected = true;
            DataItemProxyFactory.Instance.DisconnectProxies(proxyCookie);
        }

        private void DeactivateProxies()
        {
            isActivated = false;
            DataItemProxyFactory.Instance.DeactivateProxies(proxyCookie);
        }

        private void ActivateProxies()
        {
            isActivated = true;
            DataItemProxyFactory.Instance.ActivateProxies(proxyCookie);
        }

        /// <summary>
        /// The tag bound to an alias of this screen's instance, or null when the alias is unbound.
        /// </summary>
        public ITagActions GetBoundDataItem(string aliasName)
        {
            string tagName = GetAliasValue(aliasName);
            if (string.IsNullOrEmpty(tagName))
            {
                return null;
            }

            return ServiceContainerCF.GetService<Core.Api.GlobalReference.IGlobalReferenceService>().GetObject<ITagActions>(tagName);
        }

        private string GetAliasValue(string aliasName)
        {
            Type type = GetType();
            AliasLookup lookup;
            lock (FormAliasLookup)
            {
                if (!FormAliasLookup.TryGetValue(type, out lookup))
                {
                    lookup = new AliasLookup(CreateInstanceData());
                    FormAliasLookup.Add(type, lookup);
                }
            }

            return lookup.GetValue(InstanceName, aliasName).Value;
        }

        #endregion

        #region Painting and invalidation

        /// <summary>
        /// Invalidates the given rectangle (form coordinates) of the form.
        /// </summary>
        public void InvalidateRect(Rectangle rectangle)
        {
            if (IsDisposed)
            {
                return;
            }

            Invalidate(rectangle);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The whole form, background included, is drawn in OnPaint.
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            OffscreenGraphics g = OffscreenGraphics.Instance;
            BaseObject[] primitives = VisiblePrimitivesIn(e.ClipRectangle);

            g.ConfigureForBackground(e);
            g.DrawFill(ClientRectangle, Background, 0, 0, g.CurrentGraphics);
            foreach (BaseObject primitive in primitives)
            {
                primitive.OnPaintBackground(g);
            }

            g.ConfigureForForeground(e);
            g.BeginPaint(true, e);
            foreach (BaseObject primitive in primitives)
            {
                primitive.OnPaint(g);
            }

            g.EndPaint(e);

            if (KeyPanelNavigator != null)
            {
                KeyPanelNavigator.OnPaint(e);
            }

            base.OnPaint(e);
        }

        private BaseObject[] VisiblePrimitivesIn(Rectangle clipRectangle)
        {
            return DrawingPrimitives.OfType<BaseObject>()
                .Where(primitive => primitive.Visible && primitive.Rectangle.IntersectsWith(clipRectangle))
                .ToArray();
        }

        #endregion

        #region Mouse routing

        /// <summary>
        /// The topmost (last drawn) visible and enabled primitive under the point, or null.
        /// </summary>
        protected BaseObject HitTestPrimitives(int x, int y)
        {
            for (int i = DrawingPrimitives.Count - 1; i >= 0; i--)
            {
                var primitive = DrawingPrimitives[i] as BaseObject;
                if (primitive != null && primitive.HitTest(x, y))
                {
                    return primitive;
                }
            }

            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            capturedPrimitive = HitTestPrimitives(e.X, e.Y);
            if (capturedPrimitive != null)
            {
                capturedPrimitive.OnMouseDown(e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (capturedPrimitive != null)
            {
                capturedPrimitive.OnMouseMove(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            BaseObject primitive = capturedPrimitive;
            capturedPrimitive = null;
            if (primitive == null)
            {
                return;
            }

            primitive.OnMouseUp(e);
            if (primitive.HitTest(e.X, e.Y))
            {
                primitive.OnClick(e);
            }
        }

        #endregion

        #region Form overrides

        protected override void OnLoad(EventArgs e)
        {
            SetInitialLocation();
            AddOutsideScreenFocusableControl();
            InitKeyPanelNavigator();

            if (!dataBindingsInitialized)
            {
                dataBindingsInitialized = true;
                InitDataBindings();
            }

            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (IsPreloading)
            {
                IsPreloading = false;
                preloadShown?.Invoke(this, new ActiveScreenChangedEventArgs(Name, 0, (short?)ScreenID));
            }

            screenShown?.Invoke(this, new ActiveScreenChangedEventArgs(Name, 0, (short?)ScreenID));
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (!e.Cancel)
            {
                beforeClosing?.Invoke(this, e);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            DisconnectProxies();
            ScreenManager?.ClosingScreen(this);

            base.OnClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (DynamicBinding binding in m_DynamicBindings)
                {
                    ((IDisposable)binding).Dispose();
                }

                m_DynamicBindings.Clear();

                foreach (IDisposable primitive in DrawingPrimitives.OfType<IDisposable>().ToArray())
                {
                    primitive.Dispose();
                }

                DrawingPrimitives.Clear();

                (KeyPanelNavigator as IDisposable)?.Dispose();
                KeyPanelNavigator = null;

                ((IDisposable)screenBlinkService)?.Dispose();
                screenBlinkService = null;

                DisconnectProxies();
                adapterService?.RemoveAdapter(this);
            }

            base.Dispose(disposing);
        }

        #endregion

        #region IScreen, IForm, ISupportMultiLanguage

        void IScreen.Close()
        {
            base.Close();
        }

        void IScreen.CloseNavigation()
        {
            Close();
        }

        void IScreen.Show()
        {
            Show();
        }

        void IScreen.DisconnectProxies()
        {
            DisconnectProxies();
        }

        void IScreen.DeactivateProxies()
        {
            DeactivateProxies();
        }

        void IScreen.ActivateProxies()
        {
            ActivateProxies();
        }

        void IScreen.InvokeCloseHandlers()
        {
        }

        void IScreen.InitializeSecurity()
        {
            InitializeSecurity();
        }

        bool IScreen.IsCachedDeactivated
        {
            get { return IsScreenInStack && !isActivated; }
        }

        bool IScreen.IsInCache
        {
            get { return IsScreenInStack; }
        }

        bool IScreen.IsEnabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        IScreenAdapter IScreen.Adapter
        {
            get { return Adapter; }
        }

        void IScreen.BindAliases()
        {
            BindAliases();
        }

        IDrawingPrimitive[] IForm.DrawingPrimitives
        {
            get { return DrawingPrimitives.OfType<IDrawingPrimitive>().ToArray(); }
        }

        ICollection IForm.Controls
        {
            get { return Controls; }
        }

        IEnumerable IForm.Extenders
        {
            get { return extenders; }
        }

        IScreenBlinkService IForm.ScreenBlinkService
        {
            get { return screenBlinkService ?? (screenBlinkService = new ScreenBlinkServiceCF(this)); }
        }

        bool IForm.CheckIfRoundedTitleBarIsClicked(Point point)
        {
            return HasRoundTitleBackground() && point.Y >= 0 && point.Y < RoundedTitleBarHeight;
        }

        void ISupportMultiLanguage.ApplyLanguage()
        {
            ApplyLanguage();
        }

        #endregion
    }
}
