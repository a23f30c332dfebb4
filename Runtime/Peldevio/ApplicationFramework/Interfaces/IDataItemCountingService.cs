namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;

    using Peldevio.ApplicationFramework.Interfaces.Events;

    /// <summary>
    /// A class providing a counting service for data items.  Allows for checking how many data items
    /// there are in an application.
    /// </summary>
    public interface IDataItemCountingService
    {
        /// <summary>
        /// Event indicating the data item count has changed.
        /// </summary>
        event EventHandler<DataItemCountEventArgs> DataItemCountEvent;

        /// <summary>
        /// The number of unconnected data items in an application.
        /// </summary> 
        int UnconnectedDataItems { get; }

        /// <summary>
        /// The number of connected data items in an application.
        /// </summary>
        int ConnectedDataItems { get; }

        /// <summary>
        /// The maximum number of connected data items.
        /// </summary>
        int MaxConnectedItems { get; }

        /// <summary>
        /// The maximum number of unconnected data items.
        /// </summary>
        int MaxUnconnectedItems { get; }

        /// <summary>
        /// Increments the number of unconnected data items.
        /// </summary>
        /// <param name="number"> number to increment by.</param>
        void AddUnconnectedDataItems(int number);

        /// <summary>
        /// Decrements the number of unconnected data items.
        /// </summary>
        /// <param name="number"> number to decrement by.</param>
        void RemoveUnconnectedDataItems(int number);

        /// <summary>
        /// Increments the number of connected data items.
        /// </summary>
        /// <param name="number"> number to increment by.</param>
        void AddConnectedDataItems(int number);

        /// <summary>
        /// Decrements the number of connected data items.
        /// </summary>
        /// <param name="number"> number to decrement by.</param>
        void RemoveConnectedDataItems(int number);
    }
}
