/*
 * Starts the application and carries its fixed project and system configuration. Main names the
 * thread, sends startup messages and waits while a debugger-attach flag is set. It then creates
 * the Globals instance and stores it in GlobalsBase.Instance; building it first creates a tool
 * manager for the current platform, then fills in screen, storage, serial-port, time-zone, FTP,
 * VNC and other settings. If the instance reports that it can run, Go receives the assembly
 * identity, the arguments, a list of component names and a callback for the background screen. The
 * static properties fetch project components and the printer on demand.
 */
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Tools.Storage;
using Peldevio.ApplicationFramework.Storage.Settings;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Generated;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Peldevio.ApplicationFramework.Measurement;
using Peldevio.ApplicationFramework.Tools.Runtime;
using Core.Api.Tools;
using Core.Engine.Application;
using Core.Api.Application;
using log4net;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Tools;
namespace Peldevio.ApplicationFramework.Generated
{
	public class Globals : GlobalsBase
	{
		private static readonly ILog m_Log = LogManager.GetLogger(typeof(Globals));

		/// <summary>
		/// CreateToolManager runs as the base constructor argument, so the tool manager exists
		/// before any setting below is written. m_ProjectSettings and m_SystemSettings come from
		/// GlobalsBase and are only filled in here.
		/// </summary>
		public Globals()
			:base(CreateToolManager())
		{
			m_ProjectSettings.MainScreenTitle = "Project1";
			m_ProjectSettings.Topmost = true;
			m_ProjectSettings.StartupLocation = new System.Drawing.Point(0, 0);
			m_ProjectSettings.MaximizeOnStartup = false;
			m_ProjectSettings.MainScreenSize = new System.Drawing.Size(800, 480);
			m_ProjectSettings.BorderStyle = Peldevio.ApplicationFramework.Interfaces.ScreenBorderStyle.FixedSingle;
			m_ProjectSettings.InputDelay = 2000;
			m_ProjectSettings.IsOnScreenKeyboardEnabled = true;
			m_ProjectSettings.KeyboardLayoutName = "US";
			m_ProjectSettings.TerminalGroup = Peldevio.ApplicationFramework.Interfaces.TerminalGroup.SingleGroup;
			// Options for the local SQLite store are name/value pairs: no backup at startup and
			// MaxSize 0. They are handed over together with the provider name and an empty string.
			List<Peldevio.ApplicationFramework.Storage.Settings.IStorageProviderSetting> locallyHostedProjectStorageProviderSettings_TagHistoryRecords_Settings=new List<Peldevio.ApplicationFramework.Storage.Settings.IStorageProviderSetting>();
			locallyHostedProjectStorageProviderSettings_TagHistoryRecords_Settings.Add(new ProjectStorageProviderSetting("BackupAtStartup", false));
			locallyHostedProjectStorageProviderSettings_TagHistoryRecords_Settings.Add(new ProjectStorageProviderSetting("MaxSize", 0));
			m_ProjectSettings.StorageProviderSettings = new LocallyHostedProjectStorageProviderSettings("SQLite Database", locallyHostedProjectStorageProviderSettings_TagHistoryRecords_Settings, "");
			m_SystemSettings.AutomaticallyTurnOfBacklight = false;
			m_SystemSettings.BacklightTimeout = 20;
			m_SystemSettings.KeepBacklightOnIfNotifierWindowIsVisible = false;
			// Sets the line mode per serial port: COM1 and COM3 use terminated four-wire RS-422,
			// and COM2 and COM4 use RS-232. Dictionary.Add throws ArgumentException on a repeated
			// key, so each port may appear only once.
			Dictionary<Peldevio.ApplicationFramework.Interfaces.ComPort, Peldevio.ApplicationFramework.Interfaces.PortMode> dictionary_Dict_91682 = new Dictionary<Peldevio.ApplicationFramework.Interfaces.ComPort, Peldevio.ApplicationFramework.Interfaces.PortMode>();
			dictionary_Dict_91682.Add(Peldevio.ApplicationFramework.Interfaces.ComPort.COM1, Peldevio.ApplicationFramework.Interfaces.PortMode.RS422_4WireTerminated);
			dictionary_Dict_91682.Add(Peldevio.ApplicationFramework.Interfaces.ComPort.COM2, Peldevio.ApplicationFramework.Interfaces.PortMode.RS232);
			dictionary_Dict_91682.Add(Peldevio.ApplicationFramework.Interfaces.ComPort.COM3, Peldevio.ApplicationFramework.Interfaces.PortMode.RS422_4WireTerminated);
			dictionary_Dict_91682.Add(Peldevio.ApplicationFramework.Interfaces.ComPort.COM4, Peldevio.ApplicationFramework.Interfaces.PortMode.RS232);
			m_SystemSettings.ComPortModes = dictionary_Dict_91682;
			m_SystemSettings.KeyBeep = true;
			m_SystemSettings.TimeZoneDisplayName = "(GMT+01:00) Sarajevo, Skopje, Warsaw, Zagreb";
			m_SystemSettings.TimeZoneId = 1310;
			m_SystemSettings.RegionLCID = 0;
			m_SystemSettings.AdjustForDaylightSaving = true;
			m_SystemSettings.FtpServerEnabled = false;
			m_SystemSettings.FtpServerAllowAnonymous = false;
			m_SystemSettings.FtpServerSdCardAccess = false;
			m_SystemSettings.FtpServerUsbAccess = false;
			m_SystemSettings.FtpServerDefaultDir = "";
			m_SystemSettings.NTLMUser = "";
			m_SystemSettings.NTLMPassword = "";
			m_SystemSettings.VncServerEnabled = false;
			m_SystemSettings.VncTcpPort = 5900;
			m_SystemSettings.VncHttpTcpPort = 5800;
			m_SystemSettings.VncViewOnlyPassword = "";
			m_SystemSettings.VncFullAccessPassword = "";
			m_SystemSettings.IsKeyPanel = false;
			m_SystemSettings.AlarmButtonShowScreenTarget = "";
			m_SystemSettings.ScreenRotationAngle = 0;
			m_SystemSettings.BeShellMenuPassword = "";
			// The Guid constructor parses this text and throws FormatException if it is not a
			// valid GUID, which would stop construction here.
			m_SystemSettings.ProjectGuid = new System.Guid("b827ab09-3abe-4d7d-b81f-4470cf990127");
		}

