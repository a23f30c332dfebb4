namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;

    using Peldevio.ApplicationFramework.Interfaces.Events;

    /// <summary>
    /// This interface defines a base for sending a message. There are different
    /// implementation for this interface based on the Receiver type.
    /// </summary>
    public interface IDistributor
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Peldevio.ApplicationFramework.Interfaces.IDistributor"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        bool Enabled { get; set; }

        /// <summary>
        /// Gets the name of the distributor. Theis property is the name that is used
        /// to show and save distributor in the configurator.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }

        /// <summary>
        /// Occurs when [message sent].
        /// </summary>
        event EventHandler<DistributionInfoEventArgs> MessageSent;

        /// <summary>
        /// Sends the alarm event to the receiver and reports the outcome as a SendResult.
        /// </summary>
        SendResult SendMessage(IReceiver receiver, ITransferAlarmEvent alarmEvent);
    }
}
