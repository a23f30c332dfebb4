using System.Diagnostics;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{
    public partial class NavigationManagerTool
    {
        /// <summary>
        /// Logs the start and the end (with its duration) of the navigation manager's operations.
        /// </summary>
        internal static readonly OperationLogger LoggerDef = new OperationLogger(LogManager.GetLogger(typeof(NavigationManagerTool)));

        internal sealed class OperationLogger
        {
            private readonly ILog m_log;
            private readonly Stopwatch m_stopwatch = new Stopwatch();

            public OperationLogger(ILog log)
            {
                m_log = log;
            }

            public void LogOperationStarted()
            {
                m_stopwatch.Restart();
                m_log.Debug("Operation started");
            }

            public void LogOperationCompleted()
            {
                m_stopwatch.Stop();
                m_log.DebugFormat("Operation completed in {0} ms", m_stopwatch.ElapsedMilliseconds);
            }
        }
    }
}