		/// <summary>
		/// Picks the core application by platform: CoreApplicationCe on Windows CE,
		/// CoreApplication(true) elsewhere. It then asks ApplicationEngineCe for a tool manager
		/// configured from Modules.cfgtool in that application's startup folder. Being static, it
		/// can run before the Globals instance exists.
		/// </summary>
		private static IToolManager CreateToolManager()
		{
			ICoreApplication app;
			if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				var coreApp = new CoreApplicationCe();
				app = coreApp as ICoreApplication;
			}
			else
			{
				app = new CoreApplication(true);	
			}
			// Path.Combine joins folder and file name; for example, a StartupPath of
			// \Flash\Project gives \Flash\Project\Modules.cfgtool.
			return new ApplicationEngineCe().CreateToolManager(true, app, Path.Combine(app.StartupPath,"Modules.cfgtool"));
		}
		#region Projectnodes

		/// <summary>
		/// Use this to access the Printer device.
		/// </summary>
		public static IPrinterDevice Printer1
		{
			get
			{
				// The service is looked up on every read, and the printer is obtained from it each
				// time; nothing is cached.
				IDeviceManagerServiceCF devMgrService = Core.Api.Service.ServiceContainerCF.GetService<IDeviceManagerServiceCF>();
				return devMgrService.GetOutputDevice<IPrinterDevice>();
			}
		}
        public static Peldevio.ApplicationFramework.Generated.SntpClientRootComponent SntpClientRootComponent
        {
          // Each component accessor calls GetObject on every read to obtain the instance of the
          // named type from GlobalsBase.
          get { return GetObject<Peldevio.ApplicationFramework.Generated.SntpClientRootComponent>(); }
        }
        public static Peldevio.ApplicationFramework.Generated.Security Security
        {
          get { return GetObject<Peldevio.ApplicationFramework.Generated.Security>(); }
        }
        public static Peldevio.ApplicationFramework.Generated.ProjectConfiguration ProjectConfiguration
        {
          get { return GetObject<Peldevio.ApplicationFramework.Generated.ProjectConfiguration>(); }
        }
        public static Peldevio.ApplicationFramework.Generated.Tags Tags
        {
          get { return GetObject<Peldevio.ApplicationFramework.Generated.Tags>(); }
        }
        public static Peldevio.ApplicationFramework.Generated.LicenseRootComponent LicenseRootComponent
        {
          get { return GetObject<Peldevio.ApplicationFramework.Generated.LicenseRootComponent>(); }
        }
        public static Peldevio.ApplicationFramework.Generated.Expressions Expressions
        {
          get { return GetObject<Peldevio.ApplicationFramework.Generated.Expressions>(); }
        }
        public static Peldevio.ApplicationFramework.Generated.MultipleLanguages MultipleLanguages
        {
          get { return GetObject<Peldevio.ApplicationFramework.Generated.MultipleLanguages>(); }
        }
        public static Peldevio.ApplicationFramework.Generated.AlarmServer AlarmServer
        {
          get { return GetObject<Peldevio.ApplicationFramework.Generated.AlarmServer>(); }
        }
		public static Peldevio.ApplicationFramework.Interfaces.IScreenAdapter Background
		{
			// Unlike the other accessors, this returns the screen's Adapter rather than the
			// Background object itself; Main passes it to Go through a callback.
			get { return GetObject<Peldevio.ApplicationFramework.Generated.Background>().Adapter; }
		}		

