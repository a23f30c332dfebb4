namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmDistribotor
{
    /// <summary>
    /// The family of the merge commands of the alarm distributor and address book; its merger runs them (MergeCommandsProvider.GetFamilyCommands).
    /// </summary>
    public interface IAlarmDistributorCommand : IMergeCommand
    {
    }
}
