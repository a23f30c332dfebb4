using System;
using log4net;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Kind of a profiler log entry.
    /// </summary>
    public enum ProfilerLogType
    {
        Warning,
    }

    /// <summary>
    /// Writes log entries for the type they concern.
    /// </summary>
    public static class Profiler
    {
        /// <summary>
        /// Logs the message with the log of the given type; id numbers the entry.
        /// </summary>
        public static void Log(ProfilerLogType logType, int id, string message, Type source)
        {
            var log = LogManager.GetLogger(source);
            switch (logType)
            {
                case ProfilerLogType.Warning:
                    log.WarnFormat("{0} ({1})", message, id);
                    break;
            }
        }
    }
}
