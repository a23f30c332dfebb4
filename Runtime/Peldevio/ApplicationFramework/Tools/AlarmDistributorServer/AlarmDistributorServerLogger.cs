/*
 * Keeps a short, timestamped list of log lines for the alarm distributor server that other code
 * can bind to. Log moves the call onto the application thread when needed, prefixes the local time
 * from the date-time service, appends the line and drops the oldest line at the cap. The interface
 * members only forward to the public ones.
 */
namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer
{
    using System.ComponentModel;

    using Core.Api.Service;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;

    public class AlarmDistributorServerLogger : IAlarmDistributorServerLogger
    {
        private const int MaxNumberOfLogMessages = 80;
        private readonly ILazy<IDateTimeEditService> dateTimeEditService;

        private BindingList<string> logMessages;

        /// <summary>
        /// Gets the date-time service lazily from the service container. Its Value is first read
        /// when a message is logged.
        /// </summary>
        public AlarmDistributorServerLogger()
            : this(ServiceContainerCF.GetServiceLazy<IDateTimeEditService>())
        {
        }

        public AlarmDistributorServerLogger(ILazy<IDateTimeEditService> dateTimeEditService)
        {
            this.logMessages = new BindingList<string>();
            this.dateTimeEditService = dateTimeEditService;
        }

        public BindingList<string> LogMessages
        {
            get
            {
                return this.logMessages;
            }

            set
            {
                this.logMessages = value;
            }
        }

        protected void Log(string logString)
        {
            // When called off the application thread, the call is posted asynchronously to that
            // thread and returns at once, so the list is only changed there.
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(this.Log, logString);
                return;
            }

            this.logMessages.Add("[" + this.dateTimeEditService.Value.LocalTime.ToLongTimeString() + "]: " + logString);

            // Example: the add that brings the count to 80 removes the first entry, leaving 79.
            if (this.logMessages.Count == MaxNumberOfLogMessages)
            {
                this.logMessages.RemoveAt(0);
            }
        }

        #region IAlarmDistributorServerLogger Members

        BindingList<string> IAlarmDistributorServerLogger.LogMessages
        {
            get
            {
                return this.LogMessages;
            }

            set
            {
                this.LogMessages = value;
            }
        }

        void IAlarmDistributorServerLogger.Log(string logString)
        {
            this.Log(logString);
        }

        #endregion
    }
}
