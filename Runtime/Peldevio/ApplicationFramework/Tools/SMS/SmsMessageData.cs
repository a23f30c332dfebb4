using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.SMS
{
    /// <summary>
    /// An SMS waiting in the SMS thread's queue: where it goes, what it says, and when and how often it is tried.
    /// </summary>
    public class SmsMessageData
    {
        public string PhoneNumber { get; set; }

        public string Message { get; set; }

        public DateTime LastTry { get; set; }

        public int TryCount { get; set; }

        public ITransferAlarmEvent TransferAlarmEvent { get; set; }
    }
}
