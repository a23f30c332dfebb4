namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Security
{
    /// <summary>
    /// The family of the merge commands of the security settings; its merger runs them (MergeCommandsProvider.GetFamilyCommands).
    /// </summary>
    public interface ISecurityCommand : IMergeCommand
    {
    }
}
