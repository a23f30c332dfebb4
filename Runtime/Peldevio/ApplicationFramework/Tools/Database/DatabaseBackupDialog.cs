using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Database.Services;
using log4net;
#if VNEXT_TARGET
using GlobalsCoreAPI = Peldevio.ApplicationFramework.Interfaces.ISettings;
#else
using Core.Api.Service;
#endif

namespace Peldevio.ApplicationFramework.Tools.Database
{
	public partial class DatabaseBackupDialog : Form
	{
        private enum BackupState
        {
            WaitingForCard,
            NotEnoughSpace,
            Copying,
            Completed,
            AuditTrailReady
        };

        private static readonly ILog log = LogManager.GetLogger(typeof(DatabaseBackupDialog));

        private readonly Timer copyCheckTimer;

        private BackupState currentState;

        public virtual event EventHandler CopyDatabase;
        private long neededHardDiskSpace;
        private bool incrementFileName;
        private bool m_UseAsyncCopy;

        public DatabaseBackupDialog() { }

		public DatabaseBackupDialog(bool showCancelButton, bool useAsyncCopy = false)
		{
			InitializeComponent();

		    NeededHardDiskSpace = 0;
			IncrementFileName = true;
			m_UseAsyncCopy = useAsyncCopy;
            if (IsHeadless)
            {
                return;
			}
            cancelButton.Visible = showCancelButton;
            copyCheckTimer = new Timer();
            copyCheckTimer.Interval = 250;
            copyCheckTimer.Tick += OnCopyCheckTimerTick;
            this.ApplyResourcesOnForm();
            this.Text = DialogTitle;
            copyCheckTimer.Enabled = true;
            Rectangle screen = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            this.Location = new Point((screen.Width - this.Size.Width) / 2, (screen.Height - this.Size.Height) / 2);

            // add this for prevent flicker 
            INativeAPI wAPI = ServiceContainerCF.GetService<INativeAPI>();
            wAPI.SetWindowLong(Handle, GWL_STYLE.GWL_EXSTYLE, (IntPtr)0x40000000);
            UpdateLabel();
        }


        public long NeededHardDiskSpace
        {
            get { return neededHardDiskSpace; }
            set { neededHardDiskSpace = value; }
        }

		public bool IncrementFileName
        {
            get { return incrementFileName; }
            set { incrementFileName = value; }
        }

        protected virtual string DialogTitle => TextsCF.BackupDatabase.GetTranslation();
        protected virtual string CopyDatabaseMessage => TextsCF.DatabaseCopy.GetTranslation();
        protected virtual string WaitingForCardMessage => TextsCF.PleaseInsertUSB.GetTranslation();

        public virtual string ExportPath => BackupRestoreSettings.ExportPath;

        public virtual string ExportFolder => "USB";

        private static bool IsHeadless => ((ISettings)GlobalsBase.Instance)?.SystemSettings?.IsHeadless ?? false;

        public void OnAsyncCopyReady()
        {
            if (!m_UseAsyncCopy)
            {
                return;
            }
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(OnAsyncCopyReady);
                return;
            }

            CloseDialog();
        }

        protected override void OnLoad(EventArgs e)
        {
            if (IsHeadless)
            {
                DoHeadlessWork();
                this.Close();
            }

            base.OnLoad(e);
        }


        private void UpdateLabel()
        {
            switch (currentState)
            {
                case BackupState.WaitingForCard:
                    labelInput.Text = WaitingForCardMessage;
                    break;
                case BackupState.NotEnoughSpace:
                    labelInput.Text = TextsCF.NotEnoughUSBMemory.GetTranslation();
                    break;
                case BackupState.Copying:
                    labelInput.Text = CopyDatabaseMessage;
                    break;
                case BackupState.AuditTrailReady:
                    labelInput.Text = TextsCF.AuditTrailReady.GetTranslation();
                    break;
            }
        }

        private void OnCopyCheckTimerTick(object sender, EventArgs e)
		{
		    switch (currentState)
		    {
		        case BackupState.WaitingForCard:
		            if (Directory.Exists(ExportPath))
		            {
		                if (HasEnoughHardDiskSpace())
		                {
		                    if (CanWriteToExportLocation())
		                    {
		                        currentState = BackupState.Copying;
		                        UpdateLabel();
		                    }
		                }
		                else
		                {
		                    currentState = BackupState.NotEnoughSpace;
		                    UpdateLabel();
		                }
		            }
		            break;
		        case BackupState.NotEnoughSpace:
		            if (!Directory.Exists(ExportPath))
		            {
		                currentState = BackupState.WaitingForCard;
		                UpdateLabel();
		            }
		            break;
		        case BackupState.Copying:
		            cancelButton.Visible = false;
					if (m_UseAsyncCopy)
                    {
                        currentState = BackupState.Completed;
                    }

                    OnCopyDatabase(this, new EventArgs());

		            if (!m_UseAsyncCopy)
                    {
                        currentState = BackupState.AuditTrailReady;
                        UpdateLabel();
                    }

                    break;
                case BackupState.AuditTrailReady:
                    CloseDialog();
                    break;
            }
		}

        private bool HasEnoughHardDiskSpace()
        {
            bool hasEnoughHardDiskSpace = false;
            INativeAPI wAPI = ServiceContainerCF.GetService<INativeAPI>();
            FREEDISKSPACE freeDiskSpace = new FREEDISKSPACE();

            if (wAPI.GetDiskFreeSpaceEx(ExportPath, ref freeDiskSpace) == true)
            {
                // add an additional margin of 100kbyte
                if ((ulong)(NeededHardDiskSpace + 100 * 1024) < freeDiskSpace.FreeBytesAvailableToCaller)
                {
                    hasEnoughHardDiskSpace = true;
                }
            }

            return hasEnoughHardDiskSpace;
        }

        private bool CanWriteToExportLocation()
        {
            var canWrite = false;
            try
            {
                var filename = Path.Combine(ExportPath, "writeTest.txt");
                using (var sw = File.CreateText(filename))
                {
                    sw.WriteLine("Writing is enabled");
                }

                File.Delete(filename);
                canWrite = true;
            }
            catch (Exception)
            { }

            return canWrite;
        }

        private void CloseDialog()
        {
            if (IsHeadless)
            {
                return;
            }

            copyCheckTimer.Enabled = false;
            this.Close();
            copyCheckTimer.Tick -= OnCopyCheckTimerTick;
        }

        private void OnCopyDatabase(object sender, EventArgs e)
        {
            if (CopyDatabase != null)
            {
                CopyDatabase(sender, e);
            }
        }


        private void cancelButton_Click(object sender, EventArgs e)
        {
            CloseDialog();
        }

        private void DoHeadlessWork()
        {
            if (!Directory.Exists(ExportPath))
            {
                log.Warn("Headless mode: No export path detected");
                return;
            }
            if (!HasEnoughHardDiskSpace())
            {
                log.Warn("Headless mode: Not enough space on the drive");
                return;
            }

            if (!CanWriteToExportLocation())
            {
                log.Warn("Headless mode: Unable to write to folder.");
                return;
            }

            log.Info("Headless mode: Found enough space and write access on the export drive, so we'll write the audit trail database there");
            OnCopyDatabase(this, new EventArgs());
        }
	}
}
