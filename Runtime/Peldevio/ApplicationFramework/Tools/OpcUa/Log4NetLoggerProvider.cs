/*
 * Gives the logging factory a new Log4NetLogger for each category it asks for, all writing to the
 * same log4net logger; the category name is ignored and Dispose releases nothing.
 */
using log4net;
using Microsoft.Extensions.Logging;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public sealed class Log4NetLoggerProvider : ILoggerProvider
    {
        public Log4NetLoggerProvider(ILog log)
        {
            this.log = log;
        }

        public Microsoft.Extensions.Logging.ILogger CreateLogger(string categoryName)
        {
            var logger = new Log4NetLogger(log);
            return logger;
        }

        public void Dispose()
        {
        }

        private ILog log;
    }
}
