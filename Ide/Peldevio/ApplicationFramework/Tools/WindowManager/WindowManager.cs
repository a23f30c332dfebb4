/*
 * Owns the IDE main window and everything docked in it. It creates the window at start-up,
 * restores and saves its bounds, and loads, saves and hides the docking layout. It also builds
 * document, tool, ribbon and modal windows for other tools. Init must run before Run and before
 * most other members, because they use the main window that Init creates; Run then hooks project
 * manager events so the layout follows the project's open, load and close cycle. Tool windows are
 * kept in one binding list and looked up by title, while child windows sit in an ordered list that
 * decides where focus returns when one closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using ActiproSoftware.Windows.Controls.Docking.Primitives;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Ribbon;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using IWindow = Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindow;
using IWindowService = Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindowService;
using Peldevio.ApplicationFramework.Tools.ObjectNotification;
using System.Windows.Input;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Tools.Settings;
using Core.Api.Tools;
using Core.Api.ProjectTarget;
using Core.Api.Utilities;
using Core.Component.Api.Design;
using FrameworkElement = System.Windows.FrameworkElement;

namespace Peldevio.ApplicationFramework.Tools.WindowManager
{
    /// <summary>
    /// <see cref="ITool"/> responsible for the <see cref="IWindow"/> management.
    /// </summary>
    [Core.Api.DI.PeldevioTool]
    [Core.Api.Tools.DependentUpon(typeof(FileSettingsTool), typeof(Build.TargetManager.TargetSynchronizerTool), typeof(Commands.CommandTool), typeof(Localization.LocalizationTool))]
    public class WindowManager : ToolBaseIde, IWindowServiceIde, IWindowService
    {
        /// <summary>
        /// Static, so every instance shares one filter object even though each constructor assigns
        /// a new one; DeactivateMainForm adds this exact instance and ActivateMainForm removes it,
        /// so both must see the same reference.
        /// </summary>
        private static PreventApplicationActivationMessageFilter _preventApplicationActivationMessageFilter;

        /// <summary>
        /// Bare name of the per-user layout file; Init turns it into a full path through the file
        /// settings service when that service exists.
        /// </summary>
        private const string ApplicationConfigurationFilename = "PeldevioIDEWindowConfig.xml";
        /// <summary>
        /// Looked up under the application configurations path and loaded whenever the user layout
        /// is missing or fails to load.
        /// </summary>
        private const string DefaultConfigurationFilename = "DefaultPeldevioIDEWindowConfig.xml";

        /// <summary>
        /// Set once in Init; InternalHideDesktop saves to it and ShowDesktop loads from it, so
        /// those two calls read and write the same file.
        /// </summary>
        private string _configurationFilename;
        private MainWindow _mainWindow;

        /// <summary>
        /// Becomes true after the first InternalLoadDesktop and is never reset; InternalSaveDesktop
        /// writes nothing until then.
        /// </summary>
        private bool _desktopLoaded;
        /// <summary>
        /// Nesting depth behind the SuspendLayout property, never below zero.
        /// </summary>
        private int _suspend;

        /// <summary>
        /// Captured in Run from the dock site so EnableSwitcher can put it back after
        /// DisableSwitcher clears it; before Run it is null.
        /// </summary>
        private SwitcherBase _switcher;
        /// <summary>
        /// Ordered oldest to newest; the last entry is the window that gets focus back when another
        /// child closes. Read through OpenWindows, which creates the list on first use.
        /// </summary>
        private List<object> _openWindows;
        private readonly ILazy<INativeAPI> _nativeApi;
        /// <summary>
        /// Every tool window created here, including auto-hide ones, is appended so GetToolWindow
        /// and PersistHeadlessState can find it later.
        /// </summary>
        private readonly BindingList<IToolWindow> _toolWindows;

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowManager"/> class.
        /// </summary>
        public WindowManager()
            : this(ServiceContainerCF.GetServiceLazy<INativeAPI>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowManager"/> class.
        /// </summary>
        private WindowManager(ILazy<INativeAPI> nativeApiLazy)
        {
            // Display name the tool framework shows for this tool.
            Name = "Window Management";
            _nativeApi = nativeApiLazy;
            // Each construction replaces the shared static filter; a filter added through
            // DeactivateMainForm before a later construction could then no longer be removed
            // through ActivateMainForm.
            _preventApplicationActivationMessageFilter = new PreventApplicationActivationMessageFilter();
            _toolWindows = new BindingList<IToolWindow>();
        }

        /// <summary>
        /// Gets the child windows open at any given time.
        /// </summary>
        private List<object> OpenWindows => _openWindows ?? (_openWindows = new List<object>());

        /// <summary>
        /// Gets the tool windows managed by the window manager
        /// </summary>
        protected virtual BindingList<IToolWindow> ToolWindows
        {
            get
            {
                return _toolWindows;
            }
        }

        /// <summary>
        /// Gets an open tool window given its key
        /// </summary>
        /// <param name="key"></param>
        protected virtual IToolWindow GetToolWindow(string key)
        {
            // The key is matched against the window title; when two tool windows share a title,
            // the one added first wins, and no match returns null.
            return ToolWindows.FirstOrDefault(w => w.Title == key);
        }

        /// <summary>
        /// Registers services with the registrar.
        /// </summary>
        protected override void RegisterServices()
        {
            // The base registrations come first; then this one instance answers for both window
            // service interfaces, and a fresh InformationProgressManager is registered beside it.
            base.RegisterServices();

            // register interface
            RegisterService(typeof(IWindowService));

            // Same object as IWindowService; the explicit interface members further down route
            // both contracts to the shared protected and private methods.
            RegisterService(typeof(IWindowServiceIde));

            // register as a service that dialogs can use to get localization strings.
            RegisterService(((IInformationProgressService)new InformationProgressManager()));
        }

        /// <summary>
        /// Loads the GUI desktop
        /// </summary>
        /// <param name="fileName">file from which to load desktop</param>
        private void InternalLoadDesktop(string fileName)
        {
            // Raised for the whole load so layout work stays suspended while panes are rebuilt;
            // the matching lower comes after the fallback.
            SuspendLayout = true;

            // if desktop doesn't exist, use the default
            if (!File.Exists(fileName) || !_mainWindow.LoadDockingLayout(fileName))
                LoadDefaultDesktop();

            // Lowers by one, so a suspend already raised by the project-loaded event still holds
            // (count 2 drops to 1).
            SuspendLayout = false;
            // From here on InternalSaveDesktop may write the layout.
            _desktopLoaded = true;
        }

        /// <summary>
        /// Loads the default desktop.
        /// </summary>
        private void LoadDefaultDesktop()
        {
            // The boolean result is ignored, so a failed default load still counts as a loaded
            // desktop.
            _mainWindow.LoadDockingLayout(Path.Combine(PeldevioApplication.ConfigurationsPath, DefaultConfigurationFilename));
        }

        /// <summary>
        /// Stores the desktop to persistent storage.
        /// </summary>
        /// <param name="fileName">file at which to save desktop</param>
        private void InternalSaveDesktop(string fileName)
        {
            // Before any layout has been loaded, for example when a project is closed before one
            // was opened, nothing is written.
            if (_desktopLoaded)
            {
                // Runs before the layout is captured, so windows hidden only because of a headless
                // target are saved as shown.
                PersistHeadlessState();
                _mainWindow.SaveDockingLayout(fileName);
            }
        }

        /// <summary>
        /// Only acts when the current target's terminal is headless; any null along the service,
        /// target, description or ITerminal cast chain makes the test false and returns at once.
        /// </summary>
        private void PersistHeadlessState()
        {
            // Null-conditional steps let a missing target service or target info yield null
            // instead of throwing.
            var target = ServiceContainerCF.GetService<ITargetService>()?.CurrentTargetInfo?.TerminalDescription;
            if (target?.CastTo<ITerminal>()?.IsHeadless != true)
                return;
            // Each window flagged as closed because of the headless target is shown again and its
            // flag cleared, so the next saved layout includes it.
            foreach (var toolWindow in ToolWindows.Where(toolWindow => toolWindow.IsClosedDueToHeadless))
            {
                toolWindow.Show();
                toolWindow.IsClosedDueToHeadless = false;
            }
        }

        /// <summary>
        /// Hides the entire GUI desktop (tool windows, document windows and ribbon)
        /// </summary>
        private void InternalHideDesktop()
        {
            // Suspends around save and hide so the hide does not trigger layout work; the count
            // returns to its prior value afterwards.
            SuspendLayout = true;
            // Saving must come before HideDockingLayout, otherwise the hidden state would be
            // captured instead of the working layout.
            InternalSaveDesktop(_configurationFilename);
            _mainWindow.HideDockingLayout();
            SuspendLayout = false;
        }

        /// <summary>
        /// Shows the GUI desktop
        /// </summary>
        private void ShowDesktop()
        {
            // The ribbon is built before the layout loads, so ribbon content exists when the
            // docking layout is applied.
            GetService<IRibbonService>().CreateRibbon();
            InternalLoadDesktop(_configurationFilename);
        }

        /// <summary>
        /// Creates the main window.
        /// </summary>
        private void CreateMainWindow()
        {
            // FinalClosing is wired here, so every main window this tool creates persists its
            // bounds and stops the tool manager when it finally closes.
            _mainWindow = new MainWindow();
            SetInitialWindowBounds();
            _mainWindow.FinalClosing += OnFinalClosing;
        }

        /// <summary>
        /// Sets the size of the initial window bounds.
        /// </summary>
        private void SetInitialWindowBounds()
        {
            // Default placement: full primary working area, maximized; the saved settings below
            // override it only when they hold a non-empty rectangle.
            _mainWindow.Width = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
            _mainWindow.Height = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
            _mainWindow.WindowState = WindowState.Maximized;

            // Without a file settings service the default maximized placement stays.
            var fileSettingsService = ServiceContainerCF.GetServiceSafe<IFileSettingsService>();
            if (fileSettingsService != null)
            {
                var startupSettings = fileSettingsService.LoadUserSettings<ProjectManager.WindowStartupSettings>();
                // The saved doubles are truncated to ints only for the visibility test; the window
                // itself later receives the untruncated values.
                var windowBounds = new Rectangle((int) startupSettings.Location.Left, (int) startupSettings.Location.Top, (int) startupSettings.Location.Width, (int) startupSettings.Location.Height);
                // Rectangle.IsEmpty is true only when X, Y, width and height are all zero, which
                // keeps the default placement when no bounds were saved.
                if (!windowBounds.IsEmpty)
                {
                    // Manual placement is required for the Left and Top values set below to take
                    // effect.
                    _mainWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                    // When the saved rectangle overlaps no screen, for instance after a monitor
                    // was removed, the saved size is kept but the window moves to the primary
                    // screen's top-left corner.
                    if (CheckWindowVisibility(windowBounds))
                    {
                        LoadWindowSizeSettings(startupSettings);
                        _mainWindow.Left = startupSettings.Location.Left;
                        _mainWindow.Top = startupSettings.Location.Top;
                    }
                    else
                    {
                        LoadWindowSizeSettings(startupSettings);
                        _mainWindow.Left = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Left;
                        _mainWindow.Top = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Top;
                    }
                }
            }
        }

        /// <summary>
        /// True as soon as any screen's working area intersects the bounds; with bounds
        /// 3000,0,800,600 and a single 1920x1080 screen it returns false.
        /// </summary>
        private bool CheckWindowVisibility(Rectangle windowBounds)
        {
            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                if (screen.WorkingArea.IntersectsWith(windowBounds))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the saved size in the Normal state; a saved Maximized state is applied
        /// afterwards through a one-shot Loaded handler.
        /// </summary>
        private void LoadWindowSizeSettings(ProjectManager.WindowStartupSettings startupSettings)
        {
            _mainWindow.WindowState = WindowState.Normal;
            _mainWindow.Width = startupSettings.Location.Width;
            _mainWindow.Height = startupSettings.Location.Height;
            if (startupSettings.WindowState == WindowState.Maximized)
            {
                // The local handler removes itself after its first run, so only the initial Loaded
                // event maximizes the window.
                void OnMainWindowOnLoaded(object sender, RoutedEventArgs e)
                {
                    _mainWindow.WindowState = WindowState.Maximized;
                    _mainWindow.Loaded -= OnMainWindowOnLoaded;
                }
                _mainWindow.Loaded += OnMainWindowOnLoaded;
            }
        }

        /// <summary>
        /// Stores state and bounds for SetInitialWindowBounds at the next start; with no file
        /// settings service nothing is saved.
        /// </summary>
        private void SaveWindowSizeSettings()
        {
            var fileSettingsService = ServiceContainerCF.GetServiceSafe<IFileSettingsService>();
            if (fileSettingsService != null)
            {
                var startupSettings = new ProjectManager.WindowStartupSettings();
                var windowState = _mainWindow.WindowState;
                // Only Normal and Maximized are kept; any other state, such as Minimized, is
                // stored as Maximized so the next start never opens minimized.
                startupSettings.WindowState = (windowState == WindowState.Normal || windowState == WindowState.Maximized ? _mainWindow.WindowState : WindowState.Maximized);
                var windowBounds = new Rect(_mainWindow.Left, _mainWindow.Top, _mainWindow.Width, _mainWindow.Height);
                startupSettings.Location = windowBounds;
                fileSettingsService.SaveUserSettings(startupSettings);
            }
        }

        /// <summary>
        /// Bounds are saved before the tool manager stops, while the file settings service is still
        /// reachable through the container.
        /// </summary>
        private void OnFinalClosing(object sender, EventArgs e)
        {
            SaveWindowSizeSettings();

            GetService<IToolManagerIde>().Stop();
        }

        /// <summary>
        /// Gets a value indicating whether to suspend layout.
        /// </summary>
        /// <value><c>true</c> if suspend layout; otherwise, <c>false</c>.</value>
        protected virtual bool SuspendLayout
        {
            // Reports suspended while at least one raise is still open; set true adds one level
            // and set false removes one, never going below zero. For example true, true, false
            // leaves it at 1 and still suspended.
            get => _suspend > 0;
            set
            {
                if (value)
                    _suspend++;
                else if (_suspend != 0)
                    _suspend--;
            }
        }

        /// <summary>
        /// Determines whether main window is the GUI's topmost window.
        /// </summary>
        /// <returns>
        /// <see langword="true" /> if the main window is the GUI's topmost window.
        /// </returns>
        public bool IsMainWindowOnTop() => _nativeApi.Value.GetForegroundWindow() == new WindowInteropHelper(MainWindow).Handle;

        /// <summary>
        /// Method called when one of the GUI's child windows is closed.
        /// </summary>
        /// <param name="window"></param>
        public void ChildWindowClosed(object window)
        {
            // Removing a window that was never tracked does nothing; focus is still handed on
            // below.
            OpenWindows.Remove(window);
            
            // Focus goes to the newest remaining child only when it is a WinForms Control; when it
            // is a WPF element, focus is left untouched. With no children left it returns to the
            // main window.
            if (OpenWindows.Count > 0)
            {
                if (OpenWindows.Last() is Control)
                    SetFocus(OpenWindows.Last());
            }
            else
            {
                SetFocus(MainWindow);
            }
        }

        /// <summary>
        /// Method called when one of the GUI's child windows is opened.
        /// </summary>
        /// <param name="window"></param>
        public void ChildWindowOpened(object window)
        {
            // Duplicates are not added, but focus is set again on every call.
            if (!OpenWindows.Contains(window))
                OpenWindows.Add(window);
            
            SetFocus(window);
        }

        /// <summary>
        /// Gets the main system window for the GUI.
        /// </summary>
        /// <value>The main window.</value>
        protected virtual Window MainWindow => _mainWindow;

        /// <summary>
        /// Deactivates the main window.
        /// </summary>
        /// <param name="deactivate">if set to <c>true</c>, main window gets deactivated.</param>
        protected virtual void DeactivateMainForm(bool deactivate)
        {
            // true installs the activation message filter and false removes it; both run on the
            // main window's thread.
            if (deactivate)
                DeactivateMainForm();
            else
                ActivateMainForm();
        }

        private void DeactivateMainForm()
        {
            // Before Init has created the main window the call does nothing.
            if (_mainWindow == null)
                return;
            // From another thread the same method is queued on the window's dispatcher and returns
            // at once, so the filter is installed only later, asynchronously.
            if (!_mainWindow.CheckAccess())
            {
                _mainWindow.Dispatcher.BeginInvoke((System.Action) DeactivateMainForm);
                return;
            }
            // Adds the shared static filter to the WinForms message loop; ActivateMainForm removes
            // the same instance.
            System.Windows.Forms.Application.AddMessageFilter(_preventApplicationActivationMessageFilter);
        }

        private void ActivateMainForm()
        {
            if (_mainWindow == null)
                return;
            // Same thread marshalling as DeactivateMainForm, so add and remove run in the order
            // they reach the dispatcher.
            if (!_mainWindow.CheckAccess())
            {
                _mainWindow.Dispatcher.BeginInvoke((System.Action) ActivateMainForm);
                return;
            }
            System.Windows.Forms.Application.RemoveMessageFilter(_preventApplicationActivationMessageFilter);
        }

        private IWindow CreateRibbonWindow(RibbonControl ribbonObject)
        {
            // The main window measures the ribbon before it is wrapped, so the holder receives a
            // ribbon whose size has already been worked out.
            _mainWindow.CalculatedRibbonSize(ribbonObject);

            return new RibbonWindowHolder(ribbonObject);
        }

        /// <summary>
        /// Creates the document window.
        /// </summary>
        /// <param name="controlToBeSited">The object to be sited.</param>
        /// <param name="windowTitle">The window title.</param>
        /// <param name="windowName">Name of the window.</param>
        /// <returns>IWindow object associated to the ManagedIDEWindow in which the sited FrameworkElement resides</returns>
        protected virtual IDocumentWindow CreateDocumentWindow(FrameworkElement controlToBeSited, string windowTitle, string windowName)
        {
            // A null control creates a holder without content, which is how the title-only
            // interface overload gets an empty document window.
            IDocumentWindow window = null;
            if (controlToBeSited != null)
            {
                window = new DocumentWindowHolder(_mainWindow, windowTitle, windowName, controlToBeSited);
            }
            else
            {
                window = new DocumentWindowHolder(_mainWindow, windowTitle, windowName);
            }
            return window;
        }

        /// <summary>
        /// Creates the document window.
        /// </summary>
        /// <param name="controlToBeSited">The object to be sited.</param>
        /// <param name="windowTitle">The window title.</param>
        /// <returns>IWindow object associated to the ManagedIDEWindow in which the sited FrameworkElement resides</returns>
        protected virtual IDocumentWindow CreateDocumentWindow(FrameworkElement controlToBeSited, string windowTitle)
        {
            // The title doubles as the window name, so "Main" gives a window titled and named
            // "Main".
            return CreateDocumentWindow(controlToBeSited, windowTitle, windowTitle);
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Init()
        {
            // The base initialisation runs first; the main window must exist before Run, the
            // desktop methods and the window factories are used.
            base.Init();

            // Create the main window
            CreateMainWindow();

            // With the service, the bare file name is resolved by FileName; without it the bare
            // name is used relative to the current directory.
            var fileSettingsService = ServiceContainerCF.GetServiceSafe<IFileSettingsService>();
            if (fileSettingsService != null)
                _configurationFilename = fileSettingsService.FileName(ApplicationConfigurationFilename);
            else
                _configurationFilename = ApplicationConfigurationFilename;
        }

        /// <summary>
        /// Runs this instance.
        /// </summary>
        protected override void Run()
        {
            // Each later step uses _mainWindow, so Init must already have run.
            base.Run();

            SetTitle(CaptionTextFormat.Default);

            var projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
            if (projectManager != null)
            {
                // ProjectCreated shares the ProjectLoaded handler, so creating a project also
                // raises the layout suspend.
                projectManager.ProjectCreated += _projectManager_ProjectLoaded;
                projectManager.ProjectOpened += _projectManager_ProjectOpened;
                projectManager.ProjectLoaded += _projectManager_ProjectLoaded;
                projectManager.ProjectSaved += _projectManager_ProjectSaved;
                projectManager.ProjectClosed += _projectManager_ProjectClosed;
            }

            // The bootstrapper decides whether the window becomes visible, but it is created and
            // configured in either case.
            if (ServiceContainerCF.GetService<IUiBootstrapperService>().ShowMainWindow)
                _mainWindow.Show();

            // Read after Show so the dock site's switcher can be captured for EnableSwitcher.
            _switcher = _mainWindow.DockSite.Switcher;
        }

        /// <summary>
        /// Sets the title.
        /// </summary>
        protected virtual void SetTitle(CaptionTextFormat format)
        {
            // The helper builds the caption from the chosen format; Default is used with no
            // project and Full once one is open or saved.
            _mainWindow.UpdateCaptionText(CaptionTextHelper.GetCaptionText(format));
        }

        private void _projectManager_ProjectClosed(object sender, EventArgs e)
        {
            // Saves the current layout to the configuration file and hides it before the caption
            // reverts to the default.
            InternalHideDesktop();

            SetTitle(CaptionTextFormat.Default);
        }

        private void _projectManager_ProjectOpened(object sender, ProjectOpenedEventArgs e)
        {
            // Sequence on open: enable the UI, lower the suspend raised by the load event, then
            // load the ribbon and layout. Traced: load sets the count to 1, this line drops it to
            // 0, and InternalLoadDesktop raises it to 1 and back to 0.
            EnableToolWindowsAndRibbon(true);

            SuspendLayout = false;

            ShowDesktop();

            // Update the title
            SetTitle(CaptionTextFormat.Full);
        }

        /// <summary>
        /// Raises the suspend; the project-opened handler lowers it again. If no open event
        /// follows, the count stays raised.
        /// </summary>
        private void _projectManager_ProjectLoaded(object sender, EventArgs e)
        {
            SuspendLayout = true;
        }

        void _projectManager_ProjectSaved(object sender, EventArgs e)
        {
            // Update the title now a save as may of changed the project's path
            SetTitle(CaptionTextFormat.Full);
        }

        /// <summary>
        /// Creates a modal form.
        /// </summary>
        /// <param name="controlToBeSited">The control to be sited.</param>
        /// <param name="windowTitle">The window title.</param>
        /// <param name="bitmap">Either a 16x16 or 32x32 Bitmap. Set to null if no icon is required.</param>
        /// <returns>A modal form.</returns>
        protected virtual Form CreateModalForm(Control controlToBeSited, string windowTitle, Bitmap bitmap)
        {
            // A null control yields null instead of a form.
            Form form = null;

            if (controlToBeSited != null)
            {
                // A control that is already a Form is configured and returned as is; any other
                // control is hosted inside a new ModalForm.
                form = controlToBeSited as Form;

                if (form != null)
                {
                    ConfigureModalForm(windowTitle, bitmap, form);
                }
                else
                {
                    form = new ModalForm();

                    ConfigureModalForm(windowTitle, bitmap, form);
                    // The client area is sized to the control, so a 300x200 control gives a
                    // 300x200 client area; borders add to the outer size.
                    form.ClientSize = new System.Drawing.Size(controlToBeSited.Width, controlToBeSited.Height);

                    // Added after sizing so the control sits in the already sized client area.
                    form.Controls.Add(controlToBeSited);
                }
            }

            return form;
        }

        private void ConfigureModalForm(string windowTitle, Bitmap bitmap, Form form)
        {
            // Fixed single border with no minimize or maximize box keeps the dialog at its set
            // size, opened in the normal state and centered on its parent.
            form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            form.Text = windowTitle;
            if (bitmap != null)
                form.Icon = System.Drawing.Icon.FromHandle(bitmap.GetHicon());
            form.MinimizeBox = false;
            form.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            form.MaximizeBox = false;
            form.WindowState = System.Windows.Forms.FormWindowState.Normal;
        }

        /// <summary>
        /// Creates the window.
        /// </summary>
        /// <param name="control">The control to be sited.</param>
        /// <param name="windowTitle">The window title.</param>
        /// <returns>The window</returns>
        protected virtual IWindow CreateWindow(object control, string windowTitle)
        {
            // Forwards with no bitmap.
            return CreateWindow(control, windowTitle, null);
        }

        /// <summary>
        /// Creates the window.
        /// </summary>
        /// <param name="control">The control to be sited.</param>
        /// <param name="windowTitle">The window title.</param>
        /// <param name="bitmap">Either a 16x16 or 32x32 Bitmap. Set to null if no icon is required.</param>
        /// <returns>The window</returns>
        protected virtual IWindow CreateWindow(object control, string windowTitle, Bitmap bitmap)
        {
            // The ribbon test comes first, so a ribbon is always wrapped as the ribbon window; any
            // other framework element becomes a document window, and every other type throws
            // NotSupportedException.
            if (control is RibbonControl)
            {
                return CreateRibbonWindow((RibbonControl)control);
            }
            else if (control is FrameworkElement)
            {
                return CreateDocumentWindow((FrameworkElement)control, windowTitle);
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates the tool window.
        /// </summary>
        /// <param name="contentProvider">Returns content for tool window.</param>
        /// <param name="windowTitle">The window title.</param>
        /// <param name="controlType">Type of sited control input, messages</param>
        /// <param name="allowFloating">Window can be docked.</param>
        /// <returns>Tool window.</returns>
        private IToolWindow CreateToolWindow(Func<FrameworkElement> contentProvider, string windowTitle, string controlType, bool allowFloating)
        {
            // Forwards with no overlay image.
            return CreateToolWindow(contentProvider, windowTitle, controlType, null, allowFloating);
        }

        /// <summary>
        /// Creates the tool window.
        /// </summary>
        /// <param name="contentProvider">Returns content for tool window.</param>
        /// <param name="windowTitle">The window title.</param>
        /// <param name="controlType">Type of sited control input, messages</param>
        /// <param name="overlayImage">Overlay image on tool window tab</param>
        /// <param name="allowFloating">Window can be docked.</param>
        /// <returns>Tool window.</returns>
        private IToolWindow CreateToolWindow(Func<FrameworkElement> contentProvider, string windowTitle, string controlType, string overlayImage, bool allowFloating)
        {
            // The holder takes a content provider rather than content, and the window is
            // registered in ToolWindows before it is returned.
            var tool = new ToolWindowHolder(_mainWindow, contentProvider, windowTitle, controlType, overlayImage, allowFloating);
            ToolWindows.Add(tool);
            return tool;
        }

        protected virtual long ShowFileDownloadDialog(string fileUrl)
        {
            // The native download call is routed through InvokeSynchronized, and its object result
            // is cast back to long.
            return (long)PeldevioApplication.InvokeSynchronized(new Func<string, long>(DoFileDownload), fileUrl);
        }

        /// <summary>
        /// Native entry point in the Windows shdocvw library, bound with Unicode strings.
        /// </summary>
        [DllImport("shdocvw", CharSet = CharSet.Unicode)]
        private static extern long DoFileDownload(string fileUrl);

        protected virtual void SetOwner(Window window)
        {
            // Makes the main window the owner of the given WPF window.
            window.Owner = MainWindow;
        }

        protected virtual IWindow ActiveScreenWindow
        {
            get
            {
                // Null when no project manager or no project is loaded; otherwise the first
                // designer item whose designer window is active, or null if none is.
                var pm = ServiceContainerCF.GetServiceSafe<IProjectManager>();

                if (pm == null || pm.Project == null)
                    return null;

                foreach (var item in pm.Project.GetDesignerProjectItems())
                {
                    if (item != null && item.DesignerWindow != null && item.DesignerWindow.IsActiveWindow)
                        return item.DesignerWindow;
                }

                return null;
            }
        }

        /// <summary>
        /// Re-evaluated on every access, so the two reads in GetDesignerProjectItem may see
        /// different designers if the active one changes in between.
        /// </summary>
        private IPeldevioDesignerHost CurrentPeldevioDesignerHost => ServiceContainerCF.GetServiceSafe<IDesignerEventService>().ActiveDesigner as IPeldevioDesignerHost;

        protected virtual void EnableToolWindowsAndRibbon(bool enable)
        {
            // The general components and tool windows are always switched; the active designer's
            // tabs and window are switched only when a designer project item with a window exists.
            _mainWindow.EnableGenericComponents(enable);
            _mainWindow.EnableToolWindows(enable);

            IDesignerProjectItem projectItem = GetDesignerProjectItem();

            if (projectItem != null)
            {
                if (projectItem.DesignerWindow != null)
                {
                    _mainWindow.EnableTabContainers(enable, projectItem.Name);
                    projectItem.DesignerWindow.Enabled = enable;
                }
            }
        }

        protected virtual void DisableSwitcher()
        {
            // Clearing the switcher on the dock site turns window switching off; EnableSwitcher
            // restores the instance captured in Run.
            _mainWindow.DockSite.Switcher = null;
        }
        protected virtual void EnableSwitcher()
        {
            _mainWindow.DockSite.Switcher = _switcher;
        }

        /// <summary>
        /// Gets the designer project item of the active designer.
        /// </summary>
        /// <returns>The designer project item, or <see langword="null" /> if there is none.</returns>
        private IDesignerProjectItem GetDesignerProjectItem()
        {
            // Each guard returns null: no project manager, no project, no active Peldevio designer
            // host, or no item service on that host.
            var projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();

            if (projectManager == null || projectManager.Project == null)
                return null;

            if (CurrentPeldevioDesignerHost == null)
                return null;

            var designerProjectItemService = CurrentPeldevioDesignerHost.GetService<IDesignerProjectItemService>();

            if (designerProjectItemService == null)
                return null;

            return designerProjectItemService.Instance;
        }

        /// <summary>
        /// Handles WPF elements and WinForms controls; any other object is ignored. A hidden window
        /// is treated as closed, which removes it and focuses the next newest child, so the walk
        /// runs back through the list until a visible window or the main window is reached.
        /// </summary>
        private void SetFocus(object window)
        {
            if (window is UIElement)
            {
                var winForm = window as UIElement;

                if (!winForm.IsVisible)
                {
                    ChildWindowClosed(winForm);
                }
                else
                {
                    // Release the Mouse and Keyboard Capture when Setting the Focus
                    Keyboard.ClearFocus();
                    winForm.ReleaseMouseCapture();

                    Mouse.Capture(null);

                    Keyboard.Focus(winForm);
                }
            }
            else if (window is Control)
            {
                var winForm = window as Control;

                if (!winForm.Visible)
                {
                    ChildWindowClosed(winForm);
                }
                else
                {
                    winForm.Focus();
                }
            }
        }

        /// <summary>
        /// Explicit interface members from here on only forward to the protected or private
        /// implementations, so subclasses change behaviour by overriding those.
        /// </summary>
        Form IWindowServiceIde.CreateModalForm(Control controlToBeSited, string windowTitle, Bitmap bitmap)
        {
            return CreateModalForm(controlToBeSited, windowTitle, bitmap);
        }

        Form IWindowServiceIde.CreateModalForm(Control controlToBeSited, string windowTitle)
        {
            // The two-argument overload creates the form without an icon.
            return CreateModalForm(controlToBeSited, windowTitle, null);
        }


        /// <summary>
        /// Creates the window.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="windowTitle">The window title.</param>
        IWindow IWindowServiceIde.CreateWindow(FrameworkElement control, string windowTitle)
        {
            return CreateWindow(control, windowTitle);
        }

        IWindow IWindowServiceIde.CreateWindow(Control control, string windowTitle)
        {
            // The WinForms control reaches the object overload and is routed by its runtime type.
            return CreateWindow(control, windowTitle);
        }

        IWindow IWindowServiceIde.CreateWindow(Control control, string windowTitle, Bitmap bitmap)
        {
            return CreateWindow(control, windowTitle, bitmap);
        }

        IToolWindow IWindowServiceIde.CreateToolWindow(Func<FrameworkElement> contentProvider, string windowTitle, string controlType, bool allowFloating)
        {
            return CreateToolWindow(contentProvider, windowTitle, controlType, allowFloating);
        }

        IToolWindow IWindowServiceIde.CreateToolWindow(Func<FrameworkElement> contentProvider, string windowTitle, string controlType, string overlayImage, bool allowFloating)
        {
            return CreateToolWindow(contentProvider, windowTitle, controlType, overlayImage, allowFloating);
        }

        /// <summary>
        /// T must have a public constructor taking main window, content provider, title, control
        /// type, overlay image and floating flag, and must implement IToolWindow; otherwise
        /// Activator or the cast throws at run time.
        /// </summary>
        T IWindowServiceIde.CreateAutoHideToolWindow<T>(Func<FrameworkElement> contentProvider, string windowTitle, string controlType, string overlayImage, bool allowFloating)
        {
            T autoHideToolWindow = (T)Activator.CreateInstance(typeof(T), _mainWindow, contentProvider, windowTitle, controlType, overlayImage, allowFloating);

            // Registered like other tool windows so GetToolWindow and PersistHeadlessState see it.
            ToolWindows.Add((IToolWindow)autoHideToolWindow);

            return autoHideToolWindow;
        }

        IDocumentWindow IWindowServiceIde.CreateDocumentWindow(FrameworkElement control, string windowTitle, string windowName)
        {
            return CreateDocumentWindow(control, windowTitle, windowName);
        }

        IDocumentWindow IWindowServiceIde.CreateDocumentWindow(FrameworkElement control, string windowTitle)
        {
            return CreateDocumentWindow(control, windowTitle);
        }

        IDocumentWindow IWindowServiceIde.CreateDocumentWindow(string windowTitle)
        {
            // A null control makes CreateDocumentWindow build a holder with no content.
            return CreateDocumentWindow(null, windowTitle);
        }

        void IWindowServiceIde.LoadDesktop(string fileName)
        {
            InternalLoadDesktop(fileName);
        }

        void IWindowServiceIde.EnableSwitcher()
        {
            EnableSwitcher();
        }

        void IWindowServiceIde.DisableSwitcher()
        {
            DisableSwitcher();
        }

        void IWindowServiceIde.SaveDesktop(string fileName)
        {
            InternalSaveDesktop(fileName);
        }

        BindingList<IToolWindow> IWindowServiceIde.ToolWindows
        {
            get
            {
                return ToolWindows;
            }
        }

        IToolWindow IWindowServiceIde.GetToolWindow(string key)
        {
            return GetToolWindow(key);
        }

        void IWindowServiceIde.HideDesktop()
        {
            InternalHideDesktop();
        }

        void IWindowServiceIde.ShowDesktop()
        {
            ShowDesktop();
        }

        long IWindowServiceIde.ShowFileDownloadDialog(string fileUrl)
        {
            return ShowFileDownloadDialog(fileUrl);
        }

        void IWindowServiceIde.EnableToolWindowsAndRibbon(bool enable)
        {
            EnableToolWindowsAndRibbon(enable);
        }

        Window IWindowService.MainWindow
        {
            get
            {
                return MainWindow;
            }
        }

        void IWindowService.SetOwner(Window window)
        {
            SetOwner(window);
        }

        void IWindowService.SetTitle()
        {
            // Always uses the full caption format.
            SetTitle(CaptionTextFormat.Full);
        }

        IWindow IWindowService.ActiveScreenWindow
        {
            get
            {
                return ActiveScreenWindow;
            }
        }

        void IWindowService.DeactivateMainForm(bool deactivate)
        {
            DeactivateMainForm(deactivate);
        }

        /// <summary>
        /// The interface exposes the same nesting counter, so external callers must pair each true
        /// with a false.
        /// </summary>
        bool IWindowService.SuspendLayout
        {
            get
            {
                return SuspendLayout;
            }
            set
            {
                SuspendLayout = value;
            }
        }

        void IWindowService.SetFocus(object window)
        {
            SetFocus(window);
        }
    }
}
