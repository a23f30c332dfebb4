/*
 * Wraps a converter manager's import logger so that each logged message first passes through a
 * chain of registered text transforms. Counts and the log list are read from the manager's current
 * ImportLogger on every access rather than cached, so replacing that logger redirects this wrapper
 * as well. Handlers run in the order they were added, each receiving the previous handler's
 * output.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    public class ConversionLoggerDecorator : IConversionLogger
    {
        private readonly IConverterManager _manager;
        /// <summary>
        /// Entries are appended by AddMessageEnrichHandler and are never removed, so handlers
        /// accumulate for the lifetime of this instance.
        /// </summary>
        private List<Func<string, string>> _messageEnrichHandlers = new List<Func<string, string>>();

        public ConversionLoggerDecorator(IConverterManager manager)
        {
            _manager = manager;
        }

        public void AddMessageEnrichHandler(Func<string, string> enrichHandler)
        {
            _messageEnrichHandlers.Add(enrichHandler);
        }

        public int NumberOfInfos => _manager.ImportLogger.NumberOfInfos;
        public int NumberOfWarnings => _manager.ImportLogger.NumberOfWarnings;
        public int NumberOfErrors => _manager.ImportLogger.NumberOfErrors;

        public IList<LogEntry> LogList => _manager.ImportLogger.LogList;

        public void LogError(string message)
        {
            _manager.ImportLogger.LogError(EnrichMessage(message));
        }

        public void LogInformation(string message)
        {
            _manager.ImportLogger.LogInformation(EnrichMessage(message));
        }

        public void LogWarning(string message)
        {
            _manager.ImportLogger.LogWarning(EnrichMessage(message));
        }

        private string EnrichMessage(string message)
        {
            var result = message;
            // With no handlers the message goes out unchanged. With a handler that adds a prefix
            // followed by one that uppercases, "x" becomes the uppercased prefixed text.
            foreach (var messageEnrichHandler in _messageEnrichHandlers)
            {
                result = messageEnrichHandler.Invoke(result);
            }

            return result;
        }
    }
}
