/*
 * A log4net appender that writes nothing itself and only hands each logging event to subscribers
 * of LogMessageRecieved. Append wraps the event in CustomLogAppenderEventArgs and raises it
 * through OnLoggingMessage. When no handler is attached, the event is dropped.
 */
namespace Peldevio.ApplicationFramework.Tools.OutputWindow
{
    using log4net.Appender;
    using log4net.Core;
    using System;
    using System.Diagnostics;

    public class CustomLogAppender : AppenderSkeleton
    {
        public event EventHandler<CustomLogAppenderEventArgs> LogMessageRecieved;

        [DebuggerStepThrough]
        protected override void Append(LoggingEvent loggingEvent)
        {
            var eventArgs = new CustomLogAppenderEventArgs(loggingEvent);
            OnLoggingMessage(eventArgs);
        }

        /// <summary>
        /// Derived classes can override this to intercept or filter events before subscribers see
        /// them.
        /// </summary>
        protected virtual void OnLoggingMessage(CustomLogAppenderEventArgs customLogAppenderMessage)
        {
            if (LogMessageRecieved != null)
            {
                LogMessageRecieved(this, customLogAppenderMessage);
            }
        }
    }

    public class CustomLogAppenderEventArgs : EventArgs
    {
        #region Fields
        /// <summary>
        /// The log4net event exactly as received by Append, exposed read-only through LoggingEvent.
        /// </summary>
        private readonly LoggingEvent logEvent;
        #endregion

        #region Constructor
        public CustomLogAppenderEventArgs(LoggingEvent loggingEvent)
        {
            this.logEvent = loggingEvent;
        }
        #endregion

        #region Properties
        public LoggingEvent LoggingEvent
        {
            get
            {
                return this.logEvent;
            }
        }
        #endregion
    }
}
