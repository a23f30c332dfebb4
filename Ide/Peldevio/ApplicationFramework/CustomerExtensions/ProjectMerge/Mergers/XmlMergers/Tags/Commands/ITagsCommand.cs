namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags.Commands
{
    /// <summary>
    /// The family of the merge commands of the tags; its merger runs them (MergeCommandsProvider.GetFamilyCommands).
    /// </summary>
    public interface ITagsCommand : IMergeCommand
    {
    }
}
