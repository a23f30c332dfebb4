namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.TextLibrary
{
    /// <summary>
    /// The family of the merge commands of the text library; its merger runs them (MergeCommandsProvider.GetFamilyCommands).
    /// </summary>
    public interface IXmlMergeCommand : IMergeCommand
    {
    }
}
