/*
 * Collects error text from exceptions and strings into one buffer and shows it later in a single
 * message box, or shows one error at once without buffering. Show adds a view-log button when
 * log4net's first file appender points at an existing file, and choosing it starts explorer with
 * that path. The buffer is cleared only after a box returns a result other than None. The message
 * box service comes from the constructor or is fetched from ServiceContainerCF on first use. Each
 * interface member forwards to a protected virtual method, so a subclass can change any step.
 */
namespace Peldevio.ApplicationFramework.Tools.ErrorReporter
{
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using global::Peldevio.ApplicationFramework.Common.MultiLanguage;
    using global::Peldevio.ApplicationFramework.Interfaces;
    using global::Peldevio.ApplicationFramework.Resources.Texts;
    using log4net;
    using log4net.Appender;
    using Core.Api.Service;

    /// <summary>
    /// Reports an error.
    /// </summary>
    public class ErrorReporterService : IErrorReporterService
    {
        /// <summary>
        /// Icon used for every box this class shows.
        /// </summary>
        private const PeldevioMessageBoxIcon SomeTestCapitalConstantWithPublicVisibility = PeldevioMessageBoxIcon.Error;

        /// <summary>
        /// Pending messages, each ended with a newline; an empty builder means nothing is pending.
        /// </summary>
        private StringBuilder errorMessageList;
        /// <summary>
        /// Null when the parameterless constructor is used; MessageBoxService fills it on first
        /// access.
        /// </summary>
        private IMessageBoxServiceCF messageBoxService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorReporterService"/> class.
        /// </summary>
        public ErrorReporterService()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorReporterService"/> class.
        /// </summary>
        /// <param name="messageBoxService">The message box service.</param>
        public ErrorReporterService(IMessageBoxServiceCF messageBoxService)
        {
            this.messageBoxService = messageBoxService;
            this.errorMessageList = new StringBuilder();
        }

        private string Title
        {
            // Looked up again on each read rather than cached.
            get { return TextsCF.ErrorCaption.GetTranslation(); }
        }

        private IMessageBoxServiceCF MessageBoxService
        {
            // Resolves the service on first use and caches it; if the container returns null, the
            // lookup runs again on the next access.
            get { return this.messageBoxService ?? (this.messageBoxService = ServiceContainerCF.GetService<IMessageBoxServiceCF>()); }
        }

        private void ClearErrorMessageList()
        {
            // Replaces the builder only when it holds text, so clearing an empty list allocates
            // nothing.
            if (this.errorMessageList.Length != 0)
            {
                this.errorMessageList = new StringBuilder();
            }
        }

        private static string BuildErrorMessage(System.Exception exception)
        {
            // Message and stack trace are joined with no separator; an exception that was never
            // thrown has a null StackTrace, which concatenates as empty.
            return exception.Message + exception.StackTrace;
        }

        private static void ShowLogDirectory()
        {
            // With no file appender the result is empty and explorer is not started.
            string dir = GetLogDir();

            if (string.IsNullOrEmpty(dir))
            {
                return;
            }

            Process.Start("explorer", dir);
        }

        private static bool LogDirectoryExists
        {
            get
            {
                string dir = GetLogDir();
                // Tests the appender's file path with File.Exists; the empty string from GetLogDir
                // gives false, so no view-log button is offered.
                return File.Exists(dir);
            }
        }
        
        private static string GetLogDir()
        {
            // Reads the root logger's appenders from the log4net repository of the calling
            // assembly; the cast throws if that repository is not a Hierarchy, and the first
            // FileAppender, derived appenders included, wins.
            foreach (var appender in ((log4net.Repository.Hierarchy.Hierarchy)LogManager.GetRepository(Assembly.GetCallingAssembly())).Root.Appenders)
            {
                var fileAppender = appender as FileAppender;
                if (fileAppender != null)
                {
                    return fileAppender.File;
                }
            }

            return string.Empty;
        }


        /// <summary>
        /// Gets a value indicating whether errors were reported or not.
        /// </summary>
        /// <remarks>If this value is true, there is no use in calling the Show method.</remarks>
        protected virtual bool ErrorsReported
        {
            get
            {
                // True from the first Report until a Show whose result is not None clears the
                // list.
                return this.errorMessageList.Length != 0;
            }
        }

