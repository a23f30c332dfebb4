/*
 * Starts the runtime and hosts the helpers it shares with generated project code. The static
 * constructor sets up log4net and the global-reference lookup. Each instance registers a
 * process-wide unhandled-exception handler and creates its own project and system settings. Go
 * then runs startup in order: it locks lazy service resolution, loads tools, takes the
 * single-instance mutex, configures the device (orientation, shell password, serial ports, FTP,
 * VNC, drivers), loads the configuration and runs the main loop. Its finally block always stops
 * the tools and the root component service. Static state such as Instance, ExecutablePath and
 * m_ShowUnhandledException is shared between the instance startup path and the static helpers, so
 * ExecutablePath must be set before driver or object lookups run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BeHwApiProvider;
using BeHwApiProvider.LegacyToBeIncorporatedWithinIBeHwApiInTheLongRun;
using Core.Api;
using Core.Api.DI.PlatformFactory;
using Core.Api.Event;
using Core.Api.Feature;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Service.Setup;
using Core.Api.Tools;
using Core.Api.Utilities;
using Core.Component.Api.Instantiation;
using Core.Component.Engine.Instantiation;
using Core.Controls.Api.Designer;
using JetBrains.Annotations;
using log4net;
using log4net.Config;
using log4net.Util;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Common.ComPorts;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime.Screen;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.VncServer;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.Runtime
{
    /// <summary>
    /// Mixes static helpers with per-instance startup state; ISettings only exposes the two
    /// settings objects built by the private constructor.
    /// </summary>
    public class GlobalsBase : ISettings
    {
        #region Variables
        /// <summary>
        /// Resolved through Value in GetObject and ApplyExpression rather than in the static
        /// constructor.
        /// </summary>
        protected static readonly ILazy<IGlobalReferenceService> GlobalReferenceService;
        /// <summary>
        /// Fallback returned by ProjectGuid while Instance is still null; the static constructor
        /// sets it to Guid.Empty.
        /// </summary>
        protected static Guid m_ProjectGuid;
        /// <summary>
        /// Gates the exception dialog in ManageUnhandledException. Go clears it after showing a
        /// fatal error itself and before rethrowing, so the AppDomain handler logs the same
        /// exception again without showing a second dialog.
        /// </summary>
        protected static bool m_ShowUnhandledException;

        /// <summary>
        /// Set only by the public constructor; Go dereferences it without a check, so an instance
        /// must come through that constructor.
        /// </summary>
        protected readonly IToolManager m_ToolManager;
        protected readonly IProjectRunTimeSettings m_ProjectSettings;
        protected readonly ISystemSettings m_SystemSettings;

        /// <summary>
        /// Crash reports are written to this file beside the executable, and the exception dialog
        /// is given the same path.
        /// </summary>
        private const string LogFileName = @"log.log";
        /// <summary>
        /// On platforms other than CE the name gets a "_Desktop" suffix, so desktop and device
        /// runtimes use different names.
        /// </summary>
        private const string PeldevioProjectMutex = @"PeldevioProjectMutex";

        /// <summary>
        /// Written as the Default value of the storage-card vroot; the next constant does the same
        /// for the hard-disk vroot.
        /// </summary>
        private const string IrtIdeVrootSysKeyPath = @"/StorageCard";
        private const string IrtCeVrootSysKeyPath = @"/HardDisk";

        /// <summary>
        /// Subkey under the FTPD Parameters key; its child keys are the two vroot names below.
        /// </summary>
        private const string VrootsString = @"VROOTS";
        private const string StorageCardVroot = @"\Storage Card";
        private const string HardDiskVroot = @"\Hard Disk";

        private const string AllowAnonymousVroots = @"AllowAnonymousVroots";
        private const string OnlyIfMounted = @"OnlyIfMounted";
        private const string Default = @"Default";

        /// <summary>
        /// Compared with Marshal.GetLastWin32Error after CreateMutex; either this value or
        /// ERROR_ACCESS_DENIED means another runtime already holds the mutex name.
        /// </summary>
        private const int ERROR_ALREADY_EXISTS = 183;
        private const int ERROR_ACCESS_DENIED = 5;
        /// <summary>
        /// Results of WaitForSingleObject that count as owning the mutex; the abandoned result
        /// means the previous owner ended without releasing it.
        /// </summary>
        private const int WAIT_OBJECT_0 = 0;
        private const int WAIT_ABANDONED = 0x80;
        /// <summary>
        /// 0x80000000 is above int.MaxValue, so unchecked is needed to fit the bit pattern into the
        /// int parameter of CreateFile.
        /// </summary>
        private const int GENERIC_READ = unchecked((int)0x80000000);
        private const int GENERIC_WRITE = 0x40000000;
        private const int OPEN_EXISTING = 3;
        /// <summary>
        /// Message posted to each VNC server window found by CloseRunningVncserverCe.
        /// </summary>
        private const uint WM_CLOSE = 0x0010;
        private const uint IOCTL_SERVICE_STATUS = 0x01040020;

        /// <summary>
        /// Assigned once in the static constructor before any other static member runs.
        /// </summary>
        private static readonly ILog Log;

        /// <summary>
        /// Cache behind ErrorReporterService. If GetServiceSafe returns null, nothing is cached and
        /// the container is queried again on the next read.
        /// </summary>
        private static IErrorReporterService errorReporterService;

        /// <summary>
        /// Created on first use by the BeHwApi property; both watchdog calls and the VNC brand name
        /// go through it.
        /// </summary>
        private BeHwApiProvider.IBeHwApi beHwApi;

        /// <summary>
        /// Base folder for the crash log, udp.cfg and the files CheckIfApplicationCanRun looks for.
        /// </summary>
        private static string PathOfSimProjectExe => PeldevioApplication.StartupPath;

        private static IErrorReporterService ErrorReporterService => errorReporterService ?? (errorReporterService = ServiceContainerCF.GetServiceSafe<IErrorReporterService>());

        #endregion

        #region Constructors
        /// <summary>
        /// Runs once before the first use of the type, so logging is ready before any instance
        /// constructor or static helper logs anything.
        /// </summary>
        static GlobalsBase()
        {
            m_ProjectGuid = Guid.Empty;

            ILog log = LogManager.GetLogger(typeof(GlobalsBase));
            Log = log;

            // log4net is configured here only when the repository is not configured yet, so a
            // configuration already loaded by the host is kept.
            bool configured = LogManager.GetRepository(Assembly.GetCallingAssembly()).Configured;

            switch (configured)
            {
                case false:
                    // Puts the OS version string into the log4net global context under this key
                    // before the config file is read, so appenders defined in that file can
                    // include it.
                    GlobalContext.Properties["UnsafePlatformCallDescription"] = System.Environment.OSVersion.ToString();
                    ReadLog4netConfig();
                    break;
            }

            // Dialogs are shown by default; only Go turns them off, after a fatal exception it has
            // already reported.
            m_ShowUnhandledException = true;

            GlobalReferenceService = ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>();
        }

        /// <summary>
        /// Chains to the private constructor first, so the exception handler and settings exist
        /// before the tool manager is stored and its events are wired.
        /// </summary>
        public GlobalsBase(IToolManager toolManager) : this()
        {
            Assert.IsNotNull(toolManager, "toolManager");

            m_ToolManager = toolManager;
            WireUpToolManagerEvents();
        }

        /// <summary>
        /// Subscribes the AppDomain handler and, on desktop, sets the executable-tool error flag
        /// before the settings objects are built, so exceptions thrown while the settings are built
        /// are already handled.
        /// </summary>
        private GlobalsBase()
        {
            AddGlobalExceptionHandler();
            AddIrtExecutableToolErrorHandling();

            m_ProjectSettings = new ProjectSettings();
            m_SystemSettings = new SystemSettings();
        }
        #endregion

        #region Properties and indexers
        /// <summary>
        /// Protected setter, so a derived class assigns it; ObjectResolver dereferences it and
        /// ProjectGuid falls back to m_ProjectGuid while it is null.
        /// </summary>
        public static GlobalsBase Instance { get; protected set; }
        /// <summary>
        /// Set by Go from its argument; RegisterDrivers, IsDriverResetNeeded and ObjectResolver all
        /// read it, so they depend on Go having reached that step.
        /// </summary>
        public static string ExecutablePath { get; protected set; }
        /// <summary>
        /// Filled by Go after the configuration has loaded, one resolved type per name in the
        /// preload list.
        /// </summary>
        public static Type[] PreloadScreens
        {
            get; protected set;
        }

        /// <summary>
        /// The setter is marked as used implicitly, so this flag is assigned from outside this
        /// class.
        /// </summary>
        public static bool IsCompiledForCE
        {
            get; [UsedImplicitly]
            set;
        }

        public static bool IsCompiledForDesktopWindowsPanel
        {
            get; [UsedImplicitly]
            set;
        }

        /// <summary>
        /// IsInDevelopmentMode is the negation of this flag.
        /// </summary>
        public static bool IsProductionMode
        {
            get; [UsedImplicitly]
            set;
        }

        /// <summary>
        /// Looked up in the container on every read; nothing is cached.
        /// </summary>
        public static IAuditTrailService AuditTrailService => ServiceContainerCF.GetService<IAuditTrailService>();

        /// <summary>
        /// Builds the hardware API through its factory on first access and then keeps that
        /// instance.
        /// </summary>
        private IBeHwApi BeHwApi => beHwApi ?? (beHwApi = new BeHwApiFactory().Create());

        /// <summary>
        /// The GUID of the running project, as the generated project sets it in its system settings.
        /// </summary>
        public static Guid ProjectGuid => Instance != null ? Instance.m_SystemSettings.ProjectGuid : m_ProjectGuid;

        /// <summary>
        /// True unless the project was built for production: the runtime then uses the files beside the
        /// executable as they are, instead of copies in the file storage folder.
        /// </summary>
        public static bool IsInDevelopmentMode => !IsProductionMode;

        /// <summary>
        /// The environment the runtime runs in: the folders of the project.
        /// </summary>
        public static RuntimeEnvironment Environment { get; } = new RuntimeEnvironment();

        /// <summary>
        /// The code the process ends with; set before the runtime exits for a reason its starter acts on.
        /// </summary>
        public static ApplicationExitCode ExitCode
        {
            // Casts straight to and from the process exit code, so a value outside
            // ApplicationExitCode still round-trips as a number.
            get => (ApplicationExitCode)System.Environment.ExitCode;
            set => System.Environment.ExitCode = (int)value;
        }
        #endregion

        #region Implementation of ISettings

        /// <summary>
        /// Both settings objects are created once in the private constructor and never replaced.
        /// </summary>
        public IProjectRunTimeSettings ProjectSettings => m_ProjectSettings;
        public ISystemSettings SystemSettings => m_SystemSettings;
        #endregion
        #region Methods
        /// <summary>
        /// On CE, falls back to the second config path when the first file is missing; on other
        /// platforms the first path is used even if absent, and XmlConfigurator is given that file
        /// as it is.
        /// </summary>
        public static void ReadLog4netConfig()
        {
            string configFile = @"\LOOP-XT\log4net.config";
            if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                if (!System.IO.File.Exists(configFile))
                {
                    configFile = @"/etc/loopxt/log4net.config";
                }
            }

            XmlConfigurator.Configure(LogManager.GetRepository(Assembly.GetCallingAssembly()), new FileInfo(configFile));
        }
        
        /// <summary>
        /// Get a service from the global service container
        /// </summary>
        /// <param name="type">Type of the service</param>
        /// <returns>The service</returns>
        public static object GetService(Type type)
        {
            // Looks a service up by a runtime Type, for callers that do not know the type at
            // compile time.
            return ServiceContainerCF.Instance.GetService(type);
        }

        /// <summary>
        /// Get a service from the global service container 
        /// </summary>
        /// <typeparam name="T">Type of the service</typeparam>
        /// <returns>The service</returns>
        public static T GetService<T>() where T : class
        {
            return ServiceContainerCF.GetService<T>();
        }

        /// <summary>
        /// Get a service from the global service container
        /// </summary>
        /// <typeparam name="T">Type of the service</typeparam>
        /// <returns>The service</returns>
        public static T GetServiceSafe<T>() where T : class
        {
            return ServiceContainerCF.GetServiceSafe<T>();
        }

        /// <summary>
        /// Gets the project object of type <typeparamref name="T"/> from the global references: a screen by the
        /// path of its default instance, any other object (a root component such as Tags) by its type name,
        /// which is the name it was created and registered under.
        /// </summary>
        /// <typeparam name="T">Type of the project object</typeparam>
        /// <returns>The object, or null if none is registered under that name</returns>
        protected static T GetObject<T>() where T : class
        {
            // Screens are found by their screen path and every other type by its bare type name;
            // for example, a root component class named Tags is looked up as "Tags".
            string path = typeof(IScreen).IsAssignableFrom(typeof(T))
                ? ScreenPathHelper.GetPath(typeof(T))
                : typeof(T).Name;

            return GlobalReferenceService.Value.GetObject<T>(path);
        }

        /// <summary>
        /// Copies a file shipped beside the executable to the file storage folder of the project
        /// (<see cref="ApplicationEnvironment.CommonApplicationData"/>), as the policy says.
        /// </summary>
        /// <param name="sourceFilePath">The file to copy</param>
        /// <param name="policy">When the file is copied</param>
        public static void CopyFileToFileStorageFolder(string sourceFilePath, FileStoragePolicy policy)
        {
            // The target keeps the source's file name and is placed directly in the storage
            // folder.
            string storageFolder = Environment.Application.CommonApplicationData;
            string targetFilePath = Path.Combine(storageFolder, Path.GetFileName(sourceFilePath));
            // Nothing is copied when the source is absent or a copy already exists, so a file
            // already in storage is never overwritten.
            if (!System.IO.File.Exists(sourceFilePath) || System.IO.File.Exists(targetFilePath))
            {
                return;
            }

            // CreateDirectory does nothing when the folder exists, so this is safe to call on
            // every copy.
            Directory.CreateDirectory(storageFolder);
            System.IO.File.Copy(sourceFilePath, targetFilePath);
        }

        /// <summary>
        /// Creates an instance of the object based on the name
        /// </summary>
        /// <param name="objectName"></param>
        /// <returns></returns>
        public static object CreateObject(string objectName)
        {
            // Creation is refused in design mode; at runtime the name is resolved to a type in the
            // executable's assembly, in the namespace of the Instance's runtime type.
            Assert.IsFalse(PeldevioDesignerProperties.IsInDesignMode, "Objects may not be created in design mode.");
            var instanceType = ObjectResolver(objectName);

            return InstanceCreation(instanceType);
        }

        /// <summary>
        /// Splits object paths into its pieces.
        /// </summary>
        /// <param name="objectPath"></param>
        /// <returns></returns>
        public static string[] SplitObjectPath(string objectPath)
        {
            // An empty path throws; any other string splits on every dot, so "A.B.C" gives three
            // parts and "A..B" gives an empty middle part.
            if (objectPath == string.Empty)
            {
                throw new InvalidOperationException();
            }

            return objectPath.Split(new[] { '.' });
        }

        /// <summary>
        /// Registers the drivers found beside the executable when running in CE simulation mode.
        /// </summary>
        public static void RegisterDrivers()
        {
            // Driver registration only runs in CE simulation mode; on a device or desktop panel
            // this returns at once.
            if (!PeldevioApplication.IsInCESimulationMode)
            {
                return;
            }

            // ExecutablePath must already be set by Go; the drivers are expected in the
            // executable's folder.
            string driverFolder = Path.GetDirectoryName(ExecutablePath);

            if (!Directory.Exists(driverFolder))
            {
                return;
            }

            DriverRegistration.RegisterDrivers(driverFolder);
        }

        /// <summary>
        /// Closes a running vncserver.exe running on CE device
        /// </summary>
        public static void CloseRunningVncserverCe()
        {
            // Only CE devices run the VNC server binary, so other platforms return at once.
            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                return;
            }

            var nativeApi = ServiceContainerCF.GetService<INativeAPI>();
            if (nativeApi == null)
            {
                return;
            }

            IntPtr winHandle;
            do
            {
                // Looks up a top-level window by class and title, sends it WM_CLOSE and searches
                // again; the loop ends on the first search that finds no window, so every running
                // instance gets a close message.
                winHandle = nativeApi.FindWindow("VNC Server", "VNC Server");
                if (winHandle != IntPtr.Zero)
                {
                    nativeApi.SendMessage(winHandle, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                }
            }
            while (winHandle != IntPtr.Zero);
        }

        /// <summary>
        /// Closes a running on-screen keyboard
        /// </summary>
        public static void CloseRunningOnScreenKeyboard()
        {
            // The loop body runs at most once because of the break, so this is a null-guarded
            // single call to CloseKeyboard.
            var keyboardHelper = KeyboardHelperFactory.KeyboardHelper;
            while (keyboardHelper != null)
            {
                keyboardHelper.CloseKeyboard();
                break;
            }
        }
        #endregion

        #region Go

        /// <summary>
        /// The main startup and run sequence. It returns only after the application's run loop ends
        /// or startup fails. Fatal exceptions are reported and then rethrown, and a controlled
        /// shutdown request only shows its message.
        /// </summary>
        public void Go(string executingAssemblyName, string executablePath, string[] args,
            string[] designersToCreate, string[] preloadScreenList, Func<IScreenAdapter> startupobjectProvider)
        {
            // Declared outside the try so the finally block can release the mutex; loaded stays
            // false unless this process acquired it.
            IntPtr mutexHandle = IntPtr.Zero;
            bool loaded = false;

            INativeAPI nativeApi = null;

            try
            {
                IServiceContainerSetup serviceContainerSetup = ServiceContainerCF.Instance;
                // Lazily registered services may not be resolved during startup. If one is, the
                // handler shows a message and exits the application. Resolution is allowed again
                // only after the splash screen is hidden.
                serviceContainerSetup.AllowResolvingLazyRegisteredServices = false;
                serviceContainerSetup.UnallowedLazyServiceResolving += (c, eventArgs) =>
                {
                    ShowInformationMsg(TextsCF.ErroneousResolvingOfService.CurrentCultureFormat(eventArgs.ServiceType));
                    PeldevioApplication.Exit();
                };

                // Starts the hardware watchdog exclusion timer with the configured timeout; Run
                // later gets StopWatchDogExclusionTimer as its callback to end it.
                if (m_ProjectSettings.EnableWatchDogSettings)
                {
                    this.NotifyRuntimeStartupAction(m_ProjectSettings.WatchDogTimeOut);
                }

                // Must come before RegisterDrivers and before any exception path that calls
                // IsDriverResetNeeded, since both read ExecutablePath.
                ExecutablePath = executablePath;

                // Subscribed before LoadTools so the command-line service gets the arguments as
                // soon as it is registered during tool loading.
                m_ToolManager.ToolRegisteredServices += (sender, e) => AllowArgumentsReadFromTest(sender, args);
                m_ToolManager.LoadTools();

                Log.InfoFormat("Runtime starting, version {0}", typeof(GlobalsBase).Assembly.GetName().Version);
                SetRenderingMode();

                nativeApi = GetService<INativeAPI>();
                // With "-waitforshutdown" among the arguments, CreateMutex blocks until a previous
                // runtime releases the mutex instead of giving up at once.
                mutexHandle = CreateMutex(nativeApi, args.Contains("-waitforshutdown"));

                // A zero handle, or a last error of already-exists or access-denied, is taken to
                // mean another runtime owns the mutex, and startup stops after logging.
                loaded = mutexHandle != IntPtr.Zero &&
                            Marshal.GetLastWin32Error() != ERROR_ALREADY_EXISTS &&
                            Marshal.GetLastWin32Error() != ERROR_ACCESS_DENIED;
                if (loaded)
                {
                    // Device settings are applied before PeldevioApplication.Initialize and the
                    // tools start; SetScreenOrientation may request exit and reboot when the
                    // stored rotation changes.
                    SetScreenOrientation();
                    SetScrollbarWidth();
                    InterpreterArguments(args);
                    SetBeShellMenuPassword();
                    SetSerialPortMode();
                    SetKeyBeep();
                    ConfigureFtpServer();
                    StartVncServerCe();
                    RegisterDrivers();
                    PeldevioApplication.Initialize();
                    m_ToolManager.Start();

                    var service = ServiceContainerCF.GetService<IRootComponentServiceSetup>();
                    // Subscribed before LoadConfig so the shell receives a startup message for
                    // each component created and for the loading start and finish.
                    service.CreatingComponent += (c, eventArgs)
                        => SendUserStartupMessage("Creating " + eventArgs.Message);
                    service.ConfigurationLoading += NotifyOnConfigurationServicesLoading;

                    // This flag is global, so property-changed events are muted for every object
                    // while the configuration loads and are enabled again right after.
                    NotifyPropertyChangedHelperBase.SuspendFirePropertyChangedEvents = true;
                    service.LoadConfig(GetType().Namespace, designersToCreate);
                    NotifyPropertyChangedHelperBase.SuspendFirePropertyChangedEvents = false;
                    // Each preload name is resolved as namespace, dot, name, then the assembly
                    // name; with namespace X.Y, item Main and assembly App this is "X.Y.Main,
                    // App". throwOnError is true, so a missing screen ends startup in the general
                    // catch.
                    PreloadScreens = preloadScreenList.Select(item => Type.GetType(GetType().Namespace + "." + item + ", " + executingAssemblyName, true)).ToArray();

                    service.Start();
                    // The startup screen is created only after the root component service has
                    // started.
                    IScreenAdapter startupObject = startupobjectProvider();

                    // Headless projects get no main screen, and Run below receives a null type.
                    if (!m_SystemSettings.IsHeadless)
                    {
                        PeldevioApplication.SetMainScreen(startupObject.AdaptedObject);
                    }

                    ServiceContainerCF.GetService<ISplashService>().Hide();
                    // Lazy resolution is allowed again only once startup is complete and the
                    // splash screen is gone.
                    serviceContainerSetup.AllowResolvingLazyRegisteredServices = true;
                    PeldevioApplication.Run(m_SystemSettings.IsHeadless ? null : startupObject.AdaptedObject.GetType(), m_ProjectSettings.EnableWatchDogSettings ? new Action(StopWatchDogExclusionTimer) : null);
                    // These clean-up calls run after Run returns, so a keyboard or VNC server left
                    // open by the project does not outlive the runtime.
                    CloseRunningOnScreenKeyboard();
                    CloseRunningVncserverCe();
                }
                else
                {
                    Log.Error("Runtime is already running, last error: " + Marshal.GetLastWin32Error());
                }
            }
            catch (ControlledRequestForShutdownException exception)
            {
                ShowInformationMsg(exception.Message);
            }
            catch (COMException exception)
            {
                // The crash report is sent and saved before deciding whether this COM error was
                // caused by a stale driver registration.
                GenerateCrashReport(exception);

                // In CE simulation mode the driver registration may be reset here; the exception
                // is then only logged and swallowed, and the runtime ends normally.
                if (IsDriverResetNeeded())
                {
                    Log.Info("Driver registration has been reset", exception);
                }
                else
                {
                    ManageUnhandledException(exception, true);
                    // Cleared before rethrowing, so the AppDomain handler that sees this exception
                    // next logs it without a second dialog.
                    m_ShowUnhandledException = false;
                    throw;
                }
            }
            catch (Exception exception)
            {
                GenerateCrashReport(exception);

                ManageUnhandledException(exception, true);
                m_ShowUnhandledException = false;
                throw;
            }
            finally
            {
                // Shutdown steps are wrapped so that a failure here is logged at Info level and
                // does not replace the exception already in flight.
                try
                {
                    m_ToolManager.StopStoppable();
                    // The mutex is released only when this process acquired it; the other runtime
                    // keeps its ownership.
                    if (loaded)
                    {
                        ReleaseMutex(nativeApi, mutexHandle);
                    }
                    ServiceContainerCF.GetService<IRootComponentServiceSetup>().Stop();
                }
                catch (Exception ex)
                {
                    Log.Info("Catching exception in finally, during shutdown", ex);
                }
            }
        }

        #endregion

        #region PeldevioApplicationBase
        /// <summary>
        /// Checks if the application can run in the current environment and displays a messagebox when it cannot.
        /// </summary>
        /// <returns>true if the application can be started, otherwise false after a messagebox has been shown</returns>
        public bool CheckIfApplicationCanRun()
        {
            if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return true;
            }

            // The hosting application's file name comes from the core application service and is
            // checked in the executable's folder.
            var simBasProjectPath = Path.Combine(PathOfSimProjectExe, ServiceContainerCF.GetService<Core.Api.Application.ICoreApplication>().HostingApplication);
            var pcUtilityFile = Path.Combine(PathOfSimProjectExe, "Runtime.dll");
            var nodeReporterFile = Path.Combine(PathOfSimProjectExe, "Interop.DataSource.dll");

            if (!System.IO.File.Exists(simBasProjectPath) || !System.IO.File.Exists(pcUtilityFile) || !System.IO.File.Exists(nodeReporterFile))
            {
                MessageBox.Show(MultiLanguageCFExtension.GetTranslation(TextsCF.ApplicationNotIntendedToRunOnPC),
                    MultiLanguageCFExtension.GetTranslation(TextsCF.ApplicationError),
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return false;
            }

            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                // The CPU info service is loaded by assembly-qualified name; throwOnError is true,
                // so a missing Runtime assembly throws here instead of returning false.
                if (((ICpuInfoService)Activator.CreateInstance(Type.GetType("Peldevio.ApplicationFramework.Tools.CpuInfo.CpuInfoService, Runtime, Culture=neutral", true))).IsOSArchitectureWoWEmulated())
                {
                    MessageBox.Show(MultiLanguageCFExtension.GetTranslation(TextsCF.RuntimeVersionNotSupportedOnArm64),
                        MultiLanguageCFExtension.GetTranslation(TextsCF.ApplicationError),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Looks up the registered "Expressions" object, finds a public instance method named after
        /// the expression, and calls it with the value. The result keeps the input's Quality. Any
        /// failure is logged and the input value is returned unchanged.
        /// </summary>
        public VariantValue ApplyExpression(string expressionName, VariantValue value)
        {
            try
            {
                object expressions = GlobalReferenceService.Value.GetObject<object>("Expressions");
                if (expressions == null)
                {
                    return value;
                }

                Type expressionsType = expressions.GetType();
                if (expressionsType == null)
                {
                    return value;
                }

                // GetMethod throws when the name is overloaded; the outer catch logs that, and the
                // original value is returned.
                MethodInfo expressionMethod = expressionsType.GetMethod(expressionName, BindingFlags.Instance | BindingFlags.Public);
                if (expressionMethod == null)
                {
                    return value;
                }

                try
                {
                    // A method returning anything other than a VariantValue yields null here; the
                    // exception from the next line is caught below, and the input value is
                    // returned.
                    var result = expressionMethod.Invoke(expressions, new object[] { value }) as VariantValue;
                    result.Quality = value.Quality;
                    return result;
                }
                catch (Exception ex)
                {
                    Log.Error("Failed to invoke expression " + expressionName, ex);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Failed to apply expression " + expressionName, ex);
            }

            return value;
        }

        /// <summary>
        /// Uses the same checks as RegisterDrivers: only in CE simulation mode and only when the
        /// executable's folder exists; the driver registration helper decides whether a reset
        /// happened.
        /// </summary>
        internal static bool IsDriverResetNeeded()
        {
            if (!PeldevioApplication.IsInCESimulationMode)
            {
                return false;
            }

            string driverFolder = Path.GetDirectoryName(ExecutablePath);

            if (!Directory.Exists(driverFolder))
            {
                return false;
            }

            return DriverRegistration.CheckAndResetDriverRegistration(driverFolder);
        }
        #endregion

        #region Protected methods
        protected static void InterpreterArguments(string[] args)
        {
            int i;
            for (i = 0; i < args.Length; i++)
            {
                args[i].Equals("-m", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Logs at Fatal level when the runtime is terminating and at Error level otherwise, then
        /// shows the dialog only while m_ShowUnhandledException is still true.
        /// </summary>
        protected static void ManageUnhandledException(Exception unhandledException, bool isTerminating)
        {
            if (isTerminating)
            {
                Log.Fatal("Unhandled exception, the application is terminating", unhandledException);
            }
            else
            {
                Log.Error("Unhandled exception occurred", unhandledException);
            }

            if (m_ShowUnhandledException)
            {
                ShowExceptionDialog(unhandledException);
            }
        }

        /// <summary>
        /// For out-of-memory errors a full collection runs first, to free memory for building the
        /// report. The report is then sent over UDP and written to the log file, and neither step
        /// throws.
        /// </summary>
        protected static void GenerateCrashReport(Exception ex)
        {
            if (ex is OutOfMemoryException)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            StringBuilder report = CollectCrashReport(ex);

            SendCrashReportUdpPacket(report);

            SaveReportToLoggFile(report);
        }

        /// <summary>
        /// Routes log output from the hardware extension class through the nested logger below.
        /// </summary>
        protected static void InitializeBeHwApiLog()
        {
            BeHwApiEx.InitializeLog(new BeHwApiLogger());
        }

        /// <summary>
        /// Creates the named mutex with initial ownership. Without waitForShutdown the handle is
        /// returned as is, and Go checks the last error. With it, an existing name makes this wait
        /// with uint.MaxValue, the Win32 infinite timeout, until the other owner releases or
        /// abandons the mutex.
        /// </summary>
        protected static IntPtr CreateMutex(INativeAPI nativeAPI, bool waitForShutdown = false)
        {
            string mutexName = PeldevioProjectMutex;
            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                mutexName = string.Format("{0}_{1}", PeldevioProjectMutex, "Desktop");
            }

            Log.DebugFormat("Mutex name: {0}", mutexName);
            IntPtr retVal = nativeAPI.CreateMutex(IntPtr.Zero, true, mutexName);
            if (!waitForShutdown)
            {
                return retVal;
            }

            if (Marshal.GetLastWin32Error() == ERROR_ALREADY_EXISTS)
            {
                int dww = nativeAPI.WaitForSingleObject(retVal, uint.MaxValue);
                // Any result other than signaled or abandoned counts as a failed acquisition and
                // yields a zero handle, which Go treats as not loaded.
                if (dww != WAIT_OBJECT_0 && dww != WAIT_ABANDONED)
                {
                    Log.Debug("Attempt to acquire mutex failed");
                    return IntPtr.Zero;
                }
            }
            Log.Debug("Attempt to acquire mutex successful");

            return retVal;
        }

        protected static void SetRenderingMode()
        {
            // Native rendering mode is changed only when the hardware extension says visual themes
            // should be disabled.
            if (!BeHwApiEx.ShouldDisableVisualThemes())
            {
                return;
            }

            var nativeApi = ServiceContainerCF.GetService<INativeAPI>();
            nativeApi.SetRenderingMode();
        }

        protected bool SetScreenOrientation()
        {
            // Headless and non-CE runtimes never touch the rotation; any exception while setting
            // it also gives false, so startup continues.
            if (m_SystemSettings.IsHeadless)
            {
                return false;
            }

            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                return false;
            }

            try
            {
                return this.SetOrientation(m_SystemSettings.ScreenRotationAngle);
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected void SetSerialPortMode()
        {
            // On desktop the ports are configured only on hardware the extension reports as
            // matching its IsOptimus check; CE devices always continue.
            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                if (!BeHwApiEx.IsOptimus())
                {
                    return;
                }
            }

            var nativeApi = ServiceContainerCF.GetService<INativeAPI>();

            var comPortHelper = new ComPortHelper();

            foreach (KeyValuePair<ComPort, PortMode> item in m_SystemSettings.ComPortModes)
            {
                var portMode = item.Value;

                // Ports set to PortInOut are left as they are; only the other modes are written.
                if (portMode == PortMode.PortInOut)
                {
                    continue;
                }

                var comport = item.Key;
                var portModeType = comPortHelper.ConvertPortModeEnumToPortModeType(portMode);
                var portName = string.Format(@"{0}:", comPortHelper.ConvertFromComPortEnumToComString(comport));

                try
                {
                    // Errors from setting the port mode through the hardware extension are
                    // ignored, so the 422 mode below is still attempted.
                    BeHwApiEx.SetComPortMode(comPortHelper.ConvertFromComPortEnumToComPortIndex(comport), portModeType);
                }
                catch
                {
                }

                // Opened with share mode 0, so a port already held by another process fails to
                // open; the value -1 is the invalid handle result, and that port is skipped.
                var handle = nativeApi.CreateFile(portName, GENERIC_WRITE | GENERIC_READ, 0, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
                if (handle == new IntPtr(-1))
                {
                    continue;
                }

                // The handle is closed right after the 422 mode is set; nothing keeps the port
                // open.
                BeHwApiEx.SetPort422Mode(handle, portModeType);
                nativeApi.CloseHandle(handle);
            }
        }

        protected void SetKeyBeep()
        {
            if (m_SystemSettings.IsHeadless)
            {
                return;
            }

            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                return;
            }

            // Key panels get the configured key click setting; other panels have touch beep turned
            // off.
            if (m_SystemSettings.IsKeyPanel)
            {
                BeHwApiEx.EnableKeyClick(m_SystemSettings.KeyBeep);
            }
            else
            {
                BeHwApiEx.IsTouchBeepEnabled = false;
            }
        }

        /// <summary>
        /// Only runs on CE. The Software\BeShell key must already exist under the local machine
        /// hive; only the TransferShell subkey is created when missing.
        /// </summary>
        protected void SetBeShellMenuPassword()
        {
            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                return;
            }

            string newPassword = m_SystemSettings.BeShellMenuPassword;

            using (RegistryKey regKeyBeShell = Registry.LocalMachine.OpenSubKey(@"Software\BeShell", true))
            {
                using (RegistryKey regKeyTransferShell = regKeyBeShell.CreateSubKey("TransferShell"))
                {
                    var oldPassword = string.Empty;

                    // A missing or non-string value is treated as empty, so the configured
                    // password is written in that case.
                    var oldObject = regKeyTransferShell.GetValue("Password", string.Empty);
                    if (oldObject is string)
                    {
                        oldPassword = oldObject as string;
                    }

                    // The key is written and flushed only when the password differs, so unchanged
                    // settings cause no registry write.
                    if (newPassword != oldPassword)
                    {
                        regKeyTransferShell.SetValue("Password", newPassword);
                        regKeyTransferShell.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// Any VNC server already running is closed first, before a new one may be started with the
        /// current settings.
        /// </summary>
        protected void StartVncServerCe()
        {
            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                return;
            }

            // Close an already running vncserver from the project
            CloseRunningVncserverCe();

            if (m_SystemSettings.VncServerEnabled)
            {
                string vncServerPath = Path.Combine(PeldevioApplication.StartupPath, "vncserver.exe");
                if (File.Exists(vncServerPath))
                {
                    string startCmd = GetMaxVncConnection();
                    // Builds the command line from ports, passwords, brand name and connection
                    // limit. When the multi-client feature is off, GetMaxVncConnection returns
                    // empty; Trim removes the trailing space, and "-max" ends the line.
                    var param = string.Format(
                        @"-port {0} -http_port {1} -v {2} -f {3} -d0 -brand {4} -max {5}", m_SystemSettings.VncTcpPort,
                        m_SystemSettings.VncHttpTcpPort,
                        m_SystemSettings.VncViewOnlyPassword, m_SystemSettings.VncFullAccessPassword, BeHwApi.BrandTypeName,
                        startCmd).Trim();

                    var process = Process.Start(vncServerPath, param);

                    // The started process is handed to the monitor service only when connection
                    // notifications are enabled.
                    if (m_SystemSettings.VncActiveConnectionNotification)
                    {
                        ServiceContainerCF.GetService<IVncServerMonitorService>().StartMonitoring(process);
                    }
                }
                else
                {
                    Log.Error("Unable to locate the VNC server binary");
                }
            }
        }

        protected void ConfigureFtpServer()
        {
            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                return;
            }

            // Each service wait polls up to 200 times with 10 ms sleeps, so roughly two seconds
            // per wait plus the time of the calls.
            const int secondsTimeout = 200;
            // The FTP service is stopped before its registry settings and user list are rewritten,
            // then started only if it is enabled.
            ModifyStateOfService(IOCTL_SERVICE.IOCTL_SERVICE_STOP, SERVICE_STATUS.SERVICE_STATE_OFF, secondsTimeout);

            this.ConfigureRegistry();
            this.AddFtpClientUsers();

            if (m_SystemSettings.FtpServerEnabled)
            {
                ModifyStateOfService(IOCTL_SERVICE.IOCTL_SERVICE_START, SERVICE_STATUS.SERVICE_STATE_ON, secondsTimeout);
            }
        }
        #endregion

        #region Private / protected methods
        /// <summary>
        /// Opens the FTP device, retrying every 10 ms up to timeout times, and changes its state
        /// only when it differs from the expected one. The handle is closed on both success and
        /// failure, and exceptions are rethrown after closing.
        /// </summary>
        private void ModifyStateOfService(IOCTL_SERVICE newState, SERVICE_STATUS expectedState, int timeout)
        {
            int intVcount = 0;

            var nativeAPI = ServiceContainerCF.GetService<INativeAPI>();
            var hFile = nativeAPI.CreateFile(@"FTD1:", GENERIC_WRITE | GENERIC_READ, 0,
                                            IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            while (hFile == new IntPtr(-1) && intVcount < timeout)
            {
                Thread.Sleep(10);
                intVcount = intVcount + 1;
                hFile = nativeAPI.CreateFile(@"FTD1:", GENERIC_WRITE | GENERIC_READ, 0,
                                                IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            }

            if (hFile != new IntPtr(-1))
            {
                try
                {
                    if (GetStateOfService(hFile) != expectedState)
                    {
                        SetStateOfService(hFile, newState, expectedState, timeout);
                    }
                    nativeAPI.CloseHandle(hFile);
                }
                catch (Exception)
                {
                    nativeAPI.CloseHandle(hFile);
                    throw;
                }
            }
            else
            {
                // The device never opened within the retries, so the service is taken to be absent
                // and only an error is logged.
                Log.Error("FTP server is not present");
            }
        }

        /// <summary>
        /// Sends the start or stop control code, then polls the state every 10 ms until it matches
        /// or timeout polls have passed; a timeout is logged and does not throw.
        /// </summary>
        private void SetStateOfService(IntPtr hFile, IOCTL_SERVICE newState, SERVICE_STATUS expectedState,
                                       int timeout)
        {
            switch (hFile != new IntPtr(-1))
            {
                case true:
                    {
                        var bytesReturned = 0;
                        long inbuffer = 0;

                        // The control call goes through a NativeAPI created by type name here, not
                        // the instance from the service container.
                        var nativeAPI = ObjectCreatorHelper.Create<INativeAPI>("Peldevio.ApplicationFramework.Common.Utilities.NativeAPI", "CommonCF.Utilities");

                        var success = nativeAPI.DeviceIoControl(hFile, (uint)newState, IntPtr.Zero, 0,
                                                 ref inbuffer, 0, ref bytesReturned, IntPtr.Zero);
                        switch (success)
                        {
                            case false:
                                Log.Error("Unable to start or stop the FTP server");
                                break;
                            case true:
                            default:
                                {
                                    var intVcount = 0;

                                    var uiState = GetStateOfService(hFile);
                                    while (uiState != expectedState)
                                    {
                                        if (intVcount >= timeout)
                                        {
                                            Log.Error(string.Format("FTP server timed out on {0}", newState.ToString()));
                                            return;
                                        }

                                        Thread.Sleep(10);
                                        intVcount = intVcount + 1;
                                        uiState = GetStateOfService(hFile);
                                    }
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Reads the service state through the status control code and maps 0 to 5 to the named
        /// states. A failed call or any other value leaves -1 cast to SERVICE_STATUS, which matches
        /// no expected state, so callers keep polling.
        /// </summary>
        private SERVICE_STATUS GetStateOfService(IntPtr hFile)
        {
            var state = unchecked((SERVICE_STATUS)(-1));

            switch (hFile != new IntPtr(-1))
            {
                case true:
                    {
                        var bytesReturned = 0;
                        long outbuffer = 0;

                        var ok = ServiceContainerCF.GetService<INativeAPI>().DeviceIoControl(hFile,
                                                     IOCTL_SERVICE_STATUS, IntPtr.Zero, 0,
                                                     ref outbuffer, 4, ref bytesReturned, IntPtr.Zero);
                        switch (ok)
                        {
                            case false:
                                break;
                            case true:
                            default:
                                {
                                    switch (outbuffer)
                                    {
                                        case 0:
                                            state = SERVICE_STATUS.SERVICE_STATE_OFF;
                                            break;

                                        case 1:
                                            state = SERVICE_STATUS.SERVICE_STATE_ON;
                                            break;

                                        case 2:
                                            state = SERVICE_STATUS.SERVICE_STATE_STARTING_UP;
                                            break;

                                        case 3:
                                            state = SERVICE_STATUS.SERVICE_STATE_SHUTTING_DOWN;
                                            break;

                                        case 4:
                                            state = SERVICE_STATUS.SERVICE_STATE_UNLOADING;
                                            break;

                                        case 5:
                                            state = SERVICE_STATUS.SERVICE_STATE_UNINITIALIZED;
                                            break;
                                    }
                                }
                                break;
                        }
                    }
                    break;
            }

            return state;
        }

        /// <summary>
        /// Deletes every NTLM user the system lists, then adds the configured user only when
        /// anonymous access is off and a user name is set.
        /// </summary>
        private void AddFtpClientUsers()
        {
            var nativeAPI = ServiceContainerCF.GetService<INativeAPI>();

            const int bufSize = 200;

            var EntryNo = 0;
            var retBuf = new byte[bufSize];

            var lastUssrName = string.Empty;
            var lastEntries = bufSize;

            // EntryNo stays 0. Each listed user is deleted right away, so the next user moves to
            // index 0, and the loop ends when enumeration fails because no users remain.
            while (nativeAPI.NTLMEnumUser(EntryNo, retBuf, ref lastEntries))
            {
                // lastEntries goes in as 200 and comes back as the name's length, read here as
                // UTF-16 characters at two bytes each; it is reset before the next call.
                lastUssrName = Encoding.Unicode.GetString(retBuf, 0, lastEntries * 2);
                nativeAPI.NTLMDeleteUser(lastUssrName);
                lastEntries = bufSize;
            }

            if (!m_SystemSettings.FtpServerAllowAnonymous && m_SystemSettings.NTLMUser.Length > 0)
            {
                nativeAPI.NTLMSetUserInfo(m_SystemSettings.NTLMUser, m_SystemSettings.NTLMPassword);
            }
        }

        /// <summary>
        /// Writes the FTP server parameters while the service is stopped. The COMM\FTPD key must
        /// exist; a missing Parameters subkey leaves the registry unchanged.
        /// </summary>
        private void ConfigureRegistry()
        {
            using (RegistryKey ftpdRegistry = Registry.LocalMachine.OpenSubKey(@"COMM\FTPD"))
            {
                using (RegistryKey regKeyFtpd = ftpdRegistry.OpenSubKey("Parameters", true))
                {
                    if (regKeyFtpd == null)
                    {
                        return;
                    }

                    int isEnabled = m_SystemSettings.FtpServerEnabled ? 1 : 0;
                    regKeyFtpd.SetValue("IsEnabled", isEnabled);

                    int iAllowAnonymousIi = m_SystemSettings.FtpServerAllowAnonymous ? 1 : 0;
                    regKeyFtpd.SetValue("AllowAnonymous", iAllowAnonymousIi);

                    string root;

                    // An empty configured folder falls back to an FtpRoot folder beside the
                    // executable.
                    if (m_SystemSettings.FtpServerDefaultDir.Length > 0)
                    {
                        root = m_SystemSettings.FtpServerDefaultDir;
                    }
                    else
                    {
                        root = Path.Combine(PeldevioApplication.StartupPath, "FtpRoot");
                    }

                    regKeyFtpd.SetValue("DefaultDir", root);

                    this.ConfigureVroot(regKeyFtpd);

                    // UserList is written only on OS major version 8 or later. It is cleared
                    // first, so a previous user is removed even when no user is configured now.
                    if (System.Environment.OSVersion.Version.Major >= 8)
                    {
                        regKeyFtpd.SetValue("UserList", string.Empty);

                        if (m_SystemSettings.FtpServerAllowAnonymous == false && m_SystemSettings.NTLMUser.Length > 0)
                        {
                            regKeyFtpd.SetValue("UserList", m_SystemSettings.NTLMUser);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// AllowAnonymousVroots is 1 only when anonymous access is on and at least one vroot is
        /// enabled. With both vroots off, the whole VROOTS tree is removed; otherwise each vroot is
        /// written or deleted on its own.
        /// </summary>
        private void ConfigureVroot(RegistryKey regKeyFtpd)
        {
            var value = (m_SystemSettings.FtpServerAllowAnonymous
                && (m_SystemSettings.FtpServerSdCardAccess
                || m_SystemSettings.FtpServerUsbAccess)) ? 1 : 0;
            regKeyFtpd.SetValue(AllowAnonymousVroots, value);
            if (m_SystemSettings.FtpServerSdCardAccess == false &&
                m_SystemSettings.FtpServerUsbAccess == false)
            {
                // The tree is deleted only when it exists, since deleting a missing tree throws.
                if (regKeyFtpd.GetSubKeyNames().Contains(VrootsString))
                {
                    regKeyFtpd.DeleteSubKeyTree(VrootsString);
                }
                return;
            }

            using (RegistryKey regKeyVroots = regKeyFtpd.CreateSubKey(VrootsString))
            {
                if (regKeyVroots == null)
                {
                    return;
                }

                // Names are read once before any change, so each delete below is attempted only
                // for a vroot that was present.
                var subKeyNames = regKeyVroots.GetSubKeyNames();

                if (m_SystemSettings.FtpServerSdCardAccess)
                {
                    WriteDefaultPathAndTypeKeyValuePair(StorageCardVroot, regKeyVroots, IrtIdeVrootSysKeyPath);
                }
                else if (subKeyNames.Contains(StorageCardVroot))
                {
                    regKeyVroots.DeleteSubKey(StorageCardVroot);
                }

                if (m_SystemSettings.FtpServerUsbAccess)
                {
                    WriteDefaultPathAndTypeKeyValuePair(HardDiskVroot, regKeyVroots, IrtCeVrootSysKeyPath);
                }
                else if (subKeyNames.Contains(HardDiskVroot))
                {
                    regKeyVroots.DeleteSubKey(HardDiskVroot);
                }
            }
        }

        /// <summary>
        /// Each vroot points at its system path and is flagged to be exposed only while that
        /// storage is mounted.
        /// </summary>
        private void WriteDefaultPathAndTypeKeyValuePair(string subKeyName, RegistryKey parentRegistry, string keyValue)
        {
            using (RegistryKey vroot = parentRegistry.CreateSubKey(subKeyName))
            {
                if (vroot == null)
                {
                    return;
                }

                vroot.SetValue(Default, keyValue);
                vroot.SetValue(OnlyIfMounted, 1);
            }
        }

        private static string GetMaxVncConnection()
        {
            // The limit is four connections when the multiple-VNC feature is activated; otherwise
            // an empty string is returned.
            bool isMultiClientVncEnabled = ServiceContainerCF.GetService<IFeatureSecurityService>().IsActivated<MultipleVncConnectionFeature>();

            if (!isMultiClientVncEnabled)
            {
                return string.Empty;
            }

            const int maxVncConnections = 4;
            return maxVncConnections.ToString();
        }

        /// <summary>
        /// Builds a plain-text report with time, IP addresses, free memory, storage and disk space,
        /// then the message and stack trace of the exception and of each inner exception in turn,
        /// separated by 80-dash lines.
        /// </summary>
        private static StringBuilder CollectCrashReport(Exception ex)
        {
            var nativeAPI = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<INativeAPI>();

            var addresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList;

            string ipAdresses = string.Join(" ", addresses.Select(ipaddress => ipaddress.ToString()).ToArray());

            var memInfo = new MEMORYSTATUSEX();
            nativeAPI.GlobalMemoryStatusEx(ref memInfo);

            var storeInfo = new STORE_INFORMATION();
            nativeAPI.GetStoreInformation(ref storeInfo);

            var report = new StringBuilder();

            report.AppendLine("Crash report");
            report.AppendLine(string.Empty);
            report.AppendLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            report.AppendLine(string.Format("IPs: {0}", ipAdresses));

            // Byte counts are divided by 1024, so figures are whole kilobytes rounded down.
            report.AppendLine(string.Format("Available Physical Memory: {0} kb",
                memInfo.ullAvailPhys / 1024));

            if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                // Free store size is reported only on CE.
                report.AppendLine(string.Format("Free storage size: {0} kb", storeInfo.dwFreeSize / 1024));
            }

            ReportDiskSpace(nativeAPI, report, PathOfSimProjectExe, "Project Folder");
            ReportDiskSpace(nativeAPI, report, @"\", "Root Folder");

            Exception currexception = ex;
            while (currexception != null)
            {
                report.AppendLine(string.Empty.PadLeft(80, '-'));
                report.AppendLine(string.Format("Message: {0}", currexception.Message));
                report.AppendLine(string.Empty);
                report.AppendLine(string.Format("Stacktrace: {0}", currexception.StackTrace));

                currexception = currexception.InnerException;
            }

            return report;
        }

        private static void ReportDiskSpace(INativeAPI nativeAPI, StringBuilder report, string path, string pathDescription)
        {
            // Keeps only the first two path segments. "\\Hard Disk\\App" splits into "", "Hard
            // Disk", "App" and becomes "\\Hard Disk", while the root "\\" splits into two empty
            // parts and stays "\\".
            var tmpPath = path.Split(Path.DirectorySeparatorChar);
            if (tmpPath.Length >= 2)
            {
                var sep = Path.DirectorySeparatorChar;
                path = string.Join(sep.ToString(), tmpPath, 0, 2);
            }

            // A folder that does not exist adds no line to the report.
            if (Directory.Exists(path))
            {
                var diskSpace = new FREEDISKSPACE();
                nativeAPI.GetDiskFreeSpaceEx(path, ref diskSpace);
                report.AppendLine(string.Format("Available Space on {0} : {1} kb", pathDescription, diskSpace.FreeBytesAvailableToCaller / 1024));
            }
        }

        /// <summary>
        /// Sends the report over UDP only when udp.cfg beside the executable holds exactly two
        /// space-separated fields, an address and a port. Each report line becomes one datagram
        /// ending in CRLF, and any error, including a missing file, is ignored.
        /// </summary>
        private static void SendCrashReportUdpPacket(StringBuilder report)
        {
            try
            {
                FileInfo logFile = new FileInfo(Path.Combine(PathOfSimProjectExe, "udp.cfg"));
                FileStream fileStream = logFile.OpenRead();

                string[] trasmissionParameters = null;

                using (fileStream)
                {
                    var fileContents = new byte[logFile.Length];
                    fileStream.Read(fileContents, 0, (int)logFile.Length);

                    // The whole file is split on single spaces, so an extra space gives three
                    // fields and nothing is sent.
                    trasmissionParameters = Encoding.ASCII.GetString(fileContents, 0, (int)logFile.Length).Split(' ');
                }

                if (trasmissionParameters != null && trasmissionParameters.Length == 2)
                {
                    var udp = new UdpClient();
                    IPAddress iPAddress = IPAddress.Parse(trasmissionParameters[0]);

                    // int.Parse accepts trailing whitespace, so a line break after the port number
                    // still parses.
                    int remotePort = int.Parse(trasmissionParameters[1]);
                    string[] reportLines = report.ToString().Split('\n');

                    for (var i = 0; i < reportLines.Length; i++)
                    {
                        string tmpLine = reportLines[i];
                        byte[] buf = Encoding.ASCII.GetBytes(tmpLine + "\r\n");

                        udp.Send(buf, buf.Length, new IPEndPoint(iPAddress, remotePort));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the report as ASCII to the log file beside the executable; any I/O error is
        /// ignored, so crash handling never throws from here.
        /// </summary>
        private static void SaveReportToLoggFile(StringBuilder report)
        {
            try
            {
                FileInfo logFile = new FileInfo(Path.Combine(PathOfSimProjectExe, LogFileName));
                FileStream fileStream = logFile.OpenWrite();

                using (fileStream)
                {
                    byte[] fileContents = Encoding.ASCII.GetBytes(report.ToString());
                    fileStream.Write(fileContents, 0, fileContents.Length);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A controlled shutdown request passes through unchanged, whether thrown directly or
        /// wrapped as the inner exception of the reflection call. Every other failure is wrapped in
        /// an ApplicationException naming the type.
        /// </summary>
        private static object InstanceCreation(Type instanceType)
        {
            try
            {
                return Activator.CreateInstance(instanceType);
            }
            catch(ControlledRequestForShutdownException)
            {
                throw;
            }
            catch (Exception ex)
            {
                if (ex.InnerException is ControlledRequestForShutdownException)
                {
                    throw ex.InnerException;
                }
                else
                {
                    throw new ApplicationException(
                        string.Format("Creation of object {0} failed: {1}", instanceType.Name, ex.Message), ex);
                }
            }
        }

        /// <summary>
        /// Looks for namespace, dot, object name in the assembly at ExecutablePath, using the
        /// namespace of the Instance's runtime type; GetType returns null when no such type exists.
        /// </summary>
        private static Type ObjectResolver(string objectName)
        {
            var assemblyQualifiedName = string.Format("{0}.{1}", Instance.GetType().Namespace, objectName);
            return Assembly.LoadFrom(ExecutablePath).GetType(assemblyQualifiedName);
        }

        /// <summary>
        /// Without a platform factory no dialog is shown. When the user answers Yes, the log file
        /// is opened through the shell with the executable's folder as working directory.
        /// </summary>
        private static void ShowExceptionDialog(Exception unhandledException)
        {
            string logFilePath = Path.Combine(PathOfSimProjectExe, LogFileName);
            IPlatformFactoryService platformFactoryService = ServiceContainerCF.GetServiceSafe<IPlatformFactoryService>();

            if (platformFactoryService == null)
            {
                return;
            }

            using (IExceptionDialog exceptionDialog = platformFactoryService.Create<IExceptionDialog>())
            {
                // The loop runs its body at most once, as a null-guarded call.
                while (exceptionDialog != null)
                {
                    if (exceptionDialog.ShowDialog(unhandledException, logFilePath) == DialogResult.Yes)
                    {
                        OpenSimProjectStartupPath(logFilePath);
                    }

                    break;
                }
            }
        }

        private static void OpenSimProjectStartupPath(string logFilePath)
        {
            Process.Start(new ProcessStartInfo(logFilePath, null) { WorkingDirectory = PathOfSimProjectExe });
        }

        private static void HandleUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject may be an object that is not an Exception; the cast then passes null
            // on to ManageUnhandledException.
            var exception = e.ExceptionObject as Exception;

            ManageUnhandledException(exception, e.IsTerminating);
        }

        private static void AddGlobalExceptionHandler()
        {
            AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
        }

        /// <summary>
        /// On desktop, looks for a public static one-argument setter named
        /// set_AllowAutoproceedExecuteToolError on the Application type in scope and sets it to 1.
        /// When no single match exists, nothing happens.
        /// </summary>
        private static void AddIrtExecutableToolErrorHandling()
        {
            if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return;
            }

            IList<MethodInfo> wayOfCallingIrtCoreToExitAndAllowLoadOfExecutableTools = typeof(Application)
                                                                                .GetMethods(BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static)
                                                                                .Where(x => x.Name == "set_AllowAutoproceedExecuteToolError" && x.GetParameters().Length == 1)
                                                                                .ToList();

            if (wayOfCallingIrtCoreToExitAndAllowLoadOfExecutableTools.Count == 1)
            {
                wayOfCallingIrtCoreToExitAndAllowLoadOfExecutableTools[0].Invoke(null, new object[] { 1 });
            }
        }

        /// <summary>
        /// Releases only a valid handle, and closes the handle only when the release succeeded.
        /// </summary>
        private static void ReleaseMutex(INativeAPI nativeApi, IntPtr mutexHandle)
        {
            if (nativeApi == null || mutexHandle == IntPtr.Zero)
            {
                return;
            }

            if (nativeApi.ReleaseMutex(mutexHandle))
            {
                Log.Debug("Mutex released");
                nativeApi.CloseHandle(mutexHandle);
            }
        }

        private static void SendUserStartupMessage(string message)
        {
            UserStartupMessage.SendUserStartupMessageToWelderaShell(message);
        }

        /// <summary>
        /// Only the Started and Finished states send a shell message; any other state is ignored.
        /// </summary>
        private static void NotifyOnConfigurationServicesLoading(object c, Core.Api.Event.EventArgs<ConfigurationLoadingState> eventArgs)
        {
            switch (eventArgs.Message == ConfigurationLoadingState.Started)
            {
                case true:
                    SendUserStartupMessage("Loading project...");
                    break;
                default:
                    switch (eventArgs.Message == ConfigurationLoadingState.Finished)
                    {
                        case true:
                            SendUserStartupMessage("Project loaded");
                            break;
                        default:
                            break;
                    }
                    break;
            }
        }

        private static void AllowArgumentsReadFromTest(object sender, string[] args)
        {
            // Arguments are handed over only when the service just registered is the command-line
            // service.
            switch (sender is ICommandLineService)
            {
                case true:
                    ServiceContainerCF.GetService<ICommandLineService>().Arguments = args;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Wide scrollbars are applied only when the project asks for them, never when headless or
        /// in desktop panel simulation mode; failures are logged and startup continues.
        /// </summary>
        private void SetScrollbarWidth()
        {
            if (m_SystemSettings.IsHeadless)
            {
                return;
            }

            if (PeldevioApplication.IsInDesktopWindowsPanelSimulationMode)
            {
                return;
            }

            try
            {
                if (m_ProjectSettings.UseWideScrollbars)
                {
                    ServiceContainerCF.GetService<INativeAPI>().SetScrollbarWidthToWide();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Tool wire-up errors go to the error reporter when one is registered; otherwise the
        /// message is shown, or logged when headless.
        /// </summary>
        private void HandleException(Exception exception)
        {
            Log.Error(exception);

            if (ErrorReporterService != null)
            {
                ErrorReporterService.Report(exception);
                return;
            }

            ShowInformationMsg(exception.Message);
        }

        /// <summary>
        /// Headless runtimes have no UI, so the message is logged as an error instead of shown.
        /// </summary>
        private void ShowInformationMsg(string message)
        {
            if (m_SystemSettings.IsHeadless)
            {
                Log.Error(message);
                return;
            }

            MessageBox.Show(message);
        }

        private void OnErrorOnToolWireUp(object c, Core.Api.Event.EventArgs<Exception> args)
        {
            HandleException(args.Message);
        }

        /// <summary>
        /// Ends the startup exclusion started by NotifyRuntimeStartupAction; Go passes it to Run as
        /// a callback.
        /// </summary>
        private void StopWatchDogExclusionTimer()
        {
            Log.Info("Stopping WatchDog exclusion timer");
            BeHwApi.MonitorProjectStartup(false, 0);
        }

        private void NotifyRuntimeStartupAction(int timeout)
        {
            Log.Info("Setting WatchDog exclusion timer");
            BeHwApi.MonitorProjectStartup(true, timeout);
        }

        /// <summary>
        /// The display driver key is tried only when writing the GDI rotation key fails, for
        /// example because that key does not exist.
        /// </summary>
        private bool SetOrientation(int rotationAngle)
        {
            return SetRegistryOrientation(rotationAngle, @"System\GDI\Rotation", "Angle")
                || SetRegistryOrientation(rotationAngle, @"Drivers\Display", "Rotation");
        }

        /// <summary>
        /// Returns true when the stored angle already matches or was written. A missing key throws
        /// on the null result, which is caught and gives false. A missing or non-integer value
        /// counts as -1, so it is always rewritten.
        /// </summary>
        private bool SetRegistryOrientation(int rotationAngle, string key, string name)
        {
            var rotationOk = false;

            var regRotation = -1;
            RegistryKey currentKey = null;
            try
            {
                currentKey = Registry.LocalMachine.OpenSubKey(key, true);

                var objValue = currentKey.GetValue(name, -1);

                if (objValue is int)
                {
                    regRotation = (int)objValue;
                }

                // Example: a stored 0 and a requested 90 write 90, flush the key and call
                // ExitAndReboot, since the new rotation needs a restart.
                if (rotationAngle != regRotation)
                {
                    currentKey.SetValue(name, rotationAngle);
                    currentKey.Flush();

                    PeldevioApplication.ExitAndReboot();
                }

                rotationOk = true;
            }
            catch (Exception)
            {
                rotationOk = false;
            }
            finally
            {
                if (currentKey != null)
                {
                    currentKey.Close();
                }
            }
            return rotationOk;
        }

        /// <summary>
        /// One handler forwards each tool phase message to the shell; wire-up errors go through
        /// HandleException instead.
        /// </summary>
        private void WireUpToolManagerEvents()
        {
            EventHandler<Core.Api.Event.EventArgs<string>> startupMessageHandler = (c, args) => SendUserStartupMessage(args.Message);

            m_ToolManager.OnInitTools += startupMessageHandler;
            m_ToolManager.OnRunTools += startupMessageHandler;
            m_ToolManager.ErrorOnToolWireUp += OnErrorOnToolWireUp;
            m_ToolManager.OnStopTools += startupMessageHandler;
            m_ToolManager.OnLoadTools += startupMessageHandler;
        }

        /// <summary>
        /// Adapts the hardware extension's log interface to log4net, logging under that extension's
        /// type name.
        /// </summary>
        private class BeHwApiLogger : BeHwApiProvider.LegacyToBeIncorporatedWithinIBeHwApiInTheLongRun.BeHwApiEx.ILog
        {
            public void Info(Exception e)
            {
                log.Info(e);
            }

            private static readonly ILog log = LogManager.GetLogger(typeof(BeHwApiProvider.LegacyToBeIncorporatedWithinIBeHwApiInTheLongRun.BeHwApiEx));
        }
        #endregion

        /// <summary>Connection name under which report templates read the primary (SQL) database, as the panel report provider names it.</summary>
        public const string PrimaryConnectionName = "datasource";

        /// <summary>Connection name under which report templates read the secondary (CSV) database, as the panel report provider names it.</summary>
        public const string SecondaryConnectionName = "csvdatasource";
    }
}
