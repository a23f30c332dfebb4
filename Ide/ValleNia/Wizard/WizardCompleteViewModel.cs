/*
 * Backs the wizard's completion page: it shows the bundle name and offers one command that starts
 * the installed IDE executable and then closes the main window. The executable path comes from
 * ValleNiaApplication.PeldevioInstallFolder when that folder is set; otherwise it comes from the
 * engine's product-folder variable, expanded by FormatString. The path is cached in PeldevioPath,
 * and the launch command is enabled only while that cached path names an existing file. When setup
 * runs elevated, the executable is handed to explorer.exe; either way the window closes
 * afterwards, even if the start fails.
 */
namespace ValleNia.Wizard
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Security.Principal;
    using System.Windows;
    using System.Windows.Input;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using ValleNia.Localization;
    using ValleNia.Services;

    public class WizardCompleteViewModel : WizardViewModel
    {
        #region Constructors
        public WizardCompleteViewModel(
            BootstrapperApplication bootstrapperApplication,
            IEnumerable<WizardCommandViewModel> commands = null)
            : base(bootstrapperApplication, commands)
        {
            // The path is computed only here and in UpdatePeldevioInstallPath. Call that method after
            // the install folder changes, or the launch target stays stale.
            PeldevioPath = GetPeldevioFullFilePath();
            // WixBundleName is a built-in Burn variable; if it is absent, the page shows a fixed
            // English fallback instead of throwing.
            BundleName = bootstrapperApplication.Engine.StringVariables.Contains("WixBundleName") ?
                bootstrapperApplication.Engine.StringVariables["WixBundleName"] : "Failed to get bundle name";
            // The can-execute lambda calls CanLaunchCommand each time it is evaluated, so
            // File.Exists is checked again on each query rather than cached.
            m_LaunchAndCloseCommand = new RelayCommand(_ => OnLaunchCommand(), _ => CanLaunchCommand);
        }

        #endregion

        #region Methods
        /// <summary>
        /// PeldevioPath raises a change, so bound text picks up the recomputed target.
        /// </summary>
        public void UpdatePeldevioInstallPath()
        {
            this.PeldevioPath = GetPeldevioFullFilePath();
        }

        #endregion

        #region Fields

        private string m_PeldevioPath;
        readonly RelayCommand m_LaunchAndCloseCommand;
        bool m_IsLaunchVisible;

        #endregion

        #region Public Properties
        public bool IsLaunchVisible
        {
            get
            {
                return m_IsLaunchVisible;
            }
            set
            {
                m_IsLaunchVisible = value;
                OnPropertyChanged("IsLaunchVisible");
            }
        }

        public string PeldevioPath
        {
            get
            {
                return m_PeldevioPath;
            }
            set
            {
                m_PeldevioPath = value;
                OnPropertyChanged("PeldevioPath");
            }
        }

        public ICommand LaunchAndCloseCommand
        {
            get
            {
                return m_LaunchAndCloseCommand;
            }
        }

        private string GetPeldevioFullFilePath()
        {
            string installLocation;
            // A folder set on the properties page takes precedence over the engine variable.
            if (!string.IsNullOrEmpty(ValleNiaApplication.PeldevioInstallFolder))
            {
                installLocation = ValleNiaApplication.PeldevioInstallFolder;
            }
            else
            {
                // FormatString expands Burn variable references in the stored value, so a value
                // such as [ProgramFilesFolder]Tools becomes a literal folder path.
                installLocation = BootstrapperApp.Engine.StringVariables.Contains(ValleNiaApplication.BurnBundleProductFolder) ?
                    BootstrapperApp.Engine.FormatString(BootstrapperApp.Engine.StringVariables[ValleNiaApplication.BurnBundleProductFolder]) :
                    string.Empty;
            }
            // For example, folder C:\Tools gives C:\Tools\Bin\PeldevioIDE.exe. An empty folder gives
            // \Bin\PeldevioIDE.exe, rooted at the current drive.
            return string.Format(@"{0}\Bin\PeldevioIDE.exe", installLocation);
        }

        public string BundleName
        {
            get { return m_BundleName; }
            private set
            {
                m_BundleName = value;
                OnPropertyChanged("BundleName");
            }
        }

        void OnLaunchCommand()
        {
            // The box title is this fixed text; its body comes from the caught exception.
            string errorMessage = ApplicationTexts.ProcStartFailMessage;
            try
            {
                try
                {
                    if (IsRunningAsAdministrator())
                    {
                        // If we are already running as administrator launch explorer so that
                        // Peldevio is not going to be running with administrator rights.
                        var procStartInfo = new ProcessStartInfo
                        {
                            FileName = "explorer.exe",
                            Arguments = "\"" + m_PeldevioPath + "\"",
                            UseShellExecute = true,
                        };
                        // The path is wrapped in quotes so a folder containing spaces reaches
                        // explorer.exe as one argument.
                        Process.Start(procStartInfo);
                    }
                    else
                    {
                        // Without elevation, the executable is started directly by this process.
                        Process.Start(m_PeldevioPath);
                    }
                }
                catch (Win32Exception ex)
                {
                    // These three exception types show the same error box; any other exception
                    // still escapes, after the finally block has run.
                    NotifyPropertyChangedBase.GetService<IMessageBoxService>().Show(ex.Message, errorMessage,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                catch (FileNotFoundException ex)
                {
                    NotifyPropertyChangedBase.GetService<IMessageBoxService>().Show(ex.Message, errorMessage,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                catch (ObjectDisposedException ex)
                {
                    NotifyPropertyChangedBase.GetService<IMessageBoxService>().Show(ex.Message, errorMessage,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            finally
            {
                // Runs whether the start succeeded, was reported as failed, or threw something
                // else, so every launch attempt closes the wizard.
                MainWindowBaseViewModel.OnCloseWindowCommand();
            }
        }

        private bool IsRunningAsAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();

            // A null identity counts as not elevated, which sends the launch down the direct-start
            // branch.
            if (identity == null)
                return false;

            var principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        private bool CanLaunchCommand
        {
            get
            {
                // An empty or missing path disables the command; the file can still disappear
                // before the start, and the catch blocks report that case.
                return !string.IsNullOrEmpty(m_PeldevioPath) && File.Exists(m_PeldevioPath);
            }
        }

        private string m_BundleName;

        #endregion
    }
}
