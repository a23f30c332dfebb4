/*
 * Launches an external program with the given arguments as a separate process whose working
 * directory is the program's folder. Failures to start it are logged and not thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Run
{
    public class RunService : IRunService
    {
        private static readonly ILog log4Net = LogManager.GetLogger(typeof(RunService));

        protected virtual void Run(string filePath, string arguments)
        {
            var info = new ProcessStartInfo(filePath, arguments);
            try
            {
                // Path.GetDirectoryName throws ArgumentException for a path with invalid
                // characters, which the last catch logs.
                info.WorkingDirectory = Path.GetDirectoryName(filePath); 
                // The started process is not waited for, and the returned Process is discarded.
                Process.Start(info);
            }
            catch (InvalidOperationException ex)
            {
                log4Net.Error(@"", ex);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                log4Net.Error(@"", ex);
            }
            catch (ArgumentException ex)
            {
                log4Net.Error(@"", ex);
            }
        }

        #region IRunService Members
        /// <summary>
        /// The explicit interface member always throws NotSupportedException, so a call through
        /// IRunService launches nothing.
        /// </summary>
        void IRunService.LegacyRun(string a, string b)
        {
            throw new System.NotSupportedException();
        }
        #endregion
    }

}
