/*
 * Designer item that fires one batched write of its global data items' sub-items whenever its
 * Value becomes nonzero, or on a repeating timer. Trigger opens a batch on the writable
 * controllers those items use, writes each sub-item's trigger value and commits. It then re-arms a
 * one-shot timer for whatever remains of the interval. The timer is created only when the OPC
 * client service raises ControllersInitialized outside design mode with a nonzero TimeSpan. The
 * constructor subscribes to that event and Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Measurement;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using log4net;
using Core.Controls.Api.Designer;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public partial class DataTrigger : DataConnectionDesignerItemBase, IDataTrigger
    {
        static readonly ILog Log = LogManager.GetLogger(typeof(DataTrigger));
        /// <summary>
        /// Shared instance named "Value Change", created in the static constructor; IsNone tests
        /// for it by reference.
        /// </summary>
        public static readonly DataTrigger None;
        public const string NoneName = "Value Change";
        /// <summary>
        /// One-shot timer, created only by ConfigureSchedule and re-armed at the end of each
        /// Trigger run.
        /// </summary>
        System.Threading.Timer _backoffTimer;
        TimeSpan _timeSpan;
        List<IGlobalDataItem> _globalDataItems;
        /// <summary>
        /// Plain flag set for the length of Trigger, so a call from the timer or the Value setter
        /// that overlaps a running batch returns at once.
        /// </summary>
        bool _isBatching;
        /// <summary>
        /// Filled on first use and never refreshed, so data items added afterwards do not change
        /// which controllers are batched.
        /// </summary>
        IEnumerable<IDataSourceContainer> _dataSourceContainers;
        IBatchService _batchService;
        IOpcClientServiceCF _opcClientService;

        static DataTrigger()
        {
            None = new DataTrigger { Name = "Value Change" };
        }

        public DataTrigger()
        {
            _timeSpan = TimeSpan.Zero;

            //Safely subscribe to the event
            if(OpcClientServiceCF != null)
                OpcClientServiceCF.ControllersInitialized += OpcClientService_ControllersInitialized;
        }

        [PeldevioDisplayName("Property_TimeSpan")]
        public TimeSpan TimeSpan
        {
            get { return _timeSpan; }
            set
            {
                // An unchanged value raises no PropertyChanged.
                if(_timeSpan == value) return;
                _timeSpan = value;
                FirePropertyChanged("TimeSpan");
            }
        }

        protected override object Parent
        {
            get
            {
                if(OpcClientServiceCF == null)
                    return null;
                return OpcClientServiceCF.GlobalController;
            }
        }

        protected virtual List<IGlobalDataItem> GlobalDataItems
        {
            // Created lazily so callers always get a non-null list they can add to.
            get { return _globalDataItems ?? (_globalDataItems = new List<IGlobalDataItem>()); }
        }

        public override object Value
        {
            get 
            { 
                return base.Value; 
            }
            set
            {
                // Compares object references, so a newly boxed number equal to the old one still
                // counts as a change.
                if (base.Value == value)
                    return;

                base.Value = value;

                var dataValue = 0d;
                try
                {
                    dataValue = Convert.ToDouble(value);
                }
                catch (InvalidCastException ex)
                {
                    Log.Error(string.Format("SCR_GetConvertValueFailed_SCRIPT", value), ex);
                    // The new value is already stored in base.Value even though no trigger
                    // happens.
                    return;
                }
                if (dataValue == 0d)
                    return;

                Trigger();
            }
        }

        protected virtual bool IsNone { get { return this == None; } }

        IBatchService BatchService
        {
            get 
            {
                if (_batchService == null)
                {
                    // Resolved on first access and cached for later calls.
                    _batchService = ServiceContainerCF.GetService<IBatchService>();
                }
               return _batchService;
            }
        }

        IOpcClientServiceCF OpcClientServiceCF
        {
            get
            {
                if(_opcClientService==null)
                {
                    // A null result is not cached, so every access tries to resolve the service
                    // again until it is found.
                    _opcClientService = ServiceContainerCF.GetServiceSafe<IOpcClientServiceCF>();
                }
                return _opcClientService;
            }
        }

        void OpcClientService_ControllersInitialized(object sender, EventArgs e)
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
                return;

            ConfigureSchedule();
        }

        void ConfigureSchedule()
        {
            // With a zero interval no timer exists and only a nonzero Value fires Trigger.
            if (TimeSpan == TimeSpan.Zero)
                return;

            // The due time is the interval in milliseconds and the period is -1, so the timer
            // fires once until Trigger re-arms it.
            _backoffTimer = new System.Threading.Timer(TriggerCallbackWithBackoff, null, (long)this.TimeSpan.TotalMilliseconds, -1);
        }

        void TriggerCallbackWithBackoff(object state)
        {
            // Runs on a thread-pool thread, not the thread that set Value.
            Trigger();
        }

        IEnumerable<IDataSourceContainer> WritableControllersInUse
        {
            get
            {
                if (_dataSourceContainers == null)
                {
                    // Only data items that are IConnectableTag are used to find controllers.
                    _dataSourceContainers = BatchService.GetWritableControllersInUse(
                        GlobalDataItems.OfType<IConnectableTag>());
                }
                return _dataSourceContainers;
            }
        }

        void Trigger()
        {
            // A trigger that arrives during a batch is dropped, not queued.
            if (_isBatching)
                return;
            _isBatching = true;

            LogStopWatchStartTimestampMessage("Trigger", Name);

            // Taken before the batch so its running time can be subtracted from the next delay.
            var triggerTime = DateTime.UtcNow;
            try
            {
                BatchService.BatchStart(WritableControllersInUse);
                foreach (var subItem in GlobalDataItems.SelectMany(globalItem => globalItem.GlobalDataSubItems))
                {
                    // A sub-item with no TriggerValue writes null.
                    subItem.BatchWriteForDataExchange(subItem.TriggerValue != null ? subItem.TriggerValue.Value : null);
                }
                // If anything above throws, the commit is skipped, but the finally block still
                // clears the flag and reschedules.
                BatchService.BatchCommit(WritableControllersInUse);
            }
            finally
            {
                _isBatching = false;
                if (_backoffTimer != null)
                {
                    // With a 10 s interval and a 3 s batch, the next run is 7 s away; a 12 s batch
                    // gives 0 and the timer fires at once.
                    var nextStartTime = CalculateNextStartTime(triggerTime, DateTime.UtcNow, TimeSpan);
                    // Reads the current TimeSpan, so a changed interval applies from the next
                    // rescheduling.
                    _backoffTimer.Change((long)nextStartTime.TotalMilliseconds, -1);
                }
                LogStopWatchReportMessage("Trigger", Name);
            }
        }

        public static TimeSpan CalculateNextStartTime(DateTime startTime, DateTime endTime, TimeSpan triggerInterval)
        {
            var currentExecuteTimeSpan = endTime - startTime;

            var result = triggerInterval - currentExecuteTimeSpan;
            // Clamped because Timer.Change rejects negative due times other than -1.
            if (result < TimeSpan.Zero)
                result = TimeSpan.Zero;
            return result;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                //Safely unsubscribe from the event
                if (OpcClientServiceCF != null)
                    OpcClientServiceCF.ControllersInitialized -= OpcClientService_ControllersInitialized;
            }
            base.Dispose(disposing);
        }
        private static void LogStopWatchStartTimestampMessage(string operation, string nameOfDataTrigger)
        {
            // The timestamp is recorded only when ShowInstantiateTimes is on.
            if (StopWatchCF.ShowInstantiateTimes)
                StopWatchCF.SetTimestamp(
                    string.Format("DTM_Message_logStopWatchStartTimestampMessageFormat", operation, nameOfDataTrigger));
        }

        private static void LogStopWatchReportMessage(string operation, string nameOfDataTrigger)
        {
            // Called from Trigger's finally block, so the report is made even when the batch
            // fails.
            if (StopWatchCF.ShowInstantiateTimes)
                StopWatchCF.ReportAndRemoveTimestamp(
                    string.Format("DTM_Message_logStopWatchReportMessage_Format", operation, nameOfDataTrigger));
        }

        #region Explicit interface
        /// <summary>
        /// These members forward to the class members, so overrides of IsNone and GlobalDataItems
        /// also apply through the interface.
        /// </summary>
        string IDataTrigger.DataConnection { get { return DataConnection; } set { DataConnection = value; } }
        TimeSpan IDataTrigger.TimeSpan { get { return TimeSpan; } set { TimeSpan = value; } }
        List<IGlobalDataItem> IDataTrigger.GlobalDataItems { get { return GlobalDataItems; } }
        bool IDataTrigger.IsNone { get { return IsNone; } }
        #endregion
    }
}
