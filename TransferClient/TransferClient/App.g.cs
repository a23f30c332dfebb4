#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;

namespace TransferClient {
    
    
    /// <summary>
    /// App
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public class App : System.Windows.Application {
        
        private Peldevio.ApplicationFramework.Transfer.Wizards.ProjectTransfer.ProjectTransferWindow m_ProjectTransferWindow;
        private string[] m_Args;
        private bool m_MutexCreated;
        private System.Threading.Mutex m_Mutex;
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static void Main() {
            TransferClient.App app = new TransferClient.App();
            app.Run();
        }
        protected override void OnStartup(System.Windows.StartupEventArgs e) {
            base.OnStartup(e);

            System.Data.DataTable preTransferSettings = this.GetPreTransferSettings();
            System.Collections.Generic.Dictionary<string, string> transferSettings = this.GetTransferSettings();
            System.Data.DataTable postTransferSettings = this.GetPostTransferSettings();

            if (e.Args != null && e.Args.Length > 0)
            {
                //the commandline arguments
                //The first argument is the path of the transfer client executable, so exclude it.
                m_Args = Environment.GetCommandLineArgs().Skip(1).ToArray();
            }

                m_MutexCreated = false;
            m_Mutex = new System.Threading.Mutex(true, Peldevio.ApplicationFramework.Transfer.Wizards.ProjectTransfer.ProjectTransferWindow.MutexName, out m_MutexCreated);
            if (!m_MutexCreated)
            {
                System.Windows.MessageBox.Show(Peldevio.ApplicationFramework.Resources.Texts.TextsIde.TransferClientMutexMessage);

                Environment.Exit(0);
            
                return;
            }

            try
            {
                m_ProjectTransferWindow = new Peldevio.ApplicationFramework.Transfer.Wizards.ProjectTransfer.ProjectTransferWindow(preTransferSettings, transferSettings, postTransferSettings);
                m_ProjectTransferWindow.ShowInTaskbar = true;
                m_ProjectTransferWindow.Show();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                this.Shutdown(1);
            }
        }

        protected override void OnExit(System.Windows.ExitEventArgs e)
        {
            if (m_MutexCreated)
            {
                m_Mutex.ReleaseMutex();
                m_Mutex.Close();
            }

            base.OnExit(e);
        }
    
        /// <summary>
        /// Initializes the Transfer Settings.
        /// </summary>
        /// <returns><see cref="System.Data.DataTable"/> containing the Pre Transfer Settings.</returns>
        private System.Data.DataTable GetPreTransferSettings()
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("CommandType");
            dt.Columns.Add("Arguments");

            Peldevio.ApplicationFramework.Transfer.Settings.TransferSettingsConfigSection section = 
                (Peldevio.ApplicationFramework.Transfer.Settings.TransferSettingsConfigSection)System.Configuration.ConfigurationManager.GetSection("TransferSettingsCollection");

            if (section != null)
            {
                // add pretransfer settings
                foreach (Peldevio.ApplicationFramework.Transfer.Settings.TransferDeploymentCommand ts in section.PreTransferSettingsItems)
                {
                    System.Data.DataRow row = dt.NewRow();
                    row["CommandType"] = ts.CommandType;
                    row["Arguments"] = ts.Arguments;

                    dt.Rows.Add(row);
                }
            }

            return dt;
        }

        /// <summary>
        /// Gets transfer settings.
        /// </summary>
        /// <returns><see cref="Dictionary{String, String}"/> transfer dictionary.</returns>
        private Dictionary<String, String> GetTransferSettings()
        {
            Dictionary<String, String> transfers = new Dictionary<string, string >();
            
            Peldevio.ApplicationFramework.Transfer.Settings.TransferSettingsConfigSection section = 
                (Peldevio.ApplicationFramework.Transfer.Settings.TransferSettingsConfigSection)System.Configuration.ConfigurationManager.GetSection("TransferSettingsCollection");

            if (section != null)
            {
                // add transfer settings
                foreach (Peldevio.ApplicationFramework.Transfer.Settings.TransferSetting s in section.TransferSettingItems)
                {
                    transfers.Add(s.Name, s.Value);
                }
            }

            return transfers;
        }

        /// <summary>
        /// Initializes the Post Transfer settings.
        /// </summary>
        /// <returns><see cref="System.Data.DataTable"/> containing the Post Transfer Settings.</returns>
        private System.Data.DataTable GetPostTransferSettings()
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("CommandType");
            dt.Columns.Add("Arguments");

            Peldevio.ApplicationFramework.Transfer.Settings.TransferSettingsConfigSection section = (Peldevio.ApplicationFramework.Transfer.Settings.TransferSettingsConfigSection)System.Configuration.ConfigurationManager.GetSection("TransferSettingsCollection");

            if (section != null)
            {
                // add posttransfer settings
                foreach (Peldevio.ApplicationFramework.Transfer.Settings.TransferDeploymentCommand ts in section.PostTransferSettingsItems)
                {
                    System.Data.DataRow row = dt.NewRow();
                    row["CommandType"] = ts.CommandType;
                    row["Arguments"] = ts.Arguments;

                    dt.Rows.Add(row);
                }
            }

            return dt;
        }
    }
}


#pragma warning restore 1591
