namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.MultiLanguages
{
    /// <summary>
    /// The family of the merge commands of the languages; its merger runs them (MergeCommandsProvider.GetFamilyCommands).
    /// </summary>
    public interface IMultiLanguagesCommand : IMergeCommand
    {
    }
}
