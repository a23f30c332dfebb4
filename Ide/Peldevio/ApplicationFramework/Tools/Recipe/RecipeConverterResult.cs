using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ImportExport;
using Peldevio.ApplicationFramework.Tools.ImportExport.Dialogs;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    /// <summary>
    /// Represents the result of a Csv import operation into a recipe
    /// </summary>
    public class RecipeConverterResult
    {
        /// <summary>
        /// Messages are kept in the order they were logged and are never cleared, so repeated
        /// imports through one instance accumulate.
        /// </summary>
        private readonly List<LogItem> loglist = new List<LogItem>();

        /// <summary>
        /// Handler signature for callers that want messages forwarded instead of collected.
        /// </summary>
        public delegate void OnWriteLogMessage(string message, LogLevel level);

        public event OnWriteLogMessage OnWriteLogEvent;

        /// <summary>
        /// Logs an error message.
        /// </summary>
        /// <param name="message">m_message as a string</param>
        public void LogError(string message)
        {
            LogMessage(message, LogLevel.Error);
        }

        /// <summary>
        /// Logs an informational message.
        /// </summary>
        /// <param name="message">m_message as a string</param>
        public void LogInformation(string message)
        {
            LogMessage(message, LogLevel.Information);
        }

        /// <summary>
        /// Logs a warning message.
        /// </summary>
        /// <param name="message">m_message as a string</param>
        public void LogWarning(string message)
        {
            LogMessage(message, LogLevel.Warning);
        }

        /// <summary>
        /// Shows the import result to the user
        /// </summary>
        public void ShowImportResult()
        {
            var dlg = new ImportExportResultDialog(new ImportExportResultDialogViewModel
                {
                    DialogTitle = TextsIde.ImportResult,
                    ResultText = loglist.Count <= 0 ? TextsIde.ImportResultSuccessText : TextsIde.ClickLogForMoreDetails,
                    InformationDescription = GetInformationDescription(),
                    LogResults = loglist.ToArray()
                });

            dlg.ShowDialog();
        }

        private string GetInformationDescription()
        {
            var errorsCount = loglist.Count(a => a.LogLevel == LogLevel.Error);
            var warningsCount = loglist.Count(a => a.LogLevel == LogLevel.Warning);

            // Information messages are not counted here, so a run with only information messages
            // still reads as completed without errors or warnings.
            return errorsCount > 0 || warningsCount > 0 ? string.Format(TextsIde.ImportWasCompletedWithErrorsAndWarnings, errorsCount, warningsCount) :
                TextsIde.ImportWasCompleted;
        }

        private void LogMessage(string message, LogLevel level)
        {
            // When a handler is subscribed, messages go only to it and are never stored, so
            // ShowImportResult then reports success and zero errors and warnings for that run.
            if (OnWriteLogEvent != null)
                OnWriteLogEvent(message, level);
            else
                loglist.Add(new LogItem(message, level));
        }
    }
}
