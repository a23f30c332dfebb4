namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Reports
{
    /// <summary>
    /// The family of the merge commands of the reports; its merger runs them (MergeCommandsProvider.GetFamilyCommands).
    /// </summary>
    public interface IReportsCommand : IMergeCommand
    {
    }
}
