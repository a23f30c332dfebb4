namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Scheduler
{
    using XmlMergeBasic;

    /// <summary>
    /// The template and extension files of the scheduler, filled by its merger before its commands run.
    /// </summary>
    public interface ISchedulerSettings : IXmlBasicSettings
    {
    }
}
