namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ProjectFile
{
    /// <summary>
    /// The family of the merge commands of the project file; its merger runs them (MergeCommandsProvider.GetFamilyCommands).
    /// </summary>
    public interface IProjectFileCommand : IMergeCommand
    {
    }
}
