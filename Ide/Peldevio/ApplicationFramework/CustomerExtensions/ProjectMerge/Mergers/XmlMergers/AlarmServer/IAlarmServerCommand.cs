namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmServer
{
    /// <summary>
    /// The family of the merge commands of the alarm server; its merger runs them (MergeCommandsProvider.GetFamilyCommands).
    /// </summary>
    public interface IAlarmServerCommand : IMergeCommand
    {
    }
}
