namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Scheduler
{
    /// <summary>
    /// The family of the merge commands of the scheduler; its merger runs them (MergeCommandsProvider.GetFamilyCommands).
    /// </summary>
    public interface ISchedulerCommand : IMergeCommand
    {
    }
}