        /// <summary>
        /// Shows the collected error messages within a message box.
        /// </summary>
        protected virtual void Show()
        {
            // Nothing is buffered, so no box is shown.
            if (this.errorMessageList.Length == 0)
            {
                return;
            }

            PeldevioDialogResult result;
            // When the log file exists, the box gets a View Log button and a different caption;
            // otherwise it offers only OK.
            if (LogDirectoryExists)
            {
                result = this.MessageBoxService.Show(this.errorMessageList.ToString(), TextsCF.GlitchInTheMatrixViewLogErrorCaption.GetTranslation(), PeldevioMessageBoxButtons.OKViewLog, ErrorReporterService.SomeTestCapitalConstantWithPublicVisibility,
                    PeldevioMessageBoxDefaultButton.Button1, PeldevioDialogResult.OK);
            }
            else
            {
                result = this.MessageBoxService.Show(this.errorMessageList.ToString(), TextsCF.GlitchInTheMatrixErrorCaption.GetTranslation(),
                    PeldevioMessageBoxButtons.OK, ErrorReporterService.SomeTestCapitalConstantWithPublicVisibility, PeldevioDialogResult.OK);
            }

            if(result == PeldevioDialogResult.ViewLog)
            {
                ShowLogDirectory();
            }

            // A None result keeps the messages, so the next Show displays them again; any other
            // result, ViewLog included, clears them.
            if (result != PeldevioDialogResult.None)
            {
                this.ClearErrorMessageList();
            }
        }

        /// <summary>
        /// Reports the specified error.
        /// </summary>
        /// <param name="exception">The exception.</param>
        protected virtual void Report(System.Exception exception)
        {
            // Only buffers; nothing appears until Show. A null exception throws inside
            // BuildErrorMessage.
            this.errorMessageList.Append(ErrorReporterService.BuildErrorMessage(exception) + "\n");
        }

        /// <summary>
        /// Reports the specified error.
        /// </summary>
        /// <param name="error">The error.</param>
        protected virtual void Report(string error)
        {
            this.errorMessageList.Append(error + "\n");
        }

        /// <summary>
        /// Reports the error and immediately shows it in a message box.
        /// </summary>
        /// <param name="exception">The exception.</param>
        protected virtual void ReportAndShow(System.Exception exception)
        {
            // Shows only the exception message right away; the buffered list is neither read nor
            // changed.
            this.MessageBoxService.Show(exception.Message, this.Title, PeldevioMessageBoxButtons.OK, ErrorReporterService.SomeTestCapitalConstantWithPublicVisibility, PeldevioDialogResult.Cancel);
            
        }

        /// <summary>
        /// Reports the error and immediately shows it in a message box.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="userFriendlyErrorMessage">The user friendly error message that is to be reported</param>
        protected virtual void ReportAndShow(System.Exception exception, string userFriendlyErrorMessage)
        {
            // The translated template gets the friendly message as argument 0 and the exception
            // message as argument 1.
            this.MessageBoxService.Show(string.Format(TextsCF.ErrorReporterServiceError.GetTranslation(), userFriendlyErrorMessage, exception.Message), this.Title, PeldevioMessageBoxButtons.OK, ErrorReporterService.SomeTestCapitalConstantWithPublicVisibility, PeldevioDialogResult.Cancel);
        }

        /// <summary>
        /// Reports the error and immediately shows it in a message box.
        /// </summary>
        /// <param name="error">The error message.</param>
        protected virtual void ReportAndShow(string error)
        {
            this.MessageBoxService.Show(error, this.Title, PeldevioMessageBoxButtons.OK, ErrorReporterService.SomeTestCapitalConstantWithPublicVisibility, PeldevioDialogResult.Cancel);
        }

        #region IErrorReporterService Members
        /// <summary>
        /// The explicit members below only forward to the protected virtual ones;
        /// DebuggerStepThrough keeps the debugger from stopping inside them.
        /// </summary>
        bool IErrorReporterService.ErrorReported
        {
            [DebuggerStepThrough]
            get
            {
                return this.ErrorsReported;
            }
        }

        [DebuggerStepThrough]
        void IErrorReporterService.Report(System.Exception exception)
        {
            this.Report(exception);
        }

        [DebuggerStepThrough]
        void IErrorReporterService.Show()
        {
            this.Show();
        }

        [DebuggerStepThrough]
        void IErrorReporterService.Report(string error)
        {
            this.Report(error);
        }

        [DebuggerStepThrough]
        void IErrorReporterService.ReportAndShow(System.Exception exception)
        {
            this.ReportAndShow(exception);
        }

        [DebuggerStepThrough]
        void IErrorReporterService.ReportAndShow(System.Exception exception, string userFriendlyErrorMessage)
        {
            this.ReportAndShow(exception, userFriendlyErrorMessage);
        }

        [DebuggerStepThrough]
        void IErrorReporterService.ReportAndShow(string error)
        {
            this.ReportAndShow(error);
        }

        #endregion
    }
}
