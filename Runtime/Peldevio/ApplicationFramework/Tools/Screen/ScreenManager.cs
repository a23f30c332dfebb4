/*
 * Keeps track of the application's screens: which one is active, which are open, which popup
 * windows are loaded, and which dialogs must be closed when the user navigates or changes. Screens
 * call RegisterScreen or RegisterScreenWindow as they show, which applies preload rules and access
 * checks, closes dialogs and popups, records the screen, and hands it to the main screen or shows
 * it as a window. ClosingScreen takes screens off the lists again, or exits the application when
 * the last non-popup screen closes. Back and forward moves go through a NavigationStackManager of
 * type and instance pairs, which the global reference service resolves to screens. Two memory
 * threshold monitors start on the first main-screen Shown event and then clear the JIT heap or
 * close the least used cacheable screens.
 */
namespace Peldevio.ApplicationFramework.Tools.Screen
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Core.Component.Api.ComponentModel;
    using Common.Runtime;
    using Common.Runtime.Screen;
    using Common.Threshold;
    using Common.Utilities;
    using Core.Api.GlobalReference;
    using Interfaces;
    using Interfaces.Events;
    using Interfaces.ScreenNavigation;
    using System.Reflection;
    using System.Threading;
    using Peldevio.ApplicationFramework.Controls.Adapters;
    using Peldevio.ApplicationFramework.Controls.Controls;
    using Form = Peldevio.ApplicationFramework.Controls.Controls.Form;

    /// <summary>
    /// Most IScreenManager members are explicit interface members that forward to private or
    /// protected virtual members, so subclasses can override behaviour while callers see only the
    /// interface.
    /// </summary>
    public class ScreenManager :
        IScreenManager, IDisposable
    {
        /// <summary>
        /// Default for ScreenCacheLimitInPercent; the setter clamps values to 50..90, and 85 gives
        /// a memory reserve of 0.15.
        /// </summary>
        public const int DefaultScreenCacheLimitInPercent = 85;
        /// <summary>
        /// Assembly-qualified name that CreateMainScreen resolves with Type.GetType and
        /// instantiates through Activator when the hosting container is not a WinForms Form.
        /// </summary>
        private const string MainScreenTypeName = "Peldevio.ApplicationFramework.Controls.Controls.MainWindow, Controls, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
        /// <summary>
        /// Volatile because the UI thread sets it and a thread-pool thread in CloseInvisible clears
        /// it; while it is true, new cache clean requests return at once.
        /// </summary>
        private volatile bool m_CurrentCacheCleanIsRunning;
        /// <summary>
        /// Holds every registered screen, popups included; IsActiveScreen treats the entry at index
        /// 0 as the active one, so the order of entries matters.
        /// </summary>
        private readonly IList<IScreen> m_OpenScreens;
        /// <summary>
        /// Auto-reset event set at the end of each CloseScreenAndCollectGarbage; CloseInvisible
        /// waits on it so that it closes one screen at a time.
        /// </summary>
        private readonly AutoResetEvent m_OpenScreenCountExeededEvent;
        private readonly NavigationStackManager m_NavigationStack = new NavigationStackManager();

        /// <summary>
        /// May be null; the private ActiveScreen property substitutes a ScreenStub, while
        /// IScreenManager.ActiveScreen returns this field as it is.
        /// </summary>
        private IScreen m_ActiveScreen;

        /// <summary>
        /// Popup screens shown through ShowScreenWindow; CloseWindowScreens closes them, and
        /// ClosingScreen removes them.
        /// </summary>
        private readonly IList<IScreen> m_LoadedPopupScreens;
        private IMainScreen m_MainScreen;

        private Type m_StartUpScreenType;

        /// <summary>
        /// Set once the start screen raises Shown; before that, callers can queue screens in
        /// m_ScreensWaitingForStartup.
        /// </summary>
        private bool m_StartUpScreenHasBeenShown;
        /// <summary>
        /// Screens shown in the order they were added, right after the start screen first appears,
        /// then cleared.
        /// </summary>
        private readonly IList<IScreen> m_ScreensWaitingForStartup;

#pragma warning disable 67
        /// <summary>
        /// Warning 67 is suppressed around these backing fields; the two public ones are wrapped by
        /// the accessors below and by the explicit IScreenManager events.
        /// </summary>
        private event EventHandler m_MainScreenShown;
        public event EventHandler<ActiveScreenChangedEventArgs> m_ActiveScreenChanged;
        public event EventHandler<ActiveScreenChangedEventArgs> m_PreviewActiveScreenChanged;

        protected virtual event EventHandler MainScreenShown
        {
            add { m_MainScreenShown += value; }
            remove { m_MainScreenShown -= value; }
        }

        protected virtual event EventHandler<ActiveScreenChangedEventArgs> ActiveScreenChanged
        {
            add { m_ActiveScreenChanged += value; }
            remove { m_ActiveScreenChanged -= value; }
        }

        /// <summary>
        /// Private accessor; outside code subscribes through the explicit
        /// IScreenManager.PreviewActiveScreenChanged event.
        /// </summary>
        private event EventHandler<ActiveScreenChangedEventArgs> PreviewActiveScreenChanged
        {
            add { m_PreviewActiveScreenChanged += value; }
            remove { m_PreviewActiveScreenChanged -= value; }
        }
#pragma warning restore 67

        /// <summary>
        /// Raises the event only if a handler is attached; the sender is this manager.
        /// </summary>
        private void OnMainScreenShown()
        {
            if (m_MainScreenShown == null)
            {
                return;
            }

            m_MainScreenShown(this, EventArgs.Empty);
        }

        /// <summary>
        /// Forwards the args from the newly active screen's Shown event to ActiveScreenChanged
        /// subscribers.
        /// </summary>
        private void OnActiveScreenChanged(ActiveScreenChangedEventArgs args)
        {
            if (m_ActiveScreenChanged == null)
            {
                return;
            }

            m_ActiveScreenChanged(this, args);
        }

        /// <summary>
        /// Fires from the ActiveScreen setter before the new screen has been shown.
        /// </summary>
        private void OnPreviewActiveScreenChanged(ActiveScreenChangedEventArgs args)
        {
            if (m_PreviewActiveScreenChanged == null)
            {
                return;
            }

            m_PreviewActiveScreenChanged(this, args);
        }

        /// <summary>
        /// Name of the start screen set in AddScreenToStartScreen; PreloadScreens skips it, and
        /// RegisterScreen lets it through during preloading.
        /// </summary>
        private string m_PreloadscreenName;
        /// <summary>
        /// True only while the PreloadScreens loop runs; it makes RegisterScreen turn away normal
        /// screens.
        /// </summary>
        private bool m_IsPreloading;
        /// <summary>
        /// Type and instance of the last non-start screen that tried to register during preloading;
        /// PreloadScreens shows it once preloading ends.
        /// </summary>
        private ScreenStackInfo m_LastClosedPreloadScreen;

        private ISecurityServiceCF m_SecurityService;
        private readonly List<IClosableDialogCF> m_OpenDialogs;
        private readonly object m_OpenDialogsLock = new object();
        /// <summary>
        /// Number of preload screens still waiting for PreloadShown; PreloadScreens pumps messages
        /// until OnPreloadShown brings it back to zero.
        /// </summary>
        private int m_PreloadCount;

        /// <summary>
        /// Share of total application memory kept in reserve, derived as 1 - percent/100 (85
        /// percent gives 0.15).
        /// </summary>
        private double m_PreCachingMemoryReserve;

        /// <summary>
        /// Its boundary is recomputed by CalculateOpenScreensBoundaryValue; reaching it evicts
        /// cached screens.
        /// </summary>
        private DynamicSpanBoundaryMonitor<int> m_DynamicAutoCacheCleanupThresholdMonitor;
        /// <summary>
        /// Reaching its boundary only clears the JIT heap.
        /// </summary>
        private DeadbandThresholdMonitor<int> m_AutoCacheCleanupThresholdMonitor;

        private readonly ILazy<ISystemInformationService> m_SystemInformationService;
        private readonly IGlobalReferenceService m_GlobalReferenceService;
        private readonly ILazy<IHourglassService> m_HourglassService;

        /// <summary>
        /// Resolves the services from the service container; the system-information and hourglass
        /// services are taken lazily, so they are first used when a monitor reads memory or an
        /// hourglass call runs.
        /// </summary>
        public ScreenManager()
            : this(ServiceContainerCF.GetServiceLazy<ISystemInformationService>(), ServiceContainerCF.GetService<IGlobalReferenceService>(), ServiceContainerCF.GetServiceLazy<IHourglassService>()) { }

        /// <summary>
        /// The screen lists must exist before InitializeScreenCacheCleanupMonitor runs. The
        /// ScreenPathLookupIndex is registered with the global reference service, which
        /// GetScreenFromCache queries with paths built by ScreenPathHelper.
        /// </summary>
        public ScreenManager(ILazy<ISystemInformationService> systemInformationService, IGlobalReferenceService globalReferenceService, ILazy<IHourglassService> hourGlassService)
        {
            m_OpenScreens = new List<IScreen>();
            m_ActiveScreen = null;
            m_SystemInformationService = systemInformationService;
            m_LoadedPopupScreens = new List<IScreen>();
            m_OpenDialogs = new List<IClosableDialogCF>();
            m_OpenScreenCountExeededEvent = new AutoResetEvent(false);
            m_GlobalReferenceService = globalReferenceService;
            m_HourglassService = hourGlassService;
            m_ScreensWaitingForStartup = new List<IScreen>();
            InitializeScreenCacheCleanupMonitor();

            m_GlobalReferenceService.RegisterPathLookupIndex(new ScreenPathLookupIndex());
        }
        
        /// <summary>
        /// Sets the cache percent while the dynamic monitor is still null, so the setter only
        /// computes the reserve. It then builds both monitors, which read
        /// ApplicationMemoryAvailable, and defers starting them.
        /// </summary>
        private void InitializeScreenCacheCleanupMonitor()
        {
            ScreenCacheLimitInPercent = DefaultScreenCacheLimitInPercent;

            Func<int> availableMemoryAccessor = () => m_SystemInformationService.Value.ApplicationMemoryAvailable;
            // Identity accessor, so each boundary is compared directly against the
            // available-memory int.
            Func<int, int> boundaryValueAccessor = i => i;

            // The dynamic span monitor gets its boundary from CalculateOpenScreensBoundaryValue;
            // the deadband monitor has no such callback.
            m_DynamicAutoCacheCleanupThresholdMonitor = ThresholdMonitorFactory.CreateDynamicSpanMonitor<int>(availableMemoryAccessor, boundaryValueAccessor, CalculateOpenScreensBoundaryValue);
            m_AutoCacheCleanupThresholdMonitor = ThresholdMonitorFactory.CreateDeadbandMonitor<int>(availableMemoryAccessor, boundaryValueAccessor);

            m_DynamicAutoCacheCleanupThresholdMonitor.BoundryReached += OnDynamicAutoCacheCleanupThresholdMonitorBoundryReached;
            m_AutoCacheCleanupThresholdMonitor.BoundryReached += OnAutoCacheCleanupThresholdMonitorBoundryReached;

            // Start the threshold monitors once the main screen has been shown
            EventHandler mainScreenShownHandler = null;
            // The variable is declared null first because a lambda cannot refer to the variable in
            // its own initializer; capturing it lets SetUpCacheCleanupMonitor unsubscribe this
            // exact delegate.
            mainScreenShownHandler = (_, _) => SetUpCacheCleanupMonitor(mainScreenShownHandler);

            MainScreenShown += mainScreenShownHandler;
        }

        /// <summary>
        /// Starts both monitors and removes its own handler, so later MainScreenShown events do not
        /// start them again.
        /// </summary>
        private void SetUpCacheCleanupMonitor(EventHandler mainScreenShownHandler)
        {
            m_DynamicAutoCacheCleanupThresholdMonitor.Start();
            m_AutoCacheCleanupThresholdMonitor.Start();
            MainScreenShown -= mainScreenShownHandler;
        }

        private void OnAutoCacheCleanupThresholdMonitorBoundryReached(object sender, BoundaryReachedEventArgs<int> e)
        {
            ClearJitHeap();
        }

        private void OnDynamicAutoCacheCleanupThresholdMonitorBoundryReached(object sender, BoundaryReachedEventArgs<int> e)
        {
            // With fewer than two open screens there is nothing to evict besides the one in front.
            if (m_OpenScreens.Count < 2)
            {
                return;
            }

            CleanOpenAvailableScreensUnavailableScreensJitMemory();
        }

        /// <summary>
        /// Runs on the UI thread; a call from another thread is re-posted through
        /// InvokeAsynchronous. It ranks cacheable IScreenCacheInfo screens by fewest uses, then
        /// oldest first, and cleans floor(count * 0.1 + 1) of them, skipping the active screen. For
        /// example, 25 cacheable screens give floor(3.5) = 3. With no cacheable screens the count
        /// is 1, but Take yields nothing and the method returns.
        /// </summary>
        private void CleanOpenAvailableScreensUnavailableScreensJitMemory()
        {
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(CleanOpenAvailableScreensUnavailableScreensJitMemory);
                return;
            }

            if (m_CurrentCacheCleanIsRunning)
            {
                //this means we are cleaning
                return;
            }

            // The query is deferred, so Count() and the later Where/Take each enumerate
            // m_OpenScreens again.
            var cacheableScreens = m_OpenScreens.Where(IsCachable).OfType<IScreenCacheInfo>().OrderBy(screen => screen.UsageCount).ThenByDescending(screen => screen.Age());
            //Take a tenth plus one of the least used - and by the same usage oldest - screens for cleaning
            int cleanCount = (int)Math.Floor(cacheableScreens.Count() * 0.1 + 1);

            // IsScreenAvailable is applied before Take, so the active screen never uses up one of
            // the cleanCount slots.
            var screensToClean = cacheableScreens.Where(IsScreenAvailable).Take(cleanCount).OfType<IScreen>().ToList();

            if (screensToClean.Any() == false)
            {
                return;
            }

            // More than 10 screens to clean requires at least 100 cacheable screens, since
            // floor(99 * 0.1 + 1) = 10 and floor(100 * 0.1 + 1) = 11.
            bool isManyScreens = screensToClean.Count > 10;

            foreach (var screen in screensToClean)
            {
                // The flag is cleared on every chosen screen before any is closed, so they also
                // count as non-cacheable to CloseNonCacheableScreens.
                screen.IsCacheable = false;

                if (isManyScreens == false)
                {
                    CloseScreenAndCollectGarbage(screen);
                }
            }

            if (isManyScreens)
            {
                // The flag is set before queuing, so boundary events that arrive while the
                // thread-pool work runs return early.
                m_CurrentCacheCleanIsRunning = true;
                ThreadPool.QueueUserWorkItem(CloseInvisible, screensToClean);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Each close is posted to the UI thread, and the loop waits
        /// for that close to set the event, then sleeps 100 ms before the next screen. The finally
        /// block clears the running flag even if a close throws.
        /// </summary>
        private void CloseInvisible(object state)
        {
            try
            {
                foreach (IScreen screen in state as IList<IScreen>)
                {
                    CloseScreenAndCollectGarbage(screen);
                    m_OpenScreenCountExeededEvent.WaitOne();
                    Thread.Sleep(100); //because of garbage collection GC so there is time and resources for GC
                }
            }
            finally
            {
                m_CurrentCacheCleanIsRunning = false;
            }
        }

        /// <summary>
        /// Marshals to the UI thread. A screen that became active in the meantime is not closed,
        /// but the event is still set so that a waiting CloseInvisible keeps going.
        /// </summary>
        private void CloseScreenAndCollectGarbage(IScreen screen)
        {
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(CloseScreenAndCollectGarbage, screen);
                return;
            }

            if (screen != ActiveScreen)
            {
                screen.CloseOnMemoryBoundaryReached();
                screen.DisposeDisposable();
            }

            m_OpenScreenCountExeededEvent.Set();
        }

        /// <summary>
        /// Returns false for an empty list; otherwise it checks only the first open screen.
        /// </summary>
        private bool IsActiveScreen(IScreen screen)
        {
            if (m_OpenScreens.Count == 0)
            {
                return false;
            }

            // compare names because we need to compare the screen and not the object
            return m_OpenScreens[0].Name == screen.Name;
        }

        /// <summary>
        /// Boundary = ApplicationMemoryTotal * reserve, raised to LowerBoundary if it is not above
        /// it. With a total of 200000 and reserve 0.15 this gives 30000; a zero total returns
        /// LowerBoundary.
        /// </summary>
        private int CalculateOpenScreensBoundaryValue()
        {
            int calculatedValue = (int)(m_SystemInformationService.Value.ApplicationMemoryTotal * m_PreCachingMemoryReserve);

            if (calculatedValue <= m_DynamicAutoCacheCleanupThresholdMonitor.LowerBoundary)
            {
                return m_DynamicAutoCacheCleanupThresholdMonitor.LowerBoundary;
            }

            return calculatedValue;
        }

        /// <summary>
        /// The getter reverses the reserve: 0.15 gives Convert.ToInt32(85.0) = 85. Convert.ToInt32
        /// rounds, so floating-point error in the reserve does not shift the percent.
        /// </summary>
        private int ScreenCacheLimitInPercent
        {
            get => Convert.ToInt32((1 - m_PreCachingMemoryReserve) * 100);
            set
            {
                // Define minimum and maximum values for screen cache limit, later my be handled as project settings
                // or screens to cache can get calculated dynamically depending on the resources available
                if (value < 50)
                {
                    // Values below 50 become 50 (reserve 0.5) and values above 90 become 90
                    // (reserve 0.1).
                    value = 50;
                }
                else if (value > 90)
                {
                    value = 90;
                }

                m_PreCachingMemoryReserve = 1d - (value / 100d);

                if (m_DynamicAutoCacheCleanupThresholdMonitor != null)
                {
                    // Once the monitor exists, each percent change resets its lower boundary to 0,
                    // so the reserve-based value is used whenever it is positive.
                    m_DynamicAutoCacheCleanupThresholdMonitor.LowerBoundary = 0;
                }
            }
        }

        /// <summary>
        /// The constructor does not subscribe to user or key events; Init must be called for them
        /// to take effect.
        /// </summary>
        void IScreenManager.Init()
        {
            RegisterCurrentUserChanged();
        }

        /// <summary>
        /// Resolved on first use through GetServiceSafe and cached; if the result is null, the
        /// lookup runs again on the next access.
        /// </summary>
        protected ISecurityServiceCF SecurityService
        {
            get
            {
                if (m_SecurityService == null)
                {
                    m_SecurityService = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
                }

                return m_SecurityService;
            }
        }

        private static ISystemSettings SystemSettings => GlobalsBase.Instance.SystemSettings;

        /// <summary>
        /// Hardware navigation and alarm keys are hooked only on key panels when a message filter
        /// service exists; user changes are always hooked. UnRegisterCurrentUserChanged reads
        /// IsKeyPanel again to undo the same set.
        /// </summary>
        private void RegisterCurrentUserChanged()
        {
            if (SystemSettings.IsKeyPanel)
            {
                IMessageFilterService messageFilterService = ServiceContainerCF.GetServiceSafe<IMessageFilterService>();

                if (messageFilterService != null)
                {
                    messageFilterService.TerminalNavigationKeyClicked += HandleTerminalNavigationKeyClikced;
                    messageFilterService.AlarmButtonKeyClicked += HandleAlarmButtonKeyClicked;
                }
            }

            SecurityService.CurrentUserChanged += CurrentUserChanged;
        }

        private void UnRegisterCurrentUserChanged()
        {
            if (SystemSettings.IsKeyPanel)
            {
                IMessageFilterService messageFilterService = ServiceContainerCF.GetServiceSafe<IMessageFilterService>();

                if (messageFilterService != null)
                {
                    messageFilterService.TerminalNavigationKeyClicked -= HandleTerminalNavigationKeyClikced;
                    messageFilterService.AlarmButtonKeyClicked -= HandleAlarmButtonKeyClicked;
                }
            }

            SecurityService.CurrentUserChanged -= CurrentUserChanged;
        }

        /// <summary>
        /// Marshals to the UI thread. With no real active screen it does nothing; otherwise it
        /// closes all dialogs. If the new user may not access the active screen, it returns to the
        /// start screen; otherwise it closes only the popups that user may not access.
        /// </summary>
        private void CurrentUserChanged(object sender, CurrentUserChangedEventArgs e)
        {
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(() => CurrentUserChanged(sender, e));
                return;
            }

            if (ActiveScreen is ScreenStub)
            {
                return;
            }

            CloseAllDialogs();

            if (SecurityService.IsAccessGranted(ActiveScreen, null, false) == false)
            {
                StartScreen();
                return;
            }

            CloseWindowScreens(true);
        }

        private void HandleTerminalNavigationKeyClikced(object sender, TerminalKeyEventArgs e)
        {
            if (SystemSettings.IsKeyPanel)
            {
                // Handled tells the message filter whether the key was consumed.
                e.Handled = HandleTerminalKeys(e);
            }
        }

        private void HandleAlarmButtonKeyClicked(object sender, TerminalKeyEventArgs e)
        {
            if (SystemSettings.IsKeyPanel)
            {
                e.Handled = HandleTerminalKeys(e);
            }
        }

        /// <summary>
        /// Acts only on KeyDown and returns whether the key was consumed. End and keys with no case
        /// return false. PageUp and PageDown move back or forward on the active screen, Home shows
        /// the cached startup screen if a startup type is set, and F23 shows the screen configured
        /// as the alarm target.
        /// </summary>
        private bool HandleTerminalKeys(TerminalKeyEventArgs e)
        {
            IScreen activeScreenDerived;
            bool cancelEvent = false;

            if (e.Command == TerminalKeyEventArgs.KeyCommand.KeyDown)
            {
                switch (e.KeyCode)
                {
                    case Keys.End:
                        break;
                    case Keys.PageUp:
                        ActiveScreen?.BackScreen();
                        cancelEvent = true;
                        break;
                    case Keys.Home:
                        Type startUpScreenType = StartUpScreenType;

                        if (startUpScreenType != null)
                        {
                            IScreen startScreen = GetScreenFromCache(startUpScreenType, string.Empty);
                            startScreen?.Show();
                            cancelEvent = true;
                        }
                        break;
                    case Keys.PageDown:
                        ActiveScreen?.ForwardScreen();
                        cancelEvent = true;
                        break;
                    case Keys.F23:
                        // A null or empty alarm target leaves the key unhandled.
                        if ((SystemSettings.AlarmButtonShowScreenTarget ?? string.Empty).Length <= 0)
                        {
                            return false;
                        }

                        // The five parts are joined in order into one name for Type.GetType with
                        // throwOnError true, so an unknown type throws instead of yielding null.
                        string[] screenDescription = new string[5];
                        string assemblyTypeName;

                        screenDescription[0] = Constants.ScreenTypeString;
                        screenDescription[1] = Separators.ColonSeparator;
                        screenDescription[2] = SystemSettings.AlarmButtonShowScreenTarget;
                        screenDescription[3] = ",";
                        // The assembly part is the full name of the assembly loaded from the
                        // executable path.
                        screenDescription[4] = Assembly.LoadFrom(GlobalsBase.ExecutablePath).FullName;

                        assemblyTypeName = string.Concat(screenDescription);
                        activeScreenDerived = GetScreenFromCache(Type.GetType(assemblyTypeName, true), string.Empty);

                        if (activeScreenDerived == null)
                        {
                            break;
                        }

                        activeScreenDerived.Show();
                        cancelEvent = true;
                        break;
                    default:
                        return false;
                }
            }

            return cancelEvent;
        }

        private Type StartUpScreenType
        {
            get => m_StartUpScreenType;
            set
            {
                if (m_StartUpScreenType == value)
                {
                    return;
                }

                m_StartUpScreenType = value;
            }
        }

        private IMainScreen MainScreen => m_MainScreen;

        /// <summary>
        /// Callers always get a non-null screen. Each call without an active screen creates a new
        /// ScreenStub, so two such results are never the same reference.
        /// </summary>
        private IScreen ActiveScreen
        {
            get => m_ActiveScreen ?? new ScreenStub();
            set
            {
                if (ReferenceEquals(m_ActiveScreen, value))
                {
                    return;
                }

                m_ActiveScreen = value;
                // The preview event fires with the new name, 0 and the screen id before the screen
                // has been shown; ActiveScreenChanged follows from its Shown event.
                OnPreviewActiveScreenChanged(new ActiveScreenChangedEventArgs(m_ActiveScreen.Name, 0, (short?)m_ActiveScreen.ScreenID));
                m_ActiveScreen.Shown += OnScreenShown;
            }
        }

        /// <summary>
        /// One-shot handler: it forwards a single Shown event as ActiveScreenChanged and then
        /// unsubscribes from that screen.
        /// </summary>
        private void OnScreenShown(object sender, ActiveScreenChangedEventArgs e)
        {
            OnActiveScreenChanged(e);
            ((IScreen)sender).Shown -= OnScreenShown;
        }
        /// <summary>
        /// Reuses an existing main screen. In headless mode it returns null and stores nothing, so
        /// each call checks again. A WinForms Form host gets a MainFormCF; any other host gets the
        /// type named by MainScreenTypeName. Shown is hooked to start the monitors and the
        /// preloading.
        /// </summary>
        private IMainScreen CreateMainScreen(object hostingContainer)
        {
            if (m_MainScreen != null)
            {
                return MainScreen;
            }

            // do not create any screen in headless mode
            if (SystemSettings.IsHeadless)
            {
                return null;
            }

            // in the VRT-Application we return a Form instead of a MainWiondow
            if (hostingContainer is System.Windows.Forms.Form)
            {
                m_MainScreen = CreateMainFormScreen();
            }
            else
            {
                Type mainScreenType = Type.GetType(MainScreenTypeName);

                m_MainScreen = (IMainScreen)Activator.CreateInstance(mainScreenType);
            }

            m_MainScreen.Shown += OnMainScreenShown;

            return MainScreen;
        }

        private void OnMainScreenShown(object sender, EventArgs e)
        {
            // Raising the event first starts the threshold monitors on the first show, before the
            // heap is cleared and preloading begins.
            OnMainScreenShown();
            ClearJitHeap();
            PreloadScreens();
        }

        /// <summary>
        /// Does nothing without a main screen or a screen. It records the name for the preload
        /// rules, hands the screen to the main screen, registers it through the normal
        /// RegisterScreen path, and waits for its first Shown to release queued screens.
        /// </summary>
        private void AddScreenToStartScreen(IScreen screen)
        {
            if (m_MainScreen == null || screen == null)
            {
                return;
            }

            m_PreloadscreenName = screen.Name;

            m_MainScreen.SetStartScreen(screen);
            RegisterScreen(screen);
            screen.Shown += HandleStartScreenShown;
        }

        /// <summary>
        /// One-shot: marks the start screen as shown, unsubscribes, and shows each queued screen in
        /// the order it was queued.
        /// </summary>
        private void HandleStartScreenShown(object sender, ActiveScreenChangedEventArgs e)
        {
            m_StartUpScreenHasBeenShown = true;
            ((IScreen)sender).Shown -= HandleStartScreenShown;

            foreach (IScreen screen in m_ScreensWaitingForStartup)
            {
                screen.Show();
            }

            m_ScreensWaitingForStartup.Clear();
        }

        private void ShowScreenAfterStartup(IScreen screen)
        {
            m_ScreensWaitingForStartup.Add(screen);
        }

        /// <summary>
        /// Resolves INativeAPI on every call.
        /// </summary>
        private static void ClearJitHeap()
        {
            ServiceContainerCF.GetService<INativeAPI>().ClearJitHeapSynchronized();
        }

        /// <summary>
        /// Runs only on Windows CE with a non-empty preload list. Each listed type is resolved from
        /// the cache and announced on the splash screen. Forms other than the start screen are
        /// shown in preload mode one at a time, and messages are pumped until OnPreloadShown closes
        /// each one. Afterwards the screen that tried to register during preloading, if any, is
        /// shown.
        /// </summary>
        private void PreloadScreens()
        {
            // no preloading supported on windows,since we got no splash screens
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                return;
            }

            if (GlobalsBase.PreloadScreens.Length == 0)
            {
                return;
            }

            m_IsPreloading = true;
            m_PreloadCount = 0;
            int preloadCount = 0;
            Type[] preloadScreens = GlobalsBase.PreloadScreens;

            for (int n = 0; n < preloadScreens.Length; n++)
            {
	            Type screenType = preloadScreens[n];
	            IScreen screen = GetScreenFromCache(screenType, string.Empty);
	            // Null when the screen is not a Form; such screens are announced but not shown.
	            IForm form = screen as Form;

                if (screen == null)
                {
                    continue;
                }

                // The number is taken before it is incremented, so the first shown screen reads 0,
                // and skipped screens repeat the number of the next shown one.
                string msg = $"{preloadCount}. Preloading '{screen.Name}'";
                ServiceContainerCF.GetService<ISplashService>().AddMessage(msg, false);

                if (form == null)
                {
                    continue;
                }

	            if (screen.Name == m_PreloadscreenName)
	            {
	                continue;
                }

                m_PreloadCount++;
                preloadCount++;

                // IsPreloading makes RegisterScreen return true at once, so a preload show changes
                // neither the active screen nor the open lists.
                form.IsPreloading = true;
                form.PreloadShown += OnPreloadShown;
                screen.Show();

                // wait until screen is shown
                while (m_PreloadCount > 0)
                {
                    // DoEvents lets the show and its PreloadShown handler run on this thread;
                    // without it, m_PreloadCount would never fall and the loop would not end.
                    PeldevioApplication.DoEvents();
                }
            }

            ServiceContainerCF.GetService<ISplashService>().RemoveMessage("Remove Heater");

            m_IsPreloading = false;

            // A screen requested during preloading is shown only now that m_IsPreloading is false,
            // so RegisterScreen accepts it.
            if (m_LastClosedPreloadScreen != null)
            {
                GetScreenFromCache(m_LastClosedPreloadScreen).Show();
            }
        }

        /// <summary>
        /// Unsubscribes, closes the preloaded screen, and decrements the counter that the
        /// PreloadScreens loop waits on.
        /// </summary>
        private void OnPreloadShown(object sender, ActiveScreenChangedEventArgs e)
        {
            IScreen screen = sender as IScreen;
            ((IForm)(sender as Form)).PreloadShown -= OnPreloadShown;
            screen.Close();
            m_PreloadCount--;
        }

        /// <summary>
        /// Screens in preload mode pass at once. During preloading, any screen other than the start
        /// screen is recorded and refused. After that, dialogs close, the access check runs, and a
        /// non-popup closes all popups. With a main screen, progress runs: a non-zero result
        /// returns its sign, and zero shows the screen as a popup window or as the active screen.
        /// Without a main screen it returns true and records nothing.
        /// </summary>
        private bool RegisterScreen(IScreen screen, Func<int> progress)
        {
            IForm form = screen as Form;

            if (form != null && form.IsPreloading)
            {
                return true;
            }

            if (m_IsPreloading && screen.Name != m_PreloadscreenName)
            {
                m_LastClosedPreloadScreen = new ScreenStackInfo(screen.GetType(), ((IInstantiatable)screen).InstanceName);
                return false;
            }

            // Dialogs close before the access check, so even a refused screen closes them.
            CloseAllDialogs();

	        if (SecurityService.IsAccessGranted(screen) == false)
	        {
                return false;
	        }

	        if (screen.PopupScreen == false)
            {
                CloseWindowScreens();
            }

            if (m_MainScreen != null)
            {
                // registers the screen (both for manual, and automatic switching)
                int registerResult = progress();
                // Both delegates in this class add the screen at most once and return 0, so they
                // always reach the show step.
                if (registerResult != 0)
                {
                    return registerResult > 0;
                }

                if (screen.PopupScreen)
                {
                    ShowScreenWindow(screen);
                }
                else
                {
                    ShowScreen(screen);
                }

                return true;
            }

            return true;
        }

        /// <summary>
        /// Posts UpdateScreenOrder through InvokeAsynchronous; the start screen appears on a later
        /// message, not during this call.
        /// </summary>
        protected virtual void StartScreen()
        {
            ShowWithLowerThreadPriority(UpdateScreenOrder);
        }

        protected virtual bool RegisterScreen(IScreen screen)
        {
            return RegisterScreen(screen, () =>
            {
                if (m_OpenScreens.Contains(screen))
                {
                    return 0;
                }

                m_OpenScreens.Add(screen);

                return 0;
            });
        }

        private bool RegisterScreenWindow(IScreen screen)
        {
            return RegisterScreen(screen, () =>
            {
                if (!m_OpenScreens.Contains(screen))
                {
                    m_OpenScreens.Add(screen);
                }

                return 0;
            });
        }

        /// <summary>
        /// The screen becomes active before CloseNonCacheableScreens runs, so that pass skips it.
        /// </summary>
        private void ShowScreen(IScreen screen)
        {
            ActiveScreen = screen;
            MainScreen.AddScreen(screen);
            CloseNonCacheableScreens();
        }

        private void ShowScreenWindow(IScreen screen)
        {
            // Added before the Form check, so a non-Form popup is still tracked and later closed
            // by CloseWindowScreens.
            m_LoadedPopupScreens.Add(screen);

            System.Windows.Forms.Form form = screen as System.Windows.Forms.Form;

            if (form == null)
            {
                return;
            }

            // keep the client size while the window buttons change
            Size clientSize = form.ClientSize;
            form.ControlBox = true;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.ClientSize = clientSize;
        }

        /// <summary>
        /// A popup closes itself. For any other screen, if a screen is active, all popups close and
        /// the active screen goes back; the argument is only used to test PopupScreen.
        /// </summary>
        private void CloseScreen(IScreen screen)
        {
            if (screen.PopupScreen)
            {
                CloseScreenWindow(screen);
                return;
            }

            if (m_ActiveScreen != null)
            {
                CloseWindowScreens();
                m_ActiveScreen.BackScreen();
            }
        }

        private static void CloseScreenWindow(IScreen screen)
        {
            screen.Close();
        }

        /// <summary>
        /// Copied to an array first, so entries that ClosingScreen removes during a close do not
        /// disturb the loop. With true, only popups the current user may not access are closed.
        /// </summary>
        private void CloseWindowScreens(bool onlyScreensWithoutAccess = false)
        {
            IScreen[] screens;

            if (onlyScreensWithoutAccess)
            {
                screens = m_LoadedPopupScreens.Where(IsScreenAccessDenied).ToArray();
            }
            else
            {
                screens = m_LoadedPopupScreens.ToArray();
            }

            foreach (IScreen screen in screens)
            {
                screen.Close();
            }
        }

        /// <summary>
        /// Closes every open screen that is not the active screen, not cacheable and not a popup.
        /// Screens are collected first because closing them leads to removal from m_OpenScreens.
        /// </summary>
        private void CloseNonCacheableScreens()
        {
            IList<IScreen> screensToClose = new List<IScreen>();

            foreach (IScreen screen in m_OpenScreens)
            {
                if (screen == m_ActiveScreen)
                {
                    continue;
                }

                if (screen.IsCacheable)
                {
                    continue;
                }

                if (screen.PopupScreen)
                {
                    continue;
                }

                screensToClose.Add(screen);
            }

            while (screensToClose.Count > 0)
            {
                screensToClose[0].Close();
                screensToClose.RemoveAt(0);
            }
        }

        /// <summary>
        /// When a non-popup closes and it is the only non-popup left, all popups close, the main
        /// screen drops its previous screen, and the application exits; that branch leaves the
        /// lists as they are. Otherwise the screen is removed from the popup and open lists.
        /// </summary>
        protected virtual void ClosingScreen(IScreen screen)
        {
            if (ShouldCloseWindowScreens(screen))
            {
                // sometimes is there another screen opened (Popup Screens for example)
                // in this cases we have to close all windows before we close the startscreen
                // to free all resources
                CloseWindowScreens();

                m_MainScreen.ClearPreviousScreen();
                PeldevioApplication.Exit(screen);

                return;
            }

            if (screen.PopupScreen && m_LoadedPopupScreens.Contains(screen))
            {
                m_LoadedPopupScreens.Remove(screen);
            }

            m_OpenScreens.Remove(screen);
        }

        /// <summary>
        /// Adds the dialog to the lock-guarded list at most once and subscribes Closed only on that
        /// first add, so HandleScreenClosed can remove it.
        /// </summary>
        protected virtual void RegisterDialog(IClosableDialogCF dialog)
        {
            lock (m_OpenDialogsLock)
            {
                if (m_OpenDialogs.Contains(dialog))
                {
                    return;
                }

                m_OpenDialogs.Add(dialog);
            }

            dialog.Closed += HandleScreenClosed;
        }

        /// <summary>
        /// Ignores senders that are not IClosableDialogCF, then unsubscribes and removes the dialog
        /// under the lock.
        /// </summary>
        private void HandleScreenClosed(object sender, EventArgs e)
        {
            if (!(sender is IClosableDialogCF screen))
            {
                return;
            }

            screen.Closed -= HandleScreenClosed;

            lock (m_OpenDialogsLock)
            {
                m_OpenDialogs.Remove(screen);
            }
        }

        private void CloseAllDialogs()
        {
            lock (m_OpenDialogsLock)
            {
                // Walks from the end, so if a Close raises Closed on this thread,
                // HandleScreenClosed can take the reentrant lock and remove that entry without
                // shifting indices still to be visited.
                for (int n = m_OpenDialogs.Count - 1; n >= 0; n--)
                {
                    m_OpenDialogs[n].Close();
                }
            }
        }

        /// <summary>
        /// The closing screen is still in m_OpenScreens when this runs. [A] gives true, [A, popup
        /// P] gives 2 - 1 = 1 and true, and [A, B, P] gives false.
        /// </summary>
        private bool ShouldCloseWindowScreens(IScreen screen)
        {
            // if we close a popup, we don't close all popups
            if (screen.PopupScreen)
            {
                return false;
            }

            // there's only the current screen opened so we return that we shall close all popups
            if (m_OpenScreens.Count == 1)
            {
                return true;
            }

            int numberOfOpenPopups = 0;

            // collect number of open popups, because we don't want them to take effect on the clean up
            foreach (IScreen openScreen in m_OpenScreens)
            {
                if (openScreen.PopupScreen)
                {
                    numberOfOpenPopups++;
                }
            }

            // if there are only the current screen visble we return true
            if (m_OpenScreens.Count - numberOfOpenPopups == 1)
            {
                return true;
            }

            // otherwise we got no reason to close popups
            return false;
        }

        /// <summary>
        /// Only posts the action through InvokeAsynchronous; no thread priority is changed here.
        /// </summary>
        private static void ShowWithLowerThreadPriority(Action action)
        {
            PeldevioApplication.InvokeAsynchronous(action);
        }

        /// <summary>
        /// With no startup type it does nothing. If the active screen's Name matches the startup
        /// type's Name, only the popups close; otherwise the startup screen is fetched from the
        /// cache with Constants.ScreenTypeString as the instance name and shown.
        /// </summary>
        private void UpdateScreenOrder()
        {
            if (m_StartUpScreenType == null)
            {
                return;
            }

            if (ActiveScreen != null)
            {
                if (ActiveScreen.Name == m_StartUpScreenType.Name)
                {
                    CloseWindowScreens();
                }
                else
                {
                    IScreen screen = GetScreenFromCache(m_StartUpScreenType, Constants.ScreenTypeString);
                    if (screen == null)
                    {
                        return;
                    }

                    screen.Show();
                }
            }
        }

        protected virtual IScreen ForwardScreen
        {
            get
            {
                // Passes the active screen's type and instance to the stack and resolves the
                // returned entry; a null entry gives a null screen.
                var info = m_NavigationStack.Forward(new ScreenStackInfo(ActiveScreen.GetType(), ((IInstantiatable)ActiveScreen).InstanceName));

                var screen = GetScreenFromCache(info);

                return screen;
            }
        }

        protected virtual IScreen BackScreen
        {
            get
            {
                var info = m_NavigationStack.Back(new ScreenStackInfo(ActiveScreen.GetType(), ((IInstantiatable)ActiveScreen).InstanceName));

                var screen = GetScreenFromCache(info);

                return screen;
            }
        }

        /// <summary>
        /// While preloading, a push happens only while the back stack is empty.
        /// </summary>
        protected virtual void PushActiveScreenToStack()
        {
            if (ActiveScreen == null)
            {
                return;
            }

            if (m_IsPreloading && m_NavigationStack.BackCount > 0)
            {
                return;
            }
            var info = new ScreenStackInfo(ActiveScreen.GetType(), ((IInstantiatable)ActiveScreen).InstanceName);
            m_NavigationStack.PushScreenToStack(info);
        }

        protected virtual IList<IScreen> OpenScreens => m_OpenScreens;
        protected virtual IList<IScreen> LoadedPopupScreens => m_LoadedPopupScreens;

        /// <summary>
        /// Every hourglass method checks SupportingHourglass first and does nothing without it.
        /// </summary>
        protected virtual void ShowHourglass()
        {
            if (m_HourglassService.Value.SupportingHourglass() == false)
            {
                return;
            }

            m_HourglassService.Value.ShowHourglass();
        }

        protected virtual void ShowHourglassNoDelay(int xCenterPosition, int yCenterPosition)
        {
            if (m_HourglassService.Value.SupportingHourglass() == false)
            {
                return;
            }

            m_HourglassService.Value.ShowHourglassNoDelay(xCenterPosition, yCenterPosition);
        }

        /// <summary>
        /// Stops hourglass painting, then repaints the hourglass area on every other open screen
        /// and finally on the given one, which may be null.
        /// </summary>
        protected virtual void HideHourglass(IScreen screen)
        {
            if (m_HourglassService.Value.SupportingHourglass() == false)
            {
                return;
            }

            m_HourglassService.Value.PaintHourGlass = false;

            foreach (IScreen openScreen in m_OpenScreens)
            {
                if (openScreen == screen)
                {
                    continue;
                }

                Invalidate(openScreen);
            }

            if (screen != null)
            {
                Invalidate(screen);
            }
        }

        protected virtual void SetHourglassCenterPos(Point point)
        {
            if (m_HourglassService.Value.SupportingHourglass() == false)
            {
                return;
            }

            m_HourglassService.Value.SetCenterPos(point);
        }

        /// <summary>
        /// Converts the hourglass rectangle to the form's client coordinates and invalidates only
        /// that area; disposed forms are skipped.
        /// </summary>
        private void Invalidate(IScreen screen)
        {
            Form form = screen as Form;

            if (form.IsDisposed)
            {
                return;
            }

            Rectangle rectangle = form.RectangleToClient(m_HourglassService.Value.HourglassRect);
            form.InvalidateRect(rectangle);
        }

        private IScreen GetScreenFromCache(Type screenType, string instanceName)
        {
            // Returns whatever the global reference service yields for the path; callers check for
            // null.
            return m_GlobalReferenceService.GetObject<IScreen>(ScreenPathHelper.GetPath(screenType, instanceName));
        }

        private IScreen GetScreenFromCache(ScreenStackInfo info)
        {
            if (info == null)
            {
                return null;
            }
            return GetScreenFromCache(info.Type, info.InstanceName);
        }

        private static IMainScreen CreateMainFormScreen()
        {
            IMainScreen screen = new MainFormCF();

            return screen;
        }

        /// <summary>
        /// Stops and disposes both monitors, then unsubscribes from user and key events; any
        /// exception from unsubscribing is swallowed so Dispose completes.
        /// </summary>
        private void Cleanup()
        {
            if (m_DynamicAutoCacheCleanupThresholdMonitor != null)
            {
                m_DynamicAutoCacheCleanupThresholdMonitor.Stop();
                m_DynamicAutoCacheCleanupThresholdMonitor.Dispose();
            }

            if (m_AutoCacheCleanupThresholdMonitor != null)
            {
                m_AutoCacheCleanupThresholdMonitor.Stop();
                m_AutoCacheCleanupThresholdMonitor.Dispose();
            }

            try
            {
                UnRegisterCurrentUserChanged();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Peeks without moving the stacks, so logging does not change navigation.
        /// </summary>
        private ScreenStackInfo ForwardScreenStackInfo()
        {
            return m_NavigationStack.PeekForwardStack();
        }

        private ScreenStackInfo BackScreenStackInfo()
        {
            return m_NavigationStack.PeekBackStack();
        }

        private ScreenStackInfo StartupScreenStackInfo()
        {
            return new ScreenStackInfo(StartUpScreenType, ".Current");
        }

        #region IScreenManager
        IMainScreen IScreenManager.GetMainScreen(object hostingContainer)
        {
            return CreateMainScreen(hostingContainer);
        }

        IMainScreen IScreenManager.MainScreen => MainScreen;

        void IScreenManager.StartUpScreen(IScreen screen)
        {
            AddScreenToStartScreen(screen);
        }

        void IScreenManager.StartScreen()
        {
            StartScreen();
        }

        bool IScreenManager.StartupScreenHasBeenShown => m_StartUpScreenHasBeenShown;

        void IScreenManager.ShowScreenAfterStartupScreen(IScreen screen)
        {
            ShowScreenAfterStartup(screen);
        }

        bool IScreenManager.RegisterScreen(IScreen screen)
        {
            return RegisterScreen(screen);
        }

        bool IScreenManager.RegisterScreenWindow(IScreen screen)
        {
            return RegisterScreenWindow(screen);
        }

        void IScreenManager.ClosingScreen(IScreen screen)
        {
            ClosingScreen(screen);
        }

        /// <summary>
        /// Returns the raw field, which may be null, unlike the private ActiveScreen property.
        /// </summary>
        IScreen IScreenManager.ActiveScreen => m_ActiveScreen;

        IScreen IScreenManager.ForwardScreen => ForwardScreen;

        IScreen IScreenManager.BackScreen => BackScreen;

        void IScreenManager.PushActiveScreenToStack()
        {
            PushActiveScreenToStack();
        }

        Type IScreenManager.StartUpScreenType
        {
            get => StartUpScreenType;
            set => StartUpScreenType = value;
        }

        void IScreenManager.CloseActiveScreen(IScreen screen)
        {
            CloseScreen(screen);
        }

        [PeldevioBrowsable(false)]
        IEnumerable<IScreen> IScreenManager.OpenScreens => OpenScreens;

        [PeldevioBrowsable(false)]
        IEnumerable<IScreen> IScreenManager.LoadedPopupScreens => LoadedPopupScreens;

        [PeldevioBrowsable(false)]
        int IScreenManager.ScreenCacheLimitInPercent
        {
            get => ScreenCacheLimitInPercent;

            set => ScreenCacheLimitInPercent = value;
        }
        #region HourGlass
        bool IScreenManager.PaintHourGlass
        {
            get => m_HourglassService.Value.PaintHourGlass;
            set => m_HourglassService.Value.PaintHourGlass = value;
        }

        void IScreenManager.ShowHourglass()
        {
            ShowHourglass();
        }

        void IScreenManager.ShowHourglassNoDelay(int xCenterPosition, int yCenterPosition)
        {
            ShowHourglassNoDelay(xCenterPosition, yCenterPosition);
        }

        void IScreenManager.HideHourglass(IScreen screen)
        {
            HideHourglass(screen);
        }

        void IScreenManager.SetHourglassCenterPos(Point point)
        {
            SetHourglassCenterPos(point);
        }
        #endregion
        event EventHandler IScreenManager.MainScreenShown
        {
            add => MainScreenShown += value;
            remove => MainScreenShown -= value;
        }

        event EventHandler<ActiveScreenChangedEventArgs> IScreenManager.ActiveScreenChanged
        {
            add => ActiveScreenChanged += value;
            remove => ActiveScreenChanged -= value;
        }

        event EventHandler<ActiveScreenChangedEventArgs> IScreenManager.PreviewActiveScreenChanged
        {
            add => PreviewActiveScreenChanged += value;
            remove => PreviewActiveScreenChanged -= value;
        }

        void IScreenManager.RegisterDialog(System.Windows.Forms.Form dialog)
        {
            // Wraps the WinForms Form in a ClosableDialogFormAdapter so it joins the same list
            // that CloseAllDialogs closes.
            RegisterDialog(new ClosableDialogFormAdapter(dialog));
        }

        void IScreenManager.RegisterDialog(IClosableDialogCF dialog)
        {
            RegisterDialog(dialog);
        }
        #endregion IScreenManager

        /// <summary>
        /// Only IScreenCacheInfo screens are counted; a higher usage count puts a screen later in
        /// the eviction order.
        /// </summary>
        void IScreenManager.IncreaseReferenceCounter(IScreen screen)
        {
            if (screen is IScreenCacheInfo infoScreen)
            {
                infoScreen.IncreaseUsage();
            }
        }
        void IDisposable.Dispose()
        {
            Cleanup();
        }
        #region ScreenNavigationActions(ActionTable)
        /// <summary>
        /// With no active screen, these actions reach a fresh ScreenStub.
        /// </summary>
        public void ActionStartScreen()
        {
            ActiveScreen.StartScreen();
        }

        public void ActionBackScreen()
        {
            ActiveScreen.BackScreen();
        }

        public void ActionForwardScreen()
        {
            ActiveScreen.ForwardScreen();
        }

        public void ActionCloseScreen()
        {
            ActiveScreen.CloseNavigation();
        }
        /// <summary>
        /// Wrapper function for the{WriteActionLog} function to log action for the Screen Navigation
        /// </summary>
        /// <param name="info">Info containing Screen Typename and its Instance</param>
        /// <param name="objectName">Name of object that triggers the action</param>
        /// <param name="eventName">Name of the event that was triggered</param>
        /// <param name="action">Name of the Actions</param>
        /// <param name="description">description</param>
        public void LogScreenJumpAction(ScreenStackInfo info, string objectName, string eventName, string action, string description)
        {
            if (info != null)
            {
                // A missing info logs nothing; a null Type is logged as "DEFAULT".
                string typeName = info.Type == null ? "DEFAULT" : info.Type.Name;
                GlobalsBase.AuditTrailService.LogAction(objectName, eventName, action, typeName, info.InstanceName, description);
            }

        }
        public void LogActionCloseScreen(string objectName,string eventName, string action,string description)
        {
            // Logs the currently active screen as the target of the close.
            var info = new ScreenStackInfo(ActiveScreen.GetType(), ((IInstantiatable)ActiveScreen).InstanceName);
            LogScreenJumpAction(info, objectName, eventName, action, description);
        }

        public void LogActionBackScreen(string objectName, string eventName, string action, string description)
        {
            var info = BackScreenStackInfo();
            LogScreenJumpAction(info, objectName, eventName, action, description);
            
        }
        public void LogActionForwardScreen(string objectName, string eventName, string action, string description)
        {
            var info = ForwardScreenStackInfo();
            LogScreenJumpAction(info, objectName, eventName, action, description);
        }
        public void LogActionStartScreen(string objectName, string eventName, string action, string description)
        {
            var info = StartupScreenStackInfo();
            LogScreenJumpAction(info, objectName, eventName, action, description);
        }
        #endregion

        #region ScreenCacheMethods
        private bool IsCachable(IScreen screen)
        {
            // Excludes the screen that IsActiveScreen reports, which is the first open entry by
            // name.
            return screen.IsCacheable && IsActiveScreen(screen) == false;
        }

        private bool IsScreenAvailable(IScreenCacheInfo screen)
        {
            // Compares references with ActiveScreen, so another instance of the same screen counts
            // as available.
            return screen != ActiveScreen;
        }
        private bool IsScreenAccessDenied(IScreen screen)
        {
            // Uses the same access-check arguments as CurrentUserChanged, so popups are judged the
            // same way as the active screen.
            return SecurityService.IsAccessGranted(screen, null, false) == false;
        }

        #endregion

    }
}
