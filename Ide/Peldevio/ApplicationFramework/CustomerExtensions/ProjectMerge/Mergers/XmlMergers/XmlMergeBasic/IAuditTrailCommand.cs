namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic
{
    /// <summary>
    /// The family of the merge commands of the audit trail; its merger runs them (MergeCommandsProvider.GetFamilyCommands).
    /// </summary>
    public interface IAuditTrailCommand : IMergeCommand
    {
    }
}
