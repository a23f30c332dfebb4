namespace Peldevio.ApplicationFramework.Tools.LogCleanup
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using Common.Tools;
    using Core.Api.DI;
    using log4net;
    using log4net.Appender;
    using log4net.Repository;

    /// <summary>
    /// A tool responsible for deleting all the session logs that have exceeded the a leased time
    /// </summary>
    [PeldevioTool]
    public class LogCleanupTool : ToolBaseIde
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(LogCleanupTool));
        private readonly TimeSpan threshold = TimeSpan.FromDays(10);

        /// <summary>
        /// Invoked the first time the tool is used in a method.
        /// Called by the framework
        /// </summary>
        protected override void Run()
        {
            base.Run();
            // The cleanup runs on a pool thread so that deleting folders does not delay tool
            // start-up.
            ThreadPool.QueueUserWorkItem(this.Run);
        }

        private void Run(object state)
        {
            var currentPath = this.GetLogFilePath();

            if (string.IsNullOrEmpty(currentPath))
            {
                return;
            }

            var thresholdDate = DateTime.Now;

            // The current log file lives in a per-session folder. Its parent holds all the session
            // folders, so that parent is what gets scanned.
            var folderPaths = Directory.GetParent(Path.GetDirectoryName(currentPath));

            if (!folderPaths.Exists)
            {
                return;
            }

            // Any folder created more than 10 days ago is deleted. The current session's folder is
            // newer, so it survives.
            var dates = thresholdDate.Subtract(this.threshold);

            // delete all directories created before the threshold date
            foreach (var directory in folderPaths.GetDirectories())
            {
                if (directory.CreationTime >= dates)
                {
                    continue;
                }

                this.DeleteDirectory(directory);
            }
        }

        private void DeleteDirectory(DirectoryInfo directory)
        {
            try
            {
                // Deletion is recursive. A folder that is in use or access-denied throws IOException
                // or UnauthorizedAccessException, gets logged, and the scan continues.
                directory.Delete(true);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                Log.Debug($"Could delete directory: {directory.FullName}", ex);
            }
        }

        private string GetLogFilePath()
        {
            ILoggerRepository loggerRepository = LogManager.GetRepository(Assembly.GetCallingAssembly());
            if (loggerRepository == null)
            {
                return string.Empty;
            }

            IAppender[] appenders = null;
            try
            {
                appenders = loggerRepository.GetAppenders();
            }
            catch (InvalidOperationException)
            {
                return string.Empty;
            }

            // Only the first rolling file appender is used. With none, an empty string stops the
            // cleanup.
            foreach (var appender in appenders.OfType<RollingFileAppender>())
            {
                return appender.File;
            }

            return string.Empty;
        }
    }
}