		#endregion
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[MTAThread]
		static void Main(string[] args)
		{
			// The thread is named before the log is initialized and before any startup message is
			// sent.
			Thread.CurrentThread.Name = "PeldevioMainThread";
			GlobalsBase.InitializeBeHwApiLog();
			UserStartupMessage.SendUserStartupMessageToWelderaShell("Loading Files");
			// Only Send depends on Silent; the startup timestamp below is set in either case.
			if(!StopWatchCF.Silent)			
				StopWatchCF.Send("Starting Project");
			StopWatchCF.SetTimestamp("***** Project Startup Time *****");
			// Startup stalls here, checking once a second, for as long as WaitForAttachDebugger
			// reports true.
			while (ProcessExplorer.WaitForAttachDebugger)
			{
				Thread.Sleep(1000);
			}
			// The CE flag and Instance are both set before CheckIfApplicationCanRun is called. A
			// false result returns from Main without calling Go, so the application does not
			// start.
			GlobalsBase.IsCompiledForCE = true;
			GlobalsBase.Instance = new Peldevio.ApplicationFramework.Generated.Globals();
			if (!GlobalsBase.Instance.CheckIfApplicationCanRun())
				return;
			string assemblyName = Assembly.GetExecutingAssembly().FullName;
			// Module.FullyQualifiedName gives the path of the file holding this code; it is passed
			// to Go together with the assembly's display name.
			string CodeFileName = typeof(Globals).Module.FullyQualifiedName;
			// The first array names the components to load, ending with ProjectImages, and the
			// second array is empty. The lambda returns Background each time it is invoked, so the
			// screen adapter is resolved only when Go calls it, not before Go starts.
			GlobalsBase.Instance.Go(assemblyName, CodeFileName, args, new string[] { "Tags", "Modbus_TCP", "Modbus_RTU", "AlarmServer", "MultipleLanguages", "Expressions", "LicenseRootComponent", "ProjectConfiguration", "Security", "SntpClientRootComponent", "ProjectImages" }, new string[0], () =>
			{
				return Background;
			});
		}
	}
}
