/*
 * Runs a WiX Burn custom bootstrapper application. OnStartup first relaunches the bundle elevated
 * through "runas" when the OS version is 6.2 or later and the user is not an administrator. Run
 * then guards against a second instance with a named mutex and loads package display names from
 * the bundle manifest XML. In silent mode it drives Detect, Plan and Apply through engine events;
 * otherwise it shows a WPF main window whose view model is chosen by the bundle tag. Static
 * members such as Dispatcher, the window actions, EngineQuitResult and IsInstallingBundle are the
 * shared state through which view models and handlers close the window and set the code passed to
 * Engine.Quit.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Security.Principal;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ValleNia.Wizard;
using ValleNia.Services;

namespace ValleNia
{
    public class ValleNiaApplication : BootstrapperApplication
    {
        /// <summary>
        /// Captured at the start of Run on the bootstrapper thread; handlers call InvokeShutdown on
        /// it to end the loop started by Dispatcher.Run.
        /// </summary>
        public static Dispatcher Dispatcher { get; private set; }
        /// <summary>
        /// These three actions are set only in the GUI branch of Run, so they stay null during a
        /// silent run.
        /// </summary>
        public static Action WindowCloseAction { get; private set; }
        public static Action WindowMinimizeAction { get; private set; }
        public static Action ShowEulaWindowAction { get; private set; }
        /// <summary>
        /// Write-only from outside and holds the code later passed to Engine.Quit. It starts at 0
        /// and becomes 2 when the user confirms cancel, 102 after a package reports a required
        /// restart, or a failing plan or apply status in silent mode.
        /// </summary>
        public static int EngineQuitResult { private get; set; }

        /// <summary>
        /// Exit code for Engine.Quit when the computer must restart to finish.
        /// </summary>
        public const int QuitRestartRequest = 102;
        public static string PeldevioInstallFolder { get; set; }
        /// <summary>
        /// While this is true, closing the main window first asks the user to confirm.
        /// </summary>
        public static bool IsInstallingBundle { private get; set; }

        /// <summary>
        /// Name of the Burn string variable holding the install folder; the PRODUCTFOLDER
        /// command-line override writes to it.
        /// </summary>
        public static readonly string BurnBundleProductFolder = "PRODUCTFOLDER";
        public static readonly string BurnBundleChosenLanguage = "CHOSENLANGUAGE";
        /// <summary>
        /// Set when the user confirms closing during an install; from then on OnProgress answers
        /// every progress callback with Cancel.
        /// </summary>
        private bool m_CancelInstallationPremature;

        protected override void OnStartup(StartupEventArgs args)
        {
            // Runs before base.OnStartup so a non-elevated process can quit and relaunch elevated
            // before the base startup handling.
            this.RestartIfNeeded();
            base.OnStartup(args);
        }

        private static readonly string RuntimeBundleTagName = "RUNTIME";
        private const string MutexObjectName = "WelderaPeldevioDevSetup";
        /// <summary>
        /// Becomes true only after this process passes the single-instance guard; until then the
        /// window Closed handler does nothing.
        /// </summary>
        private static bool m_CanReleaseMutex;
        /// <summary>
        /// Holds either the mutex this process created and owns, or a handle opened to another
        /// instance's mutex that this process does not own.
        /// </summary>
        private static Mutex m_NamedObjectMutex;
        /// <summary>
        /// Set when an executed package reports a required restart; OnExecutePackageBegin reads it.
        /// </summary>
        private static bool m_CancelAllPackagesDueToRestartRequest;
        /// <summary>
        /// True only when the OS version is 6 or higher and the current user is not in the
        /// Administrators role.
        /// </summary>
        private static bool UacShieldRequired => OperatingSystemSupportsUac && !UserIsRunningAsAdmin;

        /// <summary>
        /// Maps package id to display name from the manifest; it stays null until
        /// LoadBundleManifestData runs in Run.
        /// </summary>
        public static Dictionary<string, string> WixPackageProperties { get; private set; }

        private static readonly XNamespace ManifestNamespace =
            XNamespace.Get("http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData");

        protected override void Run()
        {
            // Captured first so the early quit path below and all later handlers can shut down
            // this thread's dispatcher.
            Dispatcher = Dispatcher.CurrentDispatcher;

            // Check if this is a second instance
            if (!CheckRegisterMultipleInstanceGuard())
            {
                // A losing instance shuts down any WPF application, quits the engine with 4101 and
                // returns before Dispatcher.Run, so it never shows a window.
                if (System.Windows.Application.Current != null)
                    System.Windows.Application.Current.Shutdown();
                this.Engine.Quit(4101);
                Dispatcher.InvokeShutdown();
                return;
            }

            // Set only after the guard passes, so only the instance holding the mutex releases it
            // from the Closed handler.
            m_CanReleaseMutex = true;

            // Fills WixPackageProperties before either branch starts; reading the manifest file
            // throws if BootstrapperApplicationData.xml is absent.
            LoadBundleManifestData();

            // The tag RUNTIME selects RuntimeMainWindowViewModel; any other value, including none,
            // selects MainWindowViewModel.
            var bundleTag = this.Engine.StringVariables["WixBundleTag"];

            // Determine what to show if silent
            if (this.IsSilent)
            {
                this.LaunchSilent(this.Command.Action);
            }
            else
            {
                this.Engine.Log(LogLevel.Verbose, "Launching custom GUI");

                // Registered before the view models are created so they can resolve these services
                // through GetService.
                ServiceContainer.Instance.AddService<IMessageBoxService>(new MessageBoxService());
                ServiceContainer.Instance.AddService<IFolderBrowserDialogService>(new FolderBrowserDialogService());

                MainWindowBaseViewModel mainViewModel;

                if (bundleTag == RuntimeBundleTagName)
                {
                    mainViewModel = new RuntimeMainWindowViewModel(this);
                }
                else
                {
                    mainViewModel = new MainWindowViewModel(this);
                }

                var view = new MainWindow { DataContext = mainViewModel };
                
                // The close prompt appears only while IsInstallingBundle is true. Answering No
                // cancels the close; Yes sets the exit code to 2 and makes OnProgress cancel the
                // running apply.
                view.Closing += (sender, args) =>
                {
                    if (IsInstallingBundle)
                    {
                        var result = System.Windows.MessageBox.Show(ValleNia.Localization.ApplicationTexts.AreYouSureYouWantToCancel,
                            ValleNia.Localization.ApplicationTexts.Cancel, System.Windows.MessageBoxButton.YesNo);

                        if (result == System.Windows.MessageBoxResult.No)
                            args.Cancel = true;
                        else
                        {
                            EngineQuitResult = 2;
                            m_CancelInstallationPremature = true;
                        }
                    }
                };

                // After the window closes, the engine quits with the current EngineQuitResult, the
                // mutex is released and the dispatcher loop ends, which lets Run return.
                view.Closed += (sender, args) =>
                {
                    if (!m_CanReleaseMutex)
                        return;
                    this.Engine.Quit(EngineQuitResult);
                    ReleaseNamedObject();
                    Dispatcher.InvokeShutdown();
                };

                // Allow the view model to tell the view to close
                WindowCloseAction = view.Close;
                WindowMinimizeAction = () => view.WindowState = System.Windows.WindowState.Minimized;
                ShowEulaWindowAction = ShowEulaWindow;

                view.Show();
            }

            // Run the dispatcher
            // This makes the bootstrapper application stay alive until the 
            //  window closes and we call the dispatchers InvokeShutdown
            Dispatcher.Run();
        }

        protected override void OnShutdown(ShutdownEventArgs args)
        {
            // Releasing again here also covers the silent path, which never reaches the window
            // Closed handler; ReleaseNamedObject tolerates repeated calls.
            ReleaseNamedObject();
            base.OnShutdown(args);
        }

        static void ReleaseNamedObject()
        {
            try
            {
                m_NamedObjectMutex?.ReleaseMutex();
            }
            catch (ApplicationException)
            {
                // The mutex is not owned by this thread, or was already released.
            }
            // Clearing the field turns later calls into no-ops through the null-conditional call
            // above.
            m_NamedObjectMutex = null;
        }

        /// <summary>
        /// Allows only a single setup instance to run, except when started as an upgrade
        /// </summary>
        bool CheckRegisterMultipleInstanceGuard()
        {
            if (this.Command.Relation == RelationType.Upgrade)
                return true;

            // Verify that the named object is free
            if (!VerifyNamedObjectMutexIsFree())
                return NotifyMultipleInstanceMessage();
            
            // new Mutex(true, ...) only grants ownership when the name is newly created. If
            // another process created it after the existence check, createdNewMutex is false and
            // the user is notified instead.
            bool createdNewMutex;
            m_NamedObjectMutex = new Mutex(true, MutexObjectName, out createdNewMutex);

            return createdNewMutex || NotifyMultipleInstanceMessage();
        }

        /// <summary>
        /// Shows the error box only in full UI mode, always logs the message, and returns false so
        /// callers can return its result as the guard's answer.
        /// </summary>
        bool NotifyMultipleInstanceMessage()
        {
            if(!this.IsSilent)
                System.Windows.MessageBox.Show(ValleNia.Localization.ApplicationTexts.SetupInstanceRunningMsg, ValleNia.Localization.ApplicationTexts.SetupInstanceRunningCaption,
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            this.Engine.Log(LogLevel.Error, ValleNia.Localization.ApplicationTexts.SetupInstanceRunningMsg);
            return false;
        }

        /// <summary>
        /// Returns false when a mutex of this name already exists, storing the opened handle, or
        /// when opening fails unexpectedly. It returns true when no such mutex exists and also when
        /// access is denied.
        /// </summary>
        static bool VerifyNamedObjectMutexIsFree()
        {
            try
            {
                m_NamedObjectMutex = Mutex.OpenExisting(MutexObjectName);
                return false;
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected override void OnProgress(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ProgressEventArgs args)
        {
            // Once the user has confirmed cancel, every progress callback answers Cancel, which
            // makes the engine stop the apply.
            if (m_CancelInstallationPremature)
                args.Result = Result.Cancel;
            base.OnProgress(args);
        }

        string ParseProductFolderCommandLineArg()
        {
            // The match is case-sensitive and takes the first argument starting with
            // PRODUCTFOLDER. "PRODUCTFOLDER=C:\Peldevio" gives "C:\Peldevio" and "PRODUCTFOLDER=a=b" gives
            // "a". An argument without '=' is returned whole, and null is returned when nothing
            // matches.
            var productFolder = Command.GetCommandLineArgs().FirstOrDefault(x => x.StartsWith("PRODUCTFOLDER"));
            if (!string.IsNullOrEmpty(productFolder))
            {
                if (productFolder.Contains('='))
                    productFolder = productFolder.Split('=')[1];
            }

            return productFolder;
        }

        void SetProductFolderFromCommandLine()
        {
            var productFolder = this.ParseProductFolderCommandLineArg();
            if (!string.IsNullOrEmpty(productFolder))
            {
                // Overwrites only when the engine already defines the variable and the value
                // differs. PeldevioInstallFolder is set only in that case.
                if (this.Engine.StringVariables.Contains(ValleNiaApplication.BurnBundleProductFolder) 
                    && productFolder != this.Engine.StringVariables[ValleNiaApplication.BurnBundleProductFolder])
                {
                    this.Engine.StringVariables[ValleNiaApplication.BurnBundleProductFolder] = productFolder;
                    PeldevioInstallFolder = productFolder;
                }
            }
        }

        #region BOOTSTRAPPER LOGIC

        /// <summary>
        /// Returns without action below OS version 6.2 or when no elevation is needed. A silent run
        /// quits with 4097 instead of prompting. Otherwise the bundle is started with the "runas"
        /// verb and this process quits with 8, whether or not that start succeeded.
        /// </summary>
        void RestartIfNeeded()
        {
            if (!this.IsWindows81OrLater)
                return;
            if (!UacShieldRequired)
                return;
            if (!UserIsRunningAsAdmin && IsSilent)
            {
                Engine.Quit(4097);
            }
            else
            {
                // The path the bundle was launched from, so the elevated process runs the same
                // bundle file.
                var bundleOriginalSource = Engine.StringVariables["WixBundleOriginalSource"];

                var startInfo = new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = bundleOriginalSource,
                    Verb = "runas"
                };

                var args = Environment.GetCommandLineArgs();
                if (args.Length > 1)
                {
                    // Forwards the arguments after the executable path, dropping nulls and any
                    // argument containing "burn.", each passed through QuoteArgument.
                    startInfo.Arguments = string.Join(" ", args.Skip(1).Where(x => x?.Contains("burn.") == false).Select(QuoteArgument));
                }

                Engine.Log(LogLevel.Verbose, "Process is RESTARTING with Administrative Privileges");

                try
                {
                    Process.Start(startInfo);
                }
                catch(Exception ex)
                {
                    Engine.Log(LogLevel.Error, bundleOriginalSource + " failed. " + ex.Message);
                }
                Engine.Quit(8);
            }
        }
        
        /// <summary>
        /// Arguments with no space or tab are returned unchanged. Others, including the empty
        /// string, are wrapped in quotes, with trailing backslashes doubled so the closing quote
        /// stays unescaped: C:\My Dir\ (length 10, trimmed length 9) becomes "C:\My Dir\\", and an
        /// empty argument becomes "".
        /// </summary>
        private static string QuoteArgument(string arg)
        {
            if (arg.Length > 0 && arg.IndexOfAny(new[] { ' ', '\t' }) < 0)
                return arg;
            var trimmed = arg.TrimEnd('\\');
            return "\"" + trimmed + new string('\\', (arg.Length - trimmed.Length) * 2) + "\"";
        }

        void LaunchSilent(LaunchAction launchAction)
        {
            // Shared by the Error and ApplyComplete handlers: Error replaces it with the latest
            // error details, and ApplyComplete builds one only if no error came first.
            StringBuilder errorMessageBuilder = null;

            this.Engine.Log(LogLevel.Verbose, "Launching silent " + launchAction.ToString());

            // Reset so that a restart request from an earlier run does not stop packages in this
            // one.
            m_CancelAllPackagesDueToRestartRequest = false;

            // Applied before Detect and Plan so that the plan uses the overridden folder.
            this.SetProductFolderFromCommandLine();

            // All handlers are attached before Detect and Plan at the end of this method.
            // PlanComplete starts Apply and ApplyComplete quits, which chains the silent run
            // without a UI.
            this.PlanComplete += (sender, args) =>
            {
                this.Engine.Log(LogLevel.Verbose, "Plan complete; applying " + launchAction.ToString() + " action on engine.");
                // Null args or a negative status quits here without applying.
                if (args == null || args.Status < 0)
                {
                    if (args != null)
                        EngineQuitResult = args.Status;
                    this.Engine.Quit(EngineQuitResult);
                    Dispatcher.InvokeShutdown();
                    return;
                }
                
                // IntPtr.Zero passes no parent window handle, since a silent run has no window.
                this.Engine.Apply(IntPtr.Zero);
            };

            this.ApplyComplete += (sender, args) =>
            {
                this.Engine.Log(LogLevel.Verbose, "Silent " + launchAction.ToString() + " completed. Calling Engine.Quit.");

                // A nonzero status becomes the exit code and is logged along with any saved error
                // text.
                if (args.Status != 0)
                {
                    EngineQuitResult = args.Status;
                    if (errorMessageBuilder == null)
                    {
                        errorMessageBuilder = new StringBuilder()
                            .AppendLine("ApplyComplete event")
                            .AppendLine(string.Format("LaunchAction: {0}", launchAction))
                            .AppendLine(string.Format("ApplyCompleteEventArgs, Result: {0}, Status: {1}",args.Result, args.Status.ToString()));
                    }

                    this.Engine.Log(LogLevel.Verbose, errorMessageBuilder.ToString());
                }

                // A required restart overrides any status, so the run exits with 102.
                if (args.Restart == ApplyRestart.RestartRequired)
                    this.Engine.Quit(QuitRestartRequest);
                else
                    this.Engine.Quit(EngineQuitResult);

                Dispatcher.InvokeShutdown();
            };

            this.Error += (sender, args) =>
            {
                this.Engine.Log(LogLevel.Verbose, "Error event message: " + args.ErrorMessage);
                errorMessageBuilder = new StringBuilder()
                    .AppendLine(string.Format("Error type: {0}",args.ErrorType))
                    .AppendLine(string.Format("Error code: {0}", args.ErrorCode))
                    .AppendLine(args.ErrorMessage);
            };

            this.RestartRequired += OnSilentRestartRequired;
            this.ExecutePackageComplete += this.OnExecutePackageComplete;
            this.ExecutePackageBegin += this.OnExecutePackageBegin;

            // LaunchSilent returns right after these calls; Run then enters Dispatcher.Run until a
            // handler calls InvokeShutdown.
            this.Engine.Detect();
            this.Engine.Plan(launchAction);
        }

        protected virtual void OnExecutePackageBegin(object sender, ExecutePackageBeginEventArgs executePackageBeginEventArgs)
        {
            // After any package has asked for a restart, the start of the package with id "Peldevio"
            // quits with 102. Other packages proceed.
            if (m_CancelAllPackagesDueToRestartRequest)
            {
                if (executePackageBeginEventArgs.PackageId == "Peldevio")
                {
                    this.Engine.Quit(QuitRestartRequest);
                }
            }
        }

        private void OnExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs executePackageCompleteEventArgs)
        {
            this.Engine.Log(LogLevel.Verbose, string.Format("ExecutePackage Complete, Package Id: {0}", executePackageCompleteEventArgs.PackageId));

            // Records the restart for OnExecutePackageBegin and makes 102 the exit code used by
            // later quit paths.
            if (executePackageCompleteEventArgs.Restart == ApplyRestart.RestartRequired)
            {
                m_CancelAllPackagesDueToRestartRequest = true;
                EngineQuitResult = QuitRestartRequest;
            }
        }

        void OnSilentRestartRequired(object sender, RestartRequiredEventArgs restartRequiredEventArgs)
        {
            this.Engine.Log(LogLevel.Verbose, "The computer needs to restart in order to finish the setup. (RestartRequired).");
            // Both branches quit the engine at once; only a true Restart flag produces the restart
            // code 102.
            if (restartRequiredEventArgs.Restart)
                this.Engine.Quit(QuitRestartRequest);
            else
                this.Engine.Quit(4123);
        }

        void ShowEulaWindow()
        {
            var eulaWindow = new EulaWindow()
            {
                ShowInTaskbar = false,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
            };
            // ShowDialog is modal, so the caller blocks until the EULA window closes.
            eulaWindow.ShowDialog();
        }
        #endregion

        /// <summary>
        /// Any display mode other than Full counts as silent, which also suppresses the message box
        /// in NotifyMultipleInstanceMessage.
        /// </summary>
        bool IsSilent => this.Command.Display != Display.Full;

        /// <summary>
        /// Compares OS version numbers: 6.2 and 10.0 give true, while 6.1 gives false.
        /// </summary>
        bool IsWindows81OrLater =>
            (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 2) ||
            Environment.OSVersion.Version.Major > 6;

        static bool OperatingSystemSupportsUac => Environment.OSVersion.Version.Major >= 6; // Vista or higher: Major >= Vista

        static bool UserIsRunningAsAdmin
        {
            get
            {
                // Checks the role of the current process token; under UAC an unelevated
                // administrator account reports false.
                var windowsPrincipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                return windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        /// <summary>
        /// An element is kept only when both its Package and DisplayName attributes are non-empty.
        /// A repeated Package id makes Dictionary.Add throw.
        /// </summary>
        void LoadBundleManifestData()
        {
            var xelement = LoadApplicationData();
            var packagePropertyDescriptions = xelement.Descendants(ManifestNamespace + "WixPackageProperties");
            WixPackageProperties = new Dictionary<string, string>();
            foreach (var wixPackageProperty in packagePropertyDescriptions)
            {
                var packageId = wixPackageProperty.Attribute("Package")?.Value;
                var welderaPeldevioProductName = wixPackageProperty.Attribute("DisplayName") != null ? wixPackageProperty.Attribute("DisplayName")?.Value : string.Empty;
                if (!string.IsNullOrEmpty(packageId) && !string.IsNullOrEmpty(welderaPeldevioProductName))
                    WixPackageProperties.Add(packageId, welderaPeldevioProductName);
            }
        }

        private XElement LoadApplicationData()
        {
            // The manifest is read from the folder that contains this assembly.
            var assemblyLocation = Path.GetDirectoryName(GetType().Assembly.Location);

            var filePath = Path.Combine(assemblyLocation, "BootstrapperApplicationData.xml");
            using (var streamReader = new StreamReader(filePath))
            {
                var content = streamReader.ReadToEnd();
                var xdocument = XDocument.Parse(content);
                // Returns null if the root element has a different name or namespace.
                return xdocument.Element(ManifestNamespace + "BootstrapperApplicationData");
            }

        }
    }
}
