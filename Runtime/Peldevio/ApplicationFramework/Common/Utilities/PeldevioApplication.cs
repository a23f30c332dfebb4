using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BeHwApiProvider.LegacyToBeIncorporatedWithinIBeHwApiInTheLongRun;
using Core.Api.Application;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using log4net;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.License;
using Peldevio.ApplicationFramework.Measurement;
using Peldevio.ApplicationFramework.Resources.Texts;
using OpenNETCF.Windows.Forms;
using Storage;
using Peldevio.ApplicationFramework.Storage.Settings;
using Environment = System.Environment;
using IMessageFilter = OpenNETCF.Windows.Forms.IMessageFilter;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
	public static partial class PeldevioApplication
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(PeldevioApplication));

		private static readonly string[] UnlicensedManagers    =
            new[]
            {
                "Peldevio.Demos.DatabaseKit.DatabaseKitLicenseManager",
                "Peldevio.JumpStation.LockedByContractManager",
                "Peldevio.UDTDownload.License.UDTLicenseManager"
            };

		private static object application;
		private static bool? isOptimus;
		private static bool? optimusConfigurationEnabled;
		private static IStorageProviderSettings projectStorageProviderSettings;
        private static WindowThreadHelper windowThreadHelper;
        public static IMainScreen MainScreen { get; private set; }
        /// <summary>
		/// Returns true if PeldevioStudio is in CE simulation mode
		/// </summary>
	    public static bool IsInCESimulationMode
	    {
	        get { return !PeldevioDesignerProperties.IsInDesignMode && IsCompiledForCE && Environment.OSVersion.Platform != PlatformID.WinCE; }
	    }

	    /// <summary>
		/// Returns true if PeldevioStudio is in Desktop WindowsPanel simulation mode
		/// </summary>
	    public static bool IsInDesktopWindowsPanelSimulationMode
	    {
	        get
	        {
	            if (PeldevioDesignerProperties.IsInDesignMode)
	                return false;
	            return GlobalsBase.IsCompiledForDesktopWindowsPanel && !IsOptimus;
	        }
	    }

	    /// <summary>
		/// Returns true if this application is the special one
		/// for running with the DataSource
		/// </summary>
	    public static bool IsInDataSourceSimulationMode
	    {
	        get
	        {
	            if (PeldevioDesignerProperties.IsInDesignMode)
	                return false;
	            if (!optimusConfigurationEnabled.HasValue)
	            {
	                ICommandLineService commandLine = ServiceContainerCF.GetServiceSafe<ICommandLineService>();
	                if (commandLine != null)
	                    optimusConfigurationEnabled = commandLine.CheckSwitch("DataSourceSimulatorMode");
	            }
	            return optimusConfigurationEnabled.GetValueOrDefault() == true;
	        }
	    }

        internal static WindowThreadHelper PeldevioThreadHelper
        {
            get { return windowThreadHelper; }
            set { windowThreadHelper = value; }
        }

	    /// <summary>
		/// Returns true, if an invoke is needed to update GUI from the current thread
		/// </summary>
	    public static bool InvokeRequired
        {
            get { return PeldevioThreadHelper.InvokeRequired; }
	    }

		/// <summary>
		/// Gets the startup path
		/// </summary>
        public static string StartupPath
	    {
            get { return ServiceContainerCF.GetService<ICoreApplication>().StartupPath; }
	    }

	    /// <summary>
		/// Gets the storage provider settings of the project
		/// </summary>
        public static IStorageProviderSettings ProjectStorageProviderSettings
	    {
	        get
	        {
	            if (projectStorageProviderSettings == null)
	            {
	                ISettings settings = GlobalsBase.Instance;
	                if (settings == null)
	                    return null;
	                projectStorageProviderSettings = settings.ProjectSettings.StorageProviderSettings;
	            }
	            return projectStorageProviderSettings;
	        }
	    }

        public static IEnumerable<string> StorageNames
	    {
	        get { return new[] { PeldevioApplication.CurrentProjectDataStorage, PeldevioApplication.ConfigurationDataStorage, PeldevioApplication.ConfigurationAuxiliaryDataStorage }; }
	    }

	    /// <summary>
		/// Gets the folder of this machine's local application data for the projects run here; each
		/// project keeps its own data in a folder of its own below it.
		/// </summary>
        public static string ProjectLocalAppDataFolder
	    {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Peldevio", "Projects"); }
	    }

	    /// <summary>
		/// Gets the folder of the run-time settings of the controllers (drivers) of the running project.
		/// </summary>
        public static string DriverSettingsLocalAppDataFolder
	    {
            get { return Path.Combine(ProjectLocalAppDataFolder, GlobalsBase.ProjectGuid.ToString("N"), "Settings"); }
	    }

	    /// <summary>
		/// Gets path to the resources.
		/// </summary>
        public static string ResourcesPath
	    {
            get { return Path.Combine(StartupPath, ResourcesHandling.ResourcesDirectory); }
	    }

	    /// <summary>
		/// Gets path to the configurations.
		/// </summary>
        public static string ConfigurationsPath
	    {
            get { return Path.Combine(StartupPath, ConfigurationHandling.ConfigurationsDirectory); }
	    }

		/// <summary>
		/// The name of the storage of the project's data: the main runtime database that the database
		/// backup service backs up and the restore at start restores.
		/// </summary>
		public const string CurrentProjectDataStorage = "RuntimeData";

		/// <summary>
		/// The name of the storage of the project's configuration data.
		/// </summary>
		public const string ConfigurationDataStorage = "ConfigurationData";

		/// <summary>
		/// The name of the storage of the project's auxiliary configuration data.
		/// </summary>
		public const string ConfigurationAuxiliaryDataStorage = "ConfigurationAuxiliaryData";


		/// <summary>
		/// Returns true if the project is built for the vNext target, that is for neither a Windows CE
		/// panel nor a desktop Windows panel.
		/// </summary>
		public static bool UseVNextTarget
		{
			get { return !GlobalsBase.IsCompiledForCE && !GlobalsBase.IsCompiledForDesktopWindowsPanel; }
		}

		/// <summary>
		/// Returns true if a project built for the vNext target runs as a simulation (the core application says so).
		/// </summary>
		public static bool IsInvNextSimulationMode
		{
			get
			{
				if (PeldevioDesignerProperties.IsInDesignMode || !UseVNextTarget)
					return false;
				ICoreApplication coreApplication = ServiceContainerCF.GetServiceSafe<ICoreApplication>();
				return coreApplication != null && coreApplication.IsInSimulationMode;
			}
		}

		/// <summary>
		/// Returns true, unless the project was built for production.
		/// </summary>
		public static bool IsInDevelopmentMode { get { return GlobalsBase.IsInDevelopmentMode; } }

		/// <summary>
		/// Returns true, if the application is being executed on a Windows CE platform.
		/// </summary>
		public static bool IsCompiledForCE { get { return GlobalsBase.IsCompiledForCE; } }

        /// <summary>
        /// determines wether the application is running on a compact framework
        /// device
        /// </summary>
        public static bool IsWinCEPlatform { get { return RunTimeTargetHelper.Platform == TargetPlatform.Wince; } }

		/// <summary>
		/// True if the application is being shutown
		/// </summary>
        public static bool IsShuttingDown { get; set; }

	    /// <summary>
		/// Returns true if the equipment is an Optimus, otherwise false.
		/// The default is false.
		/// The value will be cached.
		/// </summary>
	    public static bool IsOptimus
	    {
	        get
	        {
	            if (!isOptimus.HasValue)
	                isOptimus = BeHwApiEx.IsOptimus();
	            return isOptimus.Value;
	        }
	    }

        public static bool IsCertificateVerificationEnabled { get; set; }

        private static INativeAPI NativeApiService
        {
            get { return ServiceContainerCF.GetService<INativeAPI>(); }
        }

	    private static IEnumerable<Type> UnlicensedManagersTypes
        {
            get { return UnlicensedManagers.Select(Type.GetType); }
        }

		/// <summary>
		/// This is called if the application is initialized.
		/// </summary>
        public static event EventHandler IsInitialized; 

		/// <summary>
		/// Initializes the PeldevioApplication class.
		/// Must be called before any member of PeldevioApplication is being used.
		/// </summary>
        public static void Initialize()
		{
            if(PeldevioThreadHelper != null)
            {
                throw new InvalidOperationException("PeldevioApplication is already initialized.");
            }
            var useAlternateInvokingForERTDebugging = !PeldevioDesignerProperties.IsInDesignMode && IsCompiledForCE;
            PeldevioThreadHelper = ObjectCreatorHelper.Create<WindowThreadHelper>("Peldevio.ApplicationFramework.Utilities.ThreadingCF.ThreadHelperCF",
                                                                                "Peldevio.ApplicationFramework.Utilities.ThreadingCF.ThreadHelperCF", useAlternateInvokingForERTDebugging);
			var handler = IsInitialized;
			if(handler != null)
				handler(typeof(PeldevioApplication), EventArgs.Empty);
		}

		/// <summary>
		/// Makes the startform main form.
		/// </summary>
		/// <param name="screen"></param>
        public static void SetMainScreen(object screen)
		{
            MainScreen = handleNewScreen(screen);
		}

		/// <summary>
		/// Runs the application
		/// </summary>
		/// <param name="screenType"></param>
		/// <param name="projectStartedCallback"></param>
        public static void Run(Type screenType, Action projectStartedCallback)
		{
            HandleUnlicensedControls();
			GlobalsBase instance = GlobalsBase.Instance;
		    IScreenManager screenManager = ServiceContainerCF.GetServiceSafe<IScreenManager>();
            handleProjectStartedCallback(projectStartedCallback, screenManager);
            if(((ISettings)instance).SystemSettings.IsHeadless)
            {
                runAsFormApplication((Form)handleNewScreen(null));
                PeldevioThreadHelper = new WinFormsThreadHelper();
            }
            else
            {
                
                if (MainScreen == null)
                    return;

                if (screenManager != null)
                    screenManager.StartUpScreenType = screenType;

                if (typeof(Form).IsAssignableFrom(screenType))
                {
                    runAsFormApplication((Form)MainScreen);
                    PeldevioThreadHelper = new WinFormsThreadHelper();
                }
                else
                {
                    var applicationForHeadlessType = Type.GetType("Peldevio.ApplicationFramework.Common.Runtime.ApplicationForHeadless");
                    PeldevioApplication.application = Activator.CreateInstance(applicationForHeadlessType);
                    if(PeldevioApplication.application != null)
                    {
                        var interfaceType = Type.GetType("Peldevio.ApplicationFramework.Interfaces.IMainScreen");
                        var runMethod = applicationForHeadlessType.GetMethod("Run", new [] { interfaceType });
                        if(runMethod == null)
                            throw new InvalidOperationException("Can not run project without a main screen.");
                        runMethod.Invoke(PeldevioApplication.application, new object[] { MainScreen });
                    }
                }
            }
		}

		/// <summary>
		/// Handles the windows messages until message queue is empty.
		/// </summary>
        public static void DoEvents()
		{
            var helper = PeldevioThreadHelper;
            if(helper == null)
                return;
            helper.DoEvents();
		}

		/// <summary>
		/// Gets the current time
		/// </summary>
		/// <returns></returns>
        public static long GetTimeStamp()
        {
            if(Environment.OSVersion.Platform != PlatformID.WinCE)
                return DateTime.Now.Ticks;
            return StopWatchCF.ElapsedMicroseconds * 10;
        }

		/// <summary>
		/// Restarts the PeldevioControl service
		/// </summary>
        public static void RestartTargetControlService()
		{
			if(Environment.OSVersion.Platform != PlatformID.Win32NT)
				return;
			try
			{
				log.InfoFormat("Restarting the service '{0}'", "PeldevioPanelTargetControlService");
				ServiceHelper.Restart("PeldevioPanelTargetControlService");
			}
			catch(Exception ex)
			{
				log.Error("RestartTargetControlService: " + ex.Message);
			}
		}

		/// <summary>
		/// Exits the application and reboots the operating system.
		/// </summary>
        public static void ExitAndReboot()
        {
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>().Show(TextsCF.ExitAndRebootNotSupported, TextsCF.NotSupported, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK);
                return;
            }
            COMHelper.FlushRegistry();
            new Thread(() =>
                           {
                               Thread.Sleep(2000);
                               NativeApiService.SetSystemPowerState(null, POWER_STATE.POWER_STATE_RESET, POWER_STATE_OPTIONS.POWER_FORCE);
                           }).Start();
            Exit();
        }

        /// <summary>
		/// Exits the application
		/// </summary>
        public static void Exit()
        {
            Exit(MainScreen);
        }

		/// <summary>
		/// Exits the specified screen.
		/// </summary>
		/// <param name="screen"></param>
        public static void Exit(object screen)
        {
            if(screen == null)
            {
                Application.Exit();
            }
            else
            {
                if(screen is Form)
                {
                    if (Environment.OSVersion.Platform != PlatformID.WinCE)
                    {
                        Application.Exit();
                        return;
                    }

                    InvokeAsynchronous(ApplicationCE.Exit);
                    return;
                }
                var exitMethod = Type.GetType("Peldevio.ApplicationFramework.Interfaces.IDispose").GetMethod("Terminate", new Type[0]);
                try
                {
                    if(exitMethod != null)
                        exitMethod.Invoke(application, null);
                }
                catch (Exception e)
                {
                    log.Error("Exception occurred while terminating application, ignoring it", e);
                }
            }
        }

		/// <summary>
		/// Invokes the given delegate asynchronously. Can be used to update GUI of Main thread.
		/// </summary>
		/// <param name="method">Method to call</param>
        public static void InvokeAsynchronous(Action method)
        {
            InvokeAsynchronous((Delegate) method);
        }

		/// <summary>
		/// Invokes the given method with the specified parameter asynchronously. Can be used to update GUI of Main thread.
		/// </summary>
		/// <param name="method">Method to call</param>
		/// <param name="argument">Argument to method</param>
		/// <typeparam name="T">Type of argument</typeparam>
        public static void InvokeAsynchronous<T>(Action<T> method, T argument)
        {
            InvokeAsynchronous((Delegate) method, argument);
        }

		/// <summary>
		/// Invokes the given delegate asynchronously. Can be used to update GUI of Main thread.
		/// </summary>
		/// <param name="method">Method to call</param>
        public static void InvokeAsynchronous(Delegate method)
		{
            InvokeAsynchronous(method, null);
		}

		/// <summary>
		/// Invokes the given delegate asynchronously with the given arguments. Can be used to update GUI of Main thread.
		/// </summary>
		/// <param name="method">Method to call</param>
		/// <param name="arguments">Arguments to method</param>
        public static void InvokeAsynchronous(Delegate method, params object[] arguments)
        {
            PeldevioThreadHelper.InvokeAsynchronous(method, arguments);
        }

		/// <summary>
		/// Invokes the given delegate synchronously and returns the result value. Can be used to update GUI of Main thread.
		/// </summary>
		/// <param name="method">Method to call</param>
		/// <returns></returns>
        public static object InvokeSynchronized(Delegate method)
		{
			return InvokeSynchronized(method, null);
		}

		/// <summary>
		/// Invokes the given action synchronously. Can be used to update GUI of Main thread.
		/// </summary>
		/// <param name="method">Method to call</param>
		/// <returns>null</returns>
		public static object InvokeSynchronized(Action method)
		{
			return InvokeSynchronized((Delegate) method);
		}

		/// <summary>
		/// Invokes the given action synchronously. Can be used to update GUI of Main thread.
		/// </summary>
		/// <param name="method">Method to call</param>
		/// <param name="args">Arguments to method</param>
		/// <returns>null</returns>
        public static object InvokeSynchronized(Delegate method, params object[] args)
		{
		    return PeldevioThreadHelper.InvokeSynchronized(method, args);
		}
        
		/// <summary>
		/// Runs the given asynchronous method on the main thread and gives its task. Can be used to update GUI of Main thread.
		/// </summary>
		/// <param name="method">Method to call</param>
		/// <returns>A task that completes when the method's task completes</returns>
		public static System.Threading.Tasks.Task InvokeAsync(Func<System.Threading.Tasks.Task> method)
		{
			return InvokeAsync<object>(async () =>
			{
				await method();
				return null;
			});
		}

		/// <summary>
		/// Runs the given asynchronous method on the main thread and gives its task. Can be used to update GUI of Main thread.
		/// </summary>
		/// <param name="method">Method to call</param>
		/// <typeparam name="T">Type of the result</typeparam>
		/// <returns>A task that completes with the result of the method's task</returns>
		public static System.Threading.Tasks.Task<T> InvokeAsync<T>(Func<System.Threading.Tasks.Task<T>> method)
		{
			if (!InvokeRequired)
				return method();

			var completion = new System.Threading.Tasks.TaskCompletionSource<T>();
			InvokeAsynchronous(() =>
			{
				System.Threading.Tasks.Task<T> task;
				try
				{
					task = method();
				}
				catch (Exception e)
				{
					completion.SetException(e);
					return;
				}

				task.ContinueWith(done =>
				{
					if (done.IsFaulted)
						completion.SetException(done.Exception.InnerExceptions);
					else if (done.IsCanceled)
						completion.SetCanceled();
					else
						completion.SetResult(done.Result);
				}, System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously);
			});
			return completion.Task;
		}

        public static DialogResult ShowDialog(Form form)
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
                return ApplicationCE.ShowDialog(form);
            return form.ShowDialogWithActiveWindowOwner();
        }

        public static void AddMessageFilter(IMessageFilter messageFilter)
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                ApplicationCE.AddMessageFilter(messageFilter);
                return;
            }

            var type = Type.GetType("System.Windows.Forms.Application");
            var methodInfo = type == null ? null : type.GetMethod("AddMessageFilter");
            if (methodInfo == null)
                return;
            try
            {
                var parameters = new object[] {messageFilter};
                methodInfo.Invoke(null, parameters);
            }
            catch (Exception e)
            {
                log.Error("Exception occurred while adding message filter, ignoring it", e);
            }
        }

		/// <summary>
		/// Provides compatible functionality over both platforms for getting the entry assembly of
		/// application. On app domain that this application resides in.
		/// </summary>
		/// <returns>Assembly for the application entry point. Returns null if it cannot be determinated.</returns>
        public static Assembly GetEntryAssembly()
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
                return ApplicationCE.GetEntryAssembly();

            var entryAssemblyGetter = typeof (Assembly).GetMethod("GetEntryAssembly",
                BindingFlags.Static | BindingFlags.Public);

            MethodBase entryAssemblyGetterAsBase = entryAssemblyGetter;
            if (entryAssemblyGetterAsBase == null)
                throw new MissingMethodException("Cannot determine the entry point for assembly.");
            return entryAssemblyGetterAsBase.Invoke(null, null) as Assembly;
        }

		/// <summary>
		/// Handles the new creation of main screen. Calls necessary code to handle
		/// handling of screens.
		/// </summary>
		/// <param name="screen">New screen</param>
		/// <returns>Wrapped screen</returns>
	    private static IMainScreen handleNewScreen(object screen)
		{
			// ReSharper disable SuggestUseVarKeywordEvident
			IScreenManager screenManager = GlobalsBase.GetService<IScreenManager>();
			if(screenManager != null)
			{
				MainScreen = screenManager.GetMainScreen(screen);
				screenManager.StartUpScreen((IScreen)screen);
			}
			return MainScreen;
		}

	    private static void HandleUnlicensedControls()
        {
            ILicenseService licenseService = ServiceContainerCF.GetService<ILicenseService>();
            if (!UnlicensedManagersTypes.Contains(licenseService.GetType()))
            {
                log.Error("Restricted license found, terminating Application");
                ServiceContainerCF.GetService<IMessageBoxServiceCF>().Show(Environment.NewLine + TextsCF.TerminatingApplication.GetTranslation(), TextsCF.ErrorCaption.GetTranslation(), true, true);
                Exit();
            }
	    }

		/// <summary>
		/// Handles the project started callback.
		/// Projectstarted callback is executed after the form is loaded and displayed.
		/// </summary>
		/// <param name="projectStartedCallback">Callback</param>
		/// <param name="screenManager">Screen manager</param>
		private static void handleProjectStartedCallback(Action projectStartedCallback, IScreenManager screenManager)
		{
			IMainScreen mainScreen = screenManager != null ? screenManager.MainScreen : null;
			if(mainScreen == null)
				return;

			EventHandler onPainted = null;
			onPainted = (sender, e) =>
			                        	{
											screenManager.MainScreen.OnPainted -= onPainted;
											if (projectStartedCallback != null)
												projectStartedCallback();
			                        	};
			screenManager.MainScreen.OnPainted += onPainted;
		}
		
		/// <summary>
		/// Runs the message loop with the given form as main form.
		/// </summary>
		/// <param name="mainScreen"></param>
    	private static void runAsFormApplication(Form mainScreen)
		{
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
				ApplicationCE.Run(mainScreen);
			else
				Application.Run(mainScreen);
		}

    }
}
