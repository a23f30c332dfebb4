using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Runtime view of the active scheduler jobs.
    /// </summary>
    public interface IScheduler
    {
        /// <summary>
        /// Holds List of active SchedulerJobs. This list is the one from
        /// the Reactivations object 
        /// </summary>
        BindingList<ISchedulerJob> SchedulerJobs { get; }
    }
}
