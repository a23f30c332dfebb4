/*
 * Adds keep-alive and timeout handling to a synchronous remoting channel wrapper by tracking send
 * and receive activity with two stopwatches. Each raw send restarts the send stopwatch and each
 * reception reset restarts the receive stopwatch. The timer callback reads both. It sends a
 * ConnectionAliveObject after more than 2000 ms without a send, and disconnects after more than
 * ConnectionTimeout ms without a reception. Each stopwatch has its own lock, so send and receive
 * updates never contend with each other.
 */
using DotNetRemoting;
using log4net;
using System;
using System.Diagnostics;

namespace Peldevio.ApplicationFramework.Tools.Alarm.Remoting
{
    public class PeldevioSyncChannelWrapper : SyncChannelWrapper
    {
        private readonly object _lockReceive = new object();
        private readonly object _lockSend = new object();
        private readonly Stopwatch _receivingMsgStopWatch = new Stopwatch();
        private readonly Stopwatch _sendingMsgStopWatch = new Stopwatch();
        private static readonly ILog Log = LogManager.GetLogger(typeof(PeldevioSyncChannelWrapper));
        /// <summary>
        /// Set only by the wrapper-based constructor, and disposed together with this object.
        /// </summary>
        private BaseChannelWrapper _baseChannelWrapper = null;
        /// <summary>
        /// Milliseconds of send silence after which the timer sends a keep-alive.
        /// </summary>
        private const int MaxKeepTime = 2000;

        public PeldevioSyncChannelWrapper(BaseCommunication BaseComms, AbstractChannel chan)
            : base(BaseComms, chan)
        {

        }

        public PeldevioSyncChannelWrapper(BaseCommunication BaseComms, BaseChannelWrapper bcw)
            : base(BaseComms, bcw)
        {
            _baseChannelWrapper = bcw as BaseChannelWrapper;
        }

        #region Overridden Methods
        protected override void OnTimer(Object state)
        {
            try
            {
                base.OnTimer(state);
                // When this is not a client and HolderKeepConnectionAliveTime is positive, both
                // checks are skipped.
                if (IsClient || HolderKeepConnectionAliveTime <= 0)
                {
                    // A stopwatch that was never started reads 0, so no keep-alive goes out before
                    // the first send.
                    if (IsTimerOn && SendTime > MaxKeepTime)
                    {
                        SendObject(new ConnectionAliveObject());
                    }
                    if (IsTimerOn && ReceivingTime > ConnectionTimeout)
                    {
                        // The reported time is read from the receive stopwatch directly, without
                        // taking the receive lock.
                        BaseComms.AddStatusMessage(Channel_ID, status.CH_TIMEOUT,
                            string.Format("Communication has timeout : {0}",
                            _receivingMsgStopWatch.ElapsedMilliseconds), "");
                        Disconnect();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the base timer, from sending or from disconnecting are all
                // logged here and not rethrown.
                Log.Error("Unable to send Alive Message", ex);
            }
        }

        public override void SendRaw(byte[] Data)
        {
            // The watch is restarted before the base send, so send silence is counted from the
            // start of the latest send attempt.
            StartSendWatch();
            base.SendRaw(Data);
        }

        protected override void ResetReception()
        {
            StartReceiveWatch();
            base.ResetReception();
        }
        #endregion

        private bool IsTimerOn
        {
            get { return _timer != null; }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (_baseChannelWrapper != null)
            {
                _baseChannelWrapper.Dispose();
            }
            _receivingMsgStopWatch.Stop();
            _sendingMsgStopWatch.Stop();
        }

        private void StartReceiveWatch()
        {
            lock (_lockReceive)
            {
                CreateOrRestartWatch(_receivingMsgStopWatch);
            }
        }

        private void StartSendWatch()
        {
            lock (_lockSend)
            {
                CreateOrRestartWatch(_sendingMsgStopWatch);
            }
        }

        private long SendTime
        {
            get
            {
                lock (_lockSend)
                {
                    return _sendingMsgStopWatch.ElapsedMilliseconds;
                }
            }
        }

        private long ReceivingTime
        {
            get
            {
                lock (_lockReceive)
                {
                    return _receivingMsgStopWatch.ElapsedMilliseconds;
                }
            }
        }

        /// <summary>
        /// A running watch is zeroed before Start, so elapsed time counts from this call. A stopped
        /// watch is started without a reset, so it resumes from its accumulated time.
        /// </summary>
        private void CreateOrRestartWatch(Stopwatch watch)
        {
            if (watch.IsRunning)
            {
                watch.Reset();
            }
            watch.Start();
        }
    }
}
