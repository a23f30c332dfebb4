/*
 * Exports debug logs by letting the user pick a folder and copying the log files from the
 * application's startup directory into it. The log4net configuration of the calling assembly's
 * repository is reset before the dialog opens. It is read again afterwards, whether the user
 * confirmed or cancelled.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Interfaces;
using log4net;
using log4net.Repository;
using Peldevio.ApplicationFramework.Common.Tools;
using Application=System.Windows.Forms.Application;


namespace Peldevio.ApplicationFramework.Tools.DebugLogger
{
    public class DebugLoggerService : DebugLoggerServiceCF
    {
        protected override void CopyLogToUsbMemory(ExportLocation exportDebugLogAction)
        {
            ILoggerRepository repository = LogManager.GetRepository(Assembly.GetCallingAssembly());
            repository.ResetConfiguration();

            FolderBrowserDialog folderDialog = new FolderBrowserDialog
            {
                // Can't select 'My Computer'
                RootFolder = Environment.SpecialFolder.Desktop
            };

            // Move all debug file to memory stick
            if (folderDialog.ShowDialog() == DialogResult.OK)
            {
                // Nothing is copied when the dialog is cancelled; the source is always the
                // executable's startup directory.
                var selectedPath = folderDialog.SelectedPath;

                CopyDebugLogFiles(Application.StartupPath, selectedPath);
            }


            GlobalsBase.ReadLog4netConfig();
        }
    }
}
