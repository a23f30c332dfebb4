using System;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This interface defines the minimum set of API that an Alarm Event Receiver must support.
    /// </summary>
    public interface IAlarmEventReceiver
    {
        /// <summary>
        /// Raised for each alarm event received from a transfer.
        /// </summary>
        event EventHandler<TransferAlarmEventArgs> AlarmEventReceived;
    }
}
