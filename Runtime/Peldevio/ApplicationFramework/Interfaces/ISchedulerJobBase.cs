/*
 * Minimal scheduler job fields; here Period is a string rather than the SchedulerJobPeriods that
 * ISchedulerJob uses.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISchedulerJobBase
    {
        string Name { get; set; }
        string Period { get; set; }
        DateTime StartTime { get; set; }
        DateTime StopTime { get; set; }
        DayOfWeek Day { get; set; }
    }
}
