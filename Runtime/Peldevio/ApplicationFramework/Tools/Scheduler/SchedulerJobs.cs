/*
 * Owned list of scheduler jobs. After either insert overload adds a job, a SchedulerJob gets its
 * Scheduler from the list's owner when that owner is an IScheduler.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.Scheduler
{
    public class SchedulerJobs : Common.Collections.OwnedList<Interfaces.ISchedulerJob>
    {
        #region Construction
        public SchedulerJobs(IComponent owner)
            : base(owner, typeof (SchedulerJob))
        {}
        #endregion
        #region Overrides
        protected override void InsertItem(int index, Interfaces.ISchedulerJob item)
        {
            base.InsertItem(index, item);
            // Runs after the base insert, so the job is already in the list when its scheduler is
            // set.
            OnCollectionChanged(item);
        }
        protected override void InsertItem (int index, Interfaces.ISchedulerJob item, string name)
        {
            base.InsertItem(index, item, name);
            OnCollectionChanged(item);
        }
        #endregion
        #region private stuff

        private void OnCollectionChanged(Interfaces.ISchedulerJob schedulerJob)
        {
            SchedulerJob item = schedulerJob as SchedulerJob;
            if (item == null)
            {
                // Items of other ISchedulerJob types are left unchanged.
                return;
            }

            // An owner that is not an IScheduler gives null, so the job's Scheduler is set to
            // null.
            Interfaces.IScheduler scheduler = Owner as Interfaces.IScheduler;
            item.Scheduler = scheduler;
        }
        #endregion
    }
}
