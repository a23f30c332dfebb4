/*
 * Collects conversion log messages in memory. Each entry is tagged with its level and with the
 * name of the screen being converted at that moment. The three public log methods funnel into
 * AddLogEntry, which stamps the screen, splits the message into parts and appends it. The
 * per-level counts are not stored; each read scans the whole list.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager;
using System.Windows;
using System;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger
{
    internal class ImportLog : IConversionLogger
    {
        /// <summary>
        /// Read through Value on every log call so the current converter state is used for each
        /// entry.
        /// </summary>
        private readonly ILazy<IConverterApiService> converterApiService;

        private IList<LogEntry> logList;

        /// <summary>
        /// The parameterless constructor takes the converter service from the service container.
        /// </summary>
        public ImportLog() : this(ServiceContainerCF.GetServiceLazy<IConverterApiService>())
        {
        }

        public ImportLog(ILazy<IConverterApiService> converterApiService)
        {
            // Starts empty, so the counts are zero and LogList is never null after construction.
            this.LogList = new List<LogEntry>();
            this.converterApiService = converterApiService;
        }

        /// <summary>
        /// Gets the number of informations.
        /// </summary>
        public int NumberOfInfos => this.LogList.Count(x => x.Level == LogEntryLevel.Information);

        /// <summary>
        /// Gets the number of warnings.
        /// </summary>
        public int NumberOfWarnings => this.LogList.Count(x => x.Level == LogEntryLevel.Warning);

        /// <summary>
        /// Gets the number of errors.
        /// </summary>
        public int NumberOfErrors => this.LogList.Count(x => x.Level == LogEntryLevel.Error);

        /// <summary>
        /// Gets the log list of log entries.
        /// </summary>
        public IList<LogEntry> LogList
        {
            get => this.logList;
            private set => this.logList = value;
        }

        /// <summary>
        /// Logs the information.
        /// </summary>
        /// <param name="information">The information string.</param>
        public void LogInformation(string information)
        {
            this.AddLogEntry(information, LogEntryLevel.Information);
        }

        /// <summary>
        /// Logs the warning.
        /// </summary>
        /// <param name="warning">The warning string.</param>
        public void LogWarning(string warning)
        {
            this.AddLogEntry(warning, LogEntryLevel.Warning);
        }

        /// <summary>
        /// Logs the error.
        /// </summary>
        /// <param name="error">The error string.</param>
        public void LogError(string error)
        {
            this.AddLogEntry(error, LogEntryLevel.Error);
        }

        private void AddLogEntry(string message, LogEntryLevel level)
        {
            LogEntry logEntry = new LogEntry
            {
                Message = message,
                Level = level,
                Screen = this.GetCurrentScreenName()
            };
            // The parts are filled before the entry is added, so anyone reading LogList sees them
            // already set.
            logEntry.SplitMessageIntoParts();
            LogList.Add(logEntry);
        }

        private string GetCurrentScreenName()
        {
            var getScreenName = string.Empty;
            // The screen name is taken only while a designer host and screen view exist and that
            // screen's conversion is not yet finished. In every other case the entry gets an empty
            // Screen, and the HTML log then shows the message without a screen prefix.
            if (converterApiService.Value.CurrentDesignerHost != null
                && converterApiService.Value.CurrentScreenDesignerView != null
                && !converterApiService.Value.CurrentScreenConversionFinished)
            {
                getScreenName = converterApiService.Value.CurrentScreenDesignerView.RootDesigner.ScreenWindow.Name;
            }
            return getScreenName;
        }
    }
}
