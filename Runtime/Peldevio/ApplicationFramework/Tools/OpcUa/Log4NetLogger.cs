/*
 * Adapts a log4net logger to the Microsoft.Extensions.Logging ILogger interface, so entries
 * written through that API reach log4net. Each entry is formatted with the caller's formatter, and
 * its level is then mapped to the nearest log4net method, with the exception passed along
 * unchanged.
 */
using log4net;
using log4net.Core;
using Microsoft.Extensions.Logging;
using System;
using ILog = log4net.ILog;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public sealed class Log4NetLogger
        : Microsoft.Extensions.Logging.ILogger
    {
        public Log4NetLogger(ILog log)
        {
            this.log = log;
        }

        /// <summary>
        /// Scopes hold no data here: null is returned and nothing about the state is kept.
        /// </summary>
        public IDisposable BeginScope<TState>(TState state)
        {
            return null;
        }

        /// <summary>
        /// Every level except None counts as enabled, so any narrower filtering has to happen
        /// before this logger is called.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel)
        {
            return logLevel != LogLevel.None;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel))
            {
                return;
            }

            var message = formatter(state, exception);
            switch (logLevel)
            {
                case LogLevel.Critical:
                    log.Fatal(message, exception);
                    break;
                case LogLevel.Error:
                    log.Error(message, exception);
                    break;
                case LogLevel.Warning:
                    log.Warn(message, exception);
                    break;
                case LogLevel.Information:
                    log.Info(message, exception);
                    break;
                // Only Trace and Debug reach this branch, because None returns early; both are
                // written as log4net Debug.
                default:
                    log.Debug(message, exception);
                    break;
            }
        }

        private ILog log;
    }
}
