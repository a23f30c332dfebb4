using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces.OpcClient;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The update interval shared by the tags of a poll group.
    /// </summary>
    public interface IPollGroup : IComponent
    {
        string Name { get; set; }

        /// <summary>
        /// Milliseconds.
        /// </summary>
        int Interval { get; set; }

        event EventHandler<PollGroupIntervalChangingEventArgs> IntervalChanging;

        bool IsIntervalValid(int intervalToChangeTo);
    }
}
